// Plays Revit's part with the stand-in API (stubs/RevitAPI): starts the add-in, opens a model with
// a few CAD imports and links, views and a sheet, then presses the add-in's button. WPF windows open
// only on Windows; with the licence stand-in refusing, the run ends in the licence window.
using System;
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CadFilesExplorer;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        // Revit's own WPF application registers the pack scheme of the add-in's icons, and its
        // main window owns the add-in's windows.
        new System.Windows.Application();
        var revit = new RevitApplication();
        var uiApp = new UIApplication(revit)
        {
            MainWindowHandle = new WindowInteropHelper(new Window { Title = "Host" }).EnsureHandle()
        };
        var uiControlled = new UIControlledApplication(uiApp);
        var addin = new App();
        Console.WriteLine("OnStartup: " + addin.OnStartup(uiControlled));

        uiApp.ActiveUIDocument = new UIDocument(BuildModel(revit, out View plan));
        uiApp.ActiveUIDocument.ActiveView = plan;

        string message = "";
        Console.WriteLine("Button: " + new EntryCommand().Execute(new ExternalCommandData(uiApp), ref message, new ElementSet()));
        Console.WriteLine("OnShutdown: " + addin.OnShutdown(uiControlled));
    }

    // A model with a plan placed on a sheet, a section, a linked survey shown in all views and an
    // imported detail drawn only in the plan; each import's category holds its layers.
    private static Document BuildModel(RevitApplication revit, out View plan)
    {
        var doc = new Document(revit, "Sample model");
        plan = doc.Add(new View { Name = "Level 1", ViewType = ViewType.FloorPlan });
        doc.Add(new View { Name = "Section A", ViewType = ViewType.Section });
        var sheet = doc.Add(new ViewSheet { Name = "Plans", SheetNumber = "A101" });
        Viewport.Create(doc, sheet.Id, plan.Id, XYZ.Zero);

        var survey = doc.Add(new CADLinkType { Name = "survey.dwg", FamilyName = "Import Symbol", LinkStatus = LinkedFileStatus.Loaded });
        var detail = doc.Add(new CADLinkType { Name = "detail.dxf", FamilyName = "Import Symbol" });
        doc.Add(new ImportInstance { TypeId = survey.Id, Category = Layers(doc, "survey.dwg", "Contours", "Boundary"), Box = Box(0, 0, 100, 80) });
        doc.Add(new ImportInstance { TypeId = detail.Id, OwnerViewId = plan.Id, Category = Layers(doc, "detail.dxf", "Hatch"), Box = Box(10, 10, 20, 20) });
        return doc;
    }

    private static Category Layers(Document doc, string import, params string[] layers)
    {
        Category category = doc.AddCategory(import);
        foreach (string layer in layers)
        {
            doc.AddCategory(layer, category);
        }
        return category;
    }

    private static BoundingBoxXYZ Box(double minX, double minY, double maxX, double maxY)
    {
        return new BoundingBoxXYZ { Min = new XYZ(minX, minY, 0), Max = new XYZ(maxX, maxY, 10) };
    }
}
