using System;
using System.Collections.Generic;
using System.Xml.Linq;
using LORVIVIO.Base.Logging;

namespace LORVIVIO.ShortcutMenu.Tasks
{
    /// <summary>
    /// Base of the shortcut items, holding their name and guid.
    /// </summary>
    public abstract class ShortcutItem : IShortcutItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutItem"/> class.
        /// </summary>
        protected ShortcutItem(string name, Guid guid)
        {
            this.Name = name;
            this.Guid = guid;
        }

        /// <summary>
        /// Gets the item's name, which may hold <c>$(name)</c> variables.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the item's guid, or <see cref="Guid.Empty"/>.
        /// </summary>
        public Guid Guid { get; private set; }
    } // LORVIVIO.ShortcutMenu.Tasks.ShortcutItem {Class}

    /// <summary>
    /// A group of items, shown as a submenu.
    /// </summary>
    public class ShortcutItemGroup : ShortcutItem, IShortcutItemGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutItemGroup"/> class.
        /// </summary>
        public ShortcutItemGroup(string name, Guid guid, IList<IShortcutItem> items)
            : base(name, guid)
        {
            this.Items = items;
        }

        /// <summary>
        /// Gets the group's items in menu order.
        /// </summary>
        public IList<IShortcutItem> Items { get; private set; }
    } // LORVIVIO.ShortcutMenu.Tasks.ShortcutItemGroup {Class}

    /// <summary>
    /// A separator between two items of the menu.
    /// </summary>
    public class SeparatorItem : ShortcutItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SeparatorItem"/> class.
        /// </summary>
        public SeparatorItem()
            : base(String.Empty, Guid.Empty)
        {
        }
    } // LORVIVIO.ShortcutMenu.Tasks.SeparatorItem {Class}

    /// <summary>
    /// The root group of the shortcut menu, read from the shortcuts.xml config file.
    /// </summary>
    public class ShortcutMenuRoot : ShortcutItemGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutMenuRoot"/> class.
        /// </summary>
        public ShortcutMenuRoot(IList<IShortcutItem> items)
            : base(String.Empty, Guid.Empty, items)
        {
        }

        /// <summary>
        /// Reads the config file at the path and builds its items through the factory. A file
        /// that cannot be read throws an IOException; a malformed one, another exception.
        /// </summary>
        public static ShortcutMenuRoot Load(string path, ShortcutItemFactory factory, ILog log)
        {
            XDocument document = XDocument.Load(path);
            log.Message("Loading the shortcut menu config file {0}.", path);
            return new ShortcutMenuRoot(factory.CreateItems(document.Root));
        }
    } // LORVIVIO.ShortcutMenu.Tasks.ShortcutMenuRoot {Class}
} // LORVIVIO.ShortcutMenu.Tasks {Namespace}
