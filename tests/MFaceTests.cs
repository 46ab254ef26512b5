/*
 * Checks MFace outlines: their centre and containment, vertex simplifying, placing points on the
 * outline, picking spacing from nested regions, and joining inner lines and points into shared
 * vertices and segments. MFace.SetUseAngle and RegionParameter.Percentage are static and persist
 * between tests, so each test that relies on them sets them first.
 */
using System;
using System.Collections.Generic;
using MMESH;
using Rhino.Collections;
using Rhino.Geometry;
using Xunit;
using static Tests.Host;

namespace Tests
{
  public class MFaceTests
  {
    /// <summary>
    /// Builds a closed counter-clockwise square of five vertices, the first repeated last, with its
    /// lower-left corner at (x, y).
    /// </summary>
    private static Curve Square(double size, double x = 0, double y = 0) => Poly(P(x, y), P(x + size, y), P(x + size, y + size), P(x, y + size), P(x, y));

    private static Polyline Line(params Point3d[] points) => new Polyline(points);

    [Fact]
    public void FaceHoldsItsOutlineACentreInsideItAndWhatItContains()
    {
      var square = new MFace(Square(10), true, false);
      Assert.Equal(5, square.Polyline.Count);
      Near(new[] {P(5, 5)}, new[] {square.Center});
      Near(new[] {P(2, 2, 1)}, new[] {new MFace(Poly(P(0, 0, 1), P(6, 0, 1), P(0, 6, 1), P(0, 0, 1)), false, false).Center});
      // The average of this U's vertices lies in its notch, outside it.
      var u = Poly(P(0, 0), P(10, 0), P(10, 10), P(8, 10), P(8, 2), P(2, 2), P(2, 10), P(0, 10), P(0, 0));
      foreach (var regular in new[] {true, false})
      {
        var face = new MFace(u, regular, false);
        Assert.True(face.Contains(face.Center));
      }

      Assert.False(square.Contains(P(15, 5)));
      Assert.True(square.Contains(new MFace(Square(2, 3, 3), true, false)));
      Assert.False(square.Contains(new MFace(Square(2, 20, 20), true, false)));
    }

    [Fact]
    public void SimplyfyRemovesCloseVerticesKeepingOpenEndsAndClosedLinesClosed()
    {
      MFace.SetUseAngle(false);
      var open = Line(P(0, 0), P(0.1, 0), P(5, 0), P(9.9, 0), P(10, 0));
      // At tolerance 0.5, (0.1,0) and (9.9,0) are dropped for being too close to a neighbour, but
      // both ends stay.
      Assert.True(MFace.Simplyfy(open, 0.5));
      Near(new[] {P(0, 0), P(5, 0), P(10, 0)}, open);

      var closed = Line(P(0, 0), P(10, 0), P(10, 10), P(0, 10), P(0, 0.1), P(0, 0));
      Assert.True(MFace.Simplyfy(closed, 0.5));
      Assert.True(closed.IsClosed);
      Assert.Equal(5, closed.Count);

      Assert.False(MFace.Simplyfy(Line(P(0, 0), P(10, 0), P(10, 0.1), P(0, 0)), 0.5));

      MFace.SetUseAngle(true);
      var bent = Line(P(0, 0), P(5, 0.01), P(10, 0), P(10, 10));
      Assert.True(MFace.Simplyfy(bent, 0.5));
      Near(new[] {P(0, 0), P(10, 0), P(10, 10)}, bent);
      // Angle mode is switched back off because the setting outlives this test.
      MFace.SetUseAngle(false);
    }

    [Fact]
    public void PointsMoveANearVertexOrAreInsertedAndClosedLinesStayClosed()
    {
      var line = Line(P(0, 0), P(10, 0), P(10, 10), P(0, 10), P(0, 0));
      // Parameter 0.5 is halfway along segment 0, at (5,0), and no vertex lies within 1.0, so that
      // point is inserted at index 1. Parameter 4.95 then lands at (0,0.5), within 1.0 of vertex
      // 0, so that vertex and the closing vertex move there.
      Assert.Equal(1, MFace.AddPoint(line, 0.5, 1.0));
      Assert.Equal(0, MFace.AddPoint(line, 4.95, 1.0));
      Near(new[] {P(0, 0.5), P(5, 0), P(10, 0), P(10, 10), P(0, 10), P(0, 0.5)}, line);

      // At parameter 0.01, vertex (0,0.5) lies within 0.5, so it is replaced along with the
      // closing vertex. At parameter 2.5 no vertex lies within 0.5 of (10,5), so (10.2,5) is
      // inserted.
      MFace.InsertPoint(line, 0.01, P(0.1, 0.4), 0.5);
      MFace.InsertPoint(line, 2.5, P(10.2, 5), 0.5);
      Near(new[] {P(0.1, 0.4), P(5, 0), P(10, 0), P(10.2, 5), P(10, 10), P(0, 10), P(0.1, 0.4)}, line);

      var face = new MFace(Square(10), true, false);
      Assert.True(face.InsertPoint(P(5, 0.1), 0.5));
      Assert.False(face.InsertPoint(P(5, 3), 0.5));
      var nodes = new List<Point3d> {P(10, 5), P(20, 20)};
      // Placed nodes are removed from the list: (10,5) lies on the right edge, and (20,20) is left
      // over.
      face.InsertNodes(nodes, true);
      Assert.Equal(new[] {P(20, 20)}, nodes);
      Near(new[] {P(0, 0), P(5, 0.1), P(10, 0), P(10, 5), P(10, 10), P(0, 10), P(0, 0)}, face.Outline.TryGetPolyline(out var pl) ? pl : null);
    }

