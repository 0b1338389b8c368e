using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using MyFunction;

namespace ProjectPub_EB
{
    /// <summary>
    /// A model that belongs to the project: its folder, its kind, whether it is used, and its
    /// offset in millimetres.
    /// </summary>
    public class CSimModelRelate
    {
        public string ModelPath { get; set; }
        public string ModelType { get; set; }
        public bool IfActiv { get; set; }
        public double Off_X { get; set; }
        public double Off_Y { get; set; }
        public double Off_Z { get; set; }
        public string DevVector { get; set; }
    }

    /// <summary>
    /// The project's related models, kept in ModelRelate.dat in the BIMI folder.
    /// </summary>
    public class PLANE001001
    {
        public ObservableCollection<CSimModelRelate> ModelRelate = new ObservableCollection<CSimModelRelate>();

        /// <summary>
        /// Reads the rows; with no file, one active row for the current model's folder.
        /// </summary>
        public void LoadData(ExternalCommandData commandData)
        {
            ModelRelate.Clear();
            string path = Function.GetBIMIPath(commandData) + "\\ModelRelate.dat";
            if (File.Exists(path))
            {
                foreach (string[] strs in Function.ReadData(path))
                {
                    CSimModelRelate row = new CSimModelRelate();
                    row.ModelPath = strs[0];
                    row.ModelType = strs[1];
                    row.IfActiv = Convert.ToBoolean(strs[2]);
                    row.Off_X = Convert.ToDouble(strs[3]);
                    row.Off_Y = Convert.ToDouble(strs[4]);
                    row.Off_Z = Convert.ToDouble(strs[5]);
                    row.DevVector = strs[6];
                    ModelRelate.Add(row);
                }
            }
            else
            {
                string pathName = commandData.Application.ActiveUIDocument.Document.PathName;
                CSimModelRelate row = new CSimModelRelate();
                row.ModelPath = pathName == "" ? null : Path.GetDirectoryName(pathName);
                row.ModelType = "Revit";
                row.IfActiv = true;
                row.DevVector = "(0,0,0)";
                ModelRelate.Add(row);
            }
        }

        public void SaveData(ExternalCommandData commandData)
        {
            Function.WriteData(Function.GetBIMIPath(commandData) + "\\ModelRelate.dat",
                ModelRelate.Select(row => new object[] { row.ModelPath, row.ModelType, row.IfActiv, row.Off_X, row.Off_Y, row.Off_Z, row.DevVector }));
        }
    }
}
