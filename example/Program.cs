// The example host: it does Rhino's and Grasshopper's part for the three plug-ins and no more.
// Example.exe FILE COMMAND [VALUE ...] reads a document, loads the plug-ins, runs a Rhino command
// (prompts answered on standard input) or solves a Grasshopper component with the values as its
// next inputs, and prints what comes out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Grasshopper.Kernel;
using MMESH;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.PlugIns;

namespace Example
{
  internal static class Program
  {
    /// <summary>
    /// Exits with 2 when there are too few arguments, 1 at the first document line that cannot be
    /// read, and 0 once a command or a solution has run.
    /// </summary>
    private static int Main(string[] args)
    {
      // The invariant culture makes double.Parse in Read, and the printed Area and Width, use a
      // dot as the decimal separator on any machine.
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      if (args.Length < 2)
      {
        Console.Error.WriteLine("usage: Example.exe FILE COMMAND [VALUE ...]");
        return 2;
      }

      var doc = RhinoDoc.Create(null);
      foreach (var line in File.ReadAllLines(args[0]))
      {
        try
        {
          // Any exception from Read stops the run: for example, 'point 1,2' throws at the missing
          // Z coordinate, and 'point 1,1,1 2,2,2' fails the Single call.
          Read(doc, line);
        }
        catch (Exception)
        {
          Console.Error.WriteLine("{0}: cannot read '{1}'", args[0], line);
          return 1;
        }
      }

      // Loading the plug-ins as the host does creates each plug-in and command once.
      var components = new List<GH_Component>();
      // When more than one assembly declares assembly info, the last one found is kept.
      GH_AssemblyInfo info = null;
      foreach (var name in new[] {"Match", "MMesh", "Drop"})
      foreach (var type in Assembly.Load(name).GetTypes().Where(t => !t.IsAbstract))
      {
        if (typeof(PlugIn).IsAssignableFrom(type) || typeof(Command).IsAssignableFrom(type)) Activator.CreateInstance(type);
        else if (typeof(GH_Component).IsAssignableFrom(type)) components.Add((GH_Component) Activator.CreateInstance(type));
        else if (typeof(GH_AssemblyInfo).IsAssignableFrom(type)) info = (GH_AssemblyInfo) Activator.CreateInstance(type);
      }

      // Names are matched exactly, and an argument that names no component is run as a Rhino
      // command script instead.
      var component = components.FirstOrDefault(c => c.Name == args[1]);
      if (component == null)
      {
        RhinoApp.RunScript(args[1], true);
        // Each object is printed with its runtime serial number, which is the number a GetObject
        // prompt takes as a pick.
        foreach (var o in doc.Objects) Console.WriteLine("{0} {1}", o.RuntimeSerialNumber, Describe(o.Geometry));
        return 0;
      }

      Console.WriteLine("{0}: {1}", info.Name, info.Description);
      // Input 0 always gets every curve in the document, and points, clouds and meshes are left
      // out.
      component.Params.Input[0].SetPersistentData(doc.Objects.Select(o => o.Geometry).OfType<Curve>().ToArray<object>());
      // Input i takes args[i + 1], so with FILE NAME 0.5 true, input 1 gets the text '0.5' and
      // input 2 gets 'true', to be converted when the component reads them; extra values are
      // dropped, and inputs with no value keep their defaults.
      for (var i = 1; i < component.Params.Input.Count && i + 1 < args.Length; i++)
        component.Params.Input[i].SetPersistentData(args[i + 1]);
      component.ComputeData();
      // Messages are printed level by level, so all remarks come before warnings and errors,
      // whatever order they were added in.
      foreach (GH_RuntimeMessageLevel level in Enum.GetValues(typeof(GH_RuntimeMessageLevel)))
      foreach (var message in component.RuntimeMessages(level))
        Console.WriteLine("{0}: {1}", level, message);
      foreach (var output in component.Params.Output[0].VolatileData)
      {
        var region = output as RegionParam;
        var fault = output as FaultParameter;
        // Each output item is printed either as a region's outline curves or as a fault's
        // centreline, followed by its figures.
        foreach (var curve in region?.Outline ?? fault.Centerline) Console.WriteLine(Describe(curve));
        Console.WriteLine(region != null ? $"Area={region.Area} Primary={region.IsPrimary}" : $"Width={fault.Width}");
      }

      return 0;
    }

    private static string Describe(GeometryBase geometry)
    {
      switch (geometry)
      {
        case Point point:
          return "point " + point.Location;
        case PointCloud cloud:
          return "cloud " + string.Join(" ", Enumerable.Range(0, cloud.Count).Select(i => cloud[i].Location));
        case Curve curve:
          curve.TryGetPolyline(out var polyline);
          return "polyline " + string.Join(" ", polyline);
        default:
          // Anything that is not a point, cloud or curve is taken to be a mesh and printed by its
          // vertices.
          return "mesh " + string.Join(" ", ((Mesh) geometry).Vertices);
      }
    }

    /// <summary>One object a line: point, cloud, polyline or a one-face mesh, then its points as x,y,z.</summary>
    private static void Read(RhinoDoc doc, string line)
    {
      // A null separator array splits on any whitespace, and dropping empty entries lets blank
      // lines and comment lines be skipped.
      var words = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0 || words[0].StartsWith("#")) return;
      var points = words.Skip(1).Select(w => w.Split(',').Select(double.Parse).ToArray()).Select(c => new Point3d(c[0], c[1], c[2])).ToList();
      switch (words[0])
      {
        case "point":
          doc.Objects.AddPoint(points.Single());
          break;
        case "cloud":
          doc.Objects.AddPointCloud(new PointCloud(points));
          break;
        case "polyline":
          doc.Objects.AddCurve(new PolylineCurve(new Polyline(points)));
          break;
        case "mesh":
          var mesh = new Mesh();
          mesh.Vertices.AddRange(points);
          // Three points make a triangle and four make a quad, as in 'mesh 0,0,0 1,0,0 1,1,0'; any
          // other count is rejected.
          if (points.Count == 4) mesh.Faces.AddFace(0, 1, 2, 3);
          else if (points.Count == 3) mesh.Faces.AddFace(0, 1, 2);
          else throw new FormatException();
          doc.Objects.AddMesh(mesh);
          break;
        default:
          throw new FormatException();
      }
    }
  }
}
