using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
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
                foreach (string[] strs in Function.ReadData(path))
                {
                    TextInfoList.Add(new CSimTextInfo(strs[0], strs[1]));
                }
            }
        }

        public void SaveData(ExternalCommandData commandData)
        {
            Function.WriteData(Function.GetBIMIPath(commandData) + "\\PlaceText.dat", TextInfoList.Select(row => new object[] { row.TextName, row.TextPath }));
        }
    }
}
