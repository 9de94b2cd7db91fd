// Stands in for Revit's API (Revit is a host program that cannot run here): ids, elements, types,
// imports, families, parameters, categories and geometry, as a plain in-memory model.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public sealed class ElementId : IEquatable<ElementId>
    {
        public static ElementId InvalidElementId { get; } = new ElementId(-1L);

        public ElementId(long id)
        {
            Value = id;
        }

        public long Value { get; }

        public bool Equals(ElementId other) => other is not null && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    // An element of a document. A host builds one with an object initializer (TypeId, Category,
    // OwnerViewId, Box, Name) and adds it with Document.Add, which sets Id and
    // Document.
    public class Element
    {
        private string name = "";

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public Category Category { get; set; }

        public string Name
        {
            get => name;
            set
            {
                name = value;
                Touch();
            }
        }

        // The view that owns this element; invalid for model elements.
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;

        // The id of this element's type (host-settable; Revit changes it with ChangeTypeId).
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public ElementId GetTypeId() => TypeId;

        // The element's box in model coordinates; null when it has no geometry.
        public BoundingBoxXYZ Box { get; set; }

        // A copy of Box (callers may change it), or null when the element has no
        // geometry or is not drawn in the given view.
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            if (Box == null || (view != null && !view.Draws(this)))
            {
                return null;
            }
            return Box.Copy();
        }

        public bool IsHidden(View view) => view != null && view.HidesElement(Id);

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            if (parameterId == BuiltInParameter.ELEM_TYPE_PARAM)
            {
                Element type = Document?.GetElement(TypeId);
                return type == null ? null : new Parameter(null, type.Name);
            }
            if (parameterId == BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM && this is ElementType elementType)
            {
                string text = elementType.FamilyName + ": " + Name;
                return new Parameter(text, text);
            }
            return null;
        }

        // Records a change of this element in the document's open transaction.
        protected void Touch() => Document?.RecordModified(Id);
    }

    public class ElementType : Element
    {
        public string FamilyName { get; set; } = "";
    }

    public enum LinkedFileStatus
    {
        Invalid,
        Imported,
        Loaded,
    }

    public class ExternalFileReference
    {
        private readonly LinkedFileStatus status;

        public ExternalFileReference(LinkedFileStatus status)
        {
            this.status = status;
        }

        public LinkedFileStatus GetLinkedFileStatus() => status;
    }

    public class CADLinkType : ElementType
    {
        // Host-settable: null for an imported CAD type (no external file), otherwise the status
        // of the linked file.
        public LinkedFileStatus? LinkStatus { get; set; }

        public bool IsExternalFileReference() => LinkStatus.HasValue;

        public ExternalFileReference GetExternalFileReference()
        {
            if (!LinkStatus.HasValue)
            {
                throw new InvalidOperationException("The element does not represent an external file.");
            }
            return new ExternalFileReference(LinkStatus.Value);
        }
    }

    public class ImportInstance : Element
    {
        // True when the instance's type is a CAD link (an external file reference).
        public bool IsLinked => Document?.GetElement(TypeId) is CADLinkType type && type.IsExternalFileReference();
    }

    public class Family : Element
    {
        public bool IsEditable { get; set; } = true;
        public bool IsInPlace { get; set; }

        // The family's own document, which Document.EditFamily returns (an empty
        // one is made on first edit when none is attached).
        public Document FamilyDocument { get; set; }
    }

    public class Parameter
    {
        private readonly string text;
        private readonly string valueText;

        internal Parameter(string text, string valueText)
        {
            this.text = text;
            this.valueText = valueText;
        }

        public string AsString() => text;
        public string AsValueString() => valueText;
    }

    public enum BuiltInParameter
    {
        ELEM_TYPE_PARAM,
        SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM,
    }

    // A category (made with Document.AddCategory). Hiding it is stored on the view:
    // View.SetCategoryHidden.
    public class Category
    {
        internal Category(ElementId id, string name, Category parent)
        {
            Id = id;
            Name = name;
            Parent = parent;
        }

        public ElementId Id { get; }
        public string Name { get; }
        public Category Parent { get; }
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();

        // What get_AllowsVisibilityControl answers for every view (host-settable).
        public bool AllowsVisibilityControl { get; set; } = true;

        public bool get_AllowsVisibilityControl(View view) => AllowsVisibilityControl;
        public bool get_Visible(View view) => !view.GetCategoryHidden(Id);
    }

    public class CategoryNameMap : IEnumerable<Category>
    {
        private readonly Dictionary<string, Category> map = new Dictionary<string, Category>();

        public bool Insert(string key, Category item) => map.TryAdd(key, item);

        public IEnumerator<Category> GetEnumerator() => map.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ElementSet
    {
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator *(XYZ a, double s) => new XYZ(a.X * s, a.Y * s, a.Z * s);
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;

        internal BoundingBoxXYZ Copy() => new BoundingBoxXYZ { Min = Min, Max = Max, Transform = new Transform(Transform) };
    }

    // An affine transform: p -> Origin + BasisX * p.X + BasisY * p.Y + BasisZ * p.Z.
    public class Transform
    {
        public Transform(Transform source)
        {
            Origin = source.Origin;
            BasisX = source.BasisX;
            BasisY = source.BasisY;
            BasisZ = source.BasisZ;
        }

        private Transform()
        {
        }

        public static Transform Identity => new Transform { Origin = XYZ.Zero, BasisX = XYZ.BasisX, BasisY = XYZ.BasisY, BasisZ = XYZ.BasisZ };

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
        public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;

        // The inverse for an orthonormal basis: the transposed basis, and the origin moved back
        // through it.
        public Transform Inverse
        {
            get
            {
                var inverse = new Transform
                {
                    Origin = XYZ.Zero,
                    BasisX = new XYZ(BasisX.X, BasisY.X, BasisZ.X),
                    BasisY = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y),
                    BasisZ = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z),
                };
                inverse.Origin = inverse.OfVector(Origin) * -1;
                return inverse;
            }
        }
    }
}
