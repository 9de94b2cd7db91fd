namespace CadFilesExplorer.Models;

using Autodesk.Revit.UI;
using Components;
using Dialogs;
using Microsoft.Win32;
using Options;
using Statics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Xml.Serialization;
using ViewModels;

public partial class MainWindow : Window
{
    // INPUT VARIABLES.
    private readonly Autodesk.Revit.DB.Document doc;
    private readonly UIDocument uidoc;
    private DocumentEventHook eventHook;
    private CommandRouter router;
    public MainViewModel ViewModel;
    private TreeItemType treeItemType;
    /// <summary>
    /// These lists and the fields below carry the current request to the command router. Every
    /// handler clears and refills its list, and sets pendingAction, before it calls
    /// router.Post(this).
    /// </summary>
    public System.Collections.Generic.List<CadInstance> SelectedInstances = new System.Collections.Generic.List<CadInstance>();
    public System.Collections.Generic.List<CadType> SelectedTypes = new System.Collections.Generic.List<CadType>();
    public System.Collections.Generic.List<ViewInstance> SelectedViews = new System.Collections.Generic.List<ViewInstance>();
    public string pendingAction = AppStrings.emptyString;
    /// <summary>
    /// -1 means no root family has been picked yet. ItemTree_SelectedItemChanged sets this
    /// field and the two names only when a RootFamily node is selected.
    /// </summary>
    public int selectedId = -1;
    public string selectedName = null;
    public string selectedHostDocName = null;

    // CONSTRUCTOR OF USER INTERFACE.
    public MainWindow(UIApplication uiapp, DocumentEventHook eventHook, CommandRouter router,
        ObservableCollection<CadInstance> inCadImpInst, ObservableCollection<CadType> inCadTypes,
        ObservableCollection<ViewInstance> inViewInst, ObservableCollection<TreeItem> inTreeViewItems)
    {
        // Saves input variables to private variables.
        uidoc = uiapp.ActiveUIDocument;
        doc = uidoc.Document;

        // Always runs initializeComponent() first in the constructor.
        InitializeComponent();
            
        // Assigns the MainViewModel data context for data binding. All user interface UI elements with binding access
        // the collections and variables directly from here, either viva reference or by direct update.
        ViewModel = new MainViewModel(inCadInstances: inCadImpInst, inCadTypes: inCadTypes, inViewInstances: inViewInst, inTreeViewItems: inTreeViewItems);
        DataContext = ViewModel;

        // The title texts are set only when the views collection starts non-empty. Otherwise they
        // keep their XAML values.
        if (inViewInst.Count > 0)
        {
            TitleText.Text = App.TitleText;
            SubtitleText.Text = App.TitleLabel;
        }

        // Takes reference to input variables from method call.
        this.eventHook = eventHook;
        this.router = router;

        // Collection view sort direction data strings.
        InstancesGrid.Items.SortDescriptions.Add(new SortDescription(AppStrings.InstanceSortProperty, ListSortDirection.Ascending));
        TypesGrid.Items.SortDescriptions.Add(new SortDescription(AppStrings.TypeSortProperty, ListSortDirection.Descending));

        // The handler copies the tab index and the current sort descriptions of both grids into
        // App fields, so the next window built by this class can restore them.
        Closed += new System.EventHandler(this.OnWindowClosed);
    }

    // Method that sets the Visibility of the buttons, based on the selected Tab.
    private void SetButtonVisibilities()
    {
        // Target selected tab control.
        TabItem tab = MainTabs.SelectedItem as TabItem;
        // Trim lets a header with surrounding whitespace still match the case labels exactly. If a
        // header matches none of them, the default case hides every button in the panel.
        string header = tab.Header.ToString().Trim();
        List<string> listOfVisibleButtons = new List<string>();
        switch (header)
        {
            case AppStrings.InstancesTabHeader:
                listOfVisibleButtons = new List<string> { AppStrings.ShowInstanceButtonName, AppStrings.DeleteInstanceButtonName, 
                    AppStrings.LoadViewsButtonName, AppStrings.RefreshTablesButtonName };
                break;
            case AppStrings.TypesTabHeader:
                listOfVisibleButtons = new List<string> { AppStrings.DeleteTypesButtonName, AppStrings.RefreshTablesButtonName };
                break;
            case AppStrings.ViewsTabHeader:
                listOfVisibleButtons = new List<string> { AppStrings.OpenViewButtonName, AppStrings.OpenSheetButtonName };
                break;
            case AppStrings.FamiliesTabHeader:
                listOfVisibleButtons = new List<string> { AppStrings.ReloadFamiliesButtonName, AppStrings.OpenFamilyButtonName,
                    AppStrings.ExportTreeButtonName};
                break;
            default:
                listOfVisibleButtons = new List<string> {};
                break;
        }

        // Sets the visibility of the buttons based on the comparison to the pre-selected name.
        foreach (Button b in ButtonPanel.Children.OfType<Button>())
        {
            // Sets visibility of buttons.
            if (listOfVisibleButtons.Contains(b.Name))
                b.Visibility = System.Windows.Visibility.Visible;
            else
                b.Visibility = System.Windows.Visibility.Collapsed;
        }
    }

