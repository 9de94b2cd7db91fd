using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CadFilesExplorer.Components;
using CadFilesExplorer.Options;
using CadFilesExplorer.RevitExtensions;

namespace CadFilesExplorer.Models
{
    /// <summary>
    ///     The work behind the window's buttons. CommandRouter calls these while the host is idle, so
    ///     they may change documents and views; it also reports anything they throw.
    /// </summary>
    public static class RevitCadActions
    {
        /// <summary>
        ///     Activates the owner view of the selected instance when it has one, then selects the
        ///     instance and zooms to it.
        /// </summary>
        public static void ShowCadInstance(MainWindow window, UIDocument uiDoc, UIApplication uiApp, Document doc)
        {
            CadInstance instance = window.SelectedInstances[0];
            // A view-specific import is drawn only in its owner view, so that view is opened
            // first; a model import (-1) is shown from the current view.
            if (instance.ViewId != -1)
            {
                uiDoc.ActiveView = doc.GetElement(new ElementId((long)instance.ViewId)) as View;
            }
            List<ElementId> ids = new List<ElementId> { new ElementId((long)instance.FileId) };
            uiDoc.Selection.SetElementIds(ids);
            uiDoc.ShowElements(ids);
        }

        /// <summary>
        ///     Deletes the selected instances (mode BM) or types (mode Bm) in one transaction.
        /// </summary>
        public static void DeleteCadElements(string mode, MainWindow window, Document doc)
        {
            List<ElementId> ids = new List<ElementId>();
            if (mode == Lookup.Strings.BM())
            {
                ids.AddRange(window.SelectedInstances.Select(i => new ElementId((long)i.FileId)));
            }
            else if (mode == Lookup.Strings.Bm())
            {
                ids.AddRange(window.SelectedTypes.Select(t => new ElementId((long)t.TypeId)));
            }
            // The transaction's name is one App.OnDocumentChanged watches, so the tables are
            // refreshed there once the deletion is committed.
            using (Transaction transaction = new Transaction(doc, Lookup.Strings.ImportProperty01()))
            {
                transaction.Start();
                doc.Delete(ids);
                transaction.Commit();
            }
        }

        /// <summary>
        ///     Lists every view of the active document in which one of the selected instances is
        ///     shown, with the sheet the view is placed on, and switches the window to that list.
        /// </summary>
        public static void LoadCadViews(MainWindow window, UIApplication uiApp,
            Autodesk.Revit.ApplicationServices.Application application)
        {
            // The views grid reads this flag to show its searching row while the list is empty.
            App.IsSearchingViews = true;
            // The window binds this collection, so it is refilled rather than replaced.
            App.ViewInstances.Clear();
            Document doc = uiApp.ActiveUIDocument.Document;
            // Rows whose element is gone or belongs to another document find nothing here and
            // are left out.
            List<ImportInstance> instances = window.SelectedInstances
                .Select(i => doc.GetElement(new ElementId((long)i.FileId)))
                .OfType<ImportInstance>()
                .ToList();
            List<ViewSheet> sheets = new FilteredElementCollector(doc)
                .OfClass(typeof(ViewSheet))
                .Cast<ViewSheet>()
                .ToList();
            FilteredElementCollector views = new FilteredElementCollector(doc)
                .OfClass(typeof(View))
                .WhereElementIsNotElementType();
            foreach (View view in views.Cast<View>())
            {
                if (view.IsTemplate)
                {
                    continue;
                }
                // IsImportHidden also rejects the views that cannot show an import at all, except
                // a sheet, which shows an import placed on it.
                if (!instances.Any(instance => !ImportVisibility.IsImportHidden(instance, view, doc)))
                {
                    continue;
                }
                ViewSheet sheet = sheets.FirstOrDefault(s => s.GetAllPlacedViews().Contains(view.Id));
                App.ViewInstances.Add(new ViewInstance(
                    view.ViewType.ToString(),
                    view.Name,
                    view.Id.ToInt(),
                    sheet == null ? string.Empty : sheet.SheetNumber,
                    sheet == null ? string.Empty : sheet.Name));
            }
            // CatName holds the import's name; FileName holds its multi-line details.
            App.TitleText = string.Join(", ", window.SelectedInstances.Select(i => i.CatName));
            App.TitleLabel = App.ViewInstances.Count + " views show the selected imports";
            // OnDocumentChanged clears the list when this view no longer exists.
            App.ActiveViewId = App.ViewInstances.Count > 0 ? App.ViewInstances[0].ViewId : -1;
            App.IsSearchingViews = false;
            // The window copies the title texts only when it is built, so an open window is
            // given them here.
            window.TitleText.Text = App.TitleText;
            window.SubtitleText.Text = App.TitleLabel;
            // The Views tab; selecting it loads its grid again, which sizes the rows to the list.
            window.MainTabs.SelectedIndex = 2;
        }

        /// <summary>
        ///     Activates the selected view.
        /// </summary>
        public static void ShowViewInstance(MainWindow window, UIDocument uiDoc, UIApplication uiApp, Document doc)
        {
            uiDoc.ActiveView = doc.GetElement(new ElementId((long)window.SelectedViews[0].ViewId)) as View;
        }

