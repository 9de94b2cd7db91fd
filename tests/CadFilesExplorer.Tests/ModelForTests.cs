using System;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace CadFilesExplorer.Tests
{
    /// <summary>
    /// A project document built with the Revit stand-in: one floor plan, the import category with
    /// one layer (a subcategory), a linked CAD type and an imported one.
    /// </summary>
    internal sealed class ModelForTests
    {
        public Document Doc { get; } = new Document(new Application(), "Project");
        public Category Imports { get; }
        public Category Layer { get; }
        public View Plan { get; }
        public CADLinkType LinkedType { get; }
        public CADLinkType ImportedType { get; }

        public ModelForTests()
        {
            Imports = Doc.AddCategory("plan.dwg");
            Layer = Doc.AddCategory("Walls", Imports);
            Plan = Doc.Add(new View { Name = "Level 1", ViewType = ViewType.FloorPlan });
            LinkedType = Doc.Add(new CADLinkType { Name = "plan.dwg", LinkStatus = LinkedFileStatus.Loaded });
            ImportedType = Doc.Add(new CADLinkType { Name = "site.dxf" });
        }

        /// <summary>
        /// An instance of the type with a 10 x 10 box at (x, y); owned by the view when one is given.
        /// </summary>
        public ImportInstance Place(CADLinkType type, View owner = null, double x = 0, double y = 0) =>
            Doc.Add(new ImportInstance
            {
                TypeId = type.Id,
                Category = Imports,
                OwnerViewId = owner?.Id ?? ElementId.InvalidElementId,
                Box = new BoundingBoxXYZ { Min = new XYZ(x, y, 0), Max = new XYZ(x + 10, y + 10, 0) },
            });

        /// <summary>
        /// Revit's WPF registers the pack scheme that the icon addresses use; the tests do the
        /// host's part once, before any test runs.
        /// </summary>
        [ModuleInitializer]
        internal static void RegisterPackScheme()
        {
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
        }
    }
}
