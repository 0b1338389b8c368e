using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using Autodesk.Revit.UI;
using MyFunction;

namespace ProjectPub_EB
{
    /// <summary>
    /// A text family to place: its name and the path of its .rfa file, which the grid shows and
    /// the browse button sets.
    /// </summary>
    public class CSimTextInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        string textPath;

        public string TextName { get; set; }

        public string TextPath
        {
            get { return textPath; }
            set
            {
                textPath = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TextPath"));
                }
            }
        }

        public CSimTextInfo(string textName, string textPath)
        {
            TextName = textName;
            TextPath = textPath;
        }
    }

    /// <summary>
    /// The text families to place, kept in PlaceText.dat in the BIMI folder.
    /// </summary>
    public class PLANE003001
    {
        public ObservableCollection<CSimTextInfo> TextInfoList = new ObservableCollection<CSimTextInfo>();

        public void LoadData(ExternalCommandData commandData)
        {
            TextInfoList.Clear();
            string path = Function.GetBIMIPath(commandData) + "\\PlaceText.dat";
            if (File.Exists(path))
            {
                StreamReader streamReader = new StreamReader(path, Encoding.Default);
                string line;
                while ((line = streamReader.ReadLine()) != null)
                {
                    string[] strs = line.Split('\t');
                    TextInfoList.Add(new CSimTextInfo(strs[0] == "null" ? null : strs[0], strs[1] == "null" ? null : strs[1]));
                }
                streamReader.Close();
            }
        }

        public void SaveData(ExternalCommandData commandData)
        {
            FileStream fs = File.Create(Function.GetBIMIPath(commandData) + "\\PlaceText.dat");
            StreamWriter streamWriter = new StreamWriter(fs, Encoding.Default);
            foreach (CSimTextInfo row in TextInfoList)
            {
                streamWriter.Write((row.TextName ?? "null") + "\t" + (row.TextPath ?? "null") + "\r\n");
            }
            streamWriter.Close();
            fs.Close();
        }
    }
}