    [Fact]
    public void SpacingComesFromTheDeepestRegionHoldingTheWholeOutline()
    {
      Assert.Equal(1.0, RegionParameter.GetDistanceTolrance(Math.Sqrt(3)), 12);
      RegionParameter.Percentage(0.5);
      var parameters = new List<Tuple<Curve, RegionParameter>>();
      // Parameters 0 to 3 are the 100 square, the 50 square inside it, a 10 square at (5,5) inside
      // that, and a 10 square at (70,70). The tree nests the same indices.
      foreach (var (outline, area) in new[] {(Square(100), 400.0), (Square(50), 100.0), (Square(10, 5, 5), 4.0), (Square(10, 70, 70), 9.0)})
        parameters.Add(Tuple.Create(outline, new RegionParameter(area)));
      var tree = new TreeNode(0) {new TreeNode(1) {new TreeNode(2)}, new TreeNode(3)};

      // Each 2 by 2 face takes the deepest region holding it whole: area 4 at 6, the 50 square at
      // 30, only the 100 square at 60, and the square at 70 for 72.
      foreach (var (x, area) in new[] {(6.0, 4.0), (30.0, 100.0), (60.0, 400.0), (72.0, 9.0)})
      {
        var face = new MFace(Square(2, x, x), true, false);
        Assert.True(face.Findparameter(parameters, tree));
        Assert.Equal(area, face.Parameter.Area);
        Assert.Equal(RegionParameter.GetDistanceTolrance(area * 0.5), face.Parameter.Tolrance, 12);
        face.SetFaultWidth(1.0);
        Assert.False(face.NotFault);
        // SetFaultWidth overrides the region found, so width 1.0 gives tolerance 0.5 and area
        // √3/4.
        Assert.Equal(0.5, face.Parameter.Tolrance);
        Assert.Equal(Math.Sqrt(3) / 4, face.Parameter.Area, 12);
      }
    }

    [Fact]
    public void InnerLinesAndPointsJoinTheOutlineAsSharedVerticesAndSegments()
    {
      RegionParameter.Percentage(1.0);
      var face = new MFace(Square(10), true, false);
      face.Findparameter(new List<Tuple<Curve, RegionParameter>> {Tuple.Create(Square(10), new RegionParameter(0.1))}, new TreeNode(0));
      foreach (var line in new[] {Line(P(2, 4), P(8, 4)), Line(P(2, 6), P(8, 6)), Line(P(4, 2), P(4, 8)), Line(P(6, 2), P(6, 8))})
        face.AddLine(line);
      foreach (var point in new[] {P(3, 4), P(7, 7), P(7.1, 7), P(5, 5)})
        face.AddPoint(point, 0.1);

      var vertices = new Point3dList();
      var segments = new List<int>();
      // Before CheckPoints and CheckLines, only the four outline corners come out, and the last
      // segment closes back to 0.
      face.AppendBrepFace(vertices, segments, false);
      Assert.Equal(4, vertices.Count);
      Assert.Equal(new[] {0, 1, 1, 2, 2, 3, 3, 0}, segments);

      face.CheckPoints();
      face.CheckLines();
      vertices.Clear();
      segments.Clear();
      face.AppendBrepFace(vertices, segments, true);
      // Each line crossing becomes one vertex shared by both lines' segments, such as (4,4) at 6.
      // (3,4) splits the y 4 line, (7,7) and (7.1,7) merge into (7.05,7), and lone points add
      // vertices but no segments.
      Near(new[]
      {
        P(0, 0), P(10, 0), P(10, 10), P(0, 10), P(2, 4), P(3, 4), P(4, 4), P(6, 4), P(8, 4), P(2, 6), P(4, 6), P(6, 6), P(8, 6),
        P(4, 2), P(4, 8), P(6, 2), P(6, 8), P(7.05, 7), P(5, 5)
      }, vertices);
      Assert.Equal(new[] {0, 1, 1, 2, 2, 3, 3, 0, 4, 5, 5, 6, 6, 7, 7, 8, 9, 10, 10, 11, 11, 12, 13, 6, 6, 10, 10, 14, 15, 7, 7, 11, 11, 16}, segments);

      // The last point merges into the midpoint of the two before it, an earlier point.
      var merged = new MFace(Square(10), true, false);
      merged.Findparameter(new List<Tuple<Curve, RegionParameter>> {Tuple.Create(Square(10), new RegionParameter(Math.Sqrt(3)))}, new TreeNode(0));
      foreach (var point in new[] {P(9, 9), P(1, 1), P(1.9, 1), P(2.4, 1)})
        merged.AddPoint(point, 1.0);
      merged.CheckPoints();
      vertices.Clear();
      merged.AppendBrepFace(vertices, segments, true);
      // With tolerance 1.0, (1,1) and (1.9,1) merge into (1.45,1), which lies 0.95 from (2.4,1)
      // and merges with it into (1.925,1).
      Near(new[] {P(0, 0), P(10, 0), P(10, 10), P(0, 10), P(9, 9), P(1.925, 1)}, vertices);
    }
  }
}
