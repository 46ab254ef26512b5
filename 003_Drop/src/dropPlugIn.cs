/*
 * Defines the plug-in class, whose constructor stores the created object in a static Instance
 * property for other code to use.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;

namespace drop
{
    public class dropPlugIn : Rhino.PlugIns.PlugIn
    {
        public dropPlugIn()
        {
            Instance = this;
        }

        ///<summary>Gets the only instance of the dropPlugIn plug-in.</summary>
        public static dropPlugIn Instance
        {
            get;
            private set;
        }
    }
}
