// Stand-in for the Clipper library (ClipperLib, Clipper 6 API): Clipper, IntPoint, PolyTree, PolyNode and its enums,
// with the clipping done by the Clipper2 NuGet package and the result copied into a PolyTree.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
    public enum PolyType { ptSubject, ptClip }
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

    public struct IntPoint : IEquatable<IntPoint>
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y) { X = x; Y = y; }
        public IntPoint(double x, double y) { X = (long)Math.Round(x); Y = (long)Math.Round(y); }

        public bool Equals(IntPoint o) => X == o.X && Y == o.Y;
        public override bool Equals(object obj) => obj is IntPoint p && Equals(p);
        public override int GetHashCode() => System.HashCode.Combine(X, Y);
        public static bool operator ==(IntPoint a, IntPoint b) => a.Equals(b);
        public static bool operator !=(IntPoint a, IntPoint b) => !a.Equals(b);
        public override string ToString() => "(" + X + "," + Y + ")";
    }

    /// <summary>A contour of the result with the contours nested directly inside it.</summary>
    public class PolyNode
    {
        internal PolyNode parent;
        internal int index;
        private readonly List<IntPoint> contour = new List<IntPoint>();
        private readonly List<PolyNode> childs = new List<PolyNode>();

        public PolyNode Parent => parent;
        public List<IntPoint> Contour => contour;
        public List<PolyNode> Childs => childs;
        public int ChildCount => childs.Count;

        /// <summary>Holes sit at even depth (outer contours are children of the tree root).</summary>
        public bool IsHole
        {
            get
            {
                bool hole = true;
                for (PolyNode n = parent; n != null; n = n.parent) hole = !hole;
                return hole;
            }
        }

        internal void AddChild(PolyNode child)
        {
            child.parent = this;
            child.index = childs.Count;
            childs.Add(child);
        }

        /// <summary>Next node in depth-first order: the first child, else the next sibling of this node or of an ancestor.</summary>
        public PolyNode GetNext()
        {
            if (childs.Count > 0) return childs[0];
            for (PolyNode n = this; n.parent != null; n = n.parent)
                if (n.index + 1 < n.parent.childs.Count) return n.parent.childs[n.index + 1];
            return null;
        }
    }

    /// <summary>Root of a clipping result; its own contour is empty.</summary>
    public class PolyTree : PolyNode
    {
        /// <summary>Number of contours in the tree, root excluded.</summary>
        public int Total
        {
            get
            {
                int n = -1;
                for (PolyNode p = this; p != null; p = p.GetNext()) n++;
                return n;
            }
        }

        public PolyNode GetFirst() => Childs.Count > 0 ? Childs[0] : null;

        public void Clear()
        {
            Childs.Clear();
            Contour.Clear();
        }
    }

    public class Clipper
    {
        private readonly Paths64 subjects = new Paths64();
        private readonly Paths64 clips = new Paths64();

        /// <summary>Kept for the callers; Clipper2 output has no self-touching contours to split further.</summary>
        public bool StrictlySimple { get; set; }

        /// <summary>Adds closed paths (fewer than 3 points are skipped); returns whether any was added.</summary>
        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            if (!closed) throw new ArgumentException("only closed paths are supported", nameof(closed));
            bool added = false;
            foreach (List<IntPoint> path in paths)
            {
                if (path == null || path.Count < 3) continue;
                Path64 p = new Path64(path.Count);
                foreach (IntPoint ip in path) p.Add(new Point64(ip.X, ip.Y));
                (polyType == PolyType.ptSubject ? subjects : clips).Add(p);
                added = true;
            }
            return added;
        }

        public void Clear() { subjects.Clear(); clips.Clear(); }

        /// <summary>Clips the subjects by the clips and fills the tree; the subject fill type applies to both.</summary>
        public bool Execute(ClipType clipType, PolyTree polytree, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            polytree.Clear();
            Clipper64 c = new Clipper64();
            c.AddSubject(subjects);
            c.AddClip(clips);
            PolyTree64 result = new PolyTree64();
            if (!c.Execute(ToClipper2(clipType), ToClipper2(subjFillType), result)) return false;
            Copy(result, polytree);
            return true;
        }

        private static void Copy(PolyPath64 from, PolyNode to)
        {
            for (int i = 0; i < from.Count; i++)
            {
                PolyPath64 child = from[i];
                PolyNode node = new PolyNode();
                foreach (Point64 p in child.Polygon) node.Contour.Add(new IntPoint(p.X, p.Y));
                to.AddChild(node);
                Copy(child, node);
            }
        }

        private static Clipper2Lib.ClipType ToClipper2(ClipType t) => t switch
        {
            ClipType.ctIntersection => Clipper2Lib.ClipType.Intersection,
            ClipType.ctUnion => Clipper2Lib.ClipType.Union,
            ClipType.ctDifference => Clipper2Lib.ClipType.Difference,
            _ => Clipper2Lib.ClipType.Xor,
        };

        private static FillRule ToClipper2(PolyFillType f) => f switch
        {
            PolyFillType.pftEvenOdd => FillRule.EvenOdd,
            PolyFillType.pftNonZero => FillRule.NonZero,
            PolyFillType.pftPositive => FillRule.Positive,
            _ => FillRule.Negative,
        };
    }
}
