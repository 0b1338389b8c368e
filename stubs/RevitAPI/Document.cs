// Stand-in for Revit's API: a plain in-memory model of a Revit document, written from the
// add-in's calls. It is not Revit; a test builds the model through the public constructors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        readonly Dictionary<int, Element> elements = new Dictionary<int, Element>();
        readonly List<FailureMessage> warnings = new List<FailureMessage>();
        int nextId = 1;
        internal Transaction OpenTransaction;

        public Document(string pathName)
        {
            PathName = pathName ?? "";
        }

        public string PathName { get; set; }
        public string Title => PathName == "" ? "项目1" : Path.GetFileName(PathName.Replace('\\', '/'));
        public bool IsLinked { get; set; }
        public bool IsFamilyDocument { get; set; }
        public View ActiveView { get; set; }
        public ApplicationServices.Application Application { get; internal set; }
        public bool IsModifiable => OpenTransaction != null;

        internal IEnumerable<Element> Elements => elements.Values.ToList();

        internal ElementId Add(Element element)
        {
            ElementId id = new ElementId(nextId++);
            elements[id.IntegerValue] = element;
            return id;
        }

        internal void CheckModifiable()
        {
            if (OpenTransaction == null)
                throw new ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        internal void PostWarning(string description)
        {
            CheckModifiable();
            OpenTransaction.Failures.Add(new FailureMessage(description));
        }

        internal void KeepWarnings(IEnumerable<FailureMessage> shown) => warnings.AddRange(shown);

        /// <summary>Warnings that no preprocessor deleted: what Revit would leave in the model.</summary>
        public IList<FailureMessage> GetWarnings() => warnings.ToList();

        public Element GetElement(ElementId id)
        {
            Element e;
            return id != null && elements.TryGetValue(id.IntegerValue, out e) ? e : null;
        }

        public Element GetElement(Reference reference) => GetElement(reference.ElementId);

        /// <summary>
        /// Only this element is removed and only its id is returned, while Revit also deletes the
        /// elements that depend on it and returns all of their ids.
        /// </summary>
        public ICollection<ElementId> Delete(ElementId id)
        {
            CheckModifiable();
            if (!elements.Remove(id.IntegerValue))
                throw new ArgumentException("The element does not exist in the document.");
            return new List<ElementId> { id };
        }

        /// <summary>
        /// Nothing is written to disk: a document with a path just returns, where Revit would save
        /// the file.
        /// </summary>
        public void Save()
        {
            if (PathName == "")
                throw new InvalidOperationException("The document has never been saved.");
        }

        /// <summary>
        /// The body is empty, so the document stays open and unsaved, while Revit closes it and
        /// saves it first when saveModified is true.
        /// </summary>
        public void Close(bool saveModified) { }

        public bool Link(string file, DWGImportOptions options, View pDBView, out ElementId elementId)
        {
            CheckModifiable();
            if (!File.Exists(file))
                throw new ArgumentException("The file does not exist: " + file);
            CADLinkType type = new CADLinkType(this, file);
            ImportInstance instance = new ImportInstance(this, type, pDBView);
            elementId = instance.Id;
            return true;
        }

        /// <summary>Loads the family file as a family of the same name with one type; false when a
        /// family of that name is already loaded.</summary>
        public bool LoadFamily(string filename, out Family family)
        {
            CheckModifiable();
            if (!File.Exists(filename))
                throw new ArgumentException("The file does not exist: " + filename);
            string name = Path.GetFileNameWithoutExtension(filename.Replace('\\', '/'));
            family = null;
            if (Elements.OfType<Family>().Any(f => f.Name == name))
                return false;
            family = new Family(this, name, BuiltInCategory.OST_GenericAnnotation);
            new FamilySymbol(family, name);
            return true;
        }

        /// <summary>Opens a copy of the family's own document for editing.</summary>
        public Document EditFamily(Family loadedFamily)
        {
            if (OpenTransaction != null)
                throw new InvalidOperationException("EditFamily cannot be called while a transaction is open.");
            Document copy = loadedFamily.FamilyDocument.Copy();
            copy.EditedFrom = loadedFamily;
            return copy;
        }

        internal Family EditedFrom;

        /// <summary>Loads this family document back into the project over the old family.</summary>
        public Family LoadFamily(Document targetDocument, IFamilyLoadOptions familyLoadOptions)
        {
            if (!IsFamilyDocument || OpenTransaction != null || targetDocument.OpenTransaction != null)
                throw new InvalidOperationException("The family cannot be loaded now.");
            Family old = targetDocument.Elements.OfType<Family>().FirstOrDefault(f => EditedFrom != null && f.Id == EditedFrom.Id);
            if (old == null)
                return null;
            bool overwrite;
            if (!familyLoadOptions.OnFamilyFound(true, out overwrite))
                return null;
            old.FamilyDocument = Copy();
            return old;
        }

        Document Copy()
        {
            Document copy = new Document(PathName) { IsFamilyDocument = IsFamilyDocument, nextId = nextId };
            foreach (Element e in elements.Values)
                copy.elements[e.Id.IntegerValue] = e.CopyTo(copy);
            return copy;
        }
    }

    public class FailureMessage
    {
        readonly string description;
        public FailureMessage(string description) { this.description = description; }
        public string GetDescriptionText() => description;
        public FailureSeverity GetSeverity() => FailureSeverity.Warning;
    }

    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }
}
