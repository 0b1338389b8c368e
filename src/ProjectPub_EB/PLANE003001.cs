using System;
using System.Collections.ObjectModel;
using Autodesk.Revit.UI;

namespace ProjectPub_EB
{
    public class CSimTextInfo
    {
        public string TextName { get; set; }
        public string TextPath { get; set; }

        public CSimTextInfo(string textName, string textPath)
        {
            TextName = textName;
            TextPath = textPath;
        }
    }

    public class PLANE003001
    {
        public ObservableCollection<CSimTextInfo> TextInfoList = new ObservableCollection<CSimTextInfo>();

        public void LoadData(ExternalCommandData commandData)
        {
            throw new NotImplementedException();
        }

        public void SaveData(ExternalCommandData commandData)
        {
            throw new NotImplementedException();
        }
    }
}
