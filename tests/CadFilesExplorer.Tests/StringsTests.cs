using System.Linq;
using CadFilesExplorer.Components;
using CadFilesExplorer.Statics;
using Xunit;
using S = Lookup.Strings;

namespace CadFilesExplorer.Tests
{
    public class StringsTests
    {
        [Fact]
        public void ValuesThatMustAgreeAgree()
        {
            // ShowExplorer posts FilterHint and DocumentEventHook subscribes on L.
            Assert.Equal(S.L(), S.FilterHint());
            // MainViewModel compares the raised name with nameof(CadInstance.Selected).
            Assert.Equal(nameof(CadInstance.Selected), S.CD());

            // The window posts the AppStrings constants, the router compares with the Strings.
            (string Router, string Window)[] actions =
            {
                (S.bD(), AppStrings.ButtonPanelModifyInstancesElementsPassedToEventHandling),
                (S.bd(), AppStrings.ButtonPanelRemoveInstancesElementsPassedToEventHandling),
                (S.bE(), AppStrings.ButtonPanelModifyTypesElementsPassedToEventHandling),
                (S.be(), AppStrings.BulkModifyInstancesElementsPassedToEventHandling),
                (S.bF(), AppStrings.ButtonPanelModifyViewsPassedToEventHandling),
                (S.bf(), AppStrings.ButtonPanelRemoveViewsPassedToEventHandling),
                (S.bG(), AppStrings.ShowCurrentTreeItemsButton),
                (S.bg(), AppStrings.ExportFamiliesPassedToEventHandling),
            };
            foreach (var (router, window) in actions)
            {
                Assert.Equal(window, router);
            }
            // Each action reaches its own branch of the router.
            Assert.Equal(actions.Length, actions.Select(a => a.Router).Distinct().Count());
        }
    }
}
