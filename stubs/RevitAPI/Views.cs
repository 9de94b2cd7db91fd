// Stands in for Revit's API (Revit is a host program that cannot run here): views, sheets and
// viewports. Changing a view inside a started transaction records it as modified.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType
    {
        Undefined,
        FloorPlan,
        CeilingPlan,
        EngineeringPlan,
        AreaPlan,
        Elevation,
        Section,
        Detail,
        ThreeD,
        DraftingView,
        Legend,
        Schedule,
        DrawingSheet,
    }

    public class View : Element
    {
        private readonly HashSet<ElementId> hiddenElements = new HashSet<ElementId>();
        private readonly HashSet<ElementId> hiddenCategories = new HashSet<ElementId>();
        private bool isTemplate;
        private bool areImportCategoriesHidden;
        private bool cropBoxActive;
        private BoundingBoxXYZ cropBox = new BoundingBoxXYZ();

        public ViewType ViewType { get; set; } = ViewType.Undefined;

        public bool IsTemplate
        {
            get => isTemplate;
            set => Change(ref isTemplate, value);
        }

        public bool AreImportCategoriesHidden
        {
            get => areImportCategoriesHidden;
            set => Change(ref areImportCategoriesHidden, value);
        }

        public bool CropBoxActive
        {
            get => cropBoxActive;
            set => Change(ref cropBoxActive, value);
        }

        // Get and set copy the box, as Revit does; its Transform defaults to identity.
        public BoundingBoxXYZ CropBox
        {
            get => cropBox.Copy();
            set => Change(ref cropBox, value.Copy());
        }

        public bool HasDetailLevel() =>
            ViewType != ViewType.DrawingSheet && ViewType != ViewType.Schedule && ViewType != ViewType.Undefined;

        public void HideElements(ICollection<ElementId> elementIds)
        {
            hiddenElements.UnionWith(elementIds);
            Touch();
        }

        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);

        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            if (hide)
            {
                hiddenCategories.Add(categoryId);
            }
            else
            {
                hiddenCategories.Remove(categoryId);
            }
            Touch();
        }

        internal bool HidesElement(ElementId id) => hiddenElements.Contains(id);

        // Whether the element is drawn in this view (what a view's collector holds): no types,
        // views or families; view-specific elements only in their owner view; model elements in
        // model views (not sheets, drafting views, legends, schedules or templates).
        internal bool Draws(Element element)
        {
            if (element is ElementType || element is View || element is Family)
            {
                return false;
            }
            if (element.ViewSpecific)
            {
                return element.OwnerViewId == Id;
            }
            return !IsTemplate && ViewType != ViewType.DrawingSheet && ViewType != ViewType.DraftingView
                && ViewType != ViewType.Legend && ViewType != ViewType.Schedule;
        }

        private void Change<T>(ref T field, T value)
        {
            field = value;
            Touch();
        }
    }

    public class ViewSheet : View
    {
        private string sheetNumber = "";

        public ViewSheet()
        {
            ViewType = ViewType.DrawingSheet;
        }

        public string SheetNumber
        {
            get => sheetNumber;
            set
            {
                sheetNumber = value;
                Touch();
            }
        }

        // The views placed on this sheet through Viewport.Create.
        public ISet<ElementId> GetAllPlacedViews() =>
            new HashSet<ElementId>(Document?.Elements.OfType<Viewport>().Where(v => v.SheetId == Id).Select(v => v.ViewId)
                ?? Enumerable.Empty<ElementId>());
    }

    // A view placed on a sheet; owned by the sheet (view-specific).
    public class Viewport : Element
    {
        public ElementId ViewId { get; private set; } = ElementId.InvalidElementId;
        public ElementId SheetId => OwnerViewId;

        // Places the view on the sheet; a view other than a legend goes on one sheet only.
        public static Viewport Create(Document document, ElementId viewSheetId, ElementId viewId, XYZ point)
        {
            if (document.GetElement(viewSheetId) is not ViewSheet)
            {
                throw new ArgumentException("The id is not a sheet of this document.", nameof(viewSheetId));
            }
            if (document.GetElement(viewId) is not View view || view is ViewSheet || view.IsTemplate)
            {
                throw new ArgumentException("The id is not a view that can be placed on a sheet.", nameof(viewId));
            }
            if (view.ViewType != ViewType.Legend && document.Elements.OfType<Viewport>().Any(v => v.ViewId == viewId))
            {
                throw new ArgumentException("The view is already placed on a sheet.", nameof(viewId));
            }
            return document.Add(new Viewport { ViewId = viewId, OwnerViewId = viewSheetId, Name = view.Name });
        }
    }
}
