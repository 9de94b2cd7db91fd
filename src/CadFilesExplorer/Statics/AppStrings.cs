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
        public const string ButtonStackHeaderGroup = "Instances";
        public const string ImportTableDetailHeaderType = "Types";
        public const string InstanceTabViewTitle = "Views";
        public const string TabElementRelationsTitle = "Families";

        // Names (x:Name) of the buttons in ButtonPanel that each tab shows.
        public const string ButtonPanelModifyTypesElements = "OpenInstanceButton";
        public const string TabViewsTitle = "RemoveInstanceButton";
        public const string ButtonPanelModifyTypesElementTypesElementRelations = "AddInstancesButton";
        public const string ButtonPanelModifyInstancesElements = "AddTypesButton";
        public const string ButtonPanelModifyInstanceViewElementRelations = "AddViewButton";
        public const string ButtonPanelModified2 = "RemoveViewButton";
        public const string ButtonElementRelationsToHAPS = "ShowRootButton";
        public const string ButtonElementRelationsFromHAPS = "RefreshButton";
        public const string ButtonElementRelationsFindParametersToModify = "ExportListButton";
        // No button carries this name: no handler reads both the Instances and the Types grid.
        public const string ButtonPanelModified3 = "RefreshTablesButton";

        // Names of the grid rows that the view and tree handlers resize.
        public const string TreeElementsRowDefinitionString = "ViewsHeaderRow";
        public const string ViewsDataGridRowDefinitionString = "ViewsContentRow";
        public const string SelectButtonRowDefinitionString = "ViewsFooterRow";
        public const string ViewsDataGridContentRowString = "TypesHeaderRow";
        public const string NoViewsRowDefinitionString = "TypesContentRow";
        public const string SearchViewsRowDefinitionString = "SearchViewsRow";

        // Sort properties of CadInstance and CadType.
        public const string InstanceVariantViewProp = "ParentView";
        public const string InstanceTableHeaderType = "InstanceCount";

        // Actions posted to CommandRouter; each must equal the string the router compares it with
        // (Lookup.Strings bD, bd, bE, be, bF, bf, bG and bg).
        public const string ButtonPanelModifyInstancesElementsPassedToEventHandling = "ShowInstance";
        public const string ButtonPanelRemoveInstancesElementsPassedToEventHandling = "DeleteInstance";
        public const string ButtonPanelModifyTypesElementsPassedToEventHandling = "DeleteTypes";
        public const string BulkModifyInstancesElementsPassedToEventHandling = "LoadViews";
        public const string ButtonPanelModifyViewsPassedToEventHandling = "OpenView";
        public const string ButtonPanelRemoveViewsPassedToEventHandling = "OpenSheet";
        public const string ShowCurrentTreeItemsButton = "ReloadFamilies";
        public const string ExportFamiliesPassedToEventHandling = "OpenFamily";

        // Part of both "all views" labels of an instance's owner view (Lookup.Strings DG and Dg).
        public const string FamilyProperty = "All views";

        // Links opened from the window.
        public const string LinkToDonationPageText = "https://donate.example/";
        public const string LinkToRvtPluginGithubText = "https://project.example/";
        public const string LinkToSupportPageText = "https://support.example/";

        // Export of the families tree.
        public const string Model_MD5_FileName = "FamiliesTree.xml";
        public const string XmlFileDialog = "XML files (*.xml)|*.xml";

        public const string emptyString = "";

        // Messages.
        public const string selectedCadInstanceText = "Select only one row for this action.";
        public const string emptyCadInstanceText = "Select the CAD instance to show.";
        public const string emptyCadInstanceBulkText = "Select at least one row first.";
        public const string emptySelectionText = "Nothing is selected. Select one row first.";
        public const string emptyFamily = "The families tree is empty. Load the families first.";
        public const string SelectionOfRootFamiliesText = "Select a family at the top level of the tree to open it.";
        public const string TitlePromptObjects = "Show instance";
        public const string ModificationOfInstanceAndTypeObjectsText = "This instance is shown in all views and the document has many views, so finding a view to show it in may take a while. Continue?";
        public const string TitlePromptRemoval = "Delete instance";
        public const string RemovalOfWorksharedInstanceText = "This instance is shown in all views of a workshared document; deleting it changes the model for everyone who works on it. Delete it anyway?";
    }
}
