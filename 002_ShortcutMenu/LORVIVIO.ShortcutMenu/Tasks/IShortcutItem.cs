using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using LORVIVIO.Base.Configuration;

namespace LORVIVIO.ShortcutMenu.Tasks
{
    /// <summary>
    /// An item of the shortcut menu.
    /// </summary>
    public interface IShortcutItem
    {
        /// <summary>
        /// Gets the item's name, which may hold <c>$(name)</c> variables.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the item's guid; <see cref="Guid.Empty"/> when the item cannot be invoked by guid.
        /// </summary>
        Guid Guid { get; }
    } // LORVIVIO.ShortcutMenu.Tasks.IShortcutItem {Interface}

    /// <summary>
    /// An item that holds other items, shown as a submenu.
    /// </summary>
    public interface IShortcutItemGroup : IShortcutItem
    {
        /// <summary>
        /// Gets the group's items in menu order.
        /// </summary>
        IList<IShortcutItem> Items { get; }
    } // LORVIVIO.ShortcutMenu.Tasks.IShortcutItemGroup {Interface}

    /// <summary>
    /// An item that runs something when it is picked.
    /// </summary>
    public interface IShortcutItemTask : IShortcutItem
    {
        /// <summary>
        /// Runs the task.
        /// </summary>
        void Invoke(TaskInvokeArgs args);

        /// <summary>
        /// Gets the task's menu icon, or null when it has none.
        /// </summary>
        BitmapSource GetImage(IEnvironment environment);
    } // LORVIVIO.ShortcutMenu.Tasks.IShortcutItemTask {Interface}
} // LORVIVIO.ShortcutMenu.Tasks {Namespace}
