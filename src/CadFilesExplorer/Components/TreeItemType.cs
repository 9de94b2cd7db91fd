namespace CadFilesExplorer.Components
{
    /// <summary>
    /// Defines the types of items that can be displayed in the tree view
    /// </summary>
    public enum TreeItemType
    {
        /// <summary>
        /// Members have no explicit values, so each takes its position starting at zero; inserting
        /// or reordering shifts the numbers of later kinds.
        /// </summary>
        Project,    // Root node - Revit project
        RootFamily, // Root family
        ChildFamily,// Child family
        CadInstance,// CAD instance representing an imported file
        CadType,    // CAD type containing layers
        Layer       // Individual layer in the CAD file
    }
} 
