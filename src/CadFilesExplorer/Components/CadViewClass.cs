/*
 * Holds the row and tree-node data that the CAD explorer lists show: CAD instances, CAD types,
 * view/sheet rows and a nested tree item. CadInstance, CadType and TreeItem implement
 * INotifyPropertyChanged so bound views can react to changes. Each passes a name taken from
 * Lookup.Strings to OnPropertyChanged, not the compiler-supplied caller name, so listeners get
 * whatever that lookup returns. ViewInstance has no change notification and only carries values
 * fixed at construction until a setter replaces them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.Lighting;
using Document = Autodesk.Revit.DB.Document;

namespace CadFilesExplorer.Components;

using System.Collections.ObjectModel;

using System.Xml.Serialization;


/// <summary>
/// Only Selected raises PropertyChanged; every other setter here assigns its field silently, so a
/// bound view only shows those new values when it reads the row again.
/// </summary>
public class CadInstance : INotifyPropertyChanged
{
    private bool _selected;
    public bool Selected
    {
        get => _selected;

        set
        {
            // Returning early on an equal value keeps repeated assignments, such as re-checking an
            // already checked row, from firing extra change events.
            if (value == _selected) return;
            _selected = value;
            OnPropertyChanged(Lookup.Strings.CD());
        }
    }

    private Uri _fileType;
    public Uri FileType
    {
        get => _fileType;
        set => _fileType = value;
    }

    private string _typeStr;

    public string TypeStr
    {
        get => _typeStr;
        set => _typeStr = value;
    }

    private string _fileName;

    public string FileName
    {
        get => _fileName;
        set => _fileName = value;
    }

    private string _catName;

    public string CatName
    {
        get => _catName;
        set => _catName = value;
    }

    private int _fileId;

    public int FileId
    {
        get => _fileId;
        set => _fileId = value;
    }

    private string _linkType;

    public string LinkType
    {
        get => _linkType;
        set => _linkType = value;
    }


    private string _parentView;

    public string ParentView
    {
        get => _parentView;
        set => _parentView = value;
    }

    private int _viewId;

    public int ViewId
    {
        get => _viewId;
        set => _viewId = value;
    }

    private Uri _visibility;

    public Uri Visibility
    {
        get => _visibility;
        set => _visibility = value;
    }

    private string _visStr;

    public string VisStr
    {
        get => _visStr;
        set => _visStr = value;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    //  =====Property Changer==========
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Writes the backing fields directly rather than going through the setters, so building a row
    /// never raises PropertyChanged.
    /// </summary>
    public CadInstance(bool selected, Uri fileType, string typeStr, string fileName, string catName, int fileId,
        string linkType, string parentView, int viewId, Uri visibility, string visStr)
    {
        _selected = selected;
        _fileType = fileType;
        _typeStr = typeStr;
        _fileName = fileName;
        _catName = catName;
        _fileId = fileId;
        _linkType = linkType;
        _parentView = parentView;
        _viewId = viewId;
        _visibility = visibility;
        _visStr = visStr;
    }
}

/// <summary>
/// Like CadInstance, only Selected notifies listeners; LinkType, TypeStr, TypeName, TypeId,
/// LinkStatus and InstanceCount change without events.
/// </summary>
public class CadType : INotifyPropertyChanged
{
    private bool _selected;

    public bool Selected
    {
        get => _selected;

        set
        {
            if (value == _selected) return;
            _selected = value;
            OnPropertyChanged(Lookup.Strings.CD());
        }
    }

    private Uri _linkType;

    public Uri LinkType
    {
        get => _linkType;
        set => _linkType = value;
    }

    private string _typeStr;

    public string TypeStr
    {
        get => _typeStr;
        set => _typeStr = value;
    }

    private string _typeName;

    public string TypeName
    {
        get => _typeName;
        set => _typeName = value;
    }

    private int _typeId;

    public int TypeId
    {
        get => _typeId;
        set => _typeId = value;
    }


    private string _linkStatus;

    public string LinkStatus
    {
        get => _linkStatus;
        set => _linkStatus = value;
    }

    private int _instanceCount;

    public int InstanceCount
    {
        get => _instanceCount;
        set => _instanceCount = value;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    //  =====Property Changer==========
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Assigns fields directly, so construction raises no change events even when selected is true.
    /// </summary>
    public CadType(bool selected, Uri linkType, string typeStr, string typeName, int typeId, string linkStatus,
        int instanceCount)
    {
        _selected = selected;
        _linkType = linkType;
        _typeStr = typeStr;
        _typeName = typeName;
        _typeId = typeId;
        _linkStatus = linkStatus;
        _instanceCount = instanceCount;
    }
}

/// <summary>
/// A node that holds its own child nodes, so a whole hierarchy hangs off one root through Children.
/// </summary>
public class TreeItem : INotifyPropertyChanged
{
    private string _name;
    private int _id;
    private bool _isExpanded;
    private bool _isSelected;
    private string _hostDocName;
    private ObservableCollection<TreeItem> _children;

    /// <summary>
    /// Type, Id, IsExpanded, IsSelected and HostDocName are marked XmlIgnore, so XML serialization
    /// keeps only Name and the nested Children.
    /// </summary>
    [XmlIgnore] public TreeItemType Type { get; set; } // Use XmlIgnore if not needed in XML

    public string Name
    {
        get => _name;
        set
        {
            if (value != _name)
            {
                _name = value;
                OnPropertyChanged(Lookup.Strings.cV());
            }
        }
    }

    [XmlIgnore]
    public int Id
    {
        get => _id;
        set
        {
            if (value != _id)
            {
                _id = value;
                OnPropertyChanged(Lookup.Strings.dn());
            }
        }
    }

    [XmlIgnore]
    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (value != _isExpanded)
            {
                _isExpanded = value;
                OnPropertyChanged(Lookup.Strings.dO());
            }
        }
    }

    [XmlIgnore]
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (value != _isSelected)
            {
                _isSelected = value;
                OnPropertyChanged(Lookup.Strings.@do());
            }
        }
    }
    [XmlIgnore]
    public string HostDocName
    {
        get => _hostDocName;
        set
        {
            if (value != _hostDocName)
            {
                _hostDocName = value;
                OnPropertyChanged(Lookup.Strings.dP());
            }
        }
    }

    /// <summary>
    /// The setter compares references: replacing the collection raises PropertyChanged, while
    /// adding or removing items only raises the collection's own CollectionChanged.
    /// </summary>
    public ObservableCollection<TreeItem> Children
    {
        get => _children;
        set
        {
            if (value != _children)
            {
                _children = value;
                OnPropertyChanged(Lookup.Strings.dp());
            }
        }
    }

    /// <summary>
    /// Parameterless constructor, as XmlSerializer requires; it leaves Children null until
    /// something assigns it.
    /// </summary>
    public TreeItem() { }

    /// <summary>
    /// Goes through the property setters, but no handler can be attached yet, so the events fire to
    /// nobody. Expanded and selected both default to true, and each node starts with its own empty
    /// Children collection.
    /// </summary>
    public TreeItem(TreeItemType type, string name, int id, bool isExpanded = true, bool isSelected = true, string hostDocName = null)
    {
        Type = type;
        Name = name;
        Id = id;
        IsExpanded = isExpanded;
        IsSelected = isSelected;
        HostDocName = hostDocName;
        Children = new ObservableCollection<TreeItem>();
    }


    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// Primary-constructor parameters are copied into the backing fields below once, at construction;
/// later changes happen only through the setters, which raise no notification.
/// </summary>
public class ViewInstance(
    string viewType,
    string viewName,
    int viewId,
    string sheetNumber,
    string sheetName)
{
    private string _vType = viewType;

    public string ViewType
    {
        get => _vType;
        set => _vType = value;
    }

    private string _vName = viewName;

    public string ViewName
    {
        get => _vName;
        set => _vName = value;
    }

    private int _vId = viewId;

    public int ViewId
    {
        get => _vId;
        set => _vId = value;
    }

    private string _sheetNumber = sheetNumber;

    public string SheetNumber
    {
        get => _sheetNumber;
        set => _sheetNumber = value;
    }

    private string _sheetName = sheetName;


    public string SheetName
    {
        get => _sheetName;
        set => _sheetName = value;
    }

	
}
