/*
 * A Grasshopper parameter class that also acts as the data record the Region component outputs,
 * holding the outline curves, area value and primary flag. Its items are IGH_Goo, and new ones are
 * created as empty GH_ObjectWrapper instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace MMESH
{
    public class RegionParam : Grasshopper.Kernel.GH_Param<IGH_Goo>
    {
        public RegionParam()
          : base(new GH_InstanceDescription("Region Info.", "R", "A Polygon and maximum triangle area constraint.", "Params", "Primitive"))
        {
            this.IsPrimary = false;
            this.Area = 0.0;
        }

        public double Area { get; set; }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{45D2588E-2D86-417E-A291-5B81553C51AD}");
            }
        }

        public bool IsPrimary { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public List<Curve> Outline { get; set; }

        protected override System.Drawing.Bitmap Icon
        {
            get {
                return MMesh.Properties.Resources.dpoint;
            }
            
        }

        protected override IGH_Goo InstantiateT()
        {
            return new GH_ObjectWrapper();
        }
    }
}
