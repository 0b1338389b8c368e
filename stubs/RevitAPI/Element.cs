// Stand-in for Revit's API: elements, ids, categories and parameters as plain values, written
// from the add-in's calls. It is not Revit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);
        public ElementId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public bool Equals(ElementId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class Category
    {
        public Category(string name, BuiltInCategory builtInCategory = BuiltInCategory.INVALID)
        {
            Name = name;
            BuiltInCategory = builtInCategory;
            Id = new ElementId((int)builtInCategory);
        }
        public string Name { get; }
        public ElementId Id { get; }
        internal BuiltInCategory BuiltInCategory { get; }
        /// <summary>
        /// Names here are the enum name without OST_, such as StructuralFraming, unlike Revit,
        /// whose category names are display names such as Structural Framing.
        /// </summary>
        internal static Category Of(BuiltInCategory bic) => new Category(bic.ToString().Replace("OST_", ""), bic);
    }

    public class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
        public ParameterType ParameterType { get; internal set; }
    }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public enum ParameterType { Invalid, Length }

    public class Parameter
    {
        object value;
        internal Element Element;

        /// <summary>A parameter found by name; the storage type follows the value
        /// (int, double, string, ElementId).</summary>
        public Parameter(string name, object value, bool isReadOnly = false)
            : this(name, BuiltInParameter.INVALID, value, isReadOnly) { }

        /// <summary>A built-in parameter, named after it.</summary>
        public Parameter(BuiltInParameter builtIn, object value, bool isReadOnly = false)
            : this(builtIn.ToString(), builtIn, value, isReadOnly) { }

        Parameter(string name, BuiltInParameter builtIn, object value, bool isReadOnly)
        {
            Definition = new Definition(name);
            BuiltIn = builtIn;
            IsReadOnly = isReadOnly;
            this.value = value;
            StorageType = value is int ? StorageType.Integer : value is double ? StorageType.Double
                : value is ElementId ? StorageType.ElementId : StorageType.String;
        }

        public Definition Definition { get; }
        internal BuiltInParameter BuiltIn { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; }

        public string AsString() => StorageType == StorageType.String ? (string)value : null;
        public int AsInteger() => StorageType == StorageType.Integer ? (int)value : 0;
        public double AsDouble() => StorageType == StorageType.Double ? (double)value : 0;
        /// <summary>
        /// For a double, this gives the raw stored number, unlike Revit, which formats the value in
        /// the project's display units.
        /// </summary>
        public string AsValueString() => StorageType == StorageType.Double ? ((double)value).ToString() : AsString();
        public ElementId AsElementId() => StorageType == StorageType.ElementId ? (ElementId)value : ElementId.InvalidElementId;

        /// <summary>
        /// There is no Set(ElementId) here, unlike Revit's Parameter, which has one.
        /// </summary>
        public bool Set(string v) => SetValue(StorageType.String, v);
        public bool Set(int v) => SetValue(StorageType.Integer, v);
        public bool Set(double v) => SetValue(StorageType.Double, v);

        bool SetValue(StorageType type, object v)
        {
            if (Element != null)
                Element.Document.CheckModifiable();
            if (IsReadOnly)
                throw new InvalidOperationException("The parameter is read-only.");
            if (type != StorageType)
                throw new ArgumentException("The parameter does not hold that storage type.");
            value = v;
            return true;
        }

        internal Parameter Copy() => (Parameter)MemberwiseClone();
    }

    public class Element
    {
        List<Parameter> parameters = new List<Parameter>();

        protected Element(Document document, string name = null, Category category = null)
        {
            Document = document;
            name0 = name;
            Category = category;
            Id = document.Add(this);
        }

        public Document Document { get; private set; }
        public ElementId Id { get; }
        public Category Category { get; protected set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public Location Location { get; set; }
        public bool Pinned { get; set; }
        internal ElementId TypeId = ElementId.InvalidElementId;

        string name0;
        public virtual string Name { get => name0; set => name0 = value; }

        public ElementId GetTypeId() => TypeId;

        /// <summary>Gives the element a parameter, as the model it came from had.</summary>
        public Parameter AddParameter(Parameter parameter)
        {
            parameter.Element = this;
            parameters.Add(parameter);
            return parameter;
        }

        public IList<Parameter> GetParameters(string name) => parameters.Where(p => p.Definition.Name == name).ToList();
        public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.BuiltIn == parameterId);
        public IEnumerable<Parameter> Parameters => parameters.ToList();

        /// <summary>
        /// A base element here gives an empty geometry list, unlike Revit, which gives the
        /// element's real geometry, or null when it has none.
        /// </summary>
        public virtual GeometryElement get_Geometry(Options options) => new GeometryElement(new List<GeometryObject>());
        public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference.GeometryObject;

        internal Element CopyTo(Document target)
        {
            Element copy = (Element)MemberwiseClone();
            copy.Document = target;
            copy.parameters = parameters.Select(p => { Parameter c = p.Copy(); c.Element = copy; return c; }).ToList();
            return copy;
        }
    }

    public class ElementType : Element
    {
        protected ElementType(Document document, string name, Category category = null) : base(document, name, category) { }
    }

    public class Reference
    {
        /// <summary>What the user picked: an element, or a geometry object of it.</summary>
        public Reference(Element element, GeometryObject geometryObject = null)
        {
            ElementId = element.Id;
            GeometryObject = geometryObject;
        }
        public ElementId ElementId { get; }
        internal GeometryObject GeometryObject { get; }
    }

    public abstract class Location { }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; set; }
    }

    public class LocationCurve : Location
    {
        readonly Element owner;
        Curve curve;
        public LocationCurve(Element owner, Curve curve) { this.owner = owner; this.curve = curve; }
        public Curve Curve
        {
            get => curve;
            set { owner.Document.CheckModifiable(); curve = value; }
        }
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_StructuralFraming = -2001320,
        OST_StructuralColumns = -2001330,
        OST_Walls = -2000011,
        OST_Floors = -2000032,
        OST_Views = -2000279,
        OST_Grids = -2000220,
        OST_Levels = -2000240,
        OST_GenericAnnotation = -2000150,
        OST_TitleBlocks = -2000280,
        OST_Viewers = -2000535,
        OST_Schedules = -2000573,
        OST_TextNotes = -2000300,
        OST_Dimensions = -2000260,
        OST_RvtLinks = -2001352,
        OST_ImportObjectStyles = -2000030,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        INSTANCE_REFERENCE_LEVEL_PARAM = -1001104,
        FAMILY_BASE_LEVEL_PARAM = -1001108,
        WALL_BASE_CONSTRAINT = -1001107,
        TEXT_SIZE = -1005155,
        TEXT_WIDTH_SCALE = -1005160,
    }
}
