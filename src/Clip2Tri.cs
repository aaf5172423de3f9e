using UnityEngine;
using System;
using System.Collections.Generic;
using ClipperLib;
using Poly2Tri;

/// <summary>
/// Clip2Tri is a small library that allows users to easily 
/// triangulate complex polygonal data. ClipperLib performs
/// polygon clipping operations to assemble the polygons, and 
/// poly2tri is use to triangulate the actual path.
/// </summary>
public class Clip2Tri {
    
    #region class members
    //a scaling factor used for upscaling from float to int values
    //as clipperlib does not work well with floating point values.
    static float CLIPPER_SCALE_FACT = 1000.0f;
    /// <summary>
    /// Must stay the reciprocal of CLIPPER_SCALE_FACT so points return at their input scale: 1.25
    /// goes to 1250 and back to 1.25.
    /// </summary>
    static float CLIPPER_SCALE_FACT_INVERSE = 0.001f;
    #endregion
    
    #region constructor
    public Clip2Tri() {
        
    }
    #endregion
    
    #region core functions

    //concatinates a list of triangles that will then comprise of the triangle representation
    //of the input
    public void triangulate(List<List<PolygonPoint>> inputPolygons, out List<PolygonPoint> outputTriangles, List<PolygonPoint> boundingPolygon) {
        //map inputs to poly tree for comprehension by clipperlib
        PolyTree merged_polys;
        // Overlapping inputs are unioned first so triangulation sees outer contours with their
        // holes nested as children.
        mergePolysToPolyTree(inputPolygons, out merged_polys);
        // Only the outline is scaled here; the input polygons are scaled inside
        // mergePolysToPolyTree.
        List<IntPoint> boundingPolygonPolyTree = upscaleClipperPolygonPoints(boundingPolygon);
        // Passing false for both flags triangulates fills and holes alike.
        triangulateComplex(out outputTriangles, boundingPolygonPolyTree, merged_polys, false, false);
    }
    #endregion
    
    #region conversion functions
    //conversion functions
    public List<IntPoint> upscaleClipperPolygonPoints(List<PolygonPoint> inputPolygon) {
        List<IntPoint> outputPolygon = new List<IntPoint>(inputPolygon.Count);
        
        for(int i=0; i < inputPolygon.Count; ++i) {
            // Clipper works on an integer grid, so detail finer than 1/1000 of an input unit does
            // not survive.
            outputPolygon.Add(new IntPoint(
                   inputPolygon[i].X * CLIPPER_SCALE_FACT,
                   inputPolygon[i].Y * CLIPPER_SCALE_FACT));
        }
        return outputPolygon;
    }
    
    //conversion functions
    /// <summary>
    /// Upscales from PolygonPoints to IntPoints so that it may be processed by clipper. 
    /// ClipperLib likes int values lots, and for accuracy, we're just eliminating any floating
    /// point values altogether that will not be rendered anyway.
    /// </summary>
    public List<List<IntPoint>> upscaleClipperPolygonPoints(List<List<PolygonPoint>> inputPolygons) {
        List<List<IntPoint>> upscaledPolygons = new List<List<IntPoint>>(inputPolygons.Count);
        
        // One output path per input polygon, with point order kept.
        for(int i=0; i < inputPolygons.Count; ++i) {
            upscaledPolygons.Add(new List<IntPoint>(inputPolygons[i].Count));
            for(int j=0; j < inputPolygons[i].Count; ++j) {
                upscaledPolygons[i].Add(new IntPoint(
                        inputPolygons[i][j].X * CLIPPER_SCALE_FACT,
                        inputPolygons[i][j].Y * CLIPPER_SCALE_FACT));
            }
        }
        return upscaledPolygons;
    }
    
    public List<List<PolygonPoint>> downscaleClipperPolygonPoints(List<List<IntPoint>> inputPolygons) {
        List<List<PolygonPoint>> downscaledPolygons = new List<List<PolygonPoint>>(inputPolygons.Count);
        
        for(int i=0; i < inputPolygons.Count; ++i) {
            downscaledPolygons.Add(new List<PolygonPoint>(inputPolygons[i].Count));
            for(int j=0; j < inputPolygons[i].Count; ++j) {
                // Divides back by the same factor, so 1250 returns as 1.25.
                downscaledPolygons[i].Add(new PolygonPoint(
                           (double)inputPolygons[i][j].X * CLIPPER_SCALE_FACT_INVERSE,
                           (double)inputPolygons[i][j].Y * CLIPPER_SCALE_FACT_INVERSE));
            }
        }
        return downscaledPolygons;
    }
    #endregion
    
    #region clipper process functions
    //processes the assorted polygons into a polytree structure for simpler processing. 
    //it returns the result of the clipper union
    public bool mergePolysToPolyTree(List<List<PolygonPoint>> inputPolygons, out PolyTree solution) {
        //declarations
        solution = new PolyTree();
        List<List<IntPoint>> upscaledPolygons = upscaleClipperPolygonPoints(inputPolygons);
        Clipper clipper = new Clipper();
        
        //step 1: union all polygons into a single solution
        clipper.StrictlySimple = true;    //enabling forces us into a polygon mesh
        try {
	    // Every path is added as closed. A failure here is only logged, and Execute still runs on
	    // whatever paths were added.
	    clipper.AddPaths(upscaledPolygons, PolyType.ptSubject, true);
        } catch(Exception) {
	    Debug.Log("clipper.AddPaths, something went wrong\n");
        }
        // Non-zero fill counts a point as inside when its winding count is not zero. Returns
        // Clipper's success flag, and the tree holds outer contours with holes as children.
        return clipper.Execute(ClipType.ctUnion, solution, PolyFillType.pftNonZero,PolyFillType.pftNonZero);
    }
    #endregion
    
