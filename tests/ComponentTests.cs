/*
 * Solves the Region and Fault components with their inputs set and checks the single output, the
 * error raised for bad outlines, and that each component, parameter and Info icon is 24 by 24.
 * Inputs are set by position, with the outline or centreline list first. An input left null stays
 * unconnected.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using MMESH;
using Rhino.Geometry;
using Xunit;
using static Tests.Host;

namespace Tests
{
  public class ComponentTests
  {
    /// <summary>
    /// As listed the square runs counter-clockwise in the XY plane, and reversing its vertices
    /// makes it clockwise.
    /// </summary>
    private static Curve Square(bool clockwise)
    {
      var points = new[] {P(0, 0), P(10, 0), P(10, 10), P(0, 10), P(0, 0)};
      return Poly(clockwise ? points.Reverse().ToArray() : points);
    }

    /// <summary>Sets the inputs that are given, leaving the others unconnected, and solves once.</summary>
    private static List<object> Solve(GH_Component component, params object[][] inputs)
    {
      for (var i = 0; i < inputs.Length; i++)
        if (inputs[i] != null) component.Params.Input[i].SetPersistentData(inputs[i]);
      component.ComputeData();
      return component.Params.Output[0].VolatileData;
    }

    [Fact]
    public void RegionTurnsOutlinesCounterClockwiseAndCarriesAreaAndPrimary()
    {
      var inner = Poly(P(2, 2), P(5, 2), P(3, 5), P(2, 2));
      // The square is clockwise and the triangle (2,2),(5,2),(3,5) is already counter-clockwise,
      // yet both must come out counter-clockwise.
      var region = (RegionParam) Assert.Single(Solve(new Region(), new object[] {Square(true), inner}, new object[] {2.5}));
      Assert.All(region.Outline, c => Assert.Equal(CurveOrientation.CounterClockwise, c.ClosedCurveOrientation(Plane.WorldXY)));
      Assert.Equal(2.5, region.Area);
      Assert.False(region.IsPrimary);
      // A null entry is skipped, and stays in the output.
      Assert.Null(((RegionParam) Assert.Single(Solve(new Region(), new object[] {Square(false), null, inner}))).Outline[1]);

      var primary = (RegionParam) Assert.Single(Solve(new Region(), new object[] {Square(false)}, null, new object[] {true}));
      Assert.True(primary.IsPrimary);
      Assert.Equal(0.0, primary.Area);
    }

    /// <summary>
    /// Each case gives the failure message, the outline list and the primary flag. Only the first
    /// case sets primary, and it does so with two separate closed outlines.
    /// </summary>
    public static IEnumerable<object[]> Rejected => new[]
    {
      new object[] {"two primary outlines", new[] {Square(false), Poly(P(20, 0), P(30, 0), P(30, 5), P(20, 0))}, true},
      new object[] {"an open outline", new[] {Poly(P(0, 0), P(10, 0), P(10, 10))}, false},
      new object[] {"two vertices", new[] {Poly(P(0, 0), P(10, 0), P(0, 0))}, false},
      new object[] {"a zero-length segment", new[] {Poly(P(0, 0), P(10, 0), P(10, 0), P(0, 10), P(0, 0))}, false},
      new object[] {"a self-crossing outline", new[] {Poly(P(0, 0), P(10, 10), P(10, 0), P(0, 10), P(0, 0))}, false},
      new object[] {"crossing outlines", new[] {Square(false), Poly(P(5, 5), P(15, 5), P(15, 15), P(5, 5))}, false}
    };

    [Theory]
    [MemberData(nameof(Rejected))]
    public void RegionRejectsBadOutlinesWithAnErrorAndNoOutput(string why, Curve[] outlines, bool primary)
    {
      var component = new Region();
      Assert.Empty(Solve(component, outlines, null, new object[] {primary}));
      // Each case must raise exactly one error, and the reason string names the case if this
      // fails.
      Assert.True(component.RuntimeMessages(GH_RuntimeMessageLevel.Error).Count == 1, why);
    }

    [Fact]
    public void FaultTurnsLinesCounterClockwiseWithTheDefaultWidth()
    {
      var fault = (FaultParameter) Assert.Single(Solve(new Fault(), new object[] {Square(true)}));
      // The width input is unconnected, so 20 comes from the component itself.
      Assert.Equal(20.0, fault.Width);
      Assert.Equal(CurveOrientation.CounterClockwise, Assert.Single(fault.Centerline).ClosedCurveOrientation(Plane.WorldXY));
    }

    [Fact]
    public void FaultRejectsAnInvalidPolyline()
    {
      var component = new Fault();
      // The last segment, from (5,0) to (5,0), has zero length.
      Assert.Empty(Solve(component, new object[] {Poly(P(0, 0), P(5, 0), P(5, 0))}, new object[] {4.0}));
      Assert.Single(component.RuntimeMessages(GH_RuntimeMessageLevel.Error));
    }

    [Fact]
    public void IconsLoadFromTheEmbeddedResources()
    {
      var icons = new GH_DocumentObject[] {new Region(), new Fault(), new RegionParam(), new FaultParameter()}.Select(o => o.Icon_24x24);
      Assert.All(icons.Append(new Info().Icon), icon => Assert.Equal(new System.Drawing.Size(24, 24), icon.Size));
    }
  }
}
