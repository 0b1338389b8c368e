using System;

namespace Autodesk.Windows
{
    ///<summary>
    ///This class implementing ComponentManager is for getting window Handle.
    ///For non native Revit dialogs, Owner property 
    ///should be set to the Revit application window handle.
    /// So ComponentManager class is redeclared here. 
    ///</summary>
    public static class ComponentManager
    {
        /// <summary>
        /// Defaults to IntPtr.Zero; this class never assigns it, so a caller has to store the Revit
        /// window handle before it is used as an owner.
        /// </summary>
        public static IntPtr ApplicationWindow { get; set; }
    }
}
