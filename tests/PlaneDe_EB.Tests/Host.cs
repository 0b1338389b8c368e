using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

// The stand-in keeps the host's state (dialog answers, the running Revit) in one place.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlaneDe_EB.Tests
{
    /// <summary>
    /// Plays Revit: a model saved at a path under a fresh folder, with a level and a plan view of
    /// it active, opened in a UIApplication.
    /// </summary>
    class Host
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "PlaneDe_EB." + Guid.NewGuid().ToString("N"));
        public readonly Document Doc;
        public readonly Level Level;
        public readonly UIApplication App;
        public readonly ExternalCommandData CommandData;

        public Host(string modelName = "model.rvt")
        {
            Directory.CreateDirectory(Folder);
            Doc = new Document(modelName == null ? "" : Path.Combine(Folder, modelName));
            Level = new Level(Doc, "F1", 0);
            Doc.ActiveView = new View(Doc, "F1 plan", Level);
            App = new UIApplication(Doc);
            CommandData = new ExternalCommandData(App);
            TaskDialog.Answers.Clear();
        }

        public static Line Line(double x0, double y0, double x1, double y1) =>
            Autodesk.Revit.DB.Line.CreateBound(new XYZ(x0, y0, 0), new XYZ(x1, y1, 0));

        public void Change(Action change)
        {
            using (Transaction t = new Transaction(Doc, "host"))
            {
                t.Start();
                change();
                t.Commit();
            }
        }
    }
}
