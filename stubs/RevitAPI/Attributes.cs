// Stands in for Revit's API (Revit is a host program that cannot run here): command attributes,
// and the Creation and Lighting namespaces, which the project only names in usings.
using System;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        Manual,
    }

    // Tells the host whether it opens a transaction around a command.
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
        }
    }
}

namespace Autodesk.Revit.Creation
{
    internal static class NamespaceMarker
    {
    }
}

namespace Autodesk.Revit.DB.Lighting
{
    internal static class NamespaceMarker
    {
    }
}
