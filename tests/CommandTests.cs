/*
 * Runs the NodeMatch and Drop commands by name, typing answers at their prompts, then checks the
 * document's objects and point locations. Objects are numbered in the order they are added, so the
 * numbers serve both as the answers typed at selection prompts and as proof of which objects were
 * replaced or kept.
 */
using System.Linq;
using Drop;
using Match;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Xunit;
using static Tests.Host;

namespace Tests
{
  public class CommandTests
  {
    /// <summary>
    /// Returns the locations of the document's point objects, in the order they were added.
    /// </summary>
    private static Point3d[] Points(RhinoDoc doc) => doc.Objects.FindByObjectType(ObjectType.Point).Select(o => ((Point) o.Geometry).Location).ToArray();

    [Fact]
    public void NodeMatchMovesPointsInRangeOntoTheNearerCurve()
    {
      var doc = RhinoDoc.Create(null);
      doc.Objects.AddPointCloud(new PointCloud(new[] {P(1, 3), P(9, 4), P(3, 20)}));
      doc.Objects.AddCurve(Poly(P(0, 0), P(0, 10)));
      doc.Objects.AddCurve(Poly(P(10, 0), P(10, 10)));
      new matchCommand();

      // A curve's number at the cloud prompt is refused and the prompt asks again.
      Assert.True(Run("NodeMatch", "Range=5", "2", "1", "2 3"));

      // The cloud and curves were numbered 1 to 3, so serial 4 shows the cloud was replaced. With
      // range 5, (1,3) and (9,4) lie 1 from x=0 and x=10 and snap to those lines. (3,20) lies over
      // 10 past the nearer end (0,10), so it stays where it is.
      var cloud = Assert.Single(doc.Objects.FindByObjectType(ObjectType.PointCloud));
      Assert.Equal(4u, cloud.RuntimeSerialNumber);
      var pc = (PointCloud) cloud.Geometry;
      Near(new[] {P(0, 3), P(10, 4), P(3, 20)}, Enumerable.Range(0, pc.Count).Select(i => pc[i].Location));
    }

    [Fact]
    public void NodeMatchCancelledAtEitherPromptLeavesTheDocument()
    {
      var doc = RhinoDoc.Create(null);
      doc.Objects.AddPointCloud(new PointCloud(new[] {P(1, 3)}));
      doc.Objects.AddCurve(Poly(P(0, 0), P(0, 10)));
      new matchCommand();

      Assert.False(Run("NodeMatch", ""));
      Assert.False(Run("NodeMatch", "1", ""));
      Assert.Equal(new uint[] {1, 2}, doc.Objects.Select(o => o.RuntimeSerialNumber));
    }

    /// <summary>
    /// The upper mesh at z 10 is object 1 and the lower mesh at z 0 is object 2. Points 3 and 4 sit
    /// at z 20, and (30,5) lies outside both 10 by 10 squares.
    /// </summary>
    private static RhinoDoc StackedMeshes()
    {
      var doc = RhinoDoc.Create(null);
      foreach (var z in new[] {10.0, 0.0})
      {
        var mesh = new Mesh();
        mesh.Vertices.AddRange(new[] {P(0, 0, z), P(10, 0, z), P(10, 10, z), P(0, 10, z)});
        mesh.Faces.AddFace(0, 1, 2, 3);
        doc.Objects.AddMesh(mesh);
      }

      doc.Objects.AddPoint(P(2, 7, 20));
      doc.Objects.AddPoint(P(30, 5, 20));
      new DropCommand();
      return doc;
    }

    [Fact]
    public void DropTopLandsPickedPointsOnTheUpperMeshAndDeletesMisses()
    {
      var doc = StackedMeshes();
      Assert.True(Run("Drop", "1 2", "3 4"));
      Near(new[] {P(2, 7, 10)}, Points(doc));
    }

    [Fact]
    public void DropBottomWithSelectAllLandsEveryPointOnTheLowerMesh()
    {
      var doc = StackedMeshes();
      doc.Objects.AddPoint(P(8, 1, -5));
      // Direction turns the landing onto the lower mesh, and Select takes every point, including
      // (8,1,-5) below both meshes. (30,5,20) still misses and is deleted.
      Assert.True(Run("Drop", "Direction", "1 2", "Select"));
      Near(new[] {P(2, 7, 0), P(8, 1, 0)}, Points(doc));
    }
  }
}
