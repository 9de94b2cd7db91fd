using Autodesk.Revit.DB;

namespace CadFilesExplorer.RevitExtensions
{
    public static class ElementIdExtensions
    {
        /// <summary>
        /// Element ids are 64-bit from Revit 2024 on; the tables and caches keep them as int.
        /// </summary>
        public static int ToInt(this ElementId id)
        {
            return (int)id.Value;
        }
    }
}
