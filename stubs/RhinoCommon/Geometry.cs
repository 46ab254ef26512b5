// Stand-in for the Rhino host's SDK (RhinoCommon): points, vectors, polylines and polyline curves,
// point clouds and meshes, with the computations that the plug-ins call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Geometry.Intersect;

namespace Rhino.Geometry
{
  public enum CurveOrientation { Undefined = 0, Clockwise = -1, CounterClockwise = 1 }

  public enum PointContainment { Unset, Inside, Outside, Coincident }

  public enum RegionContainment { Disjoint, MutualIntersection, AInsideB, BInsideA }

  public struct Point3d
  {
    public Point3d(double x, double y, double z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }

    public double DistanceTo(Point3d other) => (this - other).Length;

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z);

    public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Point3d operator +(Point3d a, Vector3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Point3d operator *(Point3d a, double t) => new Point3d(a.X * t, a.Y * t, a.Z * t);
    public static Point3d operator /(Point3d a, double t) => new Point3d(a.X / t, a.Y / t, a.Z / t);
  }

  public struct Vector3d
  {
    public Vector3d(double x, double y, double z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public double X { get; }
    public double Y { get; }
    public double Z { get; }
    public double Length => Math.Sqrt(this * this);

    public static Vector3d CrossProduct(Vector3d a, Vector3d b) => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

    /// <summary>The angle between the vectors in radians, from 0 to π; NaN when one has no length.</summary>
    public static double VectorAngle(Vector3d a, Vector3d b) => Math.Acos(Math.Max(-1, Math.Min(1, a * b / (a.Length * b.Length))));

    public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
    public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
  }

  public struct Plane
  {
    public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
    {
      Origin = origin;
      XAxis = xDirection;
      YAxis = yDirection;
      ZAxis = Vector3d.CrossProduct(xDirection, yDirection);
    }

    public static Plane WorldXY => new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));

    public Point3d Origin { get; }
    public Vector3d XAxis { get; }
    public Vector3d YAxis { get; }
    public Vector3d ZAxis { get; }

    /// <summary>A point's coordinates in this plane: along its X, Y and Z axes from its origin.</summary>
    internal Point3d Coordinates(Point3d point)
    {
      var v = point - Origin;
      return new Point3d(v * XAxis, v * YAxis, v * ZAxis);
    }

