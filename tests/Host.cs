using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Xunit;

// Commands read their prompts' answers from standard input, which the tests replace.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  internal static class Host
  {
    public static Point3d P(double x, double y, double z = 0) => new Point3d(x, y, z);

    public static PolylineCurve Poly(params Point3d[] points) => new PolylineCurve(new Polyline(points));

    /// <summary>Runs a command by name, as its user types it, with these lines typed at its prompts.</summary>
    public static bool Run(string command, params string[] typed)
    {
      Console.SetIn(new StringReader(string.Join("\n", typed) + "\n"));
      return RhinoApp.RunScript(command, false);
    }

    public static void Near(IEnumerable<Point3d> expected, IEnumerable<Point3d> actual)
    {
      Assert.Equal(expected.Count(), actual.Count());
      Assert.All(expected.Zip(actual, (e, a) => e.DistanceTo(a)), d => Assert.True(d < 1e-9, d.ToString()));
    }
  }
}
