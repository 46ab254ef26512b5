/*
 * Assembly metadata that Grasshopper reads to name, describe and show the icon of the MMesh
 * plug-in; the Id guid is what identifies the assembly.
 */
using System;
using System.Reflection;
using Grasshopper.Kernel;
using Rhino.PlugIns;

using MMesh.Properties;

namespace MMESH
{
  /// <summary>
  ///   Gives the Grasshopper Assembly some Information
  /// </summary>
  public class Info : GH_AssemblyInfo
  {
    public override string AuthorContact => "support@meshtools.example";

    public override string AuthorName => "Mesh Tools Developers";

    public override string Description => "Create Mesh for FenriTor";

    public override System.Drawing.Bitmap Icon => Resources.fenritor;

    public override Guid Id => new Guid("{526738BC-6051-445A-80E3-76F3D3F7410C}");

    public override string Name => "MMesh";
  }
}
