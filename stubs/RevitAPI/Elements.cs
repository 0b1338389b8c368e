// Stand-in for Revit's API: the element classes the add-in reads and changes, each added to its
// document by its constructor so that a test (playing the host) can build a model. It is not Revit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Level : Element
    {
        public Level(Document document, string name, double elevation) : base(document, name, Category.Of(BuiltInCategory.OST_Levels))
        {
            Elevation = elevation;
        }
        /// <summary>
        /// Setting the elevation needs no open transaction here, unlike Revit, which refuses model
        /// changes outside one.
        /// </summary>
        public double Elevation { get; set; }
    }

    public class View : Element
    {
        readonly Dictionary<int, OverrideGraphicSettings> overrides = new Dictionary<int, OverrideGraphicSettings>();

        public View(Document document, string name, Level genLevel = null) : base(document, name, Category.Of(BuiltInCategory.OST_Views))
        {
            GenLevel = genLevel;
        }
        public Level GenLevel { get; }

        /// <summary>
        /// The stored settings object itself is returned, so changing it alters the view's override
        /// with no SetElementOverrides call and no transaction, while Revit hands back a separate
        /// copy.
        /// </summary>
        public OverrideGraphicSettings GetElementOverrides(ElementId elementId)
        {
            OverrideGraphicSettings ogs;
            return overrides.TryGetValue(elementId.IntegerValue, out ogs) ? ogs : new OverrideGraphicSettings();
        }

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings)
        {
            Document.CheckModifiable();
            overrides[elementId.IntegerValue] = overrideGraphicSettings;
        }
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; }
        public Color CutForegroundPatternColor { get; private set; }
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
        public OverrideGraphicSettings SetCutForegroundPatternColor(Color color) { CutForegroundPatternColor = color; return this; }
    }

    public class WallType : ElementType
    {
        public WallType(Document document, string name) : base(document, name) { }
    }

    public class Wall : Element
    {
        public Wall(Document document, WallType type, Level level, Curve curve) : base(document, null, Category.Of(BuiltInCategory.OST_Walls))
        {
            TypeId = type.Id;
            LevelId = level.Id;
            AddParameter(new Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT, level.Id));
            Location = new LocationCurve(this, curve);
        }
        public WallType WallType => (WallType)Document.GetElement(TypeId);
        public override string Name { get => WallType.Name; set { } }
    }

    public class FloorType : ElementType
    {
        public FloorType(Document document, string name) : base(document, name) { }
    }

    public class Floor : Element
    {
        public Floor(Document document, FloorType type, Level level) : base(document, null, Category.Of(BuiltInCategory.OST_Floors))
        {
            TypeId = type.Id;
            LevelId = level.Id;
        }
        public FloorType FloorType => (FloorType)Document.GetElement(TypeId);
        public override string Name { get => FloorType.Name; set { } }
    }

    public class Family : Element
    {
        /// <summary>A loaded family; its own document (what EditFamily opens) starts empty.</summary>
        public Family(Document document, string name, BuiltInCategory category) : base(document, name, Category.Of(category))
        {
            FamilyDocument = new Document(name + ".rfa") { IsFamilyDocument = true };
        }
        public Document FamilyDocument { get; internal set; }
        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }

    public class FamilySymbol : ElementType
    {
        public FamilySymbol(Family family, string name) : base(family.Document, name, family.Category)
        {
            Family = family;
        }
        public Family Family { get; }
        public bool IsActive { get; private set; }
        public void Activate()
        {
            Document.CheckModifiable();
            IsActive = true;
        }
    }

    public class FamilyInstance : Element
    {
        /// <summary>An instance on a level: beams keep it in their reference level, columns in
        /// their base level, as Revit does.</summary>
        public FamilyInstance(Document document, FamilySymbol symbol, Level level, Location location) : base(document, null, symbol.Category)
        {
            TypeId = symbol.Id;
            Location = location;
            if (level != null)
            {
                LevelId = level.Id;
                if (symbol.Category.BuiltInCategory == BuiltInCategory.OST_StructuralFraming)
                    AddParameter(new Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, level.Id));
                else if (symbol.Category.BuiltInCategory == BuiltInCategory.OST_StructuralColumns)
                    AddParameter(new Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, level.Id));
            }
        }
        public FamilySymbol Symbol => (FamilySymbol)Document.GetElement(TypeId);
        public override string Name { get => Symbol.Name; set { } }
    }

    public class AnnotationSymbol : FamilyInstance
    {
        public AnnotationSymbol(Document document, FamilySymbol symbol, View view, XYZ point) : base(document, symbol, null, new LocationPoint(point))
        {
            OwnerViewId = view.Id;
        }
    }

    public class TextNoteType : ElementType
    {
        /// <summary>Size in feet, width factor as a ratio, as Revit keeps them.</summary>
        public TextNoteType(Document document, string name, double textSize, double widthScale) : base(document, name, Category.Of(BuiltInCategory.OST_TextNotes))
        {
            AddParameter(new Parameter(BuiltInParameter.TEXT_SIZE, textSize));
            AddParameter(new Parameter(BuiltInParameter.TEXT_WIDTH_SCALE, widthScale));
        }
    }

    public class TextNote : Element
    {
        public TextNote(Document document, View view, TextNoteType type) : base(document, null, Category.Of(BuiltInCategory.OST_TextNotes))
        {
            TypeId = type.Id;
            OwnerViewId = view.Id;
        }
        public TextNoteType TextNoteType => (TextNoteType)Document.GetElement(TypeId);
    }

    public class DimensionType : ElementType
    {
        public DimensionType(Document document, string name, double textSize, double widthScale) : base(document, name, Category.Of(BuiltInCategory.OST_Dimensions))
        {
            AddParameter(new Parameter(BuiltInParameter.TEXT_SIZE, textSize));
            AddParameter(new Parameter(BuiltInParameter.TEXT_WIDTH_SCALE, widthScale));
        }
    }

    public class Dimension : Element
    {
        public Dimension(Document document, View view, DimensionType type) : base(document, null, Category.Of(BuiltInCategory.OST_Dimensions))
        {
            TypeId = type.Id;
            OwnerViewId = view.Id;
        }
        public DimensionType DimensionType => (DimensionType)Document.GetElement(TypeId);
    }

    public class SpotDimensionType : ElementType
    {
        public SpotDimensionType(Document document, string name) : base(document, name, Category.Of(BuiltInCategory.OST_Dimensions)) { }
    }

    public class SpotDimension : Element
    {
        public SpotDimension(Document document, View view, SpotDimensionType type) : base(document, null, Category.Of(BuiltInCategory.OST_Dimensions))
        {
            TypeId = type.Id;
            OwnerViewId = view.Id;
        }
        public SpotDimensionType SpotDimensionType => (SpotDimensionType)Document.GetElement(TypeId);
    }

    public class GraphicsStyle : Element
    {
        /// <summary>A line style; for a CAD import, one per layer, its category named after the layer.</summary>
        public GraphicsStyle(Document document, string name) : base(document, name)
        {
            GraphicsStyleCategory = new Category(name);
        }
        public Category GraphicsStyleCategory { get; }
    }

    public class DetailLine : Element
    {
        public DetailLine(Document document, View view, Curve curve, GraphicsStyle lineStyle) : base(document, null)
        {
            OwnerViewId = view.Id;
            Location = new LocationCurve(this, curve);
            LineStyle = lineStyle;
        }
        public Element LineStyle { get; }
    }

    public class RevisionCloud : Element
    {
        public RevisionCloud(Document document, View view, string name) : base(document, name)
        {
            OwnerViewId = view.Id;
        }
    }

    public class GridType : ElementType
    {
        public GridType(Document document, string name) : base(document, name) { }
    }

    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        public XYZ MinimumPoint { get; }
        public XYZ MaximumPoint { get; }
    }

    public class Grid : Element
    {
        double bottom, top = 1;

        /// <summary>A grid with Revit's next default name ("1", "2", …).</summary>
        public Grid(Document document, Curve curve) : base(document, null, Category.Of(BuiltInCategory.OST_Grids))
        {
            Curve = curve;
            int n = 1;
            while (document.Elements.OfType<Grid>().Any(g => g != this && g.Name == n.ToString()))
                n++;
            base.Name = n.ToString();
        }

        public static Grid Create(Document document, Line line) { document.CheckModifiable(); return new Grid(document, line); }
        public static Grid Create(Document document, Arc arc) { document.CheckModifiable(); return new Grid(document, arc); }

        public Curve Curve { get; }
        public bool IsCurved => Curve is Arc;

        /// <summary>A name another grid holds posts a warning in the open transaction.</summary>
        public override string Name
        {
            get => base.Name;
            set
            {
                Document.CheckModifiable();
                if (Document.Elements.OfType<Grid>().Any(g => g != this && g.Name == value))
                    Document.PostWarning("Grid name " + value + " is already in use.");
                base.Name = value;
            }
        }

        public void SetVerticalExtents(double bottom, double top)
        {
            Document.CheckModifiable();
            this.bottom = bottom;
            this.top = top;
        }

        public Outline GetExtents() => new Outline(new XYZ(0, 0, bottom), new XYZ(0, 0, top));
    }
}
