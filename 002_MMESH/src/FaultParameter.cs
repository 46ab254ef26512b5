/*
 * Grasshopper parameter type that, as used here, carries a fault's centerline curves and width;
 * the width starts at 20 in the constructor.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using MMesh.Properties;

namespace MMESH
{
  public class FaultParameter : GH_Param<IGH_Goo>
  {
    public FaultParameter() : base(new GH_InstanceDescription("Fault Info.","F",@"Parameters to Create Mesh for Faults ","Params","Primitive"))
    {
      Width = 20.0;
    }

    public List<Curve> Centerline { get; set; }

    public override Guid ComponentGuid => new Guid("{01D071EC-8944-476E-AD02-7AB721DA24C8}");
    public double Width { get; set; }

    protected override System.Drawing.Bitmap Icon => Resources.FaultParam;

    /// <summary>
    /// New values of this parameter are generic object wrappers.
    /// </summary>
    protected override IGH_Goo InstantiateT()
    {
      return new GH_ObjectWrapper();
    }
  }
}
