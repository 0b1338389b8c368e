using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyFunction;

namespace ProjectPub_EB
{
    /// <summary>
    /// A group of views by their 子规程 value, split into prefix, middle part and suffix. Each
    /// setter keeps the value it replaces, by which the window finds the views to rename.
    /// </summary>
    public class CSimSeedRegulation : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        string seedRegulation_F;
        string seedRegulation;
        string seedRegulation_B;
        public string seedRegulation_F_Old;
        public string seedRegulation_Old;
        public string seedRegulation_B_Old;

        public string SeedRegulation_F
        {
            get { return seedRegulation_F; }
            set
            {
                seedRegulation_F_Old = seedRegulation_F;
                seedRegulation_F = value;
                OnPropertyChanged("SeedRegulation_F");
            }
        }

        public string SeedRegulation
        {
            get { return seedRegulation; }
            set
            {
                seedRegulation_Old = seedRegulation;
                seedRegulation = value;
                OnPropertyChanged("SeedRegulation");
            }
        }

        public string SeedRegulation_B
        {
            get { return seedRegulation_B; }
            set
            {
                seedRegulation_B_Old = seedRegulation_B;
                seedRegulation_B = value;
                OnPropertyChanged("SeedRegulation_B");
            }
        }

        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// The view groups of one model, kept in the BIMI folder under the model's file name.
    /// </summary>
    public class PLANE002001
    {
        public ObservableCollection<CSimSeedRegulation> SeedRegulationList = new ObservableCollection<CSimSeedRegulation>();
        Document doc;
        string dataPath;

        /// <summary>
        /// False for a model never saved (said to the user when remind); otherwise sets the data
        /// file of this model.
        /// </summary>
        public bool GetRevitModelPath(Document Doc, ExternalCommandData commandData, bool remind)
        {
            doc = Doc;
            if (doc.PathName == "")
            {
                if (remind)
                {
                    TaskDialog.Show("消息提醒", "当前模型未保存，请先保存模型！");
                }
                return false;
            }
            dataPath = Function.GetBIMIPath(commandData) + "\\" + Path.GetFileNameWithoutExtension(doc.PathName) + "_SeedRegulation.dat";
            return true;
        }

        /// <summary>
        /// Reads the rows; with no file, one row per distinct 子规程 value of the views.
        /// </summary>
        public void LoadData()
        {
            SeedRegulationList.Clear();
            if (File.Exists(dataPath))
            {
                foreach (string[] strs in Function.ReadData(dataPath))
                {
                    CSimSeedRegulation row = new CSimSeedRegulation();
                    row.SeedRegulation_F = strs[0];
                    row.SeedRegulation = strs[1];
                    row.SeedRegulation_B = strs[2];
                    SeedRegulationList.Add(row);
                }
            }
            else
            {
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                List<string> values = new List<string>();
                foreach (Element ele in collector.OfCategory(BuiltInCategory.OST_Views))
                {
                    Parameter par = ele.GetParameters("子规程").FirstOrDefault();
                    if (par != null && par.AsString() != null && !values.Contains(par.AsString()))
                    {
                        values.Add(par.AsString());
                        CSimSeedRegulation row = new CSimSeedRegulation();
                        row.SeedRegulation = par.AsString();
                        SeedRegulationList.Add(row);
                    }
                }
            }
        }

        public void SaveData()
        {
            Function.WriteData(dataPath, SeedRegulationList.Select(row => new object[] { row.SeedRegulation_F, row.SeedRegulation, row.SeedRegulation_B }));
        }
    }
}
