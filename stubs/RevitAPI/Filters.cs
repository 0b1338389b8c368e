// Stand-in for Revit's API: the element collector and the filters the add-in uses, over the
// in-memory document. It is not Revit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        internal override bool Passes(Element element) => type.IsInstanceOfType(element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        readonly BuiltInCategory category;
        public ElementCategoryFilter(BuiltInCategory category) { this.category = category; }
        internal override bool Passes(Element element) => element.Category != null && element.Category.BuiltInCategory == category;
    }

    public class ElementLevelFilter : ElementFilter
    {
        readonly ElementId levelId;
        public ElementLevelFilter(ElementId levelId) { this.levelId = levelId; }
        internal override bool Passes(Element element) => element.LevelId == levelId;
    }

    public class LogicalAndFilter : ElementFilter
    {
        readonly ElementFilter a, b;
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) { a = filter1; b = filter2; }
        internal override bool Passes(Element element) => a.Passes(element) && b.Passes(element);
    }

    public class LogicalOrFilter : ElementFilter
    {
        readonly ElementFilter a, b;
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) { a = filter1; b = filter2; }
        internal override bool Passes(Element element) => a.Passes(element) || b.Passes(element);
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        IEnumerable<Element> elements;

        public FilteredElementCollector(Document document)
        {
            elements = document.Elements;
        }

        /// <summary>The elements seen in the view: the view's own and the model's.</summary>
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            // Every model element is kept, with no check of visibility, crop region or hidden
            // state, while Revit's view collector returns only what the view shows.
            elements = document.Elements.Where(e => e.OwnerViewId == viewId || e.OwnerViewId == ElementId.InvalidElementId);
        }

        public FilteredElementCollector WherePasses(ElementFilter filter) { elements = elements.Where(filter.Passes).ToList(); return this; }
        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public IList<Element> ToElements() => elements.ToList();
        public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
