using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyFunction;

namespace ProjectPub_EB
{
    /// <summary>
    /// A text type: its name, its size in millimetres and its width factor as the grid edits them,
    /// the values they had when loaded, and the parsed size and factor to apply.
    /// </summary>
    public class CSimTextType
    {
        public string TextType { get; set; }
        public string TextSize { get; set; }
        public string TextScale { get; set; }
        public string OldTextType;
        public string OldTextSize;
        public string OldTextScale;
        public double theSize;
        public double theScal;
        public bool ifChange;
    }

    /// <summary>
    /// The text types, kept in TextType.dat in the BIMI folder.
    /// </summary>
    public class PLANE009001
    {
        public ObservableCollection<CSimTextType> TextTypeList = new ObservableCollection<CSimTextType>();

        /// <summary>
        /// Reads the rows; with no file, one row per text note type of the active document.
        /// </summary>
        public void LoadData(ExternalCommandData commandData)
        {
            TextTypeList.Clear();
            string path = Function.GetBIMIPath(commandData) + "\\TextType.dat";
            if (File.Exists(path))
            {
                foreach (string[] strs in Function.ReadData(path))
                {
                    CSimTextType row = new CSimTextType();
                    row.TextType = strs[0];
                    row.TextSize = strs[1];
                    row.TextScale = strs[2];
                    TextTypeList.Add(row);
                }
            }
            else
            {
                FilteredElementCollector collector = new FilteredElementCollector(commandData.Application.ActiveUIDocument.Document);
                foreach (Element ele in collector.OfClass(typeof(TextNoteType)))
                {
                    CSimTextType row = new CSimTextType();
                    row.TextType = ele.Name;
                    row.TextSize = (ele.get_Parameter(BuiltInParameter.TEXT_SIZE).AsDouble() * 304.8).ToString();
                    row.TextScale = ele.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE).AsDouble().ToString();
                    TextTypeList.Add(row);
                }
            }
            foreach (CSimTextType row in TextTypeList)
            {
                row.OldTextType = row.TextType;
                row.OldTextSize = row.TextSize;
                row.OldTextScale = row.TextScale;
            }
        }

        public void SaveData(ExternalCommandData commandData)
        {
            Function.WriteData(Function.GetBIMIPath(commandData) + "\\TextType.dat", TextTypeList.Select(row => new object[] { row.TextType, row.TextSize, row.TextScale }));
        }
    }
}
