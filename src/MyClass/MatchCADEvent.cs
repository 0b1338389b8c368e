using System;
using System.ComponentModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MyClass
{
    /// <summary>
    /// The three CAD layer names and the CAD link's path shown in the window's boxes; the event
    /// writes them while the window shows them.
    /// </summary>
    public class BoxStr : INotifyPropertyChanged
    {
        string str1;
        string str2;
        string str3;
        string str4;

        public string Str1
        {
            get { return str1; }
            set { str1 = value; OnPropertyChanged("Str1"); }
        }

        public string Str2
        {
            get { return str2; }
            set { str2 = value; OnPropertyChanged("Str2"); }
        }

        public string Str3
        {
            get { return str3; }
            set { str3 = value; OnPropertyChanged("Str3"); }
        }

        public string Str4
        {
            get { return str4; }
            set { str4 = value; OnPropertyChanged("Str4"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    public class MatchCADEvent : IExternalEventHandler
    {
        public ExternalCommandData commandData;
        public Document doc;
        public BoxStr boxStr = new BoxStr();
        public int OperaType = 0;
        public double maxDist = 0;
        public double maxAng = 0;

        public MatchCADEvent(ExternalCommandData CommandData, Document Doc)
        {
            commandData = CommandData;
            doc = Doc;
        }

        public void Execute(UIApplication app)
        {
            throw new NotImplementedException();
        }

        public string GetName()
        {
            return "MatchCADEvent";
        }
    }
}
