using System;
using System.ServiceModel;
using LORVIVIO.ShortcutMenu.Common;

namespace LORVIVIO.ShortcutMenu.Services
{
    /// <summary>
    /// Service that hands each call to the invoker it was created with. One instance serves
    /// every call, so that it can be hosted with <c>new ServiceHost(service)</c>; an exception
    /// of the invoker reaches the caller as a fault.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ShortcutMenuService : IShortcutMenuService
    {
        #region Fields
        /// <summary>
        /// The invoker that runs the items.
        /// </summary>
        private readonly IShortcutItemInvoker _invoker;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutMenuService"/> class.
        /// </summary>
        public ShortcutMenuService(IShortcutItemInvoker invoker)
        {
            _invoker = invoker;
        }
        #endregion // Constructor

        #region IShortcutMenuService Functions
        /// <summary>
        /// Invokes the shortcut menu item with the specified guid through the invoker.
        /// </summary>
        public bool InvokeShortcutItem(Guid guid)
        {
            return _invoker.InvokeShortcutItem(guid);
        }
        #endregion // IShortcutMenuService Functions
    } // LORVIVIO.ShortcutMenu.Services.ShortcutMenuService {Class}
} // LORVIVIO.ShortcutMenu.Services {Namespace}
