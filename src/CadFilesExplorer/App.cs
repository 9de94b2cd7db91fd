using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using CadFilesExplorer.Components;
using CadFilesExplorer.Models;
using CadFilesExplorer.Options;
using CadFilesExplorer.RevitExtensions;
using CadFilesExplorer.ViewModels;
using Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;

namespace CadFilesExplorer
{
    public class App : IExternalApplication
    {
        #region Fields
        /// <summary>
        /// Define my global application variables
        /// </summary>
        private static UIControlledApplication ControlledApplication;
        public static UIApplication UiApplication;
        public static Autodesk.Revit.DB.Document ActiveDocument;
        public static string ViewerFilePath;
        public static string ExplorerFilePath;
        public static string CacheFilePath;
        public static string AddinName;
        public static string AddinTaggedName;
        public static string ActiveDocumentTitle;
        public static int ActiveViewId;
        public static bool CancelRequested;
        public static IntPtr MainWindowHandle;
        public static string LastStatus;
        public static string SelectionLabel;
        public static string TitleText;
        public static string TitleLabel;
        public static string LicenseKey = ApiClient.GetLicenseKey();
        public static string LicenseToken = ApiClient.GetLicenseToken(LicenseKey);
        public static bool IsBusy = false;
        public static string PendingName = null;
        public static MainWindow ExplorerWindow = null;
        private static ProgressWindow ProgressDialog = null;
        public static string ReportText = null;
        public static string ReportTitle = null;
        public static string LargeImageUrl = null;
        public static string SmallImageUrl = null;
        public static string HelpUrl = null;
        private static bool FilterHintShown = false;
        public static bool IsLoaded = false;
        public static bool IsWorkshared = false;
        private static List<int> OwnerViewIds = new List<int>();
        public static int MaxViewCount = 200;
        public static Dictionary<string, int> ViewCounts = new Dictionary<string, int>();
        private static string RoamingFolder = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Lookup.Strings.DataFolder());
        public static string LocalDataRoot = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Lookup.Strings.DataFolder());
        private static Dictionary<string, bool> DocumentRefreshLookup = new Dictionary<string, bool>();
        public static int SelectedTabIndex = 0;
        public static bool IsDebugMode = false;
        public static bool BringTreeItemIntoView = false;
        public static bool IsSearchingViews = false;
        public static SortDescriptionCollection InstanceSortDescriptions = new SortDescriptionCollection();
        public static SortDescriptionCollection TypeSortDescriptions = new SortDescriptionCollection();
        private static Dictionary<string, ObservableCollection<CadInstance>> DocumentInstancesCache = new Dictionary<string, ObservableCollection<CadInstance>>();
        private static Dictionary<string, ObservableCollection<CadType>> DocumentTypesCache = new Dictionary<string, ObservableCollection<CadType>>();
        private static ObservableCollection<CadInstance> InstanceTable { get; set; } = new ObservableCollection<CadInstance>();
        private static ObservableCollection<CadType> TypeTable { get; set; } = new ObservableCollection<CadType>();
        public static ObservableCollection<ViewInstance> ViewInstances { get; set; } = new ObservableCollection<ViewInstance>();
        public static ObservableCollection<TreeItem> TreeItems { get; set; } = new ObservableCollection<TreeItem>();
        private static List<string> InstancePropertyNames = new List<string>() { "Id", "Image File Name", "Image Path", "Instance Sheet Width (imperial)", "Instance Sheet Width (metric)", "Instance Sheet Height (imperial)", "Instance Sheet Height (metric)", "Horizontal Alignment", "Vertical Alignment", "Rotation on Sheet (as Text)", "Rotation on Sheet (in Degrees)", "Anchor Coordinate (feet)", "Anchor Coordinate (metres)" };
        private static List<string> ImportPropertyNames = new List<string>() { Lookup.Strings.ImportProperty01(), Lookup.Strings.ImportProperty02(), Lookup.Strings.ImportProperty03(), Lookup.Strings.ImportProperty04(), Lookup.Strings.ImportProperty05(), Lookup.Strings.ImportProperty06(), Lookup.Strings.ImportProperty07(), Lookup.Strings.ImportProperty08(), Lookup.Strings.ImportProperty09(), Lookup.Strings.ImportProperty10(), Lookup.Strings.ImportProperty11(), Lookup.Strings.ImportProperty12(), Lookup.Strings.ImportProperty13() };
        private static List<string> ViewPropertyNames = new List<string>() { Lookup.Strings.ViewProperty01(), Lookup.Strings.ViewProperty02(), Lookup.Strings.ViewProperty03(), Lookup.Strings.ViewProperty04(), Lookup.Strings.ViewProperty05(), Lookup.Strings.ViewProperty06(), Lookup.Strings.ViewProperty07(), Lookup.Strings.ViewProperty08(), Lookup.Strings.ViewProperty09(), Lookup.Strings.ViewProperty10(), Lookup.Strings.ViewProperty11(), Lookup.Strings.ViewProperty12(), Lookup.Strings.ViewProperty13() };
        private static List<string> ViewParameterNames = new List<string>() { Lookup.Strings.ViewParameter01(), Lookup.Strings.ViewParameter02(), Lookup.Strings.ViewParameter03(), Lookup.Strings.ViewParameter04(), Lookup.Strings.ViewParameter05(), Lookup.Strings.ViewParameter06(), Lookup.Strings.ViewParameter07(), Lookup.Strings.ViewParameter08(), Lookup.Strings.ViewParameter09(), Lookup.Strings.ViewParameter10(), Lookup.Strings.ViewParameter11(), Lookup.Strings.ViewParameter12(), Lookup.Strings.ViewParameter13(), Lookup.Strings.ViewParameter14(), Lookup.Strings.ViewParameter15(), Lookup.Strings.ViewParameter16(), Lookup.Strings.ViewParameter17(), Lookup.Strings.ViewParameter18(), Lookup.Strings.ViewParameter19(), Lookup.Strings.ViewParameter20(), Lookup.Strings.ViewParameter21(), Lookup.Strings.ViewParameter22(), Lookup.Strings.ViewParameter23(), Lookup.Strings.ViewParameter24(), Lookup.Strings.ViewParameter25(), Lookup.Strings.ViewParameter26(), Lookup.Strings.ViewParameter27(), Lookup.Strings.ViewParameter28(), Lookup.Strings.ViewParameter29(), Lookup.Strings.ViewParameter30(), Lookup.Strings.ViewParameter31(), Lookup.Strings.ViewParameter32(), Lookup.Strings.ViewParameter33(), Lookup.Strings.ViewParameter34(), Lookup.Strings.ViewParameter35(), Lookup.Strings.ViewParameter36(), Lookup.Strings.ViewParameter37(), Lookup.Strings.ViewParameter38(), Lookup.Strings.ViewParameter39() };
        private static List<string> ViewSettingNames = new List<string>() { Lookup.Strings.ViewSetting01(), Lookup.Strings.ViewSetting02(), Lookup.Strings.ViewSetting03(), Lookup.Strings.ViewSetting04(), Lookup.Strings.ViewSetting05(), Lookup.Strings.ViewSetting06(), Lookup.Strings.ViewSetting07(), Lookup.Strings.ViewSetting08(), Lookup.Strings.ViewSetting09(), Lookup.Strings.ViewSetting10(), Lookup.Strings.ViewSetting11(), Lookup.Strings.ViewSetting12(), Lookup.Strings.ViewSetting13() };
        #endregion
        public Result OnStartup(UIControlledApplication uiApp)
        {
            // The window reference is reset at startup so the first button press builds a new
            // window.
            ExplorerWindow = null;
            ControlledApplication = uiApp;

            string AssemblyLocation = Assembly.GetExecutingAssembly().Location;
            AddinName = Path.GetFileNameWithoutExtension(AssemblyLocation).Replace(Lookup.Strings.NameTrimText(), Lookup.Strings.NameSeparator());
            AddinTaggedName = AddinName + Lookup.Strings.NameSeparator() + LicenseKey;
            CacheFilePath = RoamingFolder + Lookup.Strings.CacheFolder() + AddinName + Lookup.Strings.FileNameSeparator() + LicenseKey + Lookup.Strings.FileExtension();
            ViewerFilePath = RoamingFolder + Lookup.Strings.ViewerFolder() + AddinName + Lookup.Strings.FileNameSeparator() + LicenseKey + Lookup.Strings.FileExtension();
            ExplorerFilePath = RoamingFolder + Lookup.Strings.ExplorerFolder() + AddinName + Lookup.Strings.FileNameSeparator() + LicenseKey + Lookup.Strings.FileExtension();

            RibbonPanel ribbonPanel = CreateRibbonPanel(uiApp);

            PushButtonData buttonDataOne = new PushButtonData(
                        Lookup.Strings.SettingsName(),
                        Lookup.Strings.SettingsName(),
                        AssemblyLocation,
                        Lookup.Strings.ClassName());
            var pushButtonOne = ribbonPanel.AddItem(buttonDataOne) as PushButton;
            pushButtonOne.ToolTip = Lookup.Strings.ToolTip();
            Uri uriImageOne = new Uri(Lookup.Strings.Image());
            pushButtonOne.LargeImage = new BitmapImage(uriImageOne);
            Uri uriImageSmall = new Uri(Lookup.Strings.ImageAddInSmall());
            pushButtonOne.Image = new BitmapImage(uriImageSmall);
            ContextualHelp contextHelp = new ContextualHelp(
              ContextualHelpType.Url, Lookup.Strings.LongDescription());
            pushButtonOne.SetContextualHelp(contextHelp);
            MainWindowHandle = uiApp.MainWindowHandle;
            // The license token is refreshed and the session registered only when a connection is
            // found; offline, the values set by the static initializers stay in use.
            if (ApiClient.IsConnectedToInternet())
            {
                if (LicenseKey == null)
                {
                    LicenseKey = ApiClient.GetLicenseKey();
                }
                LicenseToken = ApiClient.GetLicenseToken(LicenseKey);
                ApiClient.RegisterSession(LicenseToken, false);
            }
            // Both data folders are created if missing, so later code writing under them can
            // assume they exist.
            if (!Directory.Exists(RoamingFolder))
            {
                Directory.CreateDirectory(RoamingFolder);
            }
            if (!Directory.Exists(LocalDataRoot))
            {
                Directory.CreateDirectory(LocalDataRoot);
            }
            return Result.Succeeded;
        }
        public Result OnShutdown(UIControlledApplication uiApp)
        {
            try
            {
                // Event handlers are unsubscribed only when a window is still open at shutdown.
                if (ExplorerWindow != null)
                {
                    {
                        ExplorerWindow.Close();
                        ExplorerWindow = null;
                        uiApp.ControlledApplication.DocumentChanged -= OnDocumentChanged;
                        uiApp.ControlledApplication.DocumentClosing -= OnDocumentClosing;
                        uiApp.ViewActivated -= OnViewActivated;
                    }
                }
                if (IsBusy)
                {
                    ApiClient.RegisterSession(LicenseToken, true);
                }
                // Temporary files under the local data folder are deleted at shutdown; 14 is the
                // age value passed to DeleteTempFiles.
                ApiClient.DeleteTempFiles(LocalDataRoot, 14);
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                ApiClient.ReportException(ex);
                return Result.Failed;
            }
        }

        private static ObservableCollection<CadType> CollectTypes(
            Autodesk.Revit.DB.Document Doc, bool IsUpdate)
        {
            ObservableCollection<CadType> CadTableNew = new ObservableCollection<CadType>();
            /*Get the collection of DWGs*/
            FilteredElementCollector Collector = new FilteredElementCollector(Doc);
            Collector.OfClass(typeof(CADLinkType))
                .ToElements();
            IList<CADLinkType> ListCadTypes = new List<CADLinkType>();
            foreach (Element elem in Collector)
            {
                ListCadTypes.Add(elem as CADLinkType);
            }
            int CurrentCADCount = ListCadTypes.Count();
            string Sub = @"Collected " + CurrentCADCount.ToString() + " DWG & SAT Files Nested in Revit";
            string StatusMessage = Lookup.Strings.CheckUpdateTypes();
            if (IsUpdate)
            {
                // An update reads ExplorerWindow's checkbox, so IsUpdate must be true only while
                // the window exists.
                if (ExplorerWindow.ViewChangesCheckBox.IsChecked == true)
                {
                    StatusMessage += Lookup.Strings.CheckUpdateScreen();
                }
                else
                {
                    StatusMessage += Lookup.Strings.CheckUpdateNoScreen();
                }
            }
            ProgressDialog = new ProgressWindow(StatusMessage, Sub, CurrentCADCount);
            ApiClient.ShowOwnedWindow(ProgressDialog, MainWindowHandle, true);
            // A cancel request stops the loop and is reset at once, so the cached list keeps only
            // the types collected before it. That partial list is then cached as complete.
            foreach (CADLinkType item in ListCadTypes)
            {
                if (CancelRequested == true)
                {
                    CancelRequested = false;
                    break;
                }
                CadLinkTypeInfo AllInformationTypes = new CadLinkTypeInfo(item, Doc);
                CadType CadTypeRow = new CadType(false, AllInformationTypes.ImportUri,
                    AllInformationTypes.TypeCode, AllInformationTypes.Details,
                    AllInformationTypes.ElementIdValue, AllInformationTypes.LinkStatus,
                    AllInformationTypes.InstanceCount);
                CadTableNew.Add(CadTypeRow);
                if (ProgressDialog != null)
                {
                    ProgressDialog.AdvanceProgress();
                }
            }
            // Close is called without a null check; it relies on the dialog created above still
            // being assigned.
            ProgressDialog.Close();
            ProgressDialog = null;
            string DocumentTitle = Doc.Title;
            // Any earlier list for this title is replaced, so the cache holds one list per
            // document title.
            if (DocumentTypesCache.ContainsKey(DocumentTitle))
            {
                DocumentTypesCache.Remove(DocumentTitle);
            }
            DocumentTypesCache.Add(DocumentTitle, CadTableNew);
            return CadTableNew;
        }

        private static ObservableCollection<CadInstance> CollectInstances(
            Autodesk.Revit.DB.Document Doc, bool IsUpdate)
        {
            ObservableCollection<CadInstance> CadTableNew = new ObservableCollection<CadInstance>();
            /*Get the collection of DWGs*/
            FilteredElementCollector Collector = new FilteredElementCollector(Doc);
            Collector.OfClass(typeof(ImportInstance))
                .ToElements();
            IList<ImportInstance> ListCadInstances = new List<ImportInstance>();
            foreach (Element elem in Collector)
            {
                ListCadInstances.Add(elem as ImportInstance);
            }
            int CurrentCADCount = ListCadInstances.Count();
            string Sub = @"Collected " + CurrentCADCount.ToString() + " DWG & SAT Files In Revit";
            string StatusMessage = Lookup.Strings.CheckUpdateInstances();
            if (IsUpdate)
            {
                if (ExplorerWindow.ViewChangesCheckBox.IsChecked == true)
                {
                    StatusMessage += Lookup.Strings.CheckUpdateScreen();
                }
                else
                {
                    StatusMessage += Lookup.Strings.CheckUpdateNoScreen();
                }
            }
            ProgressDialog = new ProgressWindow(StatusMessage, Sub, CurrentCADCount);
            ApiClient.ShowOwnedWindow(ProgressDialog, MainWindowHandle, true);
            // Owner view ids are rebuilt on each collection, and from the cached list when one is
            // shown instead; instances whose OwnerViewId is -1 have no owner view and are left out.
            OwnerViewIds.Clear();
            // As with types, cancelling leaves a partial instance list that is still cached and
            // returned.
            foreach (ImportInstance item in ListCadInstances)
            {
                if (CancelRequested == true)
                {
                    CancelRequested = false;
                    break;
                }
                ImportInstanceInfo AllInformationInstances = new ImportInstanceInfo(item, Doc);
                CadInstance CadInstanceRow = new CadInstance(false, AllInformationInstances.ImportUri, AllInformationInstances.TypeCode,
                    AllInformationInstances.Details, AllInformationInstances.DisplayName,
                    AllInformationInstances.ElementIdValue, AllInformationInstances.LinkKind,
                    AllInformationInstances.OwnerViewInfo, AllInformationInstances.OwnerViewId,
                    AllInformationInstances.VisibilityUri, AllInformationInstances.Visibility);
                CadTableNew.Add(CadInstanceRow);
                if (AllInformationInstances.OwnerViewId != -1)
                {
                    OwnerViewIds.Add(AllInformationInstances.OwnerViewId);
                }
                if (ProgressDialog != null)
                {
                    ProgressDialog.AdvanceProgress();
                }
            }
            ProgressDialog.Close();
            ProgressDialog = null;
            string DocumentTitle = Doc.Title;
            if (DocumentInstancesCache.ContainsKey(DocumentTitle))
            {
                DocumentInstancesCache.Remove(DocumentTitle);
            }
            DocumentInstancesCache.Add(DocumentTitle, CadTableNew);
            return CadTableNew;
        }

        public static void OpenExplorer(string Token,
            DocumentEventHook EventHook, CommandRouter Router)
        {
            // IsBusy marks that the explorer has been opened in this session; at shutdown it
            // decides whether the session is registered again with the closing flag.
            IsBusy = true;
            LicenseToken = Token;

            ApiClient.StoreLicenseToken(Token);
            ApiClient.LogAppLoad();
            try
            {
                ShowExplorer(UiApplication, EventHook, Router);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Lookup.Strings.ErrorSystem() + Environment.NewLine + Environment.NewLine + Lookup.Strings.ErrorSystemRecommendation() + Environment.NewLine + ex.Message);
            }
        }
        public static void ShowExplorer(UIApplication CurrentUIApplication,
            DocumentEventHook EventHook, CommandRouter Router)
        {
            // Only one explorer window exists at a time; a second request while it is open does
            // nothing.
            if (ExplorerWindow == null)
            {
                /*Get the document, its title and the number of views in it*/
                Autodesk.Revit.DB.Document Doc = CurrentUIApplication.ActiveUIDocument.Document;
                ActiveDocument = Doc;
                ActiveDocumentTitle = Doc.Title;

                // The view count is stored once per title and is not counted again on later opens.
                if (!ViewCounts.ContainsKey(ActiveDocumentTitle))
                {
                    FilteredElementCollector ViewCount = new FilteredElementCollector(Doc)
                        .OfClass(typeof(View))
                        .WhereElementIsNotElementType();
                    ViewCounts[ActiveDocumentTitle] = ViewCount.GetElementCount();
                }
                IsWorkshared = Doc.IsWorkshared;
                if (!DocumentRefreshLookup.ContainsKey(ActiveDocumentTitle))
                {
                    DocumentRefreshLookup[ActiveDocumentTitle] = true;
                }
                // The flag is true on first sight of a title, after a relevant change arrives
                // while the window is closed, and after the document closes; otherwise the cached
                // lists are reused without collecting again.
                if (DocumentRefreshLookup[ActiveDocumentTitle] == true)
                {
                    InstanceTable = CollectInstances(Doc, false);
                    TypeTable = CollectTypes(Doc, false);
                    DocumentRefreshLookup[ActiveDocumentTitle] = false;
                }
                else
                {
                    // These lookups assume both caches hold an entry for the title, which only
                    // holds if a previous collection ran for it; the flag being false is what
                    // stands for that.
                    InstanceTable = DocumentInstancesCache[ActiveDocumentTitle];
                    TypeTable = DocumentTypesCache[ActiveDocumentTitle];
                    OwnerViewIds = InstanceTable.Select(r => r.ViewId).Where(r => r != -1).ToList();
                }
                // FilterHintShown is never set to true in this file, so the hint is posted on
                // every open of the window; DocumentEventHook subscribes the handlers once however
                // often it is posted.
                if (!FilterHintShown)
                {
                    EventHook.Post(Lookup.Strings.FilterHint());
                }
                ExplorerWindow = new MainWindow(CurrentUIApplication,
                    EventHook, Router, InstanceTable,
                    TypeTable, ViewInstances, TreeItems);

                // A sort order saved during an earlier refresh is applied to the new window's
                // grids.
                if (InstanceSortDescriptions.Count > 0)
                {
                    ExplorerWindow.InstancesGrid.Items.SortDescriptions.Clear();
                    foreach (System.ComponentModel.SortDescription Sort in InstanceSortDescriptions)
                    {
                        ExplorerWindow.InstancesGrid.Items.SortDescriptions.Add(Sort);
                    }
                }
                if (TypeSortDescriptions.Count > 0)
                {
                    ExplorerWindow.TypesGrid.Items.SortDescriptions.Clear();
                    foreach (System.ComponentModel.SortDescription Sort in TypeSortDescriptions)
                    {
                        ExplorerWindow.TypesGrid.Items.SortDescriptions.Add(Sort);
                    }
                }
                ApiClient.ShowOwnedWindow(ExplorerWindow, MainWindowHandle, true);
            }
        }
        /// <summary>
        /// Refreshes the cached instance and type tables of the active document when relevant changes are made
        /// </summary>
        public static void OnDocumentChanged(object RevitSender, DocumentChangedEventArgs ChangeArgs)
        {
            Autodesk.Revit.DB.Document Doc = ChangeArgs.GetDocument();
            // Documents are matched by title, not by identity, so two open documents with the same
            // title share one cache entry and one refresh flag.
            if (Doc.Title != ActiveDocumentTitle)
            {
                return;
            }
            List<string> TransactionNames = ChangeArgs.GetTransactionNames().ToList<string>();
            bool RefreshNeeded = false;
            // The instance and type checks run when no window is open, so the document can be
            // marked for refresh, or when the window's RefreshCheckBox is ticked; with it unticked,
            // instance and type edits are ignored.
            if (ExplorerWindow == null || (ExplorerWindow != null && ExplorerWindow.RefreshCheckBox.IsChecked == true))
            {
                if (ApiClient.ContainsAny(TransactionNames, InstancePropertyNames))
                {
                    RefreshNeeded = true;
                }

                if (ApiClient.ContainsAny(TransactionNames, ImportPropertyNames))
                {
                    RefreshNeeded = true;
                }
                /*Get the instance changes from the change collector*/
                ElementClassFilter ClassFilter =
                      new ElementClassFilter(typeof(ImportInstance));
                ICollection<ElementId> InstChangesAdded = ChangeArgs.GetAddedElementIds(ClassFilter);
                if (InstChangesAdded.Count > 0)
                {
                    RefreshNeeded = true;
                }
                ICollection<ElementId> InstChangesDeleted = ChangeArgs.GetDeletedElementIds();
                if (InstChangesDeleted.Count > 0)
                {
                    foreach (ElementId DeletedId in InstChangesDeleted)
                    {
                        // Only the cached lists of the changed document are searched, so a deleted
                        // element that is not one of its listed instances or types never triggers
                        // a refresh. The indexer throws KeyNotFoundException if this document was
                        // never collected under this title.
                        foreach (CadInstance DocInstance in DocumentInstancesCache[Doc.Title])
                        {
                            if (ElementIdExtensions.ToInt(DeletedId) == DocInstance.FileId)
                            {
                                RefreshNeeded = true;
                                break;
                            }
                        }
                        foreach (CadType DocType in DocumentTypesCache[Doc.Title])
                        {
                            if (ElementIdExtensions.ToInt(DeletedId) == DocType.TypeId)
                            {
                                RefreshNeeded = true;
                                break;
                            }
                        }
                    }
                }
            }
            // View changes count only when no window is open or ViewChangesCheckBox is ticked, and only
            // if a modified view is an owner view of a listed instance.
            if (ExplorerWindow == null || (ExplorerWindow != null && ExplorerWindow.ViewChangesCheckBox.IsChecked == true))
            {
                /*Check the view changes that touch the owner views of the instances*/
                if (ApiClient.ContainsAny(TransactionNames, ViewPropertyNames) ||
                    ApiClient.ContainsAny(TransactionNames, ViewParameterNames) ||
                    ApiClient.ContainsAny(TransactionNames, ViewSettingNames))
                {
                    ElementClassFilter ViewFilter = new ElementClassFilter(typeof(View));
                    ICollection<ElementId> ViewChanges = ChangeArgs.GetModifiedElementIds(ViewFilter);
                    if (ViewChanges.Count > 0)
                    {
                        List<int> IDs = ViewChanges.Select(r => ElementIdExtensions.ToInt(r)).ToList();
                        // OwnerViewIds holds the owner views of the instances listed for the active
                        // document, whether collected or taken from the cache.
                        if (IDs.Intersect(OwnerViewIds).Any())
                        {
                            RefreshNeeded = true;
                        }
                    }
                }
            }
            if (RefreshNeeded)
            {
                // With no window open, the work is deferred: the title is flagged and the next
                // ShowExplorer collects again instead of collecting inside the change event.
                if (ExplorerWindow == null)
                {
                    DocumentRefreshLookup[Doc.Title] = true;
                }
                else
                {
                    InstanceTable = CollectInstances(Doc, true);
                    TypeTable = CollectTypes(Doc, true);
                    // The grid's current sort order is captured before the DataContext is
                    // replaced, then added back to the grids after the new view model is set.
                    InstanceSortDescriptions.Clear();
                    foreach (System.ComponentModel.SortDescription Sort in ExplorerWindow.InstancesGrid.Items.SortDescriptions)
                    {
                        InstanceSortDescriptions.Add(Sort);
                    }
                    TypeSortDescriptions.Clear();
                    foreach (System.ComponentModel.SortDescription Sort in ExplorerWindow.TypesGrid.Items.SortDescriptions)
                    {
                        TypeSortDescriptions.Add(Sort);
                    }
                    // Selection is remembered by element id value rather than by object, because
                    // collecting again builds new CadInstance and CadType objects.
                    List<int> SelectedInstances = new List<int> { };
                    foreach (CadInstance SelectedInstance in
                        ExplorerWindow.InstancesGrid.SelectedItems)
                    {
                        SelectedInstances.Add(SelectedInstance.FileId);
                    }
                    List<int> SelectedTypes = new List<int> { };
                    foreach (CadType SelectedType in
                        ExplorerWindow.TypesGrid.SelectedItems)
                    {
                        SelectedTypes.Add(SelectedType.TypeId);
                    }
                    MainViewModel NewViewModel = new MainViewModel(InstanceTable,
                        TypeTable, ViewInstances, TreeItems);
                    ExplorerWindow.DataContext = NewViewModel;
                    foreach (System.ComponentModel.SortDescription Sort in InstanceSortDescriptions)
                    {
                        ExplorerWindow.InstancesGrid.Items.SortDescriptions.Add(Sort);
                    }
                    foreach (System.ComponentModel.SortDescription Sort in TypeSortDescriptions)
                    {
                        ExplorerWindow.TypesGrid.Items.SortDescriptions.Add(Sort);
                    }
                    /*Reset the active selection after the grid is populated again*/
                    foreach (var item in ExplorerWindow.InstancesGrid.Items)
                    {
                        CadInstance CadIns = item as CadInstance;
                        if (SelectedInstances.Contains(CadIns.FileId))
                        {
                            CadIns.Selected = true;
                            ExplorerWindow.InstancesGrid.SelectedItems.Add(item);
                        }
                    }
                    foreach (var item in ExplorerWindow.TypesGrid.Items)
                    {
                        CadType CadType = item as CadType;
                        if (SelectedTypes.Contains(CadType.TypeId))
                        {
                            CadType.Selected = true;
                            ExplorerWindow.TypesGrid.SelectedItems.Add(item);
                        }
                    }
                }
                // If the view remembered in ActiveViewId no longer exists in the changed document,
                // the view list shown in the window is cleared.
                if (Doc.GetElement(new ElementId((long)ActiveViewId)) == null)
                {
                    ViewInstances.Clear();
                }
            }
        }
        /// <summary>
        /// Marks the cached type and instance tables of a closing document for refresh
        /// </summary>
        public static void OnDocumentClosing(object RevitSender, DocumentClosingEventArgs RevitData)
        {
            string DocTitle = RevitData.Document.Title;
            if (DocumentInstancesCache.ContainsKey(DocTitle))
            {
                DocumentRefreshLookup[DocTitle] = true;
            }
            if (DocumentTypesCache.ContainsKey(DocTitle))
            {
                DocumentRefreshLookup[DocTitle] = true;
            }
        }
        /// <summary>
        ///  Repopulate or refresh the instances and types if the Revit window changes...
        /// </summary>
        public static void OnViewActivated(object RevitSender, ViewActivatedEventArgs RevitData)
        {
            // A view activation with no window open removes this handler, so later activations no
            // longer reach it until it is subscribed again.
            if (ExplorerWindow == null)
            {
                ControlledApplication.ViewActivated -= OnViewActivated;
                return;
            }

            /*Previously active view - check to see if we swapped to a new document, after checking old and new exist*/
            if (RevitData.PreviousActiveView == null)
            {
                return;
            }
            Autodesk.Revit.DB.Document DocOld = RevitData.PreviousActiveView.Document;
            Autodesk.Revit.DB.Document DocNew = RevitData.CurrentActiveView.Document;

            if (DocOld == null)
            {
                return;
            }

            /*New documents swapped, refresh the tables if applicable*/
            if (!DocOld.Equals(DocNew))
            {
                if (ExplorerWindow.RefreshCheckBox.IsChecked == true)//Refresh
                {
                    ActiveDocumentTitle = DocNew.Title;
                    IsWorkshared = DocNew.IsWorkshared;
                    MainViewModel TableModel = ExplorerWindow.ViewModel;
                    int InstanceCount = 0;
                    // Cached lists for the new document are reused only when it is not flagged for
                    // refresh. The flag is read once, before collecting the instances clears it, so
                    // a flagged document gets fresh types as well.
                    bool RefreshFlagged = DocumentRefreshLookup.TryGetValue(DocNew.Title, out bool Flagged) && Flagged;
                    if (DocumentInstancesCache.ContainsKey(DocNew.Title) && !RefreshFlagged)
                    {
                        TableModel.InstanceTable = DocumentInstancesCache[DocNew.Title];
                        InstanceCount = DocumentInstancesCache[DocNew.Title].Count;
                        OwnerViewIds = TableModel.InstanceTable.Select(r => r.ViewId).Where(r => r != -1).ToList();
                    }
                    else
                    {
                        ObservableCollection<CadInstance> CadTable = CollectInstances(DocNew, true);
                        TableModel.InstanceTable = CadTable;

                        DocumentInstancesCache[DocNew.Title] = CadTable;
                        DocumentRefreshLookup[DocNew.Title] = false;

                        InstanceCount = CadTable.Count;
                    }
                    int TypeCount = 0;
                    if (DocumentTypesCache.ContainsKey(DocNew.Title) && !RefreshFlagged)
                    {
                        TableModel.TypeTable = DocumentTypesCache[DocNew.Title];
                        TypeCount = DocumentTypesCache[DocNew.Title].Count;
                    }
                    else
                    {
                        ObservableCollection<CadType> CadTable = CollectTypes(DocNew, true);
                        TableModel.TypeTable = CadTable;

                        DocumentTypesCache[DocNew.Title] = CadTable;
                        // The flag is cleared again here. It may already have been cleared above
                        // when the instances were collected, but the type cache entry can still be
                        // missing.
                        DocumentRefreshLookup[DocNew.Title] = false;

                        TypeCount = CadTable.Count;
                    }

                    TableModel.ViewTable = ExplorerWindow.ViewModel.ViewTable;
                    TableModel.TreeItems = ExplorerWindow.ViewModel.TreeItems;
                    // Setting the DataContext to null first forces the bindings to pick up the
                    // same view model object again, since its table properties were replaced in
                    // place.
                    ExplorerWindow.DataContext = null;
                    ExplorerWindow.DataContext = TableModel;
                    // The window opens on the first tab that has rows: instances if there are any,
                    // otherwise types. With both empty, the current tab is kept.
                    if (InstanceCount > 0)
                    {
                        ExplorerWindow.MainTabs.SelectedIndex = 0;
                    }
                    else if (TypeCount > 0)
                    {
                        ExplorerWindow.MainTabs.SelectedIndex = 1;
                    }
                }
            }
        }
        private RibbonPanel CreateRibbonPanel(UIControlledApplication application)
        {
            // Return Ribbon Panel if present
            RibbonPanel currentPanel = null;
            IList<RibbonPanel> ribbonPanels = application.GetRibbonPanels();
            foreach (RibbonPanel panel in ribbonPanels)
            {
                // An existing panel whose name matches is reused, so the button is not placed in a
                // second panel of the same name.
                if (panel.Name == Lookup.Strings.Tab())
                {
                    currentPanel = panel;
                    break;
                }
            }
            if (currentPanel == null)
            {
                currentPanel = application.CreateRibbonPanel(Lookup.Strings.Tab());
            }
            return currentPanel;
        }
    }
}
