using System;

namespace LORVIVIO.ShortcutMenu.Common
{
    /// <summary>
    /// Runs shortcut menu items by their guid.
    /// </summary>
    public interface IShortcutItemInvoker
    {
        /// <summary>
        /// Invokes the task with the specified guid.
        /// </summary>
        /// <returns>
        /// True if the task with the specified guid exists and was invoked; otherwise false.
        /// </returns>
        bool InvokeShortcutItem(Guid guid);
    } // LORVIVIO.ShortcutMenu.Common.IShortcutItemInvoker {Interface}
} // LORVIVIO.ShortcutMenu.Common {Namespace}
