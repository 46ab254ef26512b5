// Stand-in for the Rhino host's SDK (RhinoCommon): the document with its object table, commands and
// plug-ins, with only the members that the plug-ins call. Rhino itself can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
  public static class RhinoApp
  {
    public static void WriteLine(string format, object arg0) => Console.WriteLine(format, arg0);

    /// <summary>Runs the registered command of that English name on the active document.</summary>
    public static bool RunScript(string script, bool echo)
    {
      if (!Command.Registered.TryGetValue(script.Trim(), out var command))
      {
        Console.WriteLine("Unknown command: " + script);
        return false;
      }
      if (echo) Console.WriteLine("Command: " + command.EnglishName);
      var result = command.Run(RhinoDoc.ActiveDoc);
      if (echo) Console.WriteLine("Result: " + result);
      return result == Result.Success;
    }
  }

  public class RhinoDoc
  {
    public static RhinoDoc ActiveDoc { get; set; }

    /// <summary>Makes a new empty document the active one; no template is read.</summary>
    public static RhinoDoc Create(string modelTemplateFileName) => ActiveDoc = new RhinoDoc();

    public ObjectTable Objects { get; } = new ObjectTable();
    public ViewTable Views { get; } = new ViewTable();
  }
}

namespace Rhino.PlugIns
{
  public abstract class PlugIn
  {
  }
}

namespace Rhino.Commands
{
  public enum Result { Success, Cancel }

  public enum RunMode { Interactive }

  public abstract class Command
  {
    internal static readonly Dictionary<string, Command> Registered = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

    /// <summary>Registers the command under its English name, as the host does on loading a plug-in.</summary>
    protected Command()
    {
      Registered[EnglishName] = this;
    }

    public abstract string EnglishName { get; }

    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

    internal Result Run(RhinoDoc doc) => RunCommand(doc, RunMode.Interactive);
  }
}

namespace Rhino.Display
{
  public class ViewTable
  {
    /// <summary>There are no views to draw without the host, so nothing is redrawn.</summary>
    public void Redraw()
    {
    }
  }
}

namespace Rhino.DocObjects
{
  [Flags]
  public enum ObjectType : uint { None = 0, Point = 1, PointSet = 2, PointCloud = PointSet, Curve = 4, Mesh = 32 }

  public class RhinoObject
  {
    internal bool Selected;

    internal RhinoObject(GeometryBase geometry, uint runtimeSerialNumber)
    {
      Geometry = geometry;
      RuntimeSerialNumber = runtimeSerialNumber;
    }

    public GeometryBase Geometry { get; }
    public Guid Id { get; } = Guid.NewGuid();
    public uint RuntimeSerialNumber { get; }
  }

  public class ObjRef
  {
    internal readonly RhinoObject Target;

    public ObjRef(RhinoObject rhinoObject)
    {
      Target = rhinoObject;
    }

    public Curve Curve() => Target.Geometry as Curve;
    public Mesh Mesh() => Target.Geometry as Mesh;
    public Point Point() => Target.Geometry as Point;
    public PointCloud PointCloud() => Target.Geometry as PointCloud;
  }
}

namespace Rhino.DocObjects.Tables
{
  /// <summary>The document's objects in the order added, each numbered 1, 2, 3 … as it is added.</summary>
  public class ObjectTable : IEnumerable<RhinoObject>
  {
    private readonly List<RhinoObject> _objects = new List<RhinoObject>();
    private uint _lastSerialNumber;

    public Guid AddCurve(Curve curve) => Add(curve);
    public Guid AddMesh(Mesh mesh) => Add(mesh);
    public Guid AddPoint(Point3d point) => Add(new Point(point));
    public Guid AddPointCloud(PointCloud cloud) => Add(cloud);

    public bool Delete(ObjRef objref, bool quiet) => _objects.Remove(objref.Target);

    public RhinoObject[] FindByObjectType(ObjectType filter) => _objects.Where(o => (o.Geometry.ObjectType & filter) != 0).ToArray();

    public int UnselectAll()
    {
      var selected = _objects.Where(o => o.Selected).ToList();
      foreach (var o in selected) o.Selected = false;
      return selected.Count;
    }

    public IEnumerator<RhinoObject> GetEnumerator() => _objects.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private Guid Add(GeometryBase geometry)
    {
      var o = new RhinoObject(geometry, ++_lastSerialNumber);
      _objects.Add(o);
      return o.Id;
    }
  }
}
