using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using CadFilesExplorer.Options;
using Xunit;

namespace CadFilesExplorer.Tests
{
    /// <summary>
    /// ImportVisibility.IsImportHidden answers true when the import is hidden in the view.
    /// Each case places one import in the plan at (0, 0)-(10, 10), then changes one thing.
    /// </summary>
    public class ImportVisibilityTests
    {
        private static readonly Dictionary<string, Action<ModelForTests, ImportInstance>> Changes = new()
        {
            ["template view"] = (m, i) => m.Plan.IsTemplate = true,
            ["import categories hidden"] = (m, i) => m.Plan.AreImportCategoriesHidden = true,
            ["element not in the view"] = (m, i) => i.OwnerViewId = m.Doc.Add(new View { ViewType = ViewType.FloorPlan }).Id,
            ["all layers hidden"] = (m, i) => m.Plan.SetCategoryHidden(m.Layer.Id, true),
            ["no crop box, element hidden"] = (m, i) => m.Plan.HideElements(new List<ElementId> { i.Id }),
            ["no crop box, category hidden"] = (m, i) => m.Plan.SetCategoryHidden(m.Imports.Id, true),
            ["crop box apart"] = (m, i) => Crop(m.Plan, 100),
            ["crop box overlapping"] = (m, i) => Crop(m.Plan, -5),
            ["nothing hidden, no crop box"] = (m, i) => { },
        };

        [Theory]
        [InlineData("template view", true)]
        [InlineData("import categories hidden", true)]
        [InlineData("element not in the view", true)]
        [InlineData("all layers hidden", true)]
        [InlineData("no crop box, element hidden", true)]
        [InlineData("no crop box, category hidden", true)]
        [InlineData("crop box apart", true)]
        [InlineData("crop box overlapping", false)]
        [InlineData("nothing hidden, no crop box", false)]
        public void ReportsHidden(string change, bool hidden)
        {
            var model = new ModelForTests();
            ImportInstance instance = model.Place(model.LinkedType, model.Plan);
            Changes[change](model, instance);

            Assert.Equal(hidden, ImportVisibility.IsImportHidden(instance, model.Plan, model.Doc));
        }

        /// <summary>
        /// An active 20 x 20 crop box whose own coordinates start at x = originX in the model, so
        /// the import's box must be moved into them before the two are compared.
        /// </summary>
        private static void Crop(View view, double originX)
        {
            var box = new BoundingBoxXYZ { Min = new XYZ(0, 0, 0), Max = new XYZ(20, 20, 0) };
            box.Transform.Origin = new XYZ(originX, 0, 0);
            view.CropBox = box;
            view.CropBoxActive = true;
        }
    }
}
