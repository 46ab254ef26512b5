/*
 * Models one planar region bounded by a closed polyline, plus extra interior polylines and points,
 * and prepares them for meshing. Findparameter picks a RegionParameter from a tree of boundary
 * curves. CheckPoints, CheckLines and SetFaultWidth read that Parameter, so they need
 * Findparameter to run first, because the constructor leaves it null. CheckPoints merges close
 * points, and CheckLines inserts intersection points into the lines. AppendBrepFace then emits
 * shared vertices and index-pair segments. Simplyfy's second pass is switched for all faces at
 * once by a static flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;


namespace MMESH
{
  public class MFace
  {
    /// <summary>
    /// Shared by every MFace and set through SetUseAngle; it turns on the area-based vertex removal
    /// pass in Simplyfy.
    /// </summary>
    private static bool _useangle;

    private readonly List<Polyline> _lines;
    private readonly List<Point3d> _points;
    /// <summary>
    /// Boundary polyline; _outline is a PolylineCurve rebuilt from it after each edit, so the two
    /// stay in step.
    /// </summary>
    private Polyline _line;

    private Curve _outline;

    #region Constructors

    public MFace(Curve curve, bool isregular, bool iscombine)
    {
      Parameter = null;
      NotFault = isregular;
      IsCombine = iscombine;
      _lines = new List<Polyline>();
      _points = new List<Point3d>();

      // A curve that is not a polyline leaves _outline null and Center unset.
      if (!curve.TryGetPolyline(out _line)) return;
      _outline = new PolylineCurve(_line);
      CreateCenter(isregular);
    }

    #endregion

    #region Properties

    public Point3d Center { get; private set; }
    public bool IsCombine { get; }

    public bool NotFault { get; set; }

    /// <summary>
    /// The setter rebuilds the boundary but does not recompute Center.
    /// </summary>
    public Curve Outline
    {
      get => _outline;
      set
      {
        value.TryGetPolyline(out _line);
        _outline = new PolylineCurve(_line);
      }
    }

    public RegionParameter Parameter { get; private set; }

    public Polyline Polyline => _line;

    #endregion

    #region Static Methods

    /// <summary>
    /// A polyline parameter's integer part is the segment index, so a new point goes in at the
    /// ceiling: para 2.3 inserts at index 3, between vertices 2 and 3. A point within tolerance of
    /// an existing vertex replaces it instead. For a closed line, the first and last copies are
    /// kept equal, and the vertex index is returned.
    /// </summary>
    public static int AddPoint(Polyline line, double para, double tolrance)
    {
      var isclosed = line.IsClosed;
      var pt = line.PointAt(para);
      var i = line.ClosestIndex(pt);

      if (line[i].DistanceTo(pt) < tolrance)
      {
        line[i] = pt;
      }
      else
      {
        i = (int) Math.Ceiling(para);
        line.Insert(i, pt);
      }

      if (isclosed)
      {
        if (i == 0) line[line.Count - 1] = line[0];
        else if (i == line.Count - 1) line[0] = line[line.Count - 1];
      }

      return i;
    }

    /// <summary>
    /// Reuses any vertex within a fixed 0.001 of the point, so faces that share corners share
    /// indices; otherwise it appends the point and returns the new index.
    /// </summary>
    private int addVertex(Point3d point, Point3dList vertices)
    {
      var n = 0;
      if (vertices.Count == 0)
        vertices.Add(point);
      else
      {
        n = vertices.ClosestIndex(point);
        if (point.DistanceTo(vertices[n]) > 0.001)
        {
          n = vertices.Count;
          vertices.Add(point);
        }
      }

      return n;
    }

    /// <summary>
    /// Like AddPoint, but it places a given point, which may lie off the line, and returns nothing.
    /// </summary>
    public static void InsertPoint(Polyline line, double para, Point3d point, double tolrance)
    {
      var i = line.ClosestIndex(point);
      // A closed polyline repeats its first point at the end, so moving one copy moves the other.
      if (i == 0 && line.IsClosed && line[0].DistanceTo(point) < tolrance) line[line.Count - 1] = point;

      if (line[i].DistanceTo(point) < tolrance)
        line[i] = point;
      else
        line.Insert((int) Math.Ceiling(para), point);
    }

    public static void SetUseAngle(bool usea)
    {
      _useangle = usea;
    }

    /// <summary>
    /// Walks backward and removes one point of each consecutive pair closer than tolerance. Open
    /// lines keep their end points by dropping the inner neighbour. Otherwise it drops whichever
    /// point of the pair has the smaller angle between the two outer neighbours. For closed lines
    /// those neighbours wrap to index 1 and Count-2, skipping the duplicate end point.
    /// </summary>
    public static bool Simplyfy(Polyline pl, double tolrance)
    {
      var isclosed = pl.IsClosed;

      for (var i = pl.Count - 1; i > 0; i--)
        if (pl[i].DistanceTo(pl[i - 1]) < tolrance)
        {
          if (!isclosed)
          {
            if (i == pl.Count - 1)
            {
              pl.RemoveAt(pl.Count - 2);
              continue;
            }

            if (i == 1)
            {
              pl.RemoveAt(1);
              continue;
            }
          }

          var i2 = i + 1;
          if (i2 > pl.Count - 1) i2 = 1;
          var i1 = i - 2;
          if (i1 < 0) i1 = pl.Count - 2;
          var v1 = pl[i1] - pl[i - 1];
          var v2 = pl[i2] - pl[i - 1];
          var v3 = pl[i1] - pl[i];
          var v4 = pl[i2] - pl[i];
          var ang1 = Vector3d.VectorAngle(v1, v2);
          var ang2 = Vector3d.VectorAngle(v3, v4);
          var i3 = i;
          if (ang1 < ang2) i3 = i - 1;
          // A closed polyline's last point repeats its first, so the first is removed instead.
          if (isclosed && i3 == pl.Count - 1) i3 = 0;
          pl.RemoveAt(i3);

          if (i3 == 0)
            pl[pl.Count - 1] = pl[0];

          // Too few points left, under 2, or under 4 for a closed line (three corners plus the
          // repeat), ends with false.
          if (pl.Count < 2 || pl.Count < 4 & isclosed) return false;
        }

      if (_useangle)
      {
        // Distance from the chord times chord length is twice the triangle's area, so a vertex
        // goes when that area is below 2·tol². Example: with tol 1, a point 0.5 off a chord of 6
        // gives 3 < 4 and is removed.
        var l = tolrance * tolrance * 4;
        for (var i = pl.Count - 2; i > 0; i--)
        {
          var line = new Line(pl[i - 1], pl[i + 1]);
          if (line.DistanceTo(pl[i], false) * pl[i - 1].DistanceTo(pl[i + 1]) < l)
            pl.RemoveAt(i);
        }

        if (isclosed)
        {
          var line = new Line(pl[1], pl[pl.Count - 2]);
          if (line.DistanceTo(pl[0], false) * pl[1].DistanceTo(pl[pl.Count - 2]) < l)
          {
            pl.RemoveAt(0);
            pl[pl.Count - 1] = pl[0];
          }
        }
      }

      // True when at least three corners remain on a closed line, or two points on an open one.
      if (pl.Count > 3 || !isclosed && pl.Count > 1) return true;

      return false;
    }

    #endregion

    #region Nonstatic Public Methods

    /// <summary>
    /// The polyline is stored by reference, so CheckLines later edits the caller's object.
    /// </summary>
    public void AddLine(Polyline line)
    {
      _lines.Add(line);
    }

    public void AddPoint(Point3d point, double tolrance)
    {
      _points.Add(point);
    }

    /// <summary>
    /// Segments are consecutive index pairs into vertices; the boundary is always added, and the
    /// extra lines and points only when extra is set.
    /// </summary>
    public bool AppendBrepFace(Point3dList vertices, List<int> segments, bool extra)
    {
      AddVerticesSegments(_line, vertices, segments);
      if (extra)
      {
        foreach (var line in _lines) AddVerticesSegments(line, vertices, segments);
        foreach (var point in _points) addVertex(point, vertices);
      }

      return true;
    }

    /// <summary>
    /// First, inserts each point that lies within tolerance of an extra line into that line. Then,
    /// for every ordered pair of lines, including each line with itself, it inserts their
    /// intersection points into both lines.
    /// </summary>
    public void CheckLines()
    {
      foreach (var pt in _points)
      foreach (var oline in _lines)
      {
        var para = oline.ClosestParameter(pt);
        if (pt.DistanceTo(oline.PointAt(para)) < Parameter.Tolrance)
          InsertPoint(oline, para, pt, Parameter.Tolrance);
      }

      foreach (var oline in _lines)
      {
        foreach (var cline in _lines)
        {
          // Made anew for each line, as the insertions below change oline.
          var curve1 = new PolylineCurve(oline);
          CurveIntersections events;

          if (oline == cline)
          {
            events = Intersection.CurveSelf(curve1, Parameter.Tolrance);
          }
          else
          {
            var curve2 = new PolylineCurve(cline);
            events = Intersection.CurveCurve(curve1, curve2, Parameter.Tolrance, Parameter.Tolrance);
          }

          if (events.Count > 0)
          {
            var paras = new List<Tuple<double, double>>();
            foreach (var e in events)
              if (e.IsOverlap)
              {
                // An overlap shorter than tolerance is reduced to a single point at its midpoint.
                if (curve1.PointAt(e.OverlapA.Min).DistanceTo(curve1.PointAt(e.OverlapA.Max)) <
                    Parameter.Tolrance)
                  paras.Add(new Tuple<double, double>((e.OverlapA.Min + e.OverlapA.Max) * 0.5, -1));
                else
                  paras.Add(new Tuple<double, double>(e.OverlapA.Min, e.OverlapA.Max));
              }
              else
              {
                paras.Add(new Tuple<double, double>(e.ParameterA, -1));
              }

            // Inserting the highest parameters first keeps the lower ones pointing at the same
            // segments, since each insertion shifts only later vertices.
            paras = paras.OrderByDescending(t => t.Item1).ToList();
            foreach (var pa in paras)
            {
              var pt = oline.PointAt(pa.Item1);
              InsertPoint(oline, pa.Item1, pt, Parameter.Tolrance);
              // The other line takes the point at its own closest parameter.
              var para2 = cline.ClosestParameter(pt);
              InsertPoint(cline, para2, pt, Parameter.Tolrance);
            }
          }
        }
      }
    }

    public void CheckPoints()
    {
      for (var i = 0; i < _points.Count; i++)
      for (var j = _points.Count - 1; j >= 0; j--)
        if (i != j)
          if (_points[i].DistanceTo(_points[j]) < Parameter.Tolrance)
          {
            // Points closer than tolerance are merged at their midpoint into the point at i; when
            // j lies before it, i follows that point down.
            _points[i] = (_points[i] + _points[j]) * 0.5;
            _points.RemoveAt(j);
            if (j < i) i--;
          }
    }

    /// <summary>
    /// A point on the boundary counts as not contained.
    /// </summary>
    public bool Contains(Point3d point)
    {
      return _outline.Contains(point) == PointContainment.Inside;
    }

    /// <summary>
    /// Decided by the first vertex of the other face that is not on this outline; if all of its
    /// vertices lie on the boundary, the result is false.
    /// </summary>
    public bool Contains(MFace face)
    {
      foreach (var pt in face.Polyline)
      {
        var r = _outline.Contains(pt);
        if (r == PointContainment.Inside)
          return true;
        if (r == PointContainment.Outside)
          return false;
      }

      return false;
    }

    /// <summary>
    /// The boundary repeats its first point at the end, so the average is taken over Count-1
    /// vertices. For a regular face whose average falls outside, random XY points in the bounding
    /// box are tried until one is inside; Z keeps the average. Otherwise, a face with up to three
    /// corners uses the average, and a larger one uses the first run of four consecutive vertices,
    /// from index 1, whose mean is inside; Center stays unset if none is.
    /// </summary>
    public void CreateCenter(bool isregular)
    {
      if (isregular)
      {
        var c = _line[0];
        for (var i = 1; i < _line.Count - 1; i++)
          c += _line[i];
        c /= _line.Count - 1;
        if (_outline.Contains(c) != PointContainment.Inside)
        {
          var bb = _outline.GetBoundingBox(Plane.WorldXY);
          var ran = new Random();
          var x1 = bb.Max.X - bb.Min.X;
          var y1 = bb.Max.Y - bb.Min.Y;
          do
          {
            c.X = bb.Min.X + x1 * ran.NextDouble();
            c.Y = bb.Min.Y + y1 * ran.NextDouble();
          } while (_outline.Contains(c) != PointContainment.Inside);
        }

        Center = c;
      }
      else
      {
        if (_line.Count < 5)
        {
          var sum = _line[0];
          for (var i = 1; i < _line.Count - 1; i++)
            sum += _line[i];

          Center = new Point3d(sum.X / (_line.Count - 1), sum.Y / (_line.Count - 1), sum.Z / (_line.Count - 1));
        }
        else
        {
          for (var i = 1; i < _line.Count - 3; i++)
          {
            var c = (_line[i] + _line[i + 1] + _line[i + 2] + _line[i + 3]) / 4;
            if (_outline.Contains(c) == PointContainment.Inside)
            {
              Center = c;
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Node 0 is accepted without a test; for any other node, the face must have no vertex outside
    /// that node's curve. Children are tried first, so the deepest node that contains the face
    /// supplies the area. The tolerance is then recomputed from the current percentage.
    /// </summary>
    public bool Findparameter(List<Tuple<Curve, RegionParameter>> parameters, TreeNode node)
    {
      if (node.Id != 0)
      {
        _outline.TryGetPolyline(out var pl);

        foreach (var p in pl)
          if (parameters[node.Id].Item1.Contains(p) == PointContainment.Outside)
            return false;
      }

      foreach (var n in node)
        if (Findparameter(parameters, n))
          return true;

      Parameter = new RegionParameter(parameters[node.Id].Item2.Area);
      return true;
    }

    public void InsertNodes(List<Point3d> points, bool remove)
    {
      // Iterating backward lets RemoveAt drop consumed points without skipping any; _outline is
      // rebuilt after each insertion so the next parameter refers to the updated boundary.
      for (var i = points.Count - 1; i >= 0; i--)
        if (_outline.ClosestPoint(points[i], out var para, 0.0001))
        {
          var index = (int) Math.Ceiling(para);
          _line.Insert(index, points[i]);
          _outline = new PolylineCurve(_line);
          if (remove)
            points.RemoveAt(i);
        }
    }

    public bool InsertPoint(Point3d point, double tolrance)
    {
      // ClosestPoint fails for a point farther than tolerance from the outline, which leaves the
      // face unchanged.
      if (!_outline.ClosestPoint(point, out var para, tolrance)) return false;
      InsertPoint(_line, para, point, tolrance);
      _outline = new PolylineCurve(_line);
      return true;
    }

    /// <summary>
    /// Caps the tolerance at half the width and sets the area to that of an equilateral triangle
    /// with side width, so GetDistanceTolrance(Area) also gives width/2. Example: width 20 gives
    /// tolerance 10 and area about 173.2.
    /// </summary>
    public void SetFaultWidth(double width)
    {
      NotFault = false;
      if (Parameter.Tolrance > width * 0.5)
      {
        Parameter.Tolrance = width * 0.5;
        Parameter.Area = Math.Sqrt(3.0) * width * width * 0.25;
      }
    }

    #endregion

    #region Nonstatic Private Methods

    /// <summary>
    /// A closed line skips its repeated last point and adds a closing segment: a square stored as 5
    /// points gives 4 vertices and 4 segments. An open line of n points gives n-1 segments.
    /// </summary>
    private void AddVerticesSegments(Polyline line, Point3dList vertices, List<int> segments)
    {
      var n = line.Count;
      if (line.IsClosed)
        n -= 1;
      var neworderverticeindex = new List<int>();
      for (var i = 0; i < n; i++)
      {
        neworderverticeindex.Add(addVertex(line[i], vertices));
      }

      for (var i = 0; i < n - 1; i++)
      {
        segments.Add(neworderverticeindex[i]);
        segments.Add(neworderverticeindex[i + 1]);
      }

      if (line.IsClosed)
      {
        segments.Add(neworderverticeindex[neworderverticeindex.Count - 1]);
        segments.Add(neworderverticeindex[0]);
      }
    }

    #endregion
  }
}
