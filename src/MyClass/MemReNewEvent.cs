using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MyClass
{
    public class MemReNewEvent : IExternalEventHandler
    {
        public Document doc;
        public OverrideGraphicSettings ogs = new OverrideGraphicSettings();
        public List<Element> EleList;
        public int OperaType = 0;
        public bool ifbeam = false;
        public bool ifplate = false;
        public bool ifcolumn = false;
        public bool ifwall = false;
        public bool SelectType = false;

        public MemReNewEvent(Document Doc)
        {
            doc = Doc;
            EleList = new List<Element>();
        }

        public void Execute(UIApplication app)
        {
            throw new NotImplementedException();
        }

        public string GetName()
        {
            return "MemReNewEvent";
        }
    }
}
