// Stand-in for the Rhino host's SDK (RhinoCommon): polyline crossings and overlaps, and where a line
// crosses a mesh.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
  public class IntersectionEvent
  {
    public bool IsOverlap { get; internal set; }

    /// <summary>Where the event lies on the first curve; for an overlap, its start.</summary>
    public double ParameterA { get; internal set; }

    public Interval OverlapA { get; internal set; }
  }

  public class CurveIntersections : List<IntersectionEvent>
  {
    /// <summary>Adds the crossing, touch or overlap of segment a, number i of the first curve, with b.</summary>
    internal void AddSegments(Line a, int i, Line b, double tolerance)
    {
      tolerance = Math.Max(tolerance, 1e-9);
      Vector3d u = a.To - a.From, v = b.To - b.From, r = a.From - b.From;
      double uu = u * u, vv = v * v, uv = u * v, ur = u * r, vr = v * r;
      if (uu == 0 || vv == 0) return;
      var denominator = uu * vv - uv * uv;
      if (denominator <= 1e-12 * uu * vv)
      {
        // Parallel: an overlap when they lie on one line and share more than the tolerance.
        double t0 = a.ClosestParameter(b.From), t1 = a.ClosestParameter(b.To);
        if (b.From.DistanceTo(a.PointAt(t0)) > tolerance) return;
        double lo = Math.Max(0, Math.Min(t0, t1)), hi = Math.Min(1, Math.Max(t0, t1));
        if ((hi - lo) * Math.Sqrt(uu) > tolerance)
          Add(new IntersectionEvent {IsOverlap = true, ParameterA = i + lo, OverlapA = new Interval(i + lo, i + hi)});
        else if ((lo - hi) * Math.Sqrt(uu) <= tolerance)
          Add(i + (lo + hi) / 2);
        return;
      }

      // The nearest points of the two segments, as parameters s on a and t on b.
      var s = Math.Max(0, Math.Min(1, (uv * vr - vv * ur) / denominator));
      var t = (uv * s + vr) / vv;
      if (t < 0 || t > 1)
      {
        t = Math.Max(0, Math.Min(1, t));
        s = Math.Max(0, Math.Min(1, (uv * t - ur) / uu));
      }

      if (a.PointAt(s).DistanceTo(b.PointAt(t)) <= tolerance) Add(i + s);
    }

    /// <summary>A crossing is kept once, though it may be found on both segments at a vertex.</summary>
    private void Add(double parameterA)
    {
      if (!this.Any(e => !e.IsOverlap && Math.Abs(e.ParameterA - parameterA) < 1e-9))
        Add(new IntersectionEvent {ParameterA = parameterA, OverlapA = new Interval(parameterA, parameterA)});
    }
  }

  public static class Intersection
  {
    public static CurveIntersections CurveCurve(Curve curveA, Curve curveB, double tolerance, double overlapTolerance)
    {
      var events = new CurveIntersections();
      for (var i = 0; i < curveA.Points.SegmentCount; i++)
      for (var j = 0; j < curveB.Points.SegmentCount; j++)
        events.AddSegments(curveA.Points.SegmentAt(i), i, curveB.Points.SegmentAt(j), tolerance);
      return events;
    }

    /// <summary>Crossings and overlaps of segments that are not neighbours; tolerance 0 means exact.</summary>
    public static CurveIntersections CurveSelf(Curve curve, double tolerance)
    {
      var events = new CurveIntersections();
      var n = curve.Points.SegmentCount;
      for (var i = 0; i < n; i++)
      for (var j = i + 2; j < n; j++)
        if (!(curve.IsClosed && i == 0 && j == n - 1))
          events.AddSegments(curve.Points.SegmentAt(i), i, curve.Points.SegmentAt(j), tolerance);
      return events;
    }

    /// <summary>Every point where the segment crosses a face, sorted from the line's start, with each point's face.</summary>
    public static Point3d[] MeshLine(Mesh mesh, Line line, out int[] faceIds)
    {
      var hits = new List<Tuple<double, int>>();
      for (var f = 0; f < mesh.Faces.Count; f++)
      {
        var face = mesh.Faces[f];
        var t = Cross(line, mesh.Vertices[face.A], mesh.Vertices[face.B], mesh.Vertices[face.C]);
        if (double.IsNaN(t) && face.IsQuad) t = Cross(line, mesh.Vertices[face.A], mesh.Vertices[face.C], mesh.Vertices[face.D]);
        if (!double.IsNaN(t)) hits.Add(Tuple.Create(t, f));
      }

      hits.Sort();
      faceIds = hits.Select(h => h.Item2).ToArray();
      return hits.Select(h => line.PointAt(h.Item1)).ToArray();
    }

    /// <summary>The line parameter where the segment crosses the triangle abc, or NaN where it does not.</summary>
    private static double Cross(Line line, Point3d a, Point3d b, Point3d c)
    {
      Vector3d d = line.To - line.From, e1 = b - a, e2 = c - a, p = Vector3d.CrossProduct(d, e2);
      var det = e1 * p;
      if (Math.Abs(det) < 1e-12) return double.NaN;
      var s = line.From - a;
      var q = Vector3d.CrossProduct(s, e1);
      double u = s * p / det, v = d * q / det, t = e2 * q / det;
      return u < 0 || v < 0 || u + v > 1 || t < 0 || t > 1 ? double.NaN : t;
    }
  }
}
