// Stand-in for Revit's API: the application, attribute and exception types the add-in names. It
// is not Revit.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        /// <summary>The open documents, linked models among them.</summary>
        public List<DB.Document> Documents { get; } = new List<DB.Document>();
    }
}

namespace Autodesk.Revit.DB
{
    public class ElementSet : IEnumerable
    {
        /// <summary>
        /// Nothing can add to this list, so the set is always empty, unlike Revit's ElementSet,
        /// which has Insert.
        /// </summary>
        readonly List<Element> elements = new List<Element>();
        public IEnumerator GetEnumerator() => elements.GetEnumerator();
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual = 1, ReadOnly = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : Exception
    {
        public ApplicationException(string message) : base(message) { }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message) { }
    }

    public class ModificationOutsideTransactionException : ApplicationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
}