        /// <summary>
        ///     Activates the sheet on which the selected view is placed, or tells the user that it is
        ///     on none.
        /// </summary>
        public static void ShowViewOnSheet(MainWindow window, UIDocument uiDoc, UIApplication uiApp, Document doc)
        {
            ElementId viewId = new ElementId((long)window.SelectedViews[0].ViewId);
            ViewSheet sheet = new FilteredElementCollector(doc)
                .OfClass(typeof(ViewSheet))
                .Cast<ViewSheet>()
                .FirstOrDefault(s => s.GetAllPlacedViews().Contains(viewId));
            if (sheet == null)
            {
                TaskDialog.Show(Lookup.Strings.SettingsName(), "The view is not placed on a sheet.");
                return;
            }
            uiDoc.ActiveView = sheet;
        }

        /// <summary>
        ///     Rebuilds the families tree: the project, its editable families that hold CAD imports
        ///     directly or in nested families, and under each family its imports, their types and
        ///     the types' layers.
        /// </summary>
        public static void ReloadFamilyTree(MainWindow window, UIDocument uiDoc, UIApplication uiApp, Document doc,
            Autodesk.Revit.ApplicationServices.Application application)
        {
            // The window binds this collection, so it is refilled rather than replaced.
            App.TreeItems.Clear();
            // Nodes are built unselected because the view model takes the first selected node as
            // the user's choice; only the project is expanded so the families show at once.
            TreeItem root = new TreeItem(TreeItemType.Project, doc.Title, -1, isExpanded: true, isSelected: false);
            foreach (Family family in FamiliesOf(doc))
            {
                TreeItem node = BuildFamilyNode(doc, family, TreeItemType.RootFamily);
                if (node != null)
                {
                    root.Children.Add(node);
                }
            }
            App.TreeItems.Add(root);
            App.LastStatus = root.Children.Count + " families hold CAD imports";
            App.SelectionLabel = "Select a root family, then press Families to open it.";
            // Lets the first selected node scroll into view once.
            App.BringTreeItemIntoView = true;
        }

        /// <summary>
        ///     Saves the selected root family of its host document under the local data folder and
        ///     opens that copy in the host.
        /// </summary>
        public static void OpenFamilyDocument(MainWindow window, UIDocument uiDoc, UIApplication uiApp, Document doc,
            Autodesk.Revit.ApplicationServices.Application application)
        {
            // The tree may have been built while another document was active, so its host is
            // looked up by the title stored on the node.
            Document hostDoc = application.Documents.Cast<Document>()
                .FirstOrDefault(d => d.Title == window.selectedHostDocName) ?? doc;
            Family family = hostDoc.GetElement(new ElementId((long)window.selectedId)) as Family;
            Document familyDoc = hostDoc.EditFamily(family);
            // Files in this folder are deleted at shutdown by ApiClient.DeleteTempFiles.
            string path = Path.Combine(App.LocalDataRoot, window.selectedName.SanitizeFileName() + ".rfa");
            familyDoc.SaveAs(path, new SaveAsOptions { OverwriteExistingFile = true });
            // The edited copy is closed so that the saved file opens as a document of its own.
            familyDoc.Close(false);
            uiApp.OpenAndActivateDocument(path);
        }

        /// <summary>
        ///     The families of a document whose family documents can be opened.
        /// </summary>
        private static List<Family> FamiliesOf(Document doc)
        {
            return new FilteredElementCollector(doc)
                .OfClass(typeof(Family))
                .Cast<Family>()
                .Where(f => f.IsEditable && !f.IsInPlace)
                .ToList();
        }

        /// <summary>
        ///     Opens the family's document and builds its node from its nested families that hold
        ///     CAD and its own imports; returns null when it holds none.
        /// </summary>
        private static TreeItem BuildFamilyNode(Document hostDoc, Family family, TreeItemType type)
        {
            Document familyDoc = hostDoc.EditFamily(family);
            TreeItem node = new TreeItem(type, family.Name, family.Id.ToInt(), isExpanded: false, isSelected: false,
                hostDocName: hostDoc.Title);
            foreach (Family nested in FamiliesOf(familyDoc))
            {
                TreeItem child = BuildFamilyNode(familyDoc, nested, TreeItemType.ChildFamily);
                if (child != null)
                {
                    node.Children.Add(child);
                }
            }
            foreach (ImportInstance instance in new FilteredElementCollector(familyDoc).OfClass(typeof(ImportInstance)))
            {
                node.Children.Add(BuildInstanceNode(familyDoc, instance));
            }
            // Everything needed has been read into the nodes, and the family is left unchanged.
            familyDoc.Close(false);
            return node.Children.Count > 0 ? node : null;
        }

        /// <summary>
        ///     An import with its type below it and the type's layers below that.
        /// </summary>
        private static TreeItem BuildInstanceNode(Document familyDoc, ImportInstance instance)
        {
            Element cadType = familyDoc.GetElement(instance.GetTypeId());
            TreeItem instanceNode = new TreeItem(TreeItemType.CadInstance,
                instance.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM).AsValueString(), instance.Id.ToInt(),
                isExpanded: false, isSelected: false);
            TreeItem typeNode = new TreeItem(TreeItemType.CadType, cadType.Name, cadType.Id.ToInt(),
                isExpanded: false, isSelected: false);
            // An import's category is named after its file and carries the drawing's layers as
            // subcategories.
            foreach (Category layer in instance.Category.SubCategories)
            {
                typeNode.Children.Add(new TreeItem(TreeItemType.Layer, layer.Name, layer.Id.ToInt(),
                    isExpanded: false, isSelected: false));
            }
            instanceNode.Children.Add(typeNode);
            return instanceNode;
        }
    }
}