    #region utility functions
    public static void deleteAndClear(List<PolygonPoint> vec) {
        for(int i=0; i < vec.Count; i++) {
        	vec.Remove(vec[i]);
        }
        vec.Clear();
    }
    /// <summary>
    /// Moves each vertex one grid unit on X and on Y, its direction set by the sign of the step
    /// from the previous vertex, with a zero step moving it by +1. The contour is changed in place.
    /// Each comparison uses the already moved previous vertex, except the first, which compares
    /// against the unmoved last one.
    /// </summary>
    public static void edgeShrink(ref PolyNode node) {
        int prev_index = node.Contour.Count-1;
        for(int i=0; i < node.Contour.Count; ++i) {
            if((node.Contour[i].X - node.Contour[prev_index].X) > 0) {
                node.Contour[i] = new IntPoint(node.Contour[i].X-1, node.Contour[i].Y);
            } else {
                node.Contour[i] = new IntPoint(node.Contour[i].X+1, node.Contour[i].Y);
            }
            if((node.Contour[i].Y - node.Contour[prev_index].Y) > 0) {
                node.Contour[i] = new IntPoint(node.Contour[i].X, node.Contour[i].Y-1);
            } else {
                node.Contour[i] = new IntPoint(node.Contour[i].X, node.Contour[i].Y+1);
            }
            prev_index = i;
        }
    }
    //pass in an outline, and holes to subtract from inside the outline for 
    //the resulting set of triangles
    public bool triangulateComplex(out List<PolygonPoint> outputTriangles,
        List<IntPoint> outline, PolyTree polyTree, bool ignoreFills, bool ignoreHoles) {
        //declarations
        outputTriangles = new List<PolygonPoint>();
        PolyNode lastNode = null;
        
        //set up the solution as a path
        if(polyTree.Total == 0) {
            lastNode = polyTree;
        } else {
            // The first node's parent is the tree root. Its contour is replaced by the outline, so
            // the walk starts with the outline, and the top-level merged shapes become its holes.
            lastNode = polyTree.GetFirst().Parent;
        }
        lastNode.Contour.Clear();
        lastNode.Contour.AddRange(outline);
        
        //step 2: extract paths from assembled polygons
        for(PolyNode node = lastNode; node != null; node = node.GetNext()) {
            // Every kept node has its own children cut out below, so each nesting level is meshed
            // separately.
            if((ignoreHoles == false && node.IsHole == true) ||
                (ignoreFills == false && node.IsHole == false)) {
                //step 3: map extracted path from polytree to polygon
                List<PolygonPoint> polyPoints = new List<PolygonPoint>();
                for(int i=0; i < node.Contour.Count; i++) {
                    // Points stay on the scaled integer grid until the triangles are written out.
                    polyPoints.Add(new PolygonPoint(node.Contour[i].X, node.Contour[i].Y));
                }
                Polygon poly = new Polygon(polyPoints);
                
                //step 3.5: adding holes
                for(int c=0; c < node.Childs.Count; ++c) {
                    PolyNode child = node.Childs[c];
                    // The nudge stays on the child node, which the walk later visits and
                    // triangulates in its own turn.
                    edgeShrink(ref child);
                    List<PolygonPoint> holePolyPoints = new List<PolygonPoint>();
                    for(int i=0; i < child.Contour.Count; i++) {
                        holePolyPoints.Add(new PolygonPoint(child.Contour[i].X, child.Contour[i].Y));
                    }
                    poly.AddHole(new Polygon(holePolyPoints));
                }
                
                //step 4: triangulate mapped polygon
                P2T.Triangulate(poly);
                List<DelaunayTriangle> polygonTris = (List<DelaunayTriangle>)poly.Triangles;
                for(int t=0; t < polygonTris.Count; ++t) {
                    DelaunayTriangle tri = polygonTris[t];
                    // Three points per triangle, scaled back down, so the output length is always
                    // a multiple of three.
                    outputTriangles.Add(new PolygonPoint(
                                    tri.Points[0].X * CLIPPER_SCALE_FACT_INVERSE,
                                    tri.Points[0].Y * CLIPPER_SCALE_FACT_INVERSE));
                    outputTriangles.Add(new PolygonPoint(
                                    tri.Points[1].X * CLIPPER_SCALE_FACT_INVERSE,
                                    tri.Points[1].Y * CLIPPER_SCALE_FACT_INVERSE));
                    outputTriangles.Add(new PolygonPoint(
                                    tri.Points[2].X * CLIPPER_SCALE_FACT_INVERSE,
                                    tri.Points[2].Y * CLIPPER_SCALE_FACT_INVERSE));
                }
            }
        }

        // False means no node produced a triangle.
        if(outputTriangles.Count == 0) {
            return false;
        }
        return true;
    }
    #endregion
}
