using Autodesk.Revit.DB;

namespace ProjectPub_EB
{
    /// <summary>
    /// One entry of a change or error list: the module, what happened, where (point and size, in
    /// feet) and in which view.
    /// </summary>
    public class ErrorOrWarningInfo
    {
        public string Module;
        public string Info;
        public XYZ Point;
        public View View;
        public double Size;

        public ErrorOrWarningInfo(string module, string info, XYZ point, View view, double size)
        {
            Module = module;
            Info = info;
            Point = point;
            View = view;
            Size = size;
        }
    }
}
