namespace CadFilesExplorer.Statics
{
    /// <summary>
    /// Fixed texts of the explorer window. They are constants because MainWindow uses several of
    /// them as switch labels.
    /// </summary>
    public static class AppStrings
    {
        // Tab headers; they must equal the headers in UserInterface.xaml, which
        // SetButtonVisibilities compares with the selected tab's header.
        public const string InstancesTabHeader = "Instances";
        public const string TypesTabHeader = "Types";
        public const string ViewsTabHeader = "Views";
        public const string FamiliesTabHeader = "Families";

        // Names (x:Name) of the buttons in ButtonPanel that each tab shows.
        public const string ShowInstanceButtonName = "ShowInstanceButton";
        public const string DeleteInstanceButtonName = "DeleteInstanceButton";
        public const string LoadViewsButtonName = "LoadViewsButton";
        public const string DeleteTypesButtonName = "DeleteTypesButton";
        public const string OpenViewButtonName = "OpenViewButton";
        public const string OpenSheetButtonName = "OpenSheetButton";
        public const string ReloadFamiliesButtonName = "ReloadFamiliesButton";
        public const string OpenFamilyButtonName = "OpenFamilyButton";
        public const string ExportTreeButtonName = "ExportTreeButton";
        // No button carries this name: no handler reads both the Instances and the Types grid.
        public const string RefreshTablesButtonName = "RefreshTablesButton";

        // Names of the grid rows that the view and tree handlers resize.
        public const string FamiliesHeaderRowName = "FamiliesHeaderRow";
        public const string FamiliesTreeRowName = "FamiliesTreeRow";
        public const string FamiliesFooterRowName = "FamiliesFooterRow";
        public const string ViewsGridRowName = "ViewsGridRow";
        public const string NoViewsRowName = "NoViewsRow";
        public const string SearchViewsRowName = "SearchViewsRow";

        // Sort properties of CadInstance and CadType.
        public const string InstanceSortProperty = "ParentView";
        public const string TypeSortProperty = "InstanceCount";

        // Actions posted to CommandRouter; each must equal the string the router compares it with
        // (Lookup.Strings bD, bd, bE, be, bF, bf, bG and bg).
        public const string ShowInstanceAction = "ShowInstance";
        public const string DeleteInstanceAction = "DeleteInstance";
        public const string DeleteTypesAction = "DeleteTypes";
        public const string LoadViewsAction = "LoadViews";
        public const string OpenViewAction = "OpenView";
        public const string OpenSheetAction = "OpenSheet";
        public const string ReloadFamiliesAction = "ReloadFamilies";
        public const string OpenFamilyAction = "OpenFamily";

        // Part of both "all views" labels of an instance's owner view (Lookup.Strings DG and Dg).
        public const string AllViewsLabel = "All views";

        // Links opened from the window.
        public const string LinkToDonationPageText = "https://donate.example/";
        public const string LinkToRvtPluginGithubText = "https://project.example/";
        public const string LinkToSupportPageText = "https://support.example/";

        // Export of the families tree.
        public const string FamiliesTreeFileName = "FamiliesTree.xml";
        public const string XmlFileDialog = "XML files (*.xml)|*.xml";

        public const string emptyString = "";

        // Messages.
        public const string selectedCadInstanceText = "Select only one row for this action.";
        public const string emptyCadInstanceText = "Select the CAD instance to show.";
        public const string emptyCadInstanceBulkText = "Select at least one row first.";
        public const string emptySelectionText = "Nothing is selected. Select one row first.";
        public const string emptyFamily = "The families tree is empty. Load the families first.";
        public const string SelectionOfRootFamiliesText = "Select a family at the top level of the tree to open it.";
        public const string TitlePromptShowInstance = "Show instance";
        public const string ManyViewsWarningText = "This instance is shown in all views and the document has many views, so finding a view to show it in may take a while. Continue?";
        public const string TitlePromptRemoval = "Delete instance";
        public const string RemovalOfWorksharedInstanceText = "This instance is shown in all views of a workshared document; deleting it changes the model for everyone who works on it. Delete it anyway?";
    }
}
