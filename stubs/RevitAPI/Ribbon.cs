// Stands in for Revit's API (Revit is a host program that cannot run here): ribbon panels and
// buttons, which keep what is set on them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class PushButtonData : RibbonItemData
    {
        /// <summary>
        /// Text, assembly and class names are dropped here; Revit's PushButtonData keeps them.
        /// </summary>
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name)
        {
        }
    }

    public enum ContextualHelpType
    {
        Url,
    }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath)
        {
        }
    }

    public class RibbonItem
    {
        internal RibbonItem(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string ToolTip { get; set; }

        /// <summary>
        /// Ignored here, unlike Revit.
        /// </summary>
        public void SetContextualHelp(ContextualHelp help)
        {
        }
    }

    public class RibbonButton : RibbonItem
    {
        internal RibbonButton(string name) : base(name)
        {
        }

        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data.Name)
        {
        }
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        // Adds a button made from the data (push buttons only here) and returns it.
        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (items.Any(i => i.Name == itemData.Name))
            {
                throw new ArgumentException($"An item named '{itemData.Name}' is already in the panel.", nameof(itemData));
            }
            if (itemData is not PushButtonData pushButtonData)
            {
                throw new ArgumentException("Only push buttons can be added here.", nameof(itemData));
            }
            var button = new PushButton(pushButtonData);
            items.Add(button);
            return button;
        }
    }
}
