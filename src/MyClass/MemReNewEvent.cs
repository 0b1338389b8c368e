/*
 * Serves the update-closed window inside Revit's API context. Each raise runs the request set in
 * OperaType: type 1 runs a picking session that toggles each picked member's flag and colour and
 * records marked members in EleList, and type 2 clears the colour of everything recorded.
 * MemberFilter reads the owner's ifbeam, ifplate, ifcolumn and ifwall ticks live, so the window's
 * ticks take effect at the next pick. EleList persists across raises, so members marked in several
 * sessions are all restored by a later type 2.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using PubConflict;

namespace MyClass
{
    /// <summary>
    /// Marks members as "update closed" (更新关闭_BIMI = 1) for the window PLANE001002_Wpf.
    /// OperaType 1: the user picks members of the ticked kinds until Esc, each pick flipping its
    /// mark and colour; 2: the window closed, so every marked member gets ogs back; 0: idle.
    /// </summary>
    public class MemReNewEvent : IExternalEventHandler
    {
        public Document doc;
        /// <summary>
        /// This stays the default, empty override, so applying it clears any colour override from
        /// the view.
        /// </summary>
        public OverrideGraphicSettings ogs = new OverrideGraphicSettings();
        /// <summary>
        /// Holds members in the order they were marked; type 2 reads this list and then empties it.
        /// </summary>
        public List<Element> EleList;
        public int OperaType = 0;
        public bool ifbeam = false;
        public bool ifplate = false;
        public bool ifcolumn = false;
        public bool ifwall = false;
        /// <summary>
        /// true selects many members per round by rectangle; false takes one pick per round.
        /// </summary>
        public bool SelectType = false;

        public MemReNewEvent(Document Doc)
        {
            doc = Doc;
            EleList = new List<Element>();
        }

        public void Execute(UIApplication app)
        {
            if (OperaType == 1)
            {
                // The same magenta as the window gives the members it finds.
                OverrideGraphicSettings og = new OverrideGraphicSettings();
                Color color = new Color(255, 0, 255);
                og.SetProjectionLineColor(color);
                PubMathMethod2.SetCutFillColor(color, ref og);
                Selection selection = app.ActiveUIDocument.Selection;
                MemberFilter filter = new MemberFilter(this);
                try
                {
                    // The loop runs until Esc makes a pick throw OperationCanceledException. Each
                    // round commits its own transaction, so marks made before Esc stay.
                    while (true)
                    {
                        IList<Element> picked = new List<Element>();
                        if (SelectType)
                        {
                            picked = selection.PickElementsByRectangle(filter, "请框选构件[Esc退出]");
                        }
                        else
                        {
                            picked.Add(doc.GetElement(selection.PickObject(ObjectType.Element, filter, "请选择构件[Esc退出]")));
                        }
                        Transaction trans = new Transaction(doc, "更新关闭");
                        trans.Start();
                        foreach (Element e in picked)
                        {
                            // Every pickable member must carry the 更新关闭_BIMI parameter, because
                            // First throws on a member without it.
                            Parameter p = e.GetParameters("更新关闭_BIMI").First();
                            // A member already at 1 is unmarked and uncoloured; any other value,
                            // including 0, marks it.
                            if (p.AsInteger() == 1)
                            {
                                p.Set(0);
                                doc.ActiveView.SetElementOverrides(e.Id, ogs);
                                EleList.Remove(e);
                            }
                            else
                            {
                                p.Set(1);
                                // Overrides are applied only in the active view; other views keep
                                // their look.
                                doc.ActiveView.SetElementOverrides(e.Id, og);
                                EleList.Add(e);
                            }
                        }
                        trans.Commit();
                    }
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // A close during the pick has already asked for type 2, which must still run.
                    if (OperaType == 1)
                    {
                        OperaType = 0;
                    }
                }
            }
            else if (OperaType == 2)
            {
                // Only the colour in the active view is restored; the 更新关闭_BIMI values stay as
                // set.
                Transaction trans = new Transaction(doc, "恢复颜色");
                trans.Start();
                foreach (Element e in EleList)
                {
                    doc.ActiveView.SetElementOverrides(e.Id, ogs);
                }
                trans.Commit();
                EleList.Clear();
                OperaType = 0;
            }
        }

        public string GetName()
        {
            return "MemReNewEvent";
        }

        /// <summary>
        /// Lets the user pick only the kinds ticked in the window.
        /// </summary>
        class MemberFilter : ISelectionFilter
        {
            MemReNewEvent owner;

            public MemberFilter(MemReNewEvent Owner)
            {
                owner = Owner;
            }

            public bool AllowElement(Element elem)
            {
                // A missing category reads as 0 so the check cannot throw. Floors and walls are
                // matched by class, so they need no category.
                int cat = elem.Category == null ? 0 : elem.Category.Id.IntegerValue;
                // Each tick admits one kind. With no tick set, nothing can be picked and the pick
                // loop waits until Esc.
                return (owner.ifbeam && elem is FamilyInstance && cat == (int)BuiltInCategory.OST_StructuralFraming)
                    || (owner.ifcolumn && elem is FamilyInstance && cat == (int)BuiltInCategory.OST_StructuralColumns)
                    || (owner.ifplate && elem is Floor)
                    || (owner.ifwall && elem is Wall);
            }

            public bool AllowReference(Reference reference, XYZ position)
            {
                return false;
            }
        }
    }
}
