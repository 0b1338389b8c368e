/*
 * Runs the CAD-matching window's requests inside Revit's API context. The window sets OperaType,
 * and for code 7 also maxDist and maxAng, then raises the external event; Execute reads that code
 * and either copies a picked drawing curve's layer name into boxStr or snaps beams and walls onto
 * lines of a linked drawing. For snapping, GetCADLines first collects the drawing's lines on the
 * chosen layers in millimetres. MoveToLine then scores each element's location line against them
 * with Angle and Project, and commits one transaction per element. boxStr is shared with the
 * window, which fills it and shows what Execute writes back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MyMath;
using ProjectPub_EB;

namespace MyClass
{
    /// <summary>
    /// The three CAD layer names and the CAD link's path shown in the window's boxes; the event
    /// writes them while the window shows them.
    /// </summary>
    public class BoxStr : INotifyPropertyChanged
    {
        /// <summary>
        /// Str1–Str3 are compared with layer names, and Str4 with the link's full user-visible
        /// path, by exact, case-sensitive string equality in GetCADLines.
        /// </summary>
        string str1;
        string str2;
        string str3;
        string str4;

        public string Str1
        {
            get { return str1; }
            // PropertyChanged is raised on every assignment, even when the value is unchanged, so
            // a binding sees each write that Execute makes.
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

    /// <summary>
    /// Lets the user pick only beams (structural framing) and walls.
    /// </summary>
    class BeamWallFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            // This is the same test that code 6 applies to the current selection, so picked and
            // selected elements qualify alike.
            return MatchCADEvent.IsBeamOrWall(elem);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }

    /// <summary>
    /// The window's operations. 3/4/5: the layer of a picked CAD curve goes into Str1/Str2/Str3.
    /// 1: picked beams and walls, 2: those of the active view's level, 6: those selected, each
    /// moved onto the nearest parallel line of the CAD link Str4 on the layers Str1–Str3. 7: as 2,
    /// but only onto a line within maxDist (mm) and maxAng (degrees). OperaType is 0 afterwards.
    /// </summary>
    public class MatchCADEvent : IExternalEventHandler
    {
        public ExternalCommandData commandData;
        public Document doc;
        public BoxStr boxStr = new BoxStr();
        /// <summary>
        /// MoveToLine reads this again to choose the code 7 rules, so it must stay set until the
        /// loop ends; the finally in Execute clears it.
        /// </summary>
        public int OperaType = 0;
        /// <summary>
        /// Only code 7 uses this. It is compared with the larger of the two end moves, in mm; with
        /// 0, only a line already passing through both ends qualifies.
        /// </summary>
        public double maxDist = 0;
        /// <summary>
        /// With 0, only a line whose computed angle is exactly 0 qualifies.
        /// </summary>
        public double maxAng = 0;

        public MatchCADEvent(ExternalCommandData CommandData, Document Doc)
        {
            commandData = CommandData;
            doc = Doc;
        }

        public void Execute(UIApplication app)
        {
            Selection selection = app.ActiveUIDocument.Selection;
            // The finally below resets OperaType whether the request finished, was cancelled with
            // Esc, or failed with another exception, which still propagates out of Execute.
            try
            {
                if (OperaType == 3 || OperaType == 4 || OperaType == 5)
                {
                    // This is a point pick, not an element pick, so the reference names the single
                    // drawing curve under the cursor rather than the whole import.
                    Reference reference = selection.PickObject(ObjectType.PointOnElement, "选择CAD图层");
                    GeometryObject obj = doc.GetElement(reference).GetGeometryObjectFromReference(reference);
                    // In an imported or linked drawing, each curve's graphics style is the
                    // subcategory named after its CAD layer, so the category name is the layer
                    // name. A pick whose geometry has no graphics style makes this line throw.
                    string layer = (doc.GetElement(obj.GraphicsStyleId) as GraphicsStyle).GraphicsStyleCategory.Name;
                    if (OperaType == 3)
                    {
                        boxStr.Str1 = layer;
                    }
                    else if (OperaType == 4)
                    {
                        boxStr.Str2 = layer;
                    }
                    else
                    {
                        boxStr.Str3 = layer;
                    }
                }
                else if (OperaType == 1)
                {
                    // The lines are collected once, before the loop, so the drawing and the layers
                    // stay fixed for the whole picking session.
                    List<CSimLine> cadLines = GetCADLines();
                    // The loop ends only when PickObject throws OperationCanceledException on Esc,
                    // which is caught below. Each pick is moved and committed at once.
                    while (true)
                    {
                        Reference reference = selection.PickObject(ObjectType.Element, new BeamWallFilter(), "选择梁或墙");
                        MoveToLine(doc.GetElement(reference), cadLines);
                    }
                }
                else if (OperaType == 2 || OperaType == 6 || OperaType == 7)
                {
                    List<CSimLine> cadLines = GetCADLines();
                    List<Element> elements = new List<Element>();
                    // Code 6 works on the elements already selected; anything in the selection
                    // that is not a beam or a wall is ignored.
                    if (OperaType == 6)
                    {
                        foreach (ElementId id in selection.GetElementIds())
                        {
                            Element e = doc.GetElement(id);
                            if (IsBeamOrWall(e))
                            {
                                elements.Add(e);
                            }
                        }
                    }
                    else
                    {
                        // Codes 2 and 7 take every beam and wall on the active view's level, not
                        // only those visible in it. A beam counts by its reference level, a wall
                        // by its base constraint.
                        ElementId levelId = doc.ActiveView.GenLevel.Id;
                        FilteredElementCollector beams = new FilteredElementCollector(doc);
                        // The FamilyInstance class filter keeps out framing types, which share the
                        // category.
                        beams.WherePasses(new LogicalAndFilter(new ElementClassFilter(typeof(FamilyInstance)), new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming)));
                        foreach (Element e in beams)
                        {
                            if (e.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM).AsElementId().Equals(levelId))
                            {
                                elements.Add(e);
                            }
                        }
                        foreach (Element e in new FilteredElementCollector(doc).OfClass(typeof(Wall)))
                        {
                            if (e.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId().Equals(levelId))
                            {
                                elements.Add(e);
                            }
                        }
                    }
                    // Each element is moved in its own transaction, so an exception partway leaves
                    // the earlier moves committed.
                    foreach (Element e in elements)
                    {
                        MoveToLine(e, cadLines);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Esc ends picking normally. Nothing is undone, because every completed move was
                // already committed.
                ;
            }
            finally
            {
                OperaType = 0;
            }
        }

        public string GetName()
        {
            return "MatchCADEvent";
        }

        public static bool IsBeamOrWall(Element elem)
        {
            // Walls match by class. Beams must be family instances of the structural framing
            // category, and an element with no category is rejected rather than throwing.
            return elem is Wall || (elem is FamilyInstance && elem.Category != null && elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming);
        }

        /// <summary>
        /// The lines, in mm, of every import of the CAD link whose path is Str4 that lie on the
        /// layers Str1–Str3.
        /// </summary>
        List<CSimLine> GetCADLines()
        {
            List<CSimLine> cadLines = new List<CSimLine>();
            // Every placed instance of a drawing is scanned, so a drawing placed twice contributes
            // both copies' lines, each at its own position.
            foreach (Element element in new FilteredElementCollector(doc).OfClass(typeof(ImportInstance)))
            {
                CADLinkType CADLink = doc.GetElement(element.GetTypeId()) as CADLinkType;
                // Only linked drawings qualify, because an imported drawing has no external file
                // reference. The path must equal Str4 character for character, so a different
                // letter case or a relative form matches nothing.
                if (CADLink == null || !CADLink.IsExternalFileReference() || ModelPathUtils.ConvertModelPathToUserVisiblePath(CADLink.GetExternalFileReference().GetAbsolutePath()) != boxStr.Str4)
                {
                    continue;
                }
                foreach (GeometryObject obj in element.get_Geometry(new Options()))
                {
                    GeometryInstance geoIns = obj as GeometryInstance;
                    if (geoIns == null)
                    {
                        continue;
                    }
                    // SymbolGeometry is in the drawing's own coordinates. This transform places
                    // each point in the model, so moving or rotating the instance moves its lines
                    // with it.
                    Transform t = geoIns.Transform;
                    foreach (GeometryObject o in geoIns.SymbolGeometry)
                    {
                        // Only straight lines are used; arcs, polylines and other curves on the
                        // chosen layers are skipped.
                        Line line = o as Line;
                        GraphicsStyle style = doc.GetElement(o.GraphicsStyleId) as GraphicsStyle;
                        if (line == null || style == null)
                        {
                            continue;
                        }
                        string layer = style.GraphicsStyleCategory.Name;
                        if (layer == boxStr.Str1 || layer == boxStr.Str2 || layer == boxStr.Str3)
                        {
                            // Z is dropped after the transform, so matching happens in plan. The
                            // factor 304.8 turns Revit's internal feet into millimetres; for
                            // example, X = 2 ft becomes 609.6 mm.
                            XYZ stPt = t.OfPoint(line.GetEndPoint(0));
                            XYZ endPt = t.OfPoint(line.GetEndPoint(1));
                            CSimLine cadLine = new CSimLine();
                            cadLine.Stx = stPt.X * 304.8;
                            cadLine.Sty = stPt.Y * 304.8;
                            cadLine.Endx = endPt.X * 304.8;
                            cadLine.Endy = endPt.Y * 304.8;
                            cadLines.Add(cadLine);
                        }
                    }
                }
            }
            return cadLines;
        }

        /// <summary>
        /// Moves the element's location line onto the nearest parallel CAD line (for code 7, the
        /// nearest within maxAng and maxDist), projecting its ends onto it.
        /// </summary>
        void MoveToLine(Element element, List<CSimLine> cadLines)
        {
            LocationCurve location = element.Location as LocationCurve;
            // An element whose location curve is an arc is left where it is.
            Line curve = location.Curve as Line;
            if (curve == null)
            {
                return;
            }
            // The ends are kept in feet so that each end's own Z can be restored when the new
            // curve is built.
            XYZ st = curve.GetEndPoint(0);
            XYZ end = curve.GetEndPoint(1);
            CSimLine line = new CSimLine();
            line.Stx = st.X * 304.8;
            line.Sty = st.Y * 304.8;
            line.Endx = end.X * 304.8;
            line.Endy = end.Y * 304.8;

            CSimPoint bestSt = null;
            CSimPoint bestEnd = null;
            double minDist = double.MaxValue;
            foreach (CSimLine cadLine in cadLines)
            {
                // Code 7 uses its own tolerance in degrees; every other code uses
                // MathCal.IfParallel with tolerance 0.01. A line that fails this test is never
                // considered, however close it is.
                bool parallel = OperaType == 7 ? Angle(line, cadLine) <= maxAng : MathCal.IfParallel(line, cadLine, 0.01);
                if (!parallel)
                {
                    continue;
                }
                // Both ends are dropped perpendicularly onto the CAD line taken as infinite, so
                // the CAD line's length and end positions do not matter.
                CSimPoint newSt = Project(cadLine, line.GetPoint(true));
                CSimPoint newEnd = Project(cadLine, line.GetPoint(false));
                // The score is the larger of the two end moves. For example, a beam from (0,0) to
                // (3048,0) mm, tested against CAD lines at y = 304.8 and y = 1219.2, scores 304.8
                // and 1219.2, so the first line wins.
                double dist = Math.Max(MathCal.CalDist(line.GetPoint(true), newSt), MathCal.CalDist(line.GetPoint(false), newEnd));
                // Strict less-than keeps the first of equally near lines, in GetCADLines order.
                // For code 7, a line farther than maxDist is skipped even when it is the nearest.
                if (dist < minDist && (OperaType != 7 || dist <= maxDist))
                {
                    minDist = dist;
                    bestSt = newSt;
                    bestEnd = newEnd;
                }
            }
            // With no qualifying line, the element is left untouched and no transaction is opened.
            if (bestSt == null)
            {
                return;
            }
            using (Transaction trans = new Transaction(doc, "匹配CAD"))
            {
                trans.Start();
                // Each new end keeps the old end's elevation; only X and Y come from the
                // projection, turned back into feet. Because the ends are projected, a skewed
                // element accepted under code 7 comes out shorter by the cosine of its angle.
                location.Curve = Line.CreateBound(new XYZ(bestSt.x / 304.8, bestSt.y / 304.8, st.Z), new XYZ(bestEnd.x / 304.8, bestEnd.y / 304.8, end.Z));
                trans.Commit();
            }
        }

        /// <summary>
        /// The angle between the two lines in degrees, 0 to 90.
        /// </summary>
        static double Angle(CSimLine line1, CSimLine line2)
        {
            double l1 = MathCal.CalDist(line1.GetPoint(true), line1.GetPoint(false));
            double l2 = MathCal.CalDist(line2.GetPoint(true), line2.GetPoint(false));
            // This is the dot product of the two direction vectors over the product of their
            // lengths. Taking the absolute value makes the result independent of the direction in
            // which either line was drawn.
            double cos = ((line1.Endx - line1.Stx) * (line2.Endx - line2.Stx) + (line1.Endy - line1.Sty) * (line2.Endy - line2.Sty)) / (l1 * l2);
            // Min keeps a cosine rounded just above 1 within the range of Acos. For example,
            // directions (1,5) and (0,10) give a cosine of 50/(5.099×10) ≈ 0.981, which is about
            // 11.3 degrees.
            return Math.Acos(Math.Min(1, Math.Abs(cos))) * 180 / Math.PI;
        }

        /// <summary>
        /// The foot of the point on the line taken as infinite.
        /// </summary>
        static CSimPoint Project(CSimLine line, CSimPoint point)
        {
            double len = MathCal.CalDist(line.GetPoint(true), line.GetPoint(false));
            double ux = (line.Endx - line.Stx) / len;
            double uy = (line.Endy - line.Sty) / len;
            // t is the signed distance of the foot from the start along the line, and it may be
            // negative or exceed the length. For example, for the line (0,304.8)–(3048,304.8) and
            // the point (3048,30.48): u = (1,0), t = 3048, and the foot is (3048,304.8).
            double t = (point.x - line.Stx) * ux + (point.y - line.Sty) * uy;
            CSimPoint foot = new CSimPoint();
            foot.x = line.Stx + t * ux;
            foot.y = line.Sty + t * uy;
            return foot;
        }
    }
}
