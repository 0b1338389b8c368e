using System;
using System.Collections.ObjectModel;
using Autodesk.Revit.UI;

namespace ProjectPub_EB
{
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

    public class PLANE009001
    {
        public ObservableCollection<CSimTextType> TextTypeList = new ObservableCollection<CSimTextType>();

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
