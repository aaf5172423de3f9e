// Stand-in for the Poly2Tri library: points, polygons with holes, and P2T.Triangulate, done here by ear clipping
// with each hole bridged into the outline (triangles are valid, not Delaunay-optimised).
using System;
using System.Collections.Generic;

namespace Poly2Tri
{
    public class TriangulationPoint
    {
        public double X;
        public double Y;

        public TriangulationPoint(double x, double y) { X = x; Y = y; }
    }

    public class PolygonPoint : TriangulationPoint
    {
        public PolygonPoint(double x, double y) : base(x, y) { }
    }

    public class DelaunayTriangle
    {
        /// <summary>The three corners, counter-clockwise.</summary>
        public readonly TriangulationPoint[] Points;

        public DelaunayTriangle(TriangulationPoint p1, TriangulationPoint p2, TriangulationPoint p3)
        {
            Points = new[] { p1, p2, p3 };
        }
    }

    public class Polygon
    {
        private readonly List<PolygonPoint> points;
        private readonly List<Polygon> holes = new List<Polygon>();

        /// <summary>
        /// The list is copied and any count is accepted. The real Poly2Tri Polygon constructor
        /// throws an ArgumentException on fewer than three points, while here such an outline just
        /// yields no triangles from Triangulate.
        /// </summary>
        public Polygon(IList<PolygonPoint> points) { this.points = new List<PolygonPoint>(points); }

        public IList<PolygonPoint> Points => points;
        public IList<Polygon> Holes => holes;
        /// <summary>The result of P2T.Triangulate (a List&lt;DelaunayTriangle&gt;).</summary>
        public IList<DelaunayTriangle> Triangles { get; internal set; } = new List<DelaunayTriangle>();

        public void AddHole(Polygon hole) { holes.Add(hole); }
    }

    public static class P2T
    {
        public static void Triangulate(Polygon polygon)
        {
            polygon.Triangles = EarClipper.Triangulate(polygon);
        }
    }

    internal static class EarClipper
    {
        public static List<DelaunayTriangle> Triangulate(Polygon polygon)
        {
            List<TriangulationPoint> outline = Clean(polygon.Points);
            var result = new List<DelaunayTriangle>();
            if (outline.Count < 3) return result;
            if (SignedArea(outline) < 0) outline.Reverse();

            // Bridge the holes in, rightmost first, each clockwise.
            var holes = new List<List<TriangulationPoint>>();
            foreach (Polygon h in polygon.Holes)
            {
                List<TriangulationPoint> hole = Clean(h.Points);
                if (hole.Count < 3) continue;
                if (SignedArea(hole) > 0) hole.Reverse();
                holes.Add(hole);
            }
            holes.Sort((a, b) => MaxX(b).CompareTo(MaxX(a)));
            foreach (List<TriangulationPoint> hole in holes) Bridge(outline, hole);

            Clip(outline, result);
            return result;
        }

        private static List<TriangulationPoint> Clean(IEnumerable<PolygonPoint> pts)
        {
            var list = new List<TriangulationPoint>();
            foreach (PolygonPoint p in pts)
                if (list.Count == 0 || !Same(list[list.Count - 1], p)) list.Add(p);
            while (list.Count > 1 && Same(list[0], list[list.Count - 1])) list.RemoveAt(list.Count - 1);
            return list;
        }

        private static bool Same(TriangulationPoint a, TriangulationPoint b) => a.X == b.X && a.Y == b.Y;

        private static double SignedArea(List<TriangulationPoint> p)
        {
            double a = 0;
            for (int i = 0, j = p.Count - 1; i < p.Count; j = i++) a += (p[j].X - p[i].X) * (p[j].Y + p[i].Y);
            return a / 2;
        }

        private static double MaxX(List<TriangulationPoint> p)
        {
            double m = double.MinValue;
            foreach (TriangulationPoint t in p) m = Math.Max(m, t.X);
            return m;
        }

