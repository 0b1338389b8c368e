// Stand-in for Revit's API: Revit and CAD links over the in-memory document. A linked model is a
// Document with IsLinked in Application.Documents, put there by the host (a test). It is not Revit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ModelPath
    {
        internal ModelPath(string path) { Path = path; }
        internal string Path { get; }
    }

    public static class ModelPathUtils
    {
        public static ModelPath ConvertUserVisiblePathToModelPath(string userVisiblePath) => new ModelPath(userVisiblePath);
        public static string ConvertModelPathToUserVisiblePath(ModelPath modelPath) => modelPath.Path;
    }

    public class ExternalFileReference
    {
        readonly ModelPath path;
        internal ExternalFileReference(ModelPath path) { this.path = path; }
        public ModelPath GetAbsolutePath() => path;
    }

    public class RevitLinkOptions
    {
        public RevitLinkOptions(bool relative) { }
    }

    public class RevitLinkLoadResult
    {
        internal RevitLinkLoadResult(ElementId id) { ElementId = id; }
        public ElementId ElementId { get; }
    }

    public class LinkLoadResult { }

    public class WorksetConfiguration { }

    public class RevitLinkType : ElementType
    {
        internal string Path;

        public RevitLinkType(Document document, string path) : base(document, System.IO.Path.GetFileName(path.Replace('\\', '/')), Category.Of(BuiltInCategory.OST_RvtLinks))
        {
            Path = path;
        }

        public static RevitLinkLoadResult Create(Document document, ModelPath path, RevitLinkOptions options)
        {
            document.CheckModifiable();
            return new RevitLinkLoadResult(new RevitLinkType(document, path.Path).Id);
        }

        public ExternalFileReference GetExternalFileReference() => new ExternalFileReference(new ModelPath(Path));

        /// <summary>Reloads the link from the path; Revit allows it only outside a transaction.</summary>
        public LinkLoadResult LoadFrom(ModelPath path, WorksetConfiguration config)
        {
            if (Document.IsModifiable)
                throw new InvalidOperationException("A link cannot be reloaded while a transaction is open.");
            Path = path.Path;
            return new LinkLoadResult();
        }
    }

    public class RevitLinkInstance : Element
    {
        readonly Transform transform;

        /// <summary>An instance of the link where the user placed it.</summary>
        public RevitLinkInstance(Document document, RevitLinkType type, Transform transform) : base(document, type.Name, Category.Of(BuiltInCategory.OST_RvtLinks))
        {
            TypeId = type.Id;
            this.transform = transform;
        }

        public static RevitLinkInstance Create(Document document, ElementId revitLinkTypeId)
        {
            document.CheckModifiable();
            return new RevitLinkInstance(document, (RevitLinkType)document.GetElement(revitLinkTypeId), Transform.Identity);
        }

        public Transform GetTransform() => transform;
    }

    public class CADLinkType : ElementType
    {
        readonly string path;
        readonly bool isLinked;

        /// <summary>The type of a drawing linked from path, or imported into the model from it
        /// when isLinked is false.</summary>
        public CADLinkType(Document document, string path, bool isLinked = true) : base(document, System.IO.Path.GetFileName(path.Replace('\\', '/')))
        {
            this.path = path;
            this.isLinked = isLinked;
        }

        public bool IsExternalFileReference() => isLinked;

        /// <summary>Revit refuses it for an imported drawing, which keeps no reference to a file.</summary>
        public ExternalFileReference GetExternalFileReference()
        {
            if (!isLinked)
                throw new InvalidOperationException("This element does not represent an external file.");
            return new ExternalFileReference(new ModelPath(path));
        }
    }

    public class DWGImportOptions
    {
        public bool AutoCorrectAlmostVHLines { get; set; }
    }

    public class ImportInstance : Element
    {
        /// <summary>A CAD link placed in the view (every view when null), pinned as Revit places
        /// it. Its curves, in the drawing's coordinates, are what the host put in.</summary>
        public ImportInstance(Document document, CADLinkType type, View view) : base(document, type.Name, Category.Of(BuiltInCategory.OST_ImportObjectStyles))
        {
            TypeId = type.Id;
            if (view != null)
                OwnerViewId = view.Id;
            Pinned = true;
        }

        public List<GeometryObject> Curves { get; } = new List<GeometryObject>();
        public Transform Transform { get; set; } = Transform.Identity;

        public override GeometryElement get_Geometry(Options options) =>
            new GeometryElement(new GeometryObject[] { new GeometryInstance(new GeometryElement(Curves), Transform) });
    }
}
