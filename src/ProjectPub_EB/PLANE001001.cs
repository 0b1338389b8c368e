using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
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
                StreamReader streamReader = new StreamReader(path, Encoding.Default);
                string line;
                while ((line = streamReader.ReadLine()) != null)
                {
                    string[] strs = line.Split('\t');
                    CSimModelRelate row = new CSimModelRelate();
                    row.ModelPath = strs[0] == "null" ? null : strs[0];
                    row.ModelType = strs[1] == "null" ? null : strs[1];
                    row.IfActiv = Convert.ToBoolean(strs[2]);
                    row.Off_X = Convert.ToDouble(strs[3]);
                    row.Off_Y = Convert.ToDouble(strs[4]);
                    row.Off_Z = Convert.ToDouble(strs[5]);
                    row.DevVector = strs[6] == "null" ? null : strs[6];
                    ModelRelate.Add(row);
                }
                streamReader.Close();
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
            FileStream fs = File.Create(Function.GetBIMIPath(commandData) + "\\ModelRelate.dat");
            StreamWriter streamWriter = new StreamWriter(fs, Encoding.Default);
            foreach (CSimModelRelate row in ModelRelate)
            {
                streamWriter.Write((row.ModelPath ?? "null") + "\t" + (row.ModelType ?? "null") + "\t" + row.IfActiv + "\t" + row.Off_X + "\t" + row.Off_Y + "\t" + row.Off_Z + "\t" + (row.DevVector ?? "null") + "\r\n");
            }
            streamWriter.Close();
            fs.Close();
        }
    }
}
