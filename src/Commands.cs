using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using MyFunction;
using ProjectPub_EB;

namespace PlaneDe_EB
{
    /// <summary>
    /// The commands Revit starts (listed in PlaneDe_EB.addin); each opens its window over Revit's.
    /// </summary>
    static class CommandWindow
    {
        /// <summary>
        /// Owning the window by Revit's main window keeps it above Revit and minimises it with
        /// Revit. A modal window blocks Revit until it closes; a modeless one returns at once, so
        /// Succeeded then means only that the window opened.
        /// </summary>
        internal static Result Open(ExternalCommandData commandData, Window window, bool modal)
        {
            ComponentManager.ApplicationWindow = commandData.Application.MainWindowHandle;
            new WindowInteropHelper(window).Owner = ComponentManager.ApplicationWindow;
            if (modal)
            {
                window.ShowDialog();
            }
            else
            {
                // Changes made from a modeless window run outside Revit's API context, so they
                // must go through an external event.
                window.Show();
            }
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Manual means Revit opens no transaction for the command, so every change to the model must
    /// start its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PLANE001001sub001_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            PLANE001001 plane001001 = new PLANE001001();
            plane001001.LoadData(commandData);
            // The window edits the first active entry. With none, the command cancels before
            // opening the window and saves nothing.
            int index = plane001001.ModelRelate.ToList().FindIndex(m => m.IfActiv);
            if (index < 0)
            {
                return Result.Cancelled;
            }
            CommandWindow.Open(commandData, new PLANE001001sub001_Wpf(commandData, plane001001, index), true);
            // This runs only after the modal window has closed, so it saves what the window
            // changed.
            plane001001.SaveData(commandData);
            return Result.Succeeded;
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class PLANE001001sub003_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // This is set here because this command does not go through CommandWindow.Open.
            ComponentManager.ApplicationWindow = commandData.Application.MainWindowHandle;
            PLANE001001 plane001001 = new PLANE001001();
            plane001001.LoadData(commandData);
            PlaneFunc.ErrorRemind(commandData, plane001001, "上传报错模型");
            return Result.Succeeded;
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class PLANE001002_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            return CommandWindow.Open(commandData, new PLANE001002_Wpf(doc, commandData, Function.GetWindowRectangle(commandData)), false);
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class PLANE002001_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            return CommandWindow.Open(commandData, new PLANE002001_Wpf(doc, commandData), true);
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class PLANE003001_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            return CommandWindow.Open(commandData, new PLANE003001_Wpf(uidoc.Document, uidoc, commandData), true);
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class PLANE003002_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            return CommandWindow.Open(commandData, new PLANE003002_Wpf(doc, commandData, Function.GetWindowRectangle(commandData)), false);
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class PLANE005001_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return CommandWindow.Open(commandData, new PLANE005001_Wpf(commandData, commandData.Application), true);
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class PLANE009001_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            return CommandWindow.Open(commandData, new PLANE009001_Wpf(uidoc.Document, uidoc, commandData), true);
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class PLANE010001_Cmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            return CommandWindow.Open(commandData, new PLANE010001_Wpf(doc, commandData, Function.GetWindowRectangle(commandData)), true);
        }
    }
}
