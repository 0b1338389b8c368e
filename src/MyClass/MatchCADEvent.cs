using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MyClass
{
    public class BoxStr
    {
        public string Str1 { get; set; }
        public string Str2 { get; set; }
        public string Str3 { get; set; }
        public string Str4 { get; set; }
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
