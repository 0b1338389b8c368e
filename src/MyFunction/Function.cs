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

        /// <summary>
        /// Links the drawing at path into view (null: the active view), unpinned so that the user
        /// can move it into place.
        /// </summary>
        public static void LinkCAD(ExternalCommandData commandData, string path, View view)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            if (view == null)
            {
                view = doc.ActiveView;
            }
            using (Transaction t = new Transaction(doc, "载入CAD链接"))
            {
                t.Start();
                DWGImportOptions option = new DWGImportOptions();
                option.AutoCorrectAlmostVHLines = true;
                ElementId Id_link = null;
                doc.Link(path, option, view, out Id_link);
                ImportInstance importLink = doc.GetElement(Id_link) as ImportInstance;
                importLink.Pinned = false;
                t.Commit();
            }
        }

        /// <summary>
        /// Deletes the first CAD link whose path is exactly path, and says how it went.
        /// </summary>
        public static void ReMoveCAD(ExternalCommandData commandData, string path)
        {
            try
            {
                Document curDoc = commandData.Application.ActiveUIDocument.Document;
                ImportInstance importIns = null;
                FilteredElementCollector collector1 = new FilteredElementCollector(curDoc);
                collector1 = collector1.OfClass(typeof(ImportInstance));
                foreach (Element element in collector1)
                {
                    CADLinkType CADLink = curDoc.GetElement(element.GetTypeId()) as CADLinkType;
                    string str2 = ModelPathUtils.ConvertModelPathToUserVisiblePath(CADLink.GetExternalFileReference().GetAbsolutePath());
                    if (str2 == path)
                    {
                        importIns = element as ImportInstance;
                        break;
                    }
                }
                if (importIns != null)
                {
                    using (Transaction t = new Transaction(curDoc, "移除CAD链接"))
                    {
                        t.Start();
                        curDoc.Delete(importIns.Id);
                        t.Commit();
                    }
                    System.Windows.Forms.MessageBox.Show("CAD链接已成功移除！");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("CAD链接不存在或已被移除！");
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("操作失败，请检查CAD链接路径是否有误！");
            }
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
