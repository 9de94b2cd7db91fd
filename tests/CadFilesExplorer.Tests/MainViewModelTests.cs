using System.Collections.ObjectModel;
using CadFilesExplorer.Components;
using CadFilesExplorer.ViewModels;
using Xunit;

namespace CadFilesExplorer.Tests
{
    public class MainViewModelTests
    {
        private static CadInstance Row() => new CadInstance(false, null, "dwg", "plan.dwg", null, 0, null, null, 0, null, null);

        private static MainViewModel ViewModelOf(params CadInstance[] rows) => new MainViewModel(
            new ObservableCollection<CadInstance>(rows), new ObservableCollection<CadType>(),
            new ObservableCollection<ViewInstance>(), new ObservableCollection<TreeItem>());

        [Fact]
        public void SelectAllFollowsTheRowsAndTicksThem()
        {
            CadInstance a = Row(), b = Row();
            MainViewModel vm = ViewModelOf(a, b);

            a.Selected = true;
            // One of two rows ticked makes select-all indeterminate, which is null.
            Assert.Null(vm.AllInstancesSelected);
            b.Selected = true;
            Assert.True(vm.AllInstancesSelected);
            a.Selected = false;
            b.Selected = false;
            Assert.False(vm.AllInstancesSelected);

            // Setting select-all pushes the value down to every row.
            vm.AllInstancesSelected = true;
            Assert.True(a.Selected && b.Selected);
        }

        [Fact]
        public void RowsOfAReplacedTableStillDriveSelectAll()
        {
            MainViewModel vm = ViewModelOf(Row());
            CadInstance a = Row(), b = Row();

            // As App.OnViewActivated does: a new table through the setter.
            vm.InstanceTable = new ObservableCollection<CadInstance> { a, b };
            // The view model must follow rows of the new table. If it still watched only the old
            // rows, this change would not move AllInstancesSelected.
            a.Selected = true;
            Assert.Null(vm.AllInstancesSelected);
            b.Selected = true;
            Assert.True(vm.AllInstancesSelected);
        }
    }
}
