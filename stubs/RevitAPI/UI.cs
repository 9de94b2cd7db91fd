// Stands in for Revit's API (Revit is a host program that cannot run here): the user-interface
// application and documents, selection, commands, external events and task dialogs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Succeeded,
        Failed,
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public interface IWin32Window
    {
        IntPtr Handle { get; }
    }

    // The running host's user interface. The most recently constructed one is the one that
    // external events run with.
    public class UIApplication
    {
        private UIDocument activeUIDocument;

        public UIApplication(Application application)
        {
            Application = application;
            Current = this;
        }

        internal static UIApplication Current { get; private set; }
        internal List<RibbonPanel> RibbonPanels { get; } = new List<RibbonPanel>();

        public Application Application { get; }
        public IntPtr MainWindowHandle { get; set; }

        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        // Settable by a host; activating a document whose active view differs raises ViewActivated.
        public UIDocument ActiveUIDocument
        {
            get => activeUIDocument;
            set => Activate(value, activeUIDocument?.ActiveView);
        }

        // Opens the document saved (SaveAs) under the path in this application and makes it active.
        public UIDocument OpenAndActivateDocument(string modelPath)
        {
            if (!Application.SavedDocuments.TryGetValue(Path.GetFullPath(modelPath), out Document document))
            {
                throw new InvalidOperationException($"No document is known under '{modelPath}'.");
            }
            Application.Documents.Add(document);
            document.ActiveView ??= new FilteredElementCollector(document).OfClass(typeof(View)).Cast<View>()
                .FirstOrDefault(v => !v.IsTemplate);
            UIDocument uiDocument = activeUIDocument?.Document == document ? activeUIDocument : new UIDocument(document);
            ActiveUIDocument = uiDocument;
            return uiDocument;
        }

        internal void Activate(UIDocument uiDocument, View previousView)
        {
            activeUIDocument = uiDocument;
            if (uiDocument == null)
            {
                return;
            }
            uiDocument.Application = this;
            View currentView = uiDocument.ActiveView;
            if (currentView != null && currentView != previousView)
            {
                ViewActivated?.Invoke(this, new ViewActivatedEventArgs(previousView, currentView));
            }
        }
    }

    // The application as an add-in sees it in OnStartup and OnShutdown.
    public class UIControlledApplication
    {
        private readonly UIApplication uiApplication;

        public UIControlledApplication(UIApplication uiApplication)
        {
            this.uiApplication = uiApplication;
            ControlledApplication = new ControlledApplication(uiApplication.Application);
        }

        public ControlledApplication ControlledApplication { get; }
        public IntPtr MainWindowHandle => uiApplication.MainWindowHandle;

        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add => uiApplication.ViewActivated += value;
            remove => uiApplication.ViewActivated -= value;
        }

        public List<RibbonPanel> GetRibbonPanels() => uiApplication.RibbonPanels.ToList();

        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            if (uiApplication.RibbonPanels.Any(p => p.Name == panelName))
            {
                throw new ArgumentException($"A panel named '{panelName}' already exists.", nameof(panelName));
            }
            var panel = new RibbonPanel(panelName);
            uiApplication.RibbonPanels.Add(panel);
            return panel;
        }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
        // The application that made this document active (null until then).
        public UIApplication Application { get; internal set; }
        public global::Autodesk.Revit.UI.Selection.Selection Selection { get; } = new global::Autodesk.Revit.UI.Selection.Selection();

        // Setting it activates the view (and this document) and raises ViewActivated.
        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                if (value == null || value.Document != Document || value.IsTemplate)
                {
                    throw new ArgumentException("The view is not a view of this document that can be activated.");
                }
                View previousView = Application?.ActiveUIDocument?.ActiveView;
                Document.ActiveView = value;
                Application?.Activate(this, previousView);
            }
        }

        public void ShowElements(ICollection<ElementId> elementIds)
        {
            if (elementIds.Any(id => Document.GetElement(id) == null))
            {
                throw new ArgumentException("An element to show is not in the document.", nameof(elementIds));
            }
        }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; set; }
    }

    public enum ExternalEventRequest
    {
        Accepted,
        Denied,
    }

    // Revit runs a raised event's handler when it is next idle; here Raise runs it at once with
    // the current UIApplication.
    public class ExternalEvent
    {
        private readonly IExternalEventHandler handler;

        private ExternalEvent(IExternalEventHandler handler)
        {
            this.handler = handler;
        }

        public static ExternalEvent Create(IExternalEventHandler handler) =>
            new ExternalEvent(handler ?? throw new ArgumentNullException(nameof(handler)));

        public ExternalEventRequest Raise()
        {
            UIApplication application = UIApplication.Current;
            if (application == null)
            {
                return ExternalEventRequest.Denied;
            }
            handler.Execute(application);
            return ExternalEventRequest.Accepted;
        }
    }

    public enum TaskDialogResult
    {
        Close,
    }

    // Writes the dialog to the console instead of showing it.
    public static class TaskDialog
    {
        // Returns Close, the only button of a dialog shown this way.
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine($"[{title}] {mainInstruction}");
            return TaskDialogResult.Close;
        }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        public void SetElementIds(ICollection<ElementId> elementIds)
        {
        }
    }
}
