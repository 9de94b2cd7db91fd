/*
 * Decides whether an import instance is hidden in a view by running checks in a fixed order. It
 * looks at the view kind, whether import categories are hidden, presence in the view-scoped
 * collector, and whether all subcategories are hidden. It then checks element and category
 * visibility when the crop box is off, or bounding-box overlap with the crop box when it is on.
 * The first check that finds the instance hidden returns true, and a false result comes only from
 * the last two checks.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace CadFilesExplorer.Options
{
    /// <summary>
    /// IsImportHidden returns true when the import is hidden in the view and false when it is
    /// shown.
    /// </summary>
    class ImportVisibility
    {
        public static bool IsImportHidden(ImportInstance instance, View view, Document document)
        {
            // Template views count as hidden, as do views without a detail level unless they are
            // sheets.
            if (view.IsTemplate || (!view.HasDetailLevel()) && view.ViewType != ViewType.DrawingSheet)
            {
                return true;
            }
            else if (view.AreImportCategoriesHidden)
            {
                return true;
            }
            else
            {
                // A view-scoped collector gathers the elements visible in that view, so an
                // instance missing from it counts as hidden.
                ICollection<ElementId> viewElementIds = new FilteredElementCollector(document, view.Id).ToElementIds();
                if (!viewElementIds.Contains(instance.Id))
                {
                    return true;
                }
                else
                {
                    // The flag starts true, so an instance whose category has no subcategories
                    // also counts as hidden.
                    bool allSubCategoriesHidden = true;
                    foreach (Category subCategory in instance.Category.SubCategories)
                    {
                        bool isHidden = view.GetCategoryHidden(subCategory.Id);
                        if (!isHidden)
                        {
                            allSubCategoriesHidden = false;
                            break;
                        }
                    }
                    if (allSubCategoriesHidden)
                    {
                        return true;
                    }


                    if (!view.CropBoxActive)
                    {
                        bool isElementHidden = instance.IsHidden(view);

                        if (!isElementHidden)
                        {
                            Category category = instance.Category;
                            // Walks up the category parents, testing only categories that allow
                            // visibility control in this view. The first invisible category marks
                            // the instance hidden.
                            while (category != null && !isElementHidden)
                            {
                                if (category.get_AllowsVisibilityControl(view))
                                {
                                    isElementHidden = !(category.get_Visible(view));
                                }

                                category = category.Parent;
                            }
                        }
                        return isElementHidden;
                    }


                    BoundingBoxXYZ cropBox = view.CropBox;
                    //instance BoundingBox
                    BoundingBoxXYZ instanceBox = instance.get_BoundingBox(view);
                    //transform of crop box to change coordinates systems of box


                    Transform inverse = view.CropBox.Transform.Inverse;
                    // Moves the instance box corners into the crop box's coordinate system, where
                    // the crop box Min and Max are defined, so the two boxes can be compared
                    // directly.
                    instanceBox.Max = inverse.OfPoint(instanceBox.Max);
                    instanceBox.Min = inverse.OfPoint(instanceBox.Min);

                    //The Transform below fixes ordering of BoundingBox coordinates
                    if (instanceBox.Min.X > instanceBox.Max.X)
                    {
                        XYZ oldMin = instanceBox.Min;
                        instanceBox.Min = new XYZ(instanceBox.Max.X, instanceBox.Min.Y, 0);
                        instanceBox.Max = new XYZ(oldMin.X, instanceBox.Max.Y, 0);
                    }
                    if (instanceBox.Min.Y > instanceBox.Max.Y)
                    {
                        XYZ oldMin = instanceBox.Min;
                        instanceBox.Min = new XYZ(instanceBox.Min.X, instanceBox.Max.Y, 0);
                        instanceBox.Max = new XYZ(instanceBox.Max.X, oldMin.Y, 0);
                    }

                    // Hidden when the instance lies wholly left of, right of, below or above the
                    // crop region, and touching edges count as overlap. For example, an instance X
                    // range of 12..15 against a crop X range of 0..10 gives Min.X 12 > 10, so it
                    // is hidden.
                    if (instanceBox.Min.X > cropBox.Max.X ||
                        instanceBox.Max.X < cropBox.Min.X || instanceBox.Min.Y > cropBox.Max.Y ||
                        instanceBox.Max.Y < cropBox.Min.Y)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
    }
}
