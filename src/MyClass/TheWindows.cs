using Autodesk.Revit.DB;

namespace MyClass
{
    /// <summary>
    /// A borderless, half-transparent form over Revit's window, shown while a list is prepared.
    /// </summary>
    public class TheWindows : System.Windows.Forms.Form
    {
        public TheWindows(Rectangle rec)
        {
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            ShowInTaskbar = false;
            Opacity = 0.5;
            SetBounds(rec.Left, rec.Top, rec.Right - rec.Left, rec.Bottom - rec.Top);
        }
    }
}
