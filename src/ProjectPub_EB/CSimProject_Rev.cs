using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MyClass;

namespace ProjectPub_EB
{
    public class CSimProject_Rev
    {
        public ExternalCommandData commandData;
        public List<CSimAxis_Rev> Axis_Rev = new List<CSimAxis_Rev>();
        public int AxisNum_Rev = 0;
        public List<ErrorOrWarningInfo> ImportErrorInfo = new List<ErrorOrWarningInfo>();
        public TheWindows MyWinPro = null;

        public CSimProject_Rev(ExternalCommandData CommandData)
        {
            commandData = CommandData;
        }

        public void GetAxisInfo_Rev(Document doc)
        {
            throw new NotImplementedException();
        }

        public void ShowImportErrorInfo(Document doc, string title, Rectangle rec, string remark)
        {
            throw new NotImplementedException();
        }

        public void CreateAxis_Rev(Document doc, List<CSimAxis_Rev> axes, bool ifRevit)
        {
            throw new NotImplementedException();
        }
    }
}
