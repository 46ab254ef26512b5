using Rhino;
using Rhino.PlugIns;

namespace Match
{
    ///<summary>
    /// <para>Every RhinoCommon .rhp assembly must have one and only one PlugIn-derived
    /// class. DO NOT create instances of this class yourself. It is the
    /// responsibility of Rhino to create an instance of this class.</para>
    ///</summary>
    public class matchPlugIn : Rhino.PlugIns.PlugIn
    {
        /// <summary>
        /// Rhino creates this once at load time and it is stored in Instance.
        /// </summary>
        public matchPlugIn()
        {
            Instance = this;
        }

        ///<summary>Gets the only instance of the matchPlugIn plug-in.</summary>
        public static matchPlugIn Instance
        {
            get; private set;
        }
    }
}
