/*
 * Grasshopper component that takes a list of polyline curves and an optional width, which defaults
 * to 20, and outputs them together as one FaultParameter object. Before packing, each non-null
 * curve must be a valid polyline, and any curve not reported as counterclockwise in the world XY
 * plane is reversed in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using Grasshopper.Kernel;
using MMesh.Properties;


namespace MMESH
{
  public class Fault : GH_Component
  {  
    

    public Fault()
      : base("Fault", "Fault", "Fault Definition", "MMESH", "MMesh Util")
    {     
    }

    public override Guid ComponentGuid => new Guid("{76B0BB14-33A0-4C02-9A68-1B8BD13BDDE6}");
    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override Bitmap Icon => Resources.Faults;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddCurveParameter("PolyLine", "PL", "Polyline Represents Fault Center Line", GH_ParamAccess.list);
      pManager.AddNumberParameter("Width", "W", "Fault Width", GH_ParamAccess.item, 20.0);
      pManager[1].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.Register_GenericParam("Fault", "F", "Fault");
      
    }
    
    protected override void SolveInstance(IGH_DataAccess da)
    {
      
      var line = new List<Curve>();
      var w = 20.0;
      // Without a readable curve list, the solve ends with no output.
      if (!da.GetDataList(0, line)) return;
      
      // If the width input is empty, w keeps its default of 20.
      da.GetData(1, ref w);

      if (line.Count == 0) return;
      
      for (var i = 0; i < line.Count; i++)
      {
        if (line[i] == null) continue;
        // The first bad curve stops the whole solve with an error that names it by its 1-based
        // position; null entries are skipped here and in the next loop.
        if (!line[i].IsPolyline() || !line[i].IsValid || !line[i].TryGetPolyline(out _))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $@"Polyline #{i + 1}is not a valid.");
          return;
        }
      }

      foreach (var l in line)
      {
        if (l == null) continue;
        if (l.ClosedCurveOrientation(Plane.WorldXY) != CurveOrientation.CounterClockwise)
          l.Reverse();
      }

      // FaultParameter only carries the checked curves and the width here, sent out on a generic
      // output.
      var f = new FaultParameter(){Centerline = line,Width =w};
      da.SetData(0, f);
    }
  }
}
