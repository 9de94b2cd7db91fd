/*
 * Builds a display record for one placed CAD ImportInstance: its name, id, linked-or-imported
 * kind, type code and icon, owner view, and a visibility label with its icon URI. The link status
 * of its type is read first. View-specific instances are then tested in their owner view, either
 * through ImportVisibility for the listed view types or through element and category hidden flags
 * for other views. Instances that are not view-specific get one label for both owner view and
 * visibility, chosen by link status. Finally the visibility label is mapped to an icon URI.
 */
using Autodesk.Revit.DB;
using System;
using System.Linq;
using System.Collections.Generic;

namespace CadFilesExplorer.Options
{
    class ImportInstanceInfo
    {
        public Uri ImportUri
        {
            get; set;
        }
        public string TypeCode
        { 
            get; set;
        }
        public string Details
        {
            get; set;
        }
        public string DisplayName
        { 
            get; set;
        }

        public int ElementIdValue
        {
            get; set;
        }
        public string LinkKind
        {
            get; set;
        }
        public string OwnerViewInfo
        {
            get; set;
        }
        public int OwnerViewId
        {
            get; set;
        }
        public Uri VisibilityUri
        {
            get; set;
        }

        public string Visibility
        {
            get; set;
        }
        public ImportInstanceInfo(ImportInstance importInstance, Document document)
        {
            // Owner views of these types go through the bounding-box and ImportVisibility path.
            // Any other view type, such as a drafting view, uses the hidden-flag walk further
            // down.
            IList<ViewType> viewTypes = new List<ViewType>();

            viewTypes.Add(ViewType.AreaPlan);
            viewTypes.Add(ViewType.CeilingPlan);
            viewTypes.Add(ViewType.Detail);
            viewTypes.Add(ViewType.Elevation);
            viewTypes.Add(ViewType.EngineeringPlan);
            viewTypes.Add(ViewType.FloorPlan);
            viewTypes.Add(ViewType.Section);
            viewTypes.Add(ViewType.ThreeD);

            this.Visibility = Lookup.Strings.Bl();

            ElementIdValue = RevitExtensions.ElementIdExtensions.ToInt(importInstance.Id);
            DisplayName = importInstance.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM).AsValueString();
            Details = DisplayName + System.Environment.NewLine + Lookup.Strings.Bj() + ElementIdValue;
            LinkKind = importInstance.IsLinked ? Lookup.Strings.Dd() : Lookup.Strings.DD(); //Linked or Imported
            // Trimming first drops trailing whitespace. The code is then the first three
            // characters after the last '.', the same rule CadLinkTypeInfo uses.
            TypeCode = Details.Trim().Split('.').Last().Substring(0, 3);  
            ImportUri = LinkUriMapper.GetImportUri(TypeCode);

            // Invalid is the starting value. It stays Invalid for a linked instance whose type's
            // external reference cannot be read.
            LinkedFileStatus linkStatus = LinkedFileStatus.Invalid;

            if (LinkKind == Lookup.Strings.Dd())
            {

                // Any failure while reading the reference is caught and leaves linkStatus as
                // Invalid. This includes a type that is not a CADLinkType, because the cast then
                // yields null.
                var cadLinkType = document.GetElement(importInstance.GetTypeId()) as CADLinkType;

                try
                {
                    var reference = cadLinkType.GetExternalFileReference();
                    linkStatus = reference.GetLinkedFileStatus();
                }
                catch (Exception ex) { }



            }
            else if (LinkKind == Lookup.Strings.DD())
            {
                linkStatus = LinkedFileStatus.Imported;
            }


            if (importInstance.ViewSpecific)
            {
                ElementId ownerViewId = importInstance.OwnerViewId;
                // The raw owner view id is stored even when it is the invalid id, so the record
                // always carries it.
                OwnerViewId = RevitExtensions.ElementIdExtensions.ToInt(ownerViewId);

                if (ownerViewId != ElementId.InvalidElementId)
                {
                    Autodesk.Revit.DB.View ownerView = document.GetElement(ownerViewId) as Autodesk.Revit.DB.View;

                    OwnerViewInfo = ownerView.Name + System.Environment.NewLine + Lookup.Strings.DE() + OwnerViewId;

                    bool isHidden = true;

                    // For the listed view types, a null bounding box in the owner view already
                    // counts as hidden, before the fuller ImportVisibility check runs.
                    if (viewTypes.Contains(ownerView.ViewType))
                    {
                        if (importInstance.get_BoundingBox(ownerView) == null)
                        {
                            Visibility = Lookup.Strings.DF();
                        }
                        else
                        {
                            //https://forums.autodesk.com/t5/revit-api-forum/how-to-find-out-which-insert-is-visible-in-a-given-view/td-p/6180757

                            bool isImportHidden = ImportVisibility.IsImportHidden(importInstance, ownerView, document);
                            Visibility = isImportHidden ? Lookup.Strings.DF() : Lookup.Strings.De();
                        }


                    }
                    else
                    {
                        // The instance is hidden if the element is hidden in the view, or if it or
                        // any of its first five category levels is not visible. An exception from
                        // get_Visible is ignored, and that level counts as visible.
                        isHidden = importInstance.IsHidden(ownerView);
                        if (isHidden == false)
                        {
                            Category category = importInstance.Category;
                            int depth = 0;
                            while (category != null && isHidden == false && depth < 5)
                            {
                                try
                                {
                                    isHidden = !category.get_Visible(ownerView);
                                }
                                catch (Exception ex) { }
                                category = category.Parent;
                                depth++;
                            }
                        }
                        Visibility = isHidden ? Lookup.Strings.DF() : Lookup.Strings.De();

                    }
                }
                else
                {
                    OwnerViewInfo = Lookup.Strings.Df(); //ViewSpecific
                    Visibility = Lookup.Strings.Df();
                }
            }
            else
            {
                // -1 marks an instance without an owner view.
                OwnerViewId = -1;

                // Invalid and Imported statuses share one label, and every other link status gets
                // the other label.
                if (linkStatus == LinkedFileStatus.Invalid || linkStatus == LinkedFileStatus.Imported)
                {
                    OwnerViewInfo = Lookup.Strings.DG(); //If is Normal
                    Visibility = Lookup.Strings.DG();
                }
                else
                {
                    OwnerViewInfo = Lookup.Strings.Dg(); //If is Normal
                    Visibility = Lookup.Strings.Dg();
                }
            }

            // The icon follows the final label, so each label set above needs a matching branch in
            // GetLinkStatusUri.
            this.VisibilityUri = LinkUriMapper.GetLinkStatusUri(Visibility);

        }



    }
}
