using System;
using System.Collections.Generic;
using System.Xml.Linq;
using LORVIVIO.Base.Logging;

namespace LORVIVIO.ShortcutMenu.Tasks
{
    /// <summary>
    /// Creates the shortcut items of the elements of the shortcuts.xml config file: group,
    /// separator and task.
    /// </summary>
    public class ShortcutItemFactory
    {
        #region Fields
        /// <summary>
        /// Log that unknown elements are reported to.
        /// </summary>
        private readonly ILog _log;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutItemFactory"/> class.
        /// </summary>
        public ShortcutItemFactory(ILog log)
        {
            _log = log;
        }
        #endregion // Constructor

        #region Public Functions
        /// <summary>
        /// Creates an item of each child element of the parent in order, skipping the unknown ones.
        /// </summary>
        public IList<IShortcutItem> CreateItems(XElement parent)
        {
            List<IShortcutItem> items = new List<IShortcutItem>();
            foreach (XElement element in parent.Elements())
            {
                IShortcutItem item = this.CreateItem(element);
                if (item != null)
                {
                    items.Add(item);
                }
            }
            return items;
        }
        #endregion // Public Functions

        #region Private Functions
        /// <summary>
        /// Creates the item of the element, or logs a warning and returns null for an unknown one.
        /// </summary>
        private IShortcutItem CreateItem(XElement element)
        {
            string name = (string)element.Attribute("name") ?? String.Empty;
            string guid = (string)element.Attribute("guid");
            Guid itemGuid = (guid == null ? Guid.Empty : new Guid(guid));
            switch (element.Name.LocalName)
            {
                case "group":
                    return new ShortcutItemGroup(name, itemGuid, this.CreateItems(element));
                case "separator":
                    return new SeparatorItem();
                case "task":
                    return new LaunchTask(
                        name, itemGuid, (string)element.Attribute("path"),
                        (string)element.Attribute("arguments"), (string)element.Attribute("icon"));
                default:
                    _log.Warning("Skipping the unknown shortcut menu element '{0}'.", element.Name);
                    return null;
            }
        }
        #endregion // Private Functions
    } // LORVIVIO.ShortcutMenu.Tasks.ShortcutItemFactory {Class}
} // LORVIVIO.ShortcutMenu.Tasks {Namespace}
