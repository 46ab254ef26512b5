/*
 * Implements a Rhino command that snaps the points of a chosen point cloud onto the nearest of
 * chosen curves. RunCommand first asks for a point cloud together with a Range option, then asks
 * for curves. For each point it finds the closest point on any of the curves and moves the point
 * there if that distance is under the range. It then replaces the original cloud object with the
 * rebuilt one and redraws the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.DocObjects;



namespace Match
{
    [System.Runtime.InteropServices.Guid("B3EA3EB4-34C6-477D-89CB-783AC0276395")]
    public class matchCommand : Command
    {
        public matchCommand()
        {
            Instance = this;
        }

        ///<summary>The only instance of this command.</summary>
        public static matchCommand Instance
        {
            get; private set;
        }

        public override string EnglishName
        {
            get { return "NodeMatch"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // This is the default snapping range in document units, shown as the Range option and
            // changeable while picking.
            double DistanceMax = 20;
            OptionDouble optionDist = new OptionDouble(DistanceMax);

            //
            // Step 1:
            // Select Point Clouds
            //
            Rhino.Input.Custom.GetObject getPC = new Rhino.Input.Custom.GetObject();
            getPC.SetCommandPrompt("Select the point cloud for matching");
            getPC.AcceptNothing(false);
            getPC.GeometryFilter = ObjectType.PointSet | ObjectType.PointCloud;
            getPC.AddOptionDouble("Range", ref optionDist);
            getPC.GroupSelect = true;
            getPC.SubObjectSelect = false;
            getPC.EnableClearObjectsOnEntry(false);
            getPC.EnableUnselectObjectsOnExit(false);
            getPC.DeselectAllBeforePostSelect = false;
            
            Rhino.Input.GetResult resultPC;
            // Choosing the Range option makes GetMultiple return Option instead of objects, so the
            // prompt repeats until objects are picked or the prompt is cancelled.
            do
            {
                resultPC = getPC.GetMultiple(1, 0);
            }
            while (resultPC == Rhino.Input.GetResult.Option);
            if (resultPC != Rhino.Input.GetResult.Object)
                return Rhino.Commands.Result.Cancel;
            DistanceMax = optionDist.CurrentValue;
            RhinoApp.WriteLine(" Range = {0}", optionDist.CurrentValue);

            ObjRef[] objrefs = getPC.Objects();
            // Only the first selected cloud is processed, and objrefs[0] is the same object that
            // is deleted later.
            PointCloud pc = objrefs.Select(r => r.PointCloud()).ToList()[0];
            doc.Objects.UnselectAll();

            //
            // Step 2: 
            // Select Curves
            //
            Rhino.Input.Custom.GetObject getCrv = new Rhino.Input.Custom.GetObject();
            getCrv.SetCommandPrompt("Select Curves to match");
            getCrv.GeometryFilter = Rhino.DocObjects.ObjectType.Curve;
            getCrv.SubObjectSelect = false;
            
            getCrv.GetMultiple(1, 0);
            // A cancelled or failed curve pick ends the command with that same result.
            if(getCrv.CommandResult() != Result.Success)
                return getCrv.CommandResult();
            List<Curve> crvs = getCrv.Objects().Select(r => r.Curve()).ToList();

            //
            // Step 3: calculate new points
            //
            PointCloud newPC = new PointCloud();

            for (int i = 0; i < pc.Count; i++ )
            {
                // testlength holds the smallest distance found so far and starts large so that the
                // first hit replaces it, while tolerance caps how far ClosestPoint searches.
                double testlength = 10000;
                double tolerance = 10000;
                Point3d p = new Point3d();
                Point3d p0 = pc[i].Location;
                foreach (Curve c in crvs)
                {
                    double t;
                    // ClosestPoint returns false when the curve lies beyond the tolerance, and
                    // such curves are skipped.
                    if( c.ClosestPoint(p0, out t, tolerance) )
                    {
                        Point3d p1 = c.PointAt(t);
                        double dist = p0.DistanceTo(p1);
                        if (dist < testlength)
                        {
                            testlength = dist;
                            p = p1;
                        }
                    }
                }
                // With a range of 20, a nearest curve point 12 away replaces the point, while one
                // 25 away leaves the point unchanged; the test is strict, so a point exactly 20
                // away also stays.
                if (testlength < DistanceMax)
                    newPC.Add(p);
                else
                    newPC.Add(p0);
            }
            // The new cloud keeps one point per original point in the same order, and it is added
            // as a new object.
            doc.Objects.Delete(objrefs[0], true);
            doc.Objects.AddPointCloud(newPC);
            doc.Views.Redraw();

            return Result.Success;
        }
    }
}
