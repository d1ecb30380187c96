using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using LORVIVIO.ShortcutMenu.Services;

namespace LORVIVIO.ShortcutMenu.Clients
{
    /// <summary>
    /// Client of the shortcut menu service.
    /// </summary>
    public class ShortcutMenuClient : ClientBase<IShortcutMenuService>, IShortcutMenuService
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutMenuClient"/> class that talks to
        /// the service at the specified address.
        /// </summary>
        public ShortcutMenuClient(Binding binding, EndpointAddress address)
            : base(binding, address)
        {
        }
        #endregion // Constructor

        #region IShortcutMenuService Functions
        /// <summary>
        /// Invokes the shortcut menu item with the specified guid on the service.
        /// </summary>
        public bool InvokeShortcutItem(Guid guid)
        {
            return this.Channel.InvokeShortcutItem(guid);
        }
        #endregion // IShortcutMenuService Functions
    } // LORVIVIO.ShortcutMenu.Clients.ShortcutMenuClient {Class}
} // LORVIVIO.ShortcutMenu.Clients {Namespace}
