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
                (S.bD(), AppStrings.ShowInstanceAction),
                (S.bd(), AppStrings.DeleteInstanceAction),
                (S.bE(), AppStrings.DeleteTypesAction),
                (S.be(), AppStrings.LoadViewsAction),
                (S.bF(), AppStrings.OpenViewAction),
                (S.bf(), AppStrings.OpenSheetAction),
                (S.bG(), AppStrings.ReloadFamiliesAction),
                (S.bg(), AppStrings.OpenFamilyAction),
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
