using System;
using Autodesk.Revit.DB;
using CadFilesExplorer.Options;
using Xunit;
using S = Lookup.Strings;

namespace CadFilesExplorer.Tests
{
    public class ImportRowsTests
    {
        [Fact]
        public void LinkedImportShownInItsOwnerView()
        {
            var model = new ModelForTests();
            ImportInstance instance = model.Place(model.LinkedType, model.Plan);

            var row = new ImportInstanceInfo(instance, model.Doc);

            Assert.Equal("dwg", row.TypeCode);
            Assert.Equal(new Uri(S.Dj()), row.ImportUri);
            Assert.Equal(S.Dd(), row.LinkKind);
            Assert.Equal((int)model.Plan.Id.Value, row.OwnerViewId);
            // Two lines: "Level 1", then the DE text with the view id appended, such as the DE
            // text followed by "312" for id 312.
            Assert.Equal("Level 1" + Environment.NewLine + S.DE() + model.Plan.Id.Value, row.OwnerViewInfo);
            Assert.Equal(S.De(), row.Visibility);
            Assert.Equal(new Uri(S.DM()), row.VisibilityUri);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ImportInAllViewsGetsTheAllViewsLabelOfItsLinkKind(bool linked)
        {
            var model = new ModelForTests();
            ImportInstance instance = model.Place(linked ? model.LinkedType : model.ImportedType);

            var row = new ImportInstanceInfo(instance, model.Doc);

            // -1 marks an import shown in all views. Its owner info and visibility then both show
            // the all-views label of its link kind.
            Assert.Equal(-1, row.OwnerViewId);
            Assert.Equal(linked ? S.Dd() : S.DD(), row.LinkKind);
            Assert.Equal(linked ? S.Dg() : S.DG(), row.OwnerViewInfo);
            Assert.Equal(linked ? S.Dg() : S.DG(), row.Visibility);
            Assert.Equal(new Uri(linked ? S.Dn() : S.DN()), row.VisibilityUri);
        }

        [Fact]
        public void TypeRowCountsItsOwnInstancesAndReportsItsLinkStatus()
        {
            var model = new ModelForTests();
            model.Place(model.LinkedType, model.Plan);
            model.Place(model.LinkedType);
            model.Place(model.ImportedType);

            var linked = new CadLinkTypeInfo(model.LinkedType, model.Doc);
            var imported = new CadLinkTypeInfo(model.ImportedType, model.Doc);

            // Both linked placements count; the imported one does not.
            Assert.Equal(2, linked.InstanceCount);
            Assert.Equal(nameof(LinkedFileStatus.Loaded), linked.LinkStatus);
            Assert.Equal(1, imported.InstanceCount);
            Assert.Equal(nameof(LinkedFileStatus.Imported), imported.LinkStatus);
            Assert.Equal("dxf", imported.TypeCode);
        }

        [Fact]
        public void TypeCodeMapsToItsIconAndAnUnknownCodeToTheDefault()
        {
            // Keeps the unknown-code check meaningful: were the default and dwg icons equal, the
            // xyz assertion could not tell them apart.
            Assert.NotEqual(S.DH(), S.Dj());
            Assert.Equal(new Uri(S.Dj()), LinkUriMapper.GetImportUri("dwg"));
            Assert.Equal(new Uri(S.DH()), LinkUriMapper.GetImportUri("xyz"));
        }
    }
}
