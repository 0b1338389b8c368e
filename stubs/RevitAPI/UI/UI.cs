// Stand-in for Revit's UI API. What a user does in Revit comes from the host's side: picks,
// placements and dialog answers are taken from queues that the host (a test) fills; an empty
// queue is the user pressing Esc or closing the dialog. It is not Revit.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class UIApplication
    {
        internal static UIApplication Host;

        /// <summary>Revit with the document open and active.</summary>
        public UIApplication(Document activeDocument)
        {
            Application = new ApplicationServices.Application();
            Application.Documents.Add(activeDocument);
            activeDocument.Application = Application;
            ActiveUIDocument = new UIDocument(activeDocument);
            Host = this;
        }

        public UIDocument ActiveUIDocument { get; }
        public ApplicationServices.Application Application { get; }
        public Rectangle MainWindowExtents { get; set; } = new Rectangle(0, 0, 1280, 800);
        public IntPtr MainWindowHandle { get; set; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }

        /// <summary>The points where the user clicks to place instances, in turn.</summary>
        public Queue<XYZ> PlacementPoints { get; } = new Queue<XYZ>();

        /// <summary>Places one instance per point the user gives, until Esc.</summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            if (Document.IsModifiable)
                throw new InvalidOperationException("Placement cannot start while a transaction is open.");
            if (!familySymbol.IsActive)
                throw new InvalidOperationException("The family symbol is not active.");
            while (PlacementPoints.Count > 0)
                new FamilyInstance(Document, familySymbol, null, new LocationPoint(PlacementPoints.Dequeue())) { OwnerViewId = Document.ActiveView?.Id ?? ElementId.InvalidElementId };
            throw new Exceptions.OperationCanceledException("The user cancelled the placement.");
        }

        public IList<UIView> GetOpenUIViews() =>
            Document.ActiveView == null ? new List<UIView>() : new List<UIView> { new UIView(Document.ActiveView.Id) };
    }

    public class UIView
    {
        internal UIView(ElementId viewId) { ViewId = viewId; }
        public ElementId ViewId { get; }
        public static IList<XYZ> LastZoomCorners;
        public void ZoomAndCenterRectangle(XYZ viewCorner1, XYZ viewCorner2) { LastZoomCorners = new List<XYZ> { viewCorner1, viewCorner2 }; }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
    }

    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }

    /// <summary>Raise runs the handler with the host's UIApplication, as Revit does when idle.</summary>
    public class ExternalEvent
    {
        readonly IExternalEventHandler handler;
        ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);
        public ExternalEventRequest Raise()
        {
            handler.Execute(UIApplication.Host);
            return ExternalEventRequest.Accepted;
        }
    }

    public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2, CommandLink3, CommandLink4 }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2, CommandLink3, CommandLink4 }

    public class TaskDialog
    {
        /// <summary>The user's answers to the dialogs shown, in turn.</summary>
        public static readonly Queue<TaskDialogResult> Answers = new Queue<TaskDialogResult>();

        readonly List<TaskDialogCommandLinkId> links = new List<TaskDialogCommandLinkId>();

        public TaskDialog(string title) { Title = title; }
        public string Title { get; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string FooterText { get; set; }
        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) { links.Add(id); }

        public TaskDialogResult Show()
        {
            return Answers.Count > 0 ? Answers.Dequeue() : TaskDialogResult.Close;
        }

        public static TaskDialogResult Show(string title, string mainInstruction) =>
            new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
    }
}
