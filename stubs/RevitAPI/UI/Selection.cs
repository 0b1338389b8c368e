// Stand-in for Revit's selection API: the user's picks come from queues that the host (a test)
// fills; an empty queue is the user pressing Esc. It is not Revit.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        readonly Document document;
        ICollection<ElementId> selected = new List<ElementId>();

        internal Selection(Document document) { this.document = document; }

        /// <summary>What the user clicks on, in turn.</summary>
        public Queue<Reference> Picks { get; } = new Queue<Reference>();

        /// <summary>The elements inside each rectangle the user draws, in turn.</summary>
        public Queue<IList<Element>> Rectangles { get; } = new Queue<IList<Element>>();

        public Reference PickObject(ObjectType objectType) => PickObject(objectType, (ISelectionFilter)null, null);
        public Reference PickObject(ObjectType objectType, string statusPrompt) => PickObject(objectType, null, statusPrompt);

        /// <summary>The next pick the filter allows; Revit does not let the user pick the others.</summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            while (Picks.Count > 0)
            {
                Reference r = Picks.Dequeue();
                if (selectionFilter == null || selectionFilter.AllowElement(document.GetElement(r)))
                    return r;
            }
            throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
        }

        public IList<Element> PickElementsByRectangle(ISelectionFilter filter, string statusPrompt)
        {
            if (Rectangles.Count == 0)
                throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return Rectangles.Dequeue().Where(e => filter == null || filter.AllowElement(e)).ToList();
        }

        public ICollection<ElementId> GetElementIds() => selected.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) { selected = elementIds.ToList(); }
    }
}
