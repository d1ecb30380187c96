using System;
using System.ServiceModel;

namespace LORVIVIO.ShortcutMenu.Services
{
    /// <summary>
    /// Service contract through which other programs run shortcut menu items.
    /// </summary>
    [ServiceContract]
    public interface IShortcutMenuService
    {
        /// <summary>
        /// Invokes the shortcut menu item with the specified guid.
        /// </summary>
        /// <returns>
        /// True if the item exists and was invoked; otherwise false.
        /// </returns>
        [OperationContract]
        bool InvokeShortcutItem(Guid guid);
    } // LORVIVIO.ShortcutMenu.Services.IShortcutMenuService {Interface}
} // LORVIVIO.ShortcutMenu.Services {Namespace}
