using System;
using Autodesk.Revit.DB;

namespace MyClass
{
    public class TheWindows : System.Windows.Forms.Form
    {
        public TheWindows(Rectangle rec)
        {
            throw new NotImplementedException();
        }
    }
}
