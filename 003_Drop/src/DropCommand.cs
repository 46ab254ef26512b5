/*
 * Drops chosen point objects straight down or up onto chosen meshes by swapping each point for a
 * point on the mesh surface. The command first asks for meshes and a Direction option, then asks
 * for points, either picked by hand or all point objects in the document. The meshes are merged
 * into one mesh so a single vertical line through each point's X and Y can be intersected with all
 * of them at once. Each original point is deleted, and a new point is added at the chosen hit.
 */
using System;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Geometry.Collections;
using Rhino.Geometry.Intersect;

namespace Drop
{
    [System.Runtime.InteropServices.Guid("f83e9531-cf9c-41fb-b382-8fa353575f60")]
    public class DropCommand : Command
    {
        public DropCommand()
        {
            // Rhino constructs the command, and the constructor records that object in the static
            // Instance property.
            Instance = this;
        }

        ///<summary>The only instance of the Drop command.</summary>
        public static DropCommand Instance
        {
            get; private set;
        }

        public override string EnglishName
        {
            get { return "Drop"; }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The toggle starts as true, which shows as "Top", so points go to the highest hit
            // unless the user switches the option to "Bottom".
            OptionToggle top = new OptionToggle(true, "Bottom", "Top");
            GetObject go = new GetObject();
            go.SetCommandPrompt("Select the meshes to be populated");
            go.AcceptNothing(false);
            go.GeometryFilter = ObjectType.Mesh;
            
            ///Toggle boolean for choosing top movement direction
            go.AddOptionToggle("Direction", ref top);
            go.GroupSelect = true;
            go.SubObjectSelect = false;
            // These settings keep preselected objects and leave the picked meshes selected after
            // the prompt.
            go.EnableClearObjectsOnEntry(false);
            go.EnableUnselectObjectsOnExit(false);
            go.DeselectAllBeforePostSelect = false;

            while (true)
            {
                // Asks for at least one mesh with no upper limit. An option click only changes the
                // toggle and loops back to the prompt, and any result other than objects cancels
                // the command.
                GetResult res = go.GetMultiple(1, 0);
                if (res == GetResult.Option)
                {
                    continue;
                }
                if (res == GetResult.Object)
                {
                    break;
                }
                else { return Result.Cancel; }
            }
            RhinoApp.WriteLine(" top = {0}", top.CurrentValue);

            // Clears the mesh selection kept by the first prompt, so those meshes do not carry
            // over into the point selection.
            doc.Objects.UnselectAll();
            
            OptionToggle open_all = new OptionToggle(false, "Manual", "All");
            GetObject get_object = new GetObject();
            get_object.SetCommandPrompt("Select points to drop");
            get_object.AcceptNothing(false);
            get_object.AddOptionToggle("Select", ref open_all);
            get_object.GeometryFilter = ObjectType.Point;
            get_object.GroupSelect = true;
            get_object.SubObjectSelect = false;
            get_object.EnableClearObjectsOnEntry(false);
            get_object.EnableUnselectObjectsOnExit(false);
            get_object.DeselectAllBeforePostSelect = false;
            // This one-slot array is always replaced before use, either by the All branch or by
            // the manual selection below.
            ObjRef[] objectArray = new ObjRef[1];


            while (true)
            {
                GetResult res = get_object.GetMultiple(1, 0);
                if (res == GetResult.Option)
                {
                    // Switching the option back to Manual just prompts again. Switching to All
                    // ends the prompt at once and takes every point object in the document.
                    if (!open_all.CurrentValue)
                    {
                        continue;
                    }
                    var objs = doc.Objects.FindByObjectType(ObjectType.Point);
                    objectArray = new ObjRef[objs.Length];
                    for (int i = 0; i < objs.Length; i++)
                    {
                        objectArray[i] = new ObjRef(objs[i]);
                    }
                    break;
                }
                if (res == GetResult.Object)
                {
                    break;
                }
                else { return Result.Cancel; }
            }
            RhinoApp.WriteLine(" Select All points = {0}", open_all.CurrentValue);
            bool movetop = top.CurrentValue;
            if (!open_all.CurrentValue)
            {
                objectArray = get_object.Objects();
            }
            var meshes = go.Objects().Select(r => r.Mesh()).ToList();
            // Appending all selected meshes into one mesh lets a single intersection call find
            // hits on any of them.
            var mesh = new Mesh();

            foreach (var m in meshes)
            {
                mesh.Append(m);
            }
            var bb = mesh.GetBoundingBox(false);
            ///Find the intersections of each point with the mesh
            
            foreach (ObjRef pointRef in objectArray)
            {
                Point3d line_end = pointRef.Point().Location;
                Point3d line_start = pointRef.Point().Location;
                // The scan line reaches 100 units beyond the merged bounding box at both ends. For
                // Z from 0 to 10, it runs from Z 110 down to Z -100, so every face is crossed.
                line_start.Z = bb.Max.Z + 100;
                line_end.Z = bb.Min.Z - 100;
                Line scan_line = new Line(line_start, line_end);
                int[] faceIds;
                Point3d[] hits = Rhino.Geometry.Intersect.Intersection.MeshLine(mesh, scan_line, out faceIds);

                if (hits.Length != 0)
                {
                    if (movetop)
                    {
                        // Of the first and last hit, the one with the greater Z is added for Top
                        // and the smaller one for Bottom.
                        doc.Objects.AddPoint(hits[0].Z > hits[hits.Length - 1].Z ? hits[0] : hits[hits.Length - 1]);
                    }
                    else
                    {
                        doc.Objects.AddPoint(hits[0].Z < hits[hits.Length - 1].Z ? hits[0] : hits[hits.Length - 1]);
                    }
                }
                // The original point is deleted even when the line misses every mesh, and no new
                // point is added in that case.
                doc.Objects.Delete(pointRef, true);

            }
            doc.Views.Redraw();

            return Result.Success;
        }
    }
}
