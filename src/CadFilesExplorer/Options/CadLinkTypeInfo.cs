/*
 * Builds a display record for one CAD link type. It holds the type's id, a two-line details text,
 * a three-character code taken from the name's extension, an icon URI from LinkUriMapper, a link
 * status name, and the number of ImportInstance elements in the document that use this type. All
 * values are computed once in the constructor from the Revit document, and the properties are
 * plain storage afterward.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadFilesExplorer.Options
{
    class CadLinkTypeInfo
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
        public int ElementIdValue
        {
            get; set;
        }
        public string LinkStatus
        {
            get; set;
        }
        public int InstanceCount
        {
            get; set;
        }


        public CadLinkTypeInfo(CADLinkType cadLinkType, Document document)
        {
            ElementIdValue = RevitExtensions.ElementIdExtensions.ToInt(cadLinkType.Id);
            Details = cadLinkType.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM).AsString() + System.Environment.NewLine + Lookup.Strings.Bj() + ElementIdValue;
            // The code is the first three characters after the last '.' in Details. For "plan.dwg"
            // followed by the id line, the last segment starts with "dwg", as long as the appended
            // id line holds no '.'.
            TypeCode = Details.Split('.').Last().Substring(0, 3);
            ImportUri = LinkUriMapper.GetImportUri(TypeCode);

            // Types that are not external file references get the Imported status name, so every
            // type has some status text.
            if (cadLinkType.IsExternalFileReference())
            {
                ExternalFileReference reference = cadLinkType.GetExternalFileReference();
                LinkStatus = reference.GetLinkedFileStatus().ToString();
            }
            else
            {
                LinkStatus = LinkedFileStatus.Imported.ToString();
            }

            InstanceCount = 0;

            // Collects every ImportInstance in the document and counts those whose type id value
            // equals this type's id. A type with no placed instances keeps a count of zero.
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector.OfClass(typeof(ImportInstance)).ToElements();

            List<ImportInstance> instances = new List<ImportInstance>();
            foreach (Element item in collector)
            {
                instances.Add(item as ImportInstance);
            }

            foreach (ImportInstance instance in instances)
            {
                if (RevitExtensions.ElementIdExtensions.ToInt(instance.GetTypeId()) == ElementIdValue)
                {
                    InstanceCount += 1;
                }
            }
        }
    }
}