    // EVENTS.
    #region WindowEvents.
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Restores the previously selected tab.
        MainTabs.SelectedIndex = App.SelectedTabIndex;
        // The stored index must be applied before the buttons are set, because
        // SetButtonVisibilities reads the header of the selected tab.
        SetButtonVisibilities();
    }

    private void Window_Initialized(object sender, EventArgs e)
    {
    }

    private void Window_Activated(object sender, EventArgs e)
    {
    }
    #endregion

    #region MainTabs_SelectionChanged.
    private void MainTabs_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        // The IsLoaded check skips selection changes raised while the window is still being built.
        // Window_Loaded sets the buttons once loading is done. The Source check ignores
        // SelectionChanged events that bubble up from the grids inside the tabs, since those are
        // routed events too.
        if (e.Source is TabControl && IsLoaded)
        {
            SetButtonVisibilities();
        }
    }
    #endregion
    
    // Import instances tab controls.
    #region ShowInstance_Click.
    private void ShowInstance_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Prompts on 0 selected in grid.
        int indexCount = InstancesGrid.SelectedItems.Count;

        // Only one instance is allowed here, because instances can sit in different host documents
        // and the action works on one host.
        CadInstance cadinstance;
        
        // Prompts on more than one instance selected (instances can have different hosts).
        if (indexCount > 1)
        {
            MessageBox.Show(AppStrings.selectedCadInstanceText);
            return;
        }
        
        // Prompts on less than one selected instance.
        else if (indexCount < 1)
        {
            MessageBox.Show(AppStrings.emptyCadInstanceText);
            return;
        }
        
        // Assigns selected.
        else
        {
            cadinstance  = (CadInstance)InstancesGrid.SelectedItem;
        }

        // Asks for confirmation when the active document exceeds the item limit.
        if (cadinstance.ParentView.Contains(AppStrings.AllViewsLabel))
        {
            if (App.ViewCounts.ContainsKey(App.ActiveDocumentTitle))
            {
                if (App.ViewCounts[App.ActiveDocumentTitle] > App.MaxViewCount)
                {
                    MessageBoxResult result = MessageBox.Show(AppStrings.ManyViewsWarningText, AppStrings.TitlePromptShowInstance, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    // Choosing No leaves SelectedInstances and pendingAction as they were from the
                    // last request.
                    if (result == MessageBoxResult.No)
                        return;
                }
            }
        }
        
        // Takes the selected instances and assigns them to the computing variables and method call.
        SelectedInstances.Clear();
        SelectedInstances.Add(cadinstance);

        // Sets the action for the external method call.
        pendingAction = AppStrings.ShowInstanceAction;
        // Executes the action from the button.
        router.Post(this);
    }
    #endregion

    #region LoadViews_Click.
    private void LoadViews_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Each item is cast with as. An item that is not a CadInstance is added as null and still
        // counts toward the non-empty check below.
        SelectedInstances.Clear();
        // Takes all selected instances and assigns them to the computing variables and method call.
        foreach (var selectedItem in InstancesGrid.SelectedItems)
        {
            SelectedInstances.Add(selectedItem as CadInstance);
        }

        if (SelectedInstances.Count > 0)
        {
            // Sets the action for the external method call.
            pendingAction = AppStrings.LoadViewsAction;
            // Executes the action from the button.
            router.Post(this);
        }
        else
        {
            MessageBox.Show(AppStrings.emptyCadInstanceBulkText);
        }
    }
    #endregion

    #region DeleteInstance_Click.
    private void DeleteInstance_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        int indexCount = InstancesGrid.SelectedItems.Count;

        // This uses the same single-selection rule as ShowInstance_Click, but reports an
        // empty selection with a different message.
        CadInstance cadinstance;

        // Prompts on more than one instance selected.
        if (indexCount > 1)
        {
            MessageBox.Show(AppStrings.selectedCadInstanceText);
            return;
        }

        // Prompts on less than one selected instance.
        else if (indexCount < 1)
        {
            MessageBox.Show(AppStrings.emptySelectionText);
            return;
        }

        // Assigns selected.
        else
        {
            cadinstance = (CadInstance)InstancesGrid.SelectedItem;
        }

        // Asks for confirmation on workshared documents.
        if (cadinstance.ParentView.Contains(AppStrings.AllViewsLabel))
        {
            if (App.IsWorkshared)
            {
                MessageBoxResult result = MessageBox.Show(AppStrings.RemovalOfWorksharedInstanceText, AppStrings.TitlePromptRemoval, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.No)
                    return;
            }
        }

        SelectedInstances.Clear();
        SelectedInstances.Add(cadinstance);

        // Sets the action for the external method call.
        pendingAction = AppStrings.DeleteInstanceAction;
        // Executes the action from the button.
        router.Post(this);
    }
    #endregion
    // Import instances tab controls.

    // Import types tab controls.
    #region DeleteTypes_Click.
    private void DeleteTypes_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // This accepts any number of types, including one. An empty selection reuses the empty
        // bulk-instance message.
        SelectedTypes.Clear();
        // Takes all selected types and assigns them to the computing variables and method call.
        foreach (var selectedItem in TypesGrid.SelectedItems)
        {
            SelectedTypes.Add(selectedItem as CadType);
        }

        // Alerts user, if no types are selected.
        if (SelectedTypes.Count > 0)
        {
            // Sets the action for the external method call.
            pendingAction = AppStrings.DeleteTypesAction;
            // Executes the action from the button.
            router.Post(this);
        }
        else
        {
            MessageBox.Show(AppStrings.emptyCadInstanceBulkText);
        }
    }
    #endregion
    #region OpenView_Click.
    private void OpenView_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Both view buttons share PostSelectedView. Only the action string passed in differs.
        PostSelectedView(AppStrings.OpenViewAction);
    }
    #endregion
    #region OpenSheet_Click.
    private void OpenSheet_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        PostSelectedView(AppStrings.OpenSheetAction);
    }
    #endregion
    #region PostSelectedView.
    /// <summary>
    /// Exactly one selected view is required. The count checks return before SelectedItem is cast,
    /// so the cast always sees a single item.
    /// </summary>
    private void PostSelectedView(string action)
    {
        // Pre-selected views.
        int indexCount = ViewsGrid.SelectedItems.Count;

        // Prompts on more than one element.
        if (indexCount > 1)
        {
            MessageBox.Show(AppStrings.selectedCadInstanceText);
            return;
        }

        // Prompts on 0 elements.
        if (indexCount < 1)
        {
            MessageBox.Show(AppStrings.emptySelectionText);
            return;
        }

        // Adds the selected view to the view holder.
        SelectedViews.Clear();
        SelectedViews.Add((ViewInstance)ViewsGrid.SelectedItem);

        // Sets the action for the external method call.
        pendingAction = action;
        // Executes the action from the button.
        router.Post(this);
    }
    #endregion

    // Current treeviewitems related elements (views and elements).
    #region ReloadFamilies_Click.
    private void ReloadFamilies_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Sets the grid view sizes.
        List<RowDefinition> rowDefCollections = ViewsPanel.RowDefinitions.OfType<RowDefinition>().ToList();
        // Row names are compared with AppStrings constants. Rows whose names match none of them
        // keep their current height.
        foreach (RowDefinition rowDef in rowDefCollections)
        {
            switch (rowDef.Name)
            {
                case AppStrings.FamiliesHeaderRowName:
                    // The header and footer rows collapse to zero and the tree takes all remaining
                    // space before the router rebuilds it.
                    rowDef.Height = new GridLength(0, GridUnitType.Pixel);
                    break;
                case AppStrings.FamiliesTreeRowName:
                    rowDef.Height = new GridLength(1, GridUnitType.Star);
                    break;
                case AppStrings.FamiliesFooterRowName:
                    rowDef.Height = new GridLength(0, GridUnitType.Pixel);
                    break;
                default:
                    break;
            }
        }
        
        // Sets the action string.
        pendingAction = AppStrings.ReloadFamiliesAction;
        
        // Executes the action from the button.
        router.Post(this);
    }
    #endregion

    #region DataGridLoaded.
    private void ViewsDataGridLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        // Sets the size of the data grid and tree view visibility.
        Grid parentGrid = ViewsGrid.Parent as Grid;
        // With no views, exactly one row is stretched and every other row is set to zero height.
        // App.IsSearchingViews picks whether that row is the searching one or the no-views one.
        if (ViewsGrid.Items.Count < 1)
        {
            string tag = App.IsSearchingViews ?
                AppStrings.SearchViewsRowName :
                AppStrings.NoViewsRowName;

            foreach (RowDefinition rowDef in parentGrid.RowDefinitions)
            {
                if (rowDef.Name == tag) rowDef.Height = new GridLength(1, GridUnitType.Star);
                else rowDef.Height = new GridLength(0, GridUnitType.Pixel);
            }
        }
        else
        {
            // With views present, each row name is tested independently, so several rows can
            // change in one pass. Rows that match none of the names keep their height.
            foreach (RowDefinition rowDef in parentGrid.RowDefinitions)
            {
                string rowDefName = rowDef.Name;
                if (rowDefName == AppStrings.InstanceSortProperty) rowDef.Height = new GridLength(50, GridUnitType.Pixel);
                if (rowDefName == AppStrings.ViewsGridRowName) rowDef.Height = new GridLength(1, GridUnitType.Star);
                if (rowDefName == AppStrings.NoViewsRowName) rowDef.Height = new GridLength(0, GridUnitType.Pixel);
                if (rowDefName == AppStrings.SearchViewsRowName) rowDef.Height = new GridLength(0, GridUnitType.Pixel);
            }

            // Refresh re-applies sorting and filtering to the items now that the grid's row is
            // visible.
            ViewsGrid.Items.Refresh();
        }
    }
    #endregion
    #region TreeViewLoaded.
    private void TreeViewLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        // Sets the size of the data grid and tree view visibility.
        Grid parentGrid = ItemTree.Parent as Grid;
        // An empty tree hides the tree and views rows and gives all the space to the select-button
        // row.
        if (ItemTree.Items.Count == 0)
        {
            foreach (RowDefinition rowDef in parentGrid.RowDefinitions)
            {
                string rowDefName = rowDef.Name;
                if (rowDefName == AppStrings.FamiliesHeaderRowName) rowDef.Height = new GridLength(0, GridUnitType.Pixel);
                if (rowDefName == AppStrings.FamiliesTreeRowName) rowDef.Height = new GridLength(0, GridUnitType.Pixel);
                if (rowDefName == AppStrings.FamiliesFooterRowName) rowDef.Height = new GridLength(1, GridUnitType.Star);
            }
        }
        else
        {
            // Status texts are filled only when the tree has items.
            ViewsStatusText.Text = App.LastStatus;
            ViewsDetailText.Text = App.SelectionLabel;

            foreach (RowDefinition rowDef in parentGrid.RowDefinitions)
            {
                string rowDefName = rowDef.Name;
                if (rowDefName == AppStrings.FamiliesHeaderRowName) rowDef.Height = new GridLength(50, GridUnitType.Pixel);
                if (rowDefName == AppStrings.FamiliesTreeRowName) rowDef.Height = new GridLength(1, GridUnitType.Star);
                if (rowDefName == AppStrings.FamiliesFooterRowName) rowDef.Height = new GridLength(0, GridUnitType.Pixel);
            }
        }
    }
    #endregion
    #region TreeViewItems.
    private void TreeItem_Selected(object sender, RoutedEventArgs e)
    {
        TreeViewItem item = sender as TreeViewItem;
        // In debug mode, only leaf items (no children) are scrolled into view, on every selection.
        if (App.IsDebugMode)
        {
            if (item.Items.Count == 0)
                item.BringIntoView();
        }
        
        // Scrolls the item into view once.
        else if (App.BringTreeItemIntoView)
        {
            item.BringIntoView();
            App.BringTreeItemIntoView = false;
        }        
    }
    
    private void InstancesGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        
    }
    #endregion

    // Element relations tab controls.
    #region ItemTree_SelectedItemChanged.
    private void ItemTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        // In debug mode, tree selection leaves treeItemType and the selected id and names
        // untouched.
        if (!App.IsDebugMode)
        {
            // Variable that holds the selected data.
            TreeItem itm = ViewModel.SelectedTreeItem;
            
            if (itm != null)
            {
                // 1. Update the treeItemType variable to the current type being selected.
                treeItemType = itm.Type;

                // 2. If it is the root family, update the selected id value and name string.
                if (itm.Type == TreeItemType.RootFamily)
                {
                    selectedId = itm.Id;
                    selectedName = itm.Name;
                    selectedHostDocName = itm.HostDocName;
                }
            }
        }
    }
    #endregion
    #region OpenFamily_Click.
    private void OpenFamily_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Prompts when the tree holds no items.
        if (ItemTree.Items.Count == 0) 
            MessageBox.Show(AppStrings.emptyFamily);
        else if (treeItemType == TreeItemType.RootFamily)
        {
            // Sets the action for the external method call.
            pendingAction = AppStrings.OpenFamilyAction;
            // Executes the action from the button.
            router.Post(this);
        }
        else
            MessageBox.Show(AppStrings.SelectionOfRootFamiliesText);
    }
    #endregion

    #region RefreshCheckBox_Unchecked.
    private void RefreshCheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
        // The view-changes box is always unchecked. It is disabled only after load, so an Unchecked
        // event raised during construction still leaves it enabled.
        ViewChangesCheckBox.IsChecked = false;
        if (IsLoaded)
        {
            ViewChangesCheckBox.IsEnabled = false;
        }
    }
    #endregion
    
    #region RefreshCheckBox_Checked.
    private void RefreshCheckBox_Checked(object sender, RoutedEventArgs e)
    {
        // The IsLoaded check keeps Checked events raised while the XAML loads from enabling the
        // view-changes box early.
        if (IsLoaded)
        {
            ViewChangesCheckBox.IsEnabled = true;
        }
    }
    #endregion

    #region ShowHelpWindow.
    private void ShowHelpWindow(object sender, MouseButtonEventArgs e)
    {
        // Opens the help dialog on top of this window.
        HelpWindow helpWindow = new HelpWindow();
        // Setting the owner keeps the help dialog above this window, and ShowDialog blocks until
        // it closes.
        helpWindow.Owner = this;
        helpWindow.ShowDialog();
    }
    #endregion

    #region OpenDonationLink and ExportTree_Click.
    private void OpenDonationLink(object sender, MouseButtonEventArgs e)
    {        
        // Opens the link.
        FileUtils.OpenFile(AppStrings.LinkToDonationPageText);
    }

    private void ExportTree_Click(object sender, RoutedEventArgs e)
    {
        SaveFileDialog sfd = new SaveFileDialog();
        sfd.FileName = AppStrings.FamiliesTreeFileName;
        sfd.Filter = AppStrings.XmlFileDialog;
        
        //Show the dialog and save results.
        if (sfd.ShowDialog().GetValueOrDefault())
        {
            // Using text writer as I only want to write a file and not read one.
            using (StreamWriter writer = new StreamWriter(sfd.FileName))
            {
                // Create a serializer object.
                XmlSerializer serializer =
                    new XmlSerializer(typeof(ObservableCollection<TreeItem>));

                // Serialize the tree items and write them to the file specified.
                serializer.Serialize(writer, App.TreeItems);
            }
        }
    }
    #endregion
    #region OpenUrlWithHyperlink.
    private void OpenUrlWithHyperlink(object sender, RequestNavigateEventArgs e)
    {
        // Request Navigate event.
        FileUtils.OpenFile(e.Uri.ToString());
    }
    #endregion
    #region OpenWebsiteLink.
    private void OpenWebsiteLink(object sender, MouseButtonEventArgs e)
    {
        // Opens the link.
        FileUtils.OpenFile(AppStrings.LinkToRvtPluginGithubText);
    }
    #endregion
    #region OpenSupportLink.
    private void OpenSupportLink(object sender, MouseButtonEventArgs e)
    {
        // Opens the link.
        FileUtils.OpenFile(AppStrings.LinkToSupportPageText);
    }
    #endregion

    #region OnWindowClosed
        // Event handler for window closed.
        private void OnWindowClosed(object sender, EventArgs e)
        {
            // Stores context variables.
            App.SelectedTabIndex = MainTabs.SelectedIndex;
            
            // Sets the collections for sorting on load.
            App.InstanceSortDescriptions.Clear();
            foreach (SortDescription s in InstancesGrid.Items.SortDescriptions)
            {
                App.InstanceSortDescriptions.Add(s);
            }
            
            App.TypeSortDescriptions.Clear();
            foreach (SortDescription s in TypesGrid.Items.SortDescriptions)
            {
                App.TypeSortDescriptions.Add(s);
            }

            // Ensures the interface resets to defaults.
            App.ExplorerWindow = null;

            // Closes the form.
            Close();

            // Returns focus to the main application window.
            try
            {
                NativeMethods.SetForegroundWindow(App.MainWindowHandle);
            }
            catch (Exception) { }
        }
        #endregion
}