    /// <summary>A point's coordinates in this plane, dropped onto it.</summary>
    internal Point3d Flatten(Point3d point)
    {
      var c = Coordinates(point);
      c.Z = 0;
      return c;
    }
  }

  public struct Interval
  {
    public Interval(double t0, double t1)
    {
      Min = Math.Min(t0, t1);
      Max = Math.Max(t0, t1);
    }

    public double Min { get; }
    public double Max { get; }
  }

  public struct BoundingBox
  {
    public BoundingBox(IEnumerable<Point3d> points)
    {
      var list = points.ToList();
      Min = new Point3d(list.Min(p => p.X), list.Min(p => p.Y), list.Min(p => p.Z));
      Max = new Point3d(list.Max(p => p.X), list.Max(p => p.Y), list.Max(p => p.Z));
    }

    public Point3d Min { get; }
    public Point3d Max { get; }
  }

  public struct Line
  {
    public Line(Point3d from, Point3d to)
    {
      From = from;
      To = to;
    }

    public Point3d From { get; }
    public Point3d To { get; }

    /// <summary>The parameter of the nearest point on the infinite line; 0 at From, 1 at To.</summary>
    public double ClosestParameter(Point3d testPoint)
    {
      var d = To - From;
      var length2 = d * d;
      return length2 == 0 ? 0 : (testPoint - From) * d / length2;
    }

    public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment)
    {
      var t = ClosestParameter(testPoint);
      if (limitToFiniteSegment) t = Math.Max(0, Math.Min(1, t));
      return testPoint.DistanceTo(PointAt(t));
    }

    public Point3d PointAt(double t) => From + (To - From) * t;
  }

  /// <summary>A polyline: its parameter counts segments, so 2.5 is halfway along the third segment.</summary>
  public class Polyline : Point3dList
  {
    public Polyline(IEnumerable<Point3d> collection) : base(collection)
    {
    }

    /// <summary>Closed when it has more than two points and its last point is its first.</summary>
    public bool IsClosed => Count > 2 && this[0].DistanceTo(this[Count - 1]) == 0;

    public int SegmentCount => Math.Max(Count - 1, 0);

    public double ClosestParameter(Point3d testPoint)
    {
      double best = double.MaxValue, parameter = 0;
      for (var i = 0; i < SegmentCount; i++)
      {
        var segment = SegmentAt(i);
        var t = Math.Max(0, Math.Min(1, segment.ClosestParameter(testPoint)));
        var distance = testPoint.DistanceTo(segment.PointAt(t));
        if (distance < best)
        {
          best = distance;
          parameter = i + t;
        }
      }

      return parameter;
    }

    public Point3d PointAt(double t)
    {
      var i = Math.Max(0, Math.Min(SegmentCount - 1, (int) Math.Floor(t)));
      return SegmentAt(i).PointAt(t - i);
    }

    public Line SegmentAt(int index) => new Line(this[index], this[index + 1]);
  }

  public abstract class GeometryBase
  {
    public ObjectType ObjectType => this is Point ? ObjectType.Point : this is PointCloud ? ObjectType.PointSet : this is Curve ? ObjectType.Curve : ObjectType.Mesh;
  }

  public class Point : GeometryBase
  {
    public Point(Point3d location)
    {
      Location = location;
    }

    public Point3d Location { get; set; }
  }

  public class PointCloudItem
  {
    internal PointCloudItem(Point3d location)
    {
      Location = location;
    }

    public Point3d Location { get; }
  }

  public class PointCloud : GeometryBase
  {
    private readonly List<Point3d> _points;

    public PointCloud()
    {
      _points = new List<Point3d>();
    }

    public PointCloud(IEnumerable<Point3d> points)
    {
      _points = points.ToList();
    }

    public int Count => _points.Count;

    public PointCloudItem this[int index] => new PointCloudItem(_points[index]);

    public void Add(Point3d point) => _points.Add(point);
  }

  /// <summary>Every curve here is a polyline, held as its points.</summary>
  public abstract class Curve : GeometryBase
  {
    /// <summary>How far from the curve a point is still counted as on it.</summary>
    private const double Tolerance = 1e-9;

    internal readonly Polyline Points;

    protected Curve(IEnumerable<Point3d> points)
    {
      Points = new Polyline(points);
    }

    public bool IsClosed => Points.IsClosed;

    /// <summary>Valid with at least two points and no zero-length segment.</summary>
    public bool IsValid => Points.Count > 1 && Enumerable.Range(1, Points.SegmentCount).All(i => Points[i].DistanceTo(Points[i - 1]) > 0);

    /// <summary>Crossing or touching boundaries intersect; otherwise one holds the other or they are apart.</summary>
    public static RegionContainment PlanarClosedCurveRelationship(Curve curveA, Curve curveB, Plane testPlane, double tolerance)
    {
      var a = curveA.Flatten(testPlane);
      var b = curveB.Flatten(testPlane);
      if (Intersection.CurveCurve(a, b, tolerance, tolerance).Count > 0) return RegionContainment.MutualIntersection;
      if (b.Contains(a.Points[0]) == PointContainment.Inside) return RegionContainment.AInsideB;
      if (a.Contains(b.Points[0]) == PointContainment.Inside) return RegionContainment.BInsideA;
      return RegionContainment.Disjoint;
    }

    /// <summary>The orientation of a closed curve seen down the plane's Z axis, from its signed area.</summary>
    public CurveOrientation ClosedCurveOrientation(Plane plane)
    {
      if (!IsClosed) return CurveOrientation.Undefined;
      var p = Flatten(plane).Points;
      var area = Enumerable.Range(1, p.SegmentCount).Sum(i => p[i - 1].X * p[i].Y - p[i].X * p[i - 1].Y);
      return (CurveOrientation) Math.Sign(area);
    }

    /// <summary>The nearest point's parameter; false when it is farther than a positive maximum distance.</summary>
    public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
    {
      t = Points.ClosestParameter(testPoint);
      return maximumDistance <= 0 || testPoint.DistanceTo(PointAt(t)) <= maximumDistance;
    }

    /// <summary>Where a point lies against the closed curve in the world XY plane; Unset for an open curve.</summary>
    public PointContainment Contains(Point3d testPoint)
    {
      if (!IsClosed) return PointContainment.Unset;
      var flat = Flatten(Plane.WorldXY).Points;
      var q = Plane.WorldXY.Flatten(testPoint);
      if (q.DistanceTo(flat.PointAt(flat.ClosestParameter(q))) <= Tolerance) return PointContainment.Coincident;
      var inside = false;
      for (var i = 1; i < flat.Count; i++)
      {
        Point3d a = flat[i - 1], b = flat[i];
        if (a.Y > q.Y != b.Y > q.Y && q.X < a.X + (q.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
          inside = !inside;
      }

      return inside ? PointContainment.Inside : PointContainment.Outside;
    }

    /// <summary>The box of the curve's points in the plane's coordinates.</summary>
    public BoundingBox GetBoundingBox(Plane plane) => new BoundingBox(Points.Select(plane.Coordinates));

    public bool IsPolyline() => Points.Count > 1;

    public Point3d PointAt(double t) => Points.PointAt(t);

    public bool Reverse()
    {
      Points.Reverse();
      return true;
    }

    public bool TryGetPolyline(out Polyline polyline)
    {
      polyline = new Polyline(Points);
      return IsPolyline();
    }

    private Curve Flatten(Plane plane) => new PolylineCurve(new Polyline(Points.Select(plane.Flatten)));
  }

  public class PolylineCurve : Curve
  {
    public PolylineCurve(Polyline polyline) : base(polyline)
    {
    }
  }

  public struct MeshFace
  {
    public MeshFace(int a, int b, int c, int d)
    {
      A = a;
      B = b;
      C = c;
      D = d;
    }

    public int A { get; }
    public int B { get; }
    public int C { get; }
    public int D { get; }

    /// <summary>A triangle repeats its third vertex as its fourth.</summary>
    public bool IsQuad => C != D;
  }

  public class Mesh : GeometryBase
  {
    public MeshFaceList Faces { get; } = new MeshFaceList();
    public MeshVertexList Vertices { get; } = new MeshVertexList();

    public void Append(Mesh other)
    {
      var n = Vertices.Count;
      Vertices.AddRange(other.Vertices);
      foreach (var f in other.Faces)
        Faces.Add(new MeshFace(f.A + n, f.B + n, f.C + n, f.D + n));
    }

    public BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Vertices);
  }
}

namespace Rhino.Geometry.Collections
{
  public class MeshVertexList : List<Point3d>
  {
  }

  public class MeshFaceList : List<MeshFace>
  {
    public int AddFace(int vertex1, int vertex2, int vertex3) => AddFace(vertex1, vertex2, vertex3, vertex3);

    public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4)
    {
      Add(new MeshFace(vertex1, vertex2, vertex3, vertex4));
      return Count - 1;
    }
  }
}

namespace Rhino.Collections
{
  public class Point3dList : List<Point3d>
  {
    public Point3dList()
    {
    }

    public Point3dList(IEnumerable<Point3d> collection) : base(collection)
    {
    }

    /// <summary>The index of the nearest point, the first of equally near ones; -1 when empty.</summary>
    public int ClosestIndex(Point3d testPoint)
    {
      var best = -1;
      for (var i = 0; i < Count; i++)
        if (best < 0 || testPoint.DistanceTo(this[i]) < testPoint.DistanceTo(this[best]))
          best = i;
      return best;
    }
  }
}
