// Stands in for Revit's API (Revit is a host program that cannot run here): the application with
// its open documents and events, and the events' arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB.Events
{
    // What one committed transaction changed in a document.
    public class DocumentChangedEventArgs : EventArgs
    {
        private readonly Document document;
        private readonly List<string> transactionNames;
        private readonly List<ElementId> added;
        private readonly List<ElementId> deleted;
        private readonly List<ElementId> modified;

        public DocumentChangedEventArgs(Document document, ICollection<string> transactionNames,
            ICollection<ElementId> added, ICollection<ElementId> deleted, ICollection<ElementId> modified)
        {
            this.document = document;
            this.transactionNames = transactionNames.ToList();
            this.added = added.ToList();
            this.deleted = deleted.ToList();
            this.modified = modified.ToList();
        }

        public Document GetDocument() => document;
        public ICollection<string> GetTransactionNames() => transactionNames.ToList();
        public ICollection<ElementId> GetAddedElementIds(ElementFilter filter) => Filter(added, filter);
        // Deleted elements are gone, so these ids take no filter.
        public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
        public ICollection<ElementId> GetModifiedElementIds(ElementFilter filter) => Filter(modified, filter);

        private ICollection<ElementId> Filter(List<ElementId> ids, ElementFilter filter) =>
            ids.Where(id => filter.PassesElement(document.GetElement(id))).ToList();
    }

    public class DocumentClosingEventArgs : EventArgs
    {
        public DocumentClosingEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : EventArgs
    {
        public ViewActivatedEventArgs(View previousActiveView, View currentActiveView)
        {
            PreviousActiveView = previousActiveView;
            CurrentActiveView = currentActiveView;
        }

        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    // The host application: its version, open documents and document events.
    public class Application
    {
        public string VersionNumber { get; set; } = "2025";
        public DocumentSet Documents { get; } = new DocumentSet();

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

        // Documents by the full path they were saved to, for OpenAndActivateDocument.
        internal Dictionary<string, Document> SavedDocuments { get; } =
            new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);

        internal void OnDocumentChanged(DocumentChangedEventArgs args) => DocumentChanged?.Invoke(this, args);
        internal void OnDocumentClosing(DocumentClosingEventArgs args) => DocumentClosing?.Invoke(this, args);
    }

    // The application as an add-in sees it at startup; its events are the application's, so a
    // handler added through either can be removed through the other.
    public class ControlledApplication
    {
        private readonly Application application;

        internal ControlledApplication(Application application)
        {
            this.application = application;
        }

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged
        {
            add => application.DocumentChanged += value;
            remove => application.DocumentChanged -= value;
        }

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing
        {
            add => application.DocumentClosing += value;
            remove => application.DocumentClosing -= value;
        }
    }

    public class DocumentSet : IEnumerable<Document>
    {
        private readonly List<Document> documents = new List<Document>();

        internal void Add(Document document)
        {
            if (!documents.Contains(document))
            {
                documents.Add(document);
            }
        }

        internal void Remove(Document document) => documents.Remove(document);

        public IEnumerator<Document> GetEnumerator() => documents.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
