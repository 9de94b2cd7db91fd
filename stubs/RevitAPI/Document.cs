// Stands in for Revit's API (Revit is a host program that cannot run here): the document that
// holds elements, element collectors and filters, and transactions that report their changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private readonly SortedDictionary<long, Element> elements = new SortedDictionary<long, Element>();
        private long nextId = 1;

        // A document open in the given application (listed in its Documents).
        public Document(Application application, string title)
        {
            Title = title;
            Application = application;
            application.Documents.Add(this);
        }

        public string Title { get; private set; }
        public bool IsWorkshared { get; set; }
        public Application Application { get; private set; }
        // The view last activated through UIDocument.ActiveView (or on opening).
        public View ActiveView { get; internal set; }

        internal Transaction OpenTransaction { get; set; }
        internal IEnumerable<Element> Elements => elements.Values;

        // Builder for a host: gives the element the next id and adds it to this document.
        public T Add<T>(T element) where T : Element
        {
            if (element.Document != null)
            {
                throw new ArgumentException("The element already belongs to a document.", nameof(element));
            }
            element.Id = new ElementId(nextId++);
            element.Document = this;
            elements.Add(element.Id.Value, element);
            OpenTransaction?.Added.Add(element.Id);
            return element;
        }

        // Builder for a host: a category with the next id, listed in its parent's SubCategories.
        public Category AddCategory(string name, Category parent = null)
        {
            var category = new Category(new ElementId(nextId++), name, parent);
            parent?.SubCategories.Insert(name, category);
            return category;
        }

        public Element GetElement(ElementId id) =>
            id != null && elements.TryGetValue(id.Value, out Element element) ? element : null;

        // Deletes the element and what depends on it (instances of a type, elements owned by a
        // view, viewports of a view); returns every deleted id. Needs a started transaction.
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            if (OpenTransaction == null)
            {
                throw new InvalidOperationException("The document can be modified only inside a started transaction.");
            }
            ElementId missing = elementIds.FirstOrDefault(id => GetElement(id) == null);
            if (missing != null)
            {
                throw new ArgumentException($"Element {missing} is not in the document.", nameof(elementIds));
            }
            var deleted = new List<ElementId>();
            var pending = new Queue<ElementId>(elementIds);
            while (pending.Count > 0)
            {
                ElementId id = pending.Dequeue();
                if (!elements.Remove(id.Value, out Element element))
                {
                    continue;
                }
                deleted.Add(id);
                OpenTransaction.Deleted.Add(element);
                foreach (Element dependent in elements.Values.Where(e => e.TypeId == id || e.OwnerViewId == id
                    || (e is Viewport viewport && viewport.ViewId == id)))
                {
                    pending.Enqueue(dependent.Id);
                }
            }
            return deleted;
        }

        // Opens the family for editing and returns its document (the attached
        // Family.FamilyDocument, or a new empty one), open in this application.
        public Document EditFamily(Family family)
        {
            if (OpenTransaction != null)
            {
                throw new InvalidOperationException("A family cannot be edited while a transaction is open.");
            }
            if (family == null || family.Document != this || !family.IsEditable || family.IsInPlace)
            {
                throw new ArgumentException("The family is not an editable family of this document.", nameof(family));
            }
            Document familyDocument = family.FamilyDocument ??= new Document(Application, family.Name);
            if (familyDocument.Application != Application)
            {
                familyDocument.Application.Documents.Remove(familyDocument);
                familyDocument.Application = Application;
            }
            Application.Documents.Add(familyDocument);
            return familyDocument;
        }

        // Raises DocumentClosing, then removes the document from its application.
        public bool Close(bool saveModified)
        {
            if (UIApplication.Current?.ActiveUIDocument?.Document == this)
            {
                throw new InvalidOperationException("The active document cannot be closed by the API.");
            }
            Application.OnDocumentClosing(new DocumentClosingEventArgs(this));
            Application.Documents.Remove(this);
            return true;
        }

        // Writes a small file at the path, takes its name as the title, and lets the application
        // open the document again by that path.
        public void SaveAs(string filepath, SaveAsOptions options)
        {
            string fullPath = Path.GetFullPath(filepath);
            if (File.Exists(fullPath) && !options.OverwriteExistingFile)
            {
                throw new InvalidOperationException($"The file '{fullPath}' already exists.");
            }
            File.WriteAllText(fullPath, "Stand-in document saved as " + Path.GetFileName(fullPath) + Environment.NewLine);
            Title = Path.GetFileNameWithoutExtension(fullPath);
            Application.SavedDocuments[fullPath] = this;
        }

        internal void RecordModified(ElementId id) => OpenTransaction?.Modified.Add(id);

        internal void Restore(Element element) => elements[element.Id.Value] = element;

        internal void Remove(ElementId id) => elements.Remove(id.Value);
    }

    public class SaveAsOptions
    {
        public bool OverwriteExistingFile { get; set; }
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesElement(Element element);
    }

    // Passes elements of the class or of a class derived from it.
    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;

        public ElementClassFilter(Type type)
        {
            this.type = type;
        }

        public override bool PassesElement(Element element) => element != null && type.IsInstanceOfType(element);
    }

    // Collects the elements of a document, or those drawn in one view. Filters narrow this
    // collector in place and return it; the elements are read when it is enumerated.
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document document;
        private readonly List<Func<Element, bool>> filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document)
        {
            this.document = document;
        }

        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            if (document.GetElement(viewId) is not View view)
            {
                throw new ArgumentException("The id is not a view of this document.", nameof(viewId));
            }
            filters.Add(view.Draws);
        }

        public FilteredElementCollector OfClass(Type type)
        {
            filters.Add(new ElementClassFilter(type).PassesElement);
            return this;
        }

        public FilteredElementCollector WhereElementIsNotElementType()
        {
            filters.Add(e => e is not ElementType);
            return this;
        }

        public IList<Element> ToElements() => this.ToList();
        public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();
        public int GetElementCount() => this.Count();

        public IEnumerator<Element> GetEnumerator() =>
            document.Elements.Where(e => filters.All(f => f(e))).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed,
    }

    // Records the elements added, deleted and modified while started. Commit raises the
    // application's DocumentChanged; RollBack takes additions and deletions back (property
    // changes stay).
    public class Transaction : IDisposable
    {
        private readonly Document document;
        private readonly string name;

        public Transaction(Document document, string name)
        {
            this.document = document;
            this.name = name;
        }

        internal List<ElementId> Added { get; } = new List<ElementId>();
        internal List<Element> Deleted { get; } = new List<Element>();
        internal HashSet<ElementId> Modified { get; } = new HashSet<ElementId>();

        private TransactionStatus Status { get; set; } = TransactionStatus.Uninitialized;

        public TransactionStatus Start()
        {
            if (Status != TransactionStatus.Uninitialized || document.OpenTransaction != null)
            {
                throw new InvalidOperationException("A transaction is already started in this document.");
            }
            document.OpenTransaction = this;
            return Status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            EnsureStarted();
            document.OpenTransaction = null;
            Status = TransactionStatus.Committed;
            var deleted = Deleted.Select(e => e.Id).Where(id => !Added.Contains(id)).ToList();
            var added = Added.Where(id => document.GetElement(id) != null).ToList();
            var modified = Modified.Where(id => !added.Contains(id) && !deleted.Contains(id)).ToList();
            document.Application.OnDocumentChanged(new DocumentChangedEventArgs(document, new List<string> { name },
                added, deleted, modified));
            return Status;
        }

        public TransactionStatus RollBack()
        {
            EnsureStarted();
            document.OpenTransaction = null;
            foreach (ElementId id in Added)
            {
                document.Remove(id);
            }
            foreach (Element element in Deleted.Where(e => !Added.Contains(e.Id)))
            {
                document.Restore(element);
            }
            return Status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (Status == TransactionStatus.Started)
            {
                RollBack();
            }
        }

        private void EnsureStarted()
        {
            if (Status != TransactionStatus.Started)
            {
                throw new InvalidOperationException("The transaction has not been started.");
            }
        }
    }
}
