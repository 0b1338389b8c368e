using Autodesk.Revit.DB;

namespace PubConflict
{
    /// <summary>
    /// Calls whose name differs between Revit versions, kept in one place.
    /// </summary>
    public static class PubMathMethod2
    {
        /// <summary>
        /// Sets the cut fill (foreground pattern) colour of the override.
        /// </summary>
        public static void SetCutFillColor(Color color, ref OverrideGraphicSettings ogs)
        {
            ogs.SetCutForegroundPatternColor(color);
        }
    }
}
