/*
 * Holds the four observable tables behind the main view and keeps two tri-state "select all" flags
 * in step with the Selected flags of the instance and type rows. A row change goes through
 * OnInstancePropertyChanged or OnTypePropertyChanged into RecheckAllSelected, which sets the flag
 * to true, false or null. Setting a flag goes through AllInstancesSelectedChanged or
 * AllTypesSelectedChanged, which push the value down to the rows. The shared _allSelectedChanging
 * guard stops either direction from starting the other while it runs. SelectedTreeItem is searched
 * afresh on each read and raises no change notice.
 */
using CadFilesExplorer.Components;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CadFilesExplorer.ViewModels;

public class MainViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Starts as an empty collection so the setter's first call has a non-null table to unsubscribe
    /// from.
    /// </summary>
    private ObservableCollection<CadInstance> _instanceTable = new ObservableCollection<CadInstance>();
    private ObservableCollection<CadType> _typeTable = new ObservableCollection<CadType>();
    private ObservableCollection<ViewInstance> _viewTable = new ObservableCollection<ViewInstance>();
    private ObservableCollection<TreeItem> _treeItems = new ObservableCollection<TreeItem>();

    public event PropertyChangedEventHandler PropertyChanged;

    public ObservableCollection<CadInstance> InstanceTable
    {
        get => _instanceTable;
        set
        {
            // ObservableCollection keeps reference equality, so assigning the same table again
            // does nothing and rows are not subscribed twice.
            if (Equals(value, _instanceTable)) return;
            // Rows are watched per table, so a table replaced here (as OnViewActivated does) keeps
            // the "select all" box in step with its rows.
            foreach (var item in _instanceTable)
                item.PropertyChanged -= OnInstancePropertyChanged;
            _instanceTable = value;
            foreach (var item in _instanceTable)
                item.PropertyChanged += OnInstancePropertyChanged;
            OnPropertyChanged(nameof(InstanceTable));
        }
    }

    public ObservableCollection<CadType> TypeTable
    {
        get => _typeTable;
        set
        {
            if (Equals(value, _typeTable)) return;
            // Same unsubscribe, swap, subscribe order as InstanceTable, so a row never stays
            // hooked to a table that was replaced.
            foreach (var item in _typeTable)
                item.PropertyChanged -= OnTypePropertyChanged;
            _typeTable = value;
            foreach (var item in _typeTable)
                item.PropertyChanged += OnTypePropertyChanged;
            OnPropertyChanged(nameof(TypeTable));
        }
    }

    /// <summary>
    /// Table of all views.
    /// </summary>
    public ObservableCollection<ViewInstance> ViewTable
    {
        get => _viewTable;
        set
        {
            // Rows of this table and of TreeItems are not watched; only the reference is replaced
            // and announced.
            if (Equals(value, _viewTable)) return;
            _viewTable = value;
            OnPropertyChanged(nameof(ViewTable));
        }
    }

    public ObservableCollection<TreeItem> TreeItems
    {
        get => _treeItems;
        set
        {
            if (Equals(value, _treeItems)) return;
            _treeItems = value;
            OnPropertyChanged(nameof(TreeItems));
        }
    }

    /// <summary>
    /// Null means some but not all rows are selected. Stays false until a row's Selected changes or
    /// the flag is set, whatever the rows hold at construction.
    /// </summary>
    private bool? _allInstancesSelected = false;
    private bool? _allTypesSelected = false;
    /// <summary>
    /// Re-entrancy guard shared by both directions and both tables; each use sets it in a try and
    /// clears it in a finally.
    /// </summary>
    private bool _allSelectedChanging = false;

    public bool? AllInstancesSelected
    {
        get => _allInstancesSelected;
        set
        {
            if (value == _allInstancesSelected) return;
            // The value is stored before the push, so AllInstancesSelectedChanged reads the new
            // state. Setting null pushes nothing to the rows.
            _allInstancesSelected = value;
            AllInstancesSelectedChanged();
            OnPropertyChanged(nameof(AllInstancesSelected));
        }
    }

    public bool? AllTypesSelected
    {
        get => _allTypesSelected;
        set
        {
            if (value == _allTypesSelected) return;
            _allTypesSelected = value;
            AllTypesSelectedChanged();
            OnPropertyChanged(nameof(AllTypesSelected));
        }
    }

    public TreeItem SelectedTreeItem
    {
        get
        {
            return FindSelectedTreeItem(TreeItems);
        }
    }

    /// <summary>
    /// Depth-first search in order: a selected parent is returned before its children are checked.
    /// The first match wins if several are selected, and null is returned for an empty tree or when
    /// nothing is selected.
    /// </summary>
    private static TreeItem FindSelectedTreeItem(ObservableCollection<TreeItem> items)
    {
        foreach (var item in items)
        {
            if (item.IsSelected)
                return item;
            if (item.Children.Count > 0)
            {
                var found = FindSelectedTreeItem(item.Children);
                if (found != null)
                    return found;
            }
        }
        return null;
    }

    public MainViewModel(ObservableCollection<CadInstance> inCadInstances,
                         ObservableCollection<CadType> inCadTypes,
                         ObservableCollection<ViewInstance> inViewInstances,
                         ObservableCollection<TreeItem> inTreeViewItems)
    {
        // Goes through the setters so PropertyChanged is raised and the rows are watched; no
        // listener is attached yet at this point. Rows added to a table later are not watched.
        InstanceTable = inCadInstances;
        TypeTable = inCadTypes;
        ViewTable = inViewInstances;
        TreeItems = inTreeViewItems;
    }

    private void OnInstancePropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        // Only the Selected flag affects the select-all box; other row changes are ignored.
        if (args.PropertyName == nameof(CadInstance.Selected))
            RecheckAllSelected(nameof(InstanceTable));
    }

    private void OnTypePropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        if (args.PropertyName == nameof(CadType.Selected))
            RecheckAllSelected(nameof(TypeTable));
    }

    private void RecheckAllSelected(string scope)
    {
        // Returns while a select-all push is changing rows, so each row's change does not
        // re-derive the flag halfway through.
        if (_allSelectedChanging)
            return;

        if (scope == nameof(InstanceTable))
        {
            try
            {
                _allSelectedChanging = true;
                // Rows true, false, true match neither All test and give null. An empty table
                // passes the first test, because All is true on no elements, and gives true.
                if (InstanceTable.All(e => e.Selected))
                    AllInstancesSelected = true;
                else if (InstanceTable.All(e => !e.Selected))
                    AllInstancesSelected = false;
                else AllInstancesSelected = null;
            }
            finally { _allSelectedChanging = false; }
        }
        else if (scope == nameof(TypeTable))
        {
            try
            {
                _allSelectedChanging = true;
                if (TypeTable.All(e => e.Selected))
                    AllTypesSelected = true;
                else if (TypeTable.All(e => !e.Selected))
                    AllTypesSelected = false;
                else AllTypesSelected = null;
            }
            finally { _allSelectedChanging = false; }
        }
    }

    private void AllInstancesSelectedChanged()
    {
        if (_allSelectedChanging)
            return;

        try
        {
            _allSelectedChanging = true;

            // Null (mixed) changes no rows. That is the value RecheckAllSelected sets, and the
            // guard already blocks that path.
            if (AllInstancesSelected == true)
            {
                foreach (var instance in InstanceTable)
                    instance.Selected = true;
            }
            else if (AllInstancesSelected == false)
            {
                foreach (var instance in InstanceTable)
                    instance.Selected = false;
            }
        }
        finally { _allSelectedChanging = false; }
    }

    private void AllTypesSelectedChanged()
    {
        if (_allSelectedChanging)
            return;

        try
        {
            _allSelectedChanging = true;

            if (AllTypesSelected == true)
            {
                foreach (var type in TypeTable)
                    type.Selected = true;
            }
            else if (AllTypesSelected == false)
            {
                foreach (var type in TypeTable)
                    type.Selected = false;
            }
        }
        finally { _allSelectedChanging = false; }
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        // The null-conditional lets this run with no listener attached, as during construction.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
