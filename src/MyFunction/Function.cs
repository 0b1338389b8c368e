using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MyFunction
{
    /// <summary>
    /// Helpers shared by the windows.
    /// </summary>
    public static class Function
    {
        /// <summary>
        /// The BIMI folder in the user's application-data folder, where the windows keep their
        /// data files; created when missing, without a trailing separator. It touches no Revit
        /// API, so a worker thread may call it.
        /// </summary>
        public static string GetBIMIPath(ExternalCommandData commandData)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BIMI");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The extents of Revit's main window, in screen coordinates.
        /// </summary>
        public static Rectangle GetWindowRectangle(ExternalCommandData commandData)
        {
            return commandData.Application.MainWindowExtents;
        }

        /// <summary>
        /// The path of the CAD link of the first import seen in the active view, or null.
        /// </summary>
        public static string GetActiveViewCADLinkPath(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc, doc.ActiveView.Id);
            foreach (Element element in collector.OfClass(typeof(ImportInstance)))
            {
                CADLinkType CADLink = doc.GetElement(element.GetTypeId()) as CADLinkType;
                if (CADLink != null)
                {
                    return ModelPathUtils.ConvertModelPathToUserVisiblePath(CADLink.GetExternalFileReference().GetAbsolutePath());
                }
            }
            return null;
        }

        public static void LinkCAD(ExternalCommandData commandData, string path, View view)
        {
            throw new NotImplementedException();
        }

        public static void ReMoveCAD(ExternalCommandData commandData, string path)
        {
            throw new NotImplementedException();
        }

        public static void PlaceText(Document doc, UIDocument uidoc, string path)
        {
            throw new NotImplementedException();
        }

        public static void ChangFontType1(Document doc, ProjectPub_EB.PLANE009001 plane)
        {
            throw new NotImplementedException();
        }

        public static void ChangFontType2(Document doc, ProjectPub_EB.PLANE009001 plane)
        {
            throw new NotImplementedException();
        }

        public static void ChangFontType2(Document doc, FamilySymbol familySymbol, ProjectPub_EB.PLANE009001 plane)
        {
            throw new NotImplementedException();
        }
    }
}