        private static double Cross(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
            => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

        private static bool InTriangle(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c, TriangulationPoint p)
            => Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0;

        /// <summary>Joins a clockwise hole into the counter-clockwise outline through a vertex the hole's rightmost point can see.</summary>
        private static void Bridge(List<TriangulationPoint> outline, List<TriangulationPoint> hole)
        {
            int mi = 0;
            for (int i = 1; i < hole.Count; i++)
                if (hole[i].X > hole[mi].X || (hole[i].X == hole[mi].X && hole[i].Y < hole[mi].Y)) mi = i;
            TriangulationPoint m = hole[mi];

            // Nearest outline edge hit by the ray from m towards +X.
            int edge = -1;
            double hitX = double.MaxValue;
            for (int i = 0; i < outline.Count; i++)
            {
                TriangulationPoint a = outline[i], b = outline[(i + 1) % outline.Count];
                if (m.Y < Math.Min(a.Y, b.Y) || m.Y > Math.Max(a.Y, b.Y)) continue;
                double x;
                if (a.Y == b.Y)
                {
                    if (Math.Max(a.X, b.X) < m.X) continue;
                    x = Math.Max(Math.Min(a.X, b.X), m.X);
                }
                else x = a.X + (m.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y);
                if (x >= m.X && x < hitX) { hitX = x; edge = i; }
            }
            if (edge < 0) return; // the hole is not inside the outline

            TriangulationPoint e0 = outline[edge], e1 = outline[(edge + 1) % outline.Count];
            var hit = new TriangulationPoint(hitX, m.Y);
            int pi = Same(e1, hit) || (!Same(e0, hit) && e1.X > e0.X) ? (edge + 1) % outline.Count : edge;
            if (!Same(outline[pi], hit))
            {
                // A reflex outline vertex inside triangle (m, hit, P) may block the view; take the one at the smallest angle.
                TriangulationPoint p = outline[pi];
                double bestAngle = double.MaxValue, bestDist = double.MaxValue;
                int n = outline.Count;
                for (int i = 0; i < n; i++)
                {
                    TriangulationPoint v = outline[i];
                    if (i == pi || v.X < m.X) continue;
                    bool reflex = Cross(outline[(i + n - 1) % n], v, outline[(i + 1) % n]) <= 0;
                    if (!reflex) continue;
                    bool inside = p.Y < m.Y ? InTriangle(m, p, hit, v) : InTriangle(m, hit, p, v);
                    if (!inside) continue;
                    double angle = Math.Abs(Math.Atan2(v.Y - m.Y, v.X - m.X));
                    double dist = (v.X - m.X) * (v.X - m.X) + (v.Y - m.Y) * (v.Y - m.Y);
                    if (angle < bestAngle || (angle == bestAngle && dist < bestDist)) { bestAngle = angle; bestDist = dist; pi = i; }
                }
            }

            var merged = new List<TriangulationPoint>(outline.Count + hole.Count + 2);
            for (int i = 0; i <= pi; i++) merged.Add(outline[i]);
            // The hole ring is walked from m all the way round back to m, and outline[pi] is then
            // repeated. Each bridge therefore adds two coincident seam edges and duplicate
            // vertices, whereas the real Poly2Tri keeps hole edges as separate constraints in its
            // Delaunay sweep.
            for (int k = 0; k <= hole.Count; k++) merged.Add(hole[(mi + k) % hole.Count]);
            merged.Add(outline[pi]);
            for (int i = pi + 1; i < outline.Count; i++) merged.Add(outline[i]);
            outline.Clear();
            outline.AddRange(merged);
        }

        /// <summary>Cuts ears off a counter-clockwise (possibly bridged) polygon until a triangle is left.</summary>
        private static void Clip(List<TriangulationPoint> poly, List<DelaunayTriangle> result)
        {
            var v = new List<TriangulationPoint>(poly);
            while (v.Count > 3) // each pass removes one vertex
            {
                int n = v.Count, ear = -1, convex = -1, flat = -1;
                for (int i = 0; i < n && ear < 0; i++)
                {
                    TriangulationPoint a = v[(i + n - 1) % n], b = v[i], c = v[(i + 1) % n];
                    double cr = Cross(a, b, c);
                    if (cr == 0) { if (flat < 0) flat = i; continue; }
                    if (cr < 0) continue;
                    if (convex < 0) convex = i;
                    bool empty = true;
                    for (int j = 0; j < n && empty; j++)
                    {
                        TriangulationPoint p = v[j];
                        // Points are compared by coordinates, not identity, because bridging
                        // repeats the seam points. Without this check, a duplicate of a corner
                        // would count as lying inside the ear, since InTriangle includes the
                        // boundary, and would block it.
                        if (Same(p, a) || Same(p, b) || Same(p, c)) continue;
                        if (InTriangle(a, b, c, p)) empty = false;
                    }
                    if (empty) ear = i;
                }
                if (ear < 0 && flat >= 0) { v.RemoveAt(flat); continue; }
                if (ear < 0) ear = convex;
                if (ear < 0) return; // nothing convex left: degenerate remainder
                result.Add(new DelaunayTriangle(v[(ear + n - 1) % n], v[ear], v[(ear + 1) % n]));
                v.RemoveAt(ear);
            }
            if (v.Count == 3 && Cross(v[0], v[1], v[2]) > 0) result.Add(new DelaunayTriangle(v[0], v[1], v[2]));
        }
    }
}
