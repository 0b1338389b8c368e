using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyClass;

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
        /// The path of the first CAD link seen in the active view, or null. An imported drawing
        /// has no path.
        /// </summary>
        public static string GetActiveViewCADLinkPath(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc, doc.ActiveView.Id);
            foreach (Element element in collector.OfClass(typeof(ImportInstance)))
            {
                CADLinkType CADLink = doc.GetElement(element.GetTypeId()) as CADLinkType;
                if (CADLink != null && CADLink.IsExternalFileReference())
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
                    if (!CADLink.IsExternalFileReference())
                    {
                        continue;
                    }
                    string linkPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(CADLink.GetExternalFileReference().GetAbsolutePath());
                    if (linkPath == path)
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

        /// <summary>
        /// Loads the family file (or takes the family of that name already loaded), activates its
        /// first type and lets the user place it until Esc.
        /// </summary>
        public static void PlaceText(Document doc, UIDocument uidoc, string path)
        {
            Family family;
            using (Transaction t = new Transaction(doc, "载入族"))
            {
                t.Start();
                if (!doc.LoadFamily(path, out family))
                {
                    string name = Path.GetFileNameWithoutExtension(path);
                    family = new FilteredElementCollector(doc).OfClass(typeof(Family)).First(e => e.Name == name) as Family;
                }
                t.Commit();
            }
            FamilySymbol familySymbol = doc.GetElement(family.GetFamilySymbolIds().First()) as FamilySymbol;
            using (Transaction t = new Transaction(doc, "激活族类型"))
            {
                t.Start();
                familySymbol.Activate();
                t.Commit();
            }
            try
            {
                uidoc.PromptForFamilyInstancePlacement(familySymbol);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Sets size and width factor of each text note type named by a row.
        /// </summary>
        public static void ChangFontType1(Document doc, ProjectPub_EB.PLANE009001 plane)
        {
            ChangFontTypes(doc, typeof(TextNoteType), plane);
        }

        /// <summary>
        /// Sets size and width factor of each dimension type named by a row.
        /// </summary>
        public static void ChangFontType2(Document doc, ProjectPub_EB.PLANE009001 plane)
        {
            ChangFontTypes(doc, typeof(DimensionType), plane);
        }

        /// <summary>
        /// Sets size and width factor of each text note type named by a row inside the symbol's
        /// family, and loads the family back over the old one.
        /// </summary>
        public static void ChangFontType2(Document doc, FamilySymbol familySymbol, ProjectPub_EB.PLANE009001 plane)
        {
            Document famDoc = doc.EditFamily(familySymbol.Family);
            ChangFontTypes(famDoc, typeof(TextNoteType), plane);
            famDoc.LoadFamily(doc, new MyFamilyLoadOptions());
            famDoc.Close(false);
        }

        /// <summary>
        /// Sets, in one transaction, size (the row's millimetres in feet) and width factor of each
        /// type of the given class that a row names.
        /// </summary>
        static void ChangFontTypes(Document doc, Type type, ProjectPub_EB.PLANE009001 plane)
        {
            using (Transaction t = new Transaction(doc, "修改文字类型"))
            {
                t.Start();
                foreach (Element ele in new FilteredElementCollector(doc).OfClass(type))
                {
                    foreach (ProjectPub_EB.CSimTextType row in plane.TextTypeList)
                    {
                        if (ele.Name == row.TextType)
                        {
                            ele.get_Parameter(BuiltInParameter.TEXT_SIZE).Set(row.theSize / 304.8);
                            ele.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE).Set(row.theScal);
                        }
                    }
                }
                t.Commit();
            }
        }

        /// <summary>
        /// The rows of a data file: one a line, fields between tabs, "null" for an empty field.
        /// </summary>
        public static List<string[]> ReadData(string path)
        {
            List<string[]> rows = new List<string[]>();
            StreamReader streamReader = new StreamReader(path, Encoding.Default);
            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                rows.Add(line.Split('\t').Select(str => str == "null" ? null : str).ToArray());
            }
            streamReader.Close();
            return rows;
        }

        public static void WriteData(string path, IEnumerable<object[]> rows)
        {
            FileStream fs = File.Create(path);
            StreamWriter streamWriter = new StreamWriter(fs, Encoding.Default);
            foreach (object[] row in rows)
            {
                streamWriter.Write(string.Join("\t", row.Select(field => field ?? "null")) + "\r\n");
            }
            streamWriter.Close();
            fs.Close();
        }
    }
}
