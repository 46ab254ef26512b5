/*
 * A Grasshopper component that checks a list of outline curves and packs them, with an area value
 * and a primary flag, into one RegionParam output. Checks run in a fixed order: a primary flag
 * with more than one curve is rejected, then each non-null curve must be a valid closed polyline
 * that does not cross itself, then no two curves may cross each other in the world XY plane. Only
 * after every check passes are clockwise curves reversed and the output set. Any failure adds an
 * error and returns with no output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Rhino.Collections;
using Rhino.Display;
using Plane = Rhino.Geometry.Plane;

namespace MMESH
{
    public class Region : Grasshopper.Kernel.GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the Region class.
        /// </summary>
        public Region()
          : base("Region", "Region", "Region Definition", "MMesh", "MMesh Util")
        {
        }

        public override Guid ComponentGuid
        {
            // This GUID identifies the component in saved definitions, so it must stay fixed.
            get { return new Guid("{408246AA-88A5-46BC-843B-6695956D9387}"); }
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get {
                return MMesh.Properties.Resources.region ;
            }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Polygon", "PG", "Region Outline", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "A", "Maximum Area Constraint", GH_ParamAccess.item,0.0);

            pManager.AddBooleanParameter("Primary", "PR", "True: Domain Outline (Only one polygon can be set as Primary Region )", GH_ParamAccess.item,false);
            // Tolerance and Primary are optional, so the defaults registered above (0.0 and false)
            // apply when they are not connected.
            pManager[1].Optional = true;
            pManager[2].Optional = true;

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Region", "R", "Region",  GH_ParamAccess.item);
        }

        
        protected override void SolveInstance(IGH_DataAccess da)
        {
            List<Curve> polyOutlines = new List<Curve>();
            double maxarea = 0.0;
            bool primary = false;

            // With no data on the Polygon input, the solve ends before any checks run.
            if (!da.GetDataList(0, polyOutlines)) return;
            da.GetData(1, ref maxarea);
            da.GetData(2, ref primary);

            if (polyOutlines.Count == 0) return;

            // The Primary flag covers the whole list, so a domain outline must arrive as exactly
            // one curve.
            if (primary && polyOutlines.Count > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "More than one Domain Boundary");
                return;
            }

            for (int i = 0; i < polyOutlines.Count; i++)
            {
                // Null entries are skipped here, in the relationship test and in the orientation
                // loop, but stay in the output list.
                if (polyOutlines[i] != null)
                {
                    bool valid = polyOutlines[i].IsPolyline() && polyOutlines[i].IsClosed && polyOutlines[i].IsValid;
                    if (valid)
                    {
                        Polyline polyline;
                        valid = polyOutlines[i].TryGetPolyline(out polyline);
                        // A closed polyline repeats its first point at the end, so a triangle has
                        // 4 points and passes, while a closed two-segment shape has 3 and fails.
                        if (valid) valid = polyline.Count>3;
                        if (valid) valid = Rhino.Geometry.Intersect.Intersection.CurveSelf(polyOutlines[i],0.0).Count == 0;
                    }
                    if (! valid)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error,"Polygon #" + (i + 1).ToString() + "is not a valid.");
                        return;
                    }
                        
                }
                
            }

            for (int i = 0; i < polyOutlines.Count - 1; i++)
            {
                for (int j = i + 1; j < polyOutlines.Count; j++)
                {
                    if (polyOutlines[i] == null || polyOutlines[j] == null) continue;
                    // Only crossing outlines are rejected, so a curve that lies inside another or
                    // apart from it is accepted.
                    if (Rhino.Geometry.Curve.PlanarClosedCurveRelationship(polyOutlines[i], polyOutlines[j], Plane.WorldXY, 0.0) == RegionContainment.MutualIntersection)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Polygon #" + (i + 1).ToString() + "and Polygon #" + (j + 1).ToString() +"in wrong Relationship.");
                        return;
                    }
                }
            }

            foreach (Curve poly in polyOutlines)
            {
                if (poly != null)
                {
                    // Curve.Reverse changes the curve object itself, so the list placed in the
                    // output holds counterclockwise outlines in the world XY plane.
                    if (poly.ClosedCurveOrientation(Plane.WorldXY) != CurveOrientation.CounterClockwise)
                    {
                        poly.Reverse();
                    }
                }
                
            }

            // A new RegionParam is used here only to carry data, not as a placed parameter.
            RegionParam data = new RegionParam();
            data.Outline = polyOutlines;
            data.Area = maxarea;
            data.IsPrimary = primary;

            da.SetData(0, data);
            
        }
    }
}
