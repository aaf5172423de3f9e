// Stand-in for the Clipper library (ClipperLib, Clipper 6 API): Clipper, IntPoint, PolyTree, PolyNode and its enums,
// with the clipping done by the Clipper2 NuGet package and the result copied into a PolyTree.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    // Only the values src uses: a union of subject paths with the non-zero fill rule.
    public enum ClipType { ctUnion }
    public enum PolyType { ptSubject }
    public enum PolyFillType { pftNonZero }

    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y) { X = x; Y = y; }
        public IntPoint(double x, double y) { X = (long)Math.Round(x); Y = (long)Math.Round(y); }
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
    }

    public class Clipper
    {
        private readonly Paths64 subjects = new Paths64();

        /// <summary>Kept for the callers; Clipper2 output has no self-touching contours to split further.</summary>
        public bool StrictlySimple { get; set; }

        /// <summary>Adds closed subject paths (fewer than 3 points are skipped); returns whether any was added.</summary>
        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            bool added = false;
            foreach (List<IntPoint> path in paths)
            {
                if (path == null || path.Count < 3) continue;
                Path64 p = new Path64(path.Count);
                foreach (IntPoint ip in path) p.Add(new Point64(ip.X, ip.Y));
                subjects.Add(p);
                added = true;
            }
            return added;
        }

        /// <summary>Unites the subjects into the (empty) tree.</summary>
        public bool Execute(ClipType clipType, PolyTree polytree, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            Clipper64 c = new Clipper64();
            c.AddSubject(subjects);
            PolyTree64 result = new PolyTree64();
            if (!c.Execute(Clipper2Lib.ClipType.Union, FillRule.NonZero, result)) return false;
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
    }
}
