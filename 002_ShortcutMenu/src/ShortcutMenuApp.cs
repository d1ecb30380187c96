using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using LORVIVIO.Base.Configuration;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Base.OS;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Controls;
using ShortcutMenu.Commands;
using LORVIVIO.ShortcutMenu.Common;
using LORVIVIO.ShortcutMenu.Services;
using LORVIVIO.ShortcutMenu.Tasks;
using ShortcutMenu.ViewModels;

namespace ShortcutMenu
{
    /// <summary>
    /// Taskbar application that hosts the shortcut menu and its service.
    /// </summary>
    public class ShortcutMenuApp : RsApplication, IShortcutItemInvoker
    {
        #region Constants
        /// <summary>
        /// The path (containing environment variables) that contains the internal tools,
        /// including the ShortcutMenu application itself.
        /// </summary>
        private const string _shortcutMenuBinDirectory = @"$(toolsbin)\ShortcutMenu";

        /// <summary>
        /// The path (containing environment variables) pointing to the shortcuts.xml config
        /// file that this application reads.
        /// </summary>
        private const string _shortcutMenuConfigFilename = @"$(toolsconfig)\shortcutMenu\shortcuts.xml";

        /// <summary>
        /// The value we display when we haven't been able to interrogate the build server for
        /// the current game version number.
        /// </summary>
        private const string _unknownBuildVersionName = "Unknown";

        /// <summary>
        /// The registry key that stores the path to the main dialog icon used by Bugstar.
        /// </summary>
        private const string _bugstarIconRegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\Bugstar\DefaultIcon";

        /// <summary>
        /// Default time in milliseconds that balloon messages should be displayed for.
        /// </summary>
        private const int _defaultBalloonDisplayTimeout = 10000;

        /// <summary>
        /// Guid for the commands started from the taskbar item.
        /// </summary>
        private static readonly Guid _trayMenuId = new Guid("28DB64D9-5471-4EDD-A160-B671CE5C0EE8");
        #endregion // Constants

        #region Fields
        private ServiceHost _shortcutMenuServiceHost;

        private RsTaskbarIcon _taskbarIcon;

        /// <summary>
        /// Reference to the context menu item associated with the taskbar icon.
        /// </summary>
        private ContextMenu _contextMenu;

        /// <summary>
        /// Routed command used for the restart option from the shortcut menu.
        /// </summary>
        private TaskRoutedCommand _restartRoutedCommand;
        #endregion // Fields

        #region Dependency Injection members
        /// <summary>
        /// Application wide command options; used for command line option parsing.
        /// </summary>
        private readonly CommandOptions _options;
        #endregion // Dependency Injection members

        #region Private members
        /// <summary>
        /// Reference to the root shortcut menu list of items; parsed from our
        /// configuration file.
        /// </summary>
        private ShortcutMenuRoot _shortcutMenuRoot;

        /// <summary>
        /// Factory object that knows how to create the different kind of 
        /// ShortcutMenu.Tasks.IShortcutItem objects.
        /// </summary>
        private readonly ShortcutItemFactory _factory;

        /// <summary>
        /// Quick look up area that has a any item that has a valid GUID setup.
        /// </summary>
        private readonly IDictionary<Guid, IShortcutItem> _itemLookup = new Dictionary<Guid, IShortcutItem>();

        private readonly IDictionary<CommandBarItem, IShortcutItem> _menuItems = new Dictionary<CommandBarItem, IShortcutItem>();

        /// <summary>
        /// Cancellation token that gets raised when the application is shutting down.
        /// </summary>
        private readonly CancellationTokenSource _shutdownTokenSource;

        /// <summary>
        /// File system watcher, watching for changes to the bin directory as that's where
        /// we place the shortcutmenu assemblies for real-time updates.
        /// </summary>
        private readonly FileSystemWatcher _appDirWatcher;

        /// <summary>
        /// File system watcher for watching the path the shortcut menu config lives at.
        /// </summary>
        private readonly FileSystemWatcher _configDirWatcher;

        /// <summary>
        /// Path to the Bugstar executable; retrieved from the registry.
        /// </summary>
        private readonly string _bugstarExe;

        private bool _shownBugstarNotRunningWarning;

        /// <summary>
        /// Boolean that gets set once the user has been told that the shortcut menu binaries
        /// have been updated and that a restart of the current instance is required.
        /// </summary>
        private bool _shownRestartRequiredNotification;

        private readonly DispatcherTimer _bugstarCheckTimer;
        #endregion // Private Members

        #region Entry Point
        /// <summary>
        /// Main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            ShortcutMenuApp app = new ShortcutMenuApp();
            // Explicit shutdown is required because no main window is ever created, so the default
            // OnLastWindowClose or OnMainWindowClose modes would end the app at once or never;
            // exit only happens through Shutdown, ForceExit or the Exit command.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            RsApplication.OnEntry(app, default(ApplicationMode));
        }
        #endregion // Entry Point

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutMenuApp"/> class.
        /// </summary>
        public ShortcutMenuApp()
        {
            // Registered before the base startup parses the command line so that "--nobootstrap"
            // is recognised when OnStartup checks for it.
            RegisterCommandlineArg(
                "nobootstrap", LongOption.ArgType.None,
                "Allows the shortcut menu application to start in a non-bootstrapped environment.");

            _options = new CommandOptions();
            _factory = new ShortcutItemFactory(this.Log);
            _shutdownTokenSource = new CancellationTokenSource();

            // Add the resources for the taskbar icon to our dictionary.
            this.MergeTaskbarIconResources();

            // Add the exit command.
            RockstarCommandManager.AddCommandInstance(
                SharedCommands.RockstarCommands.Exit, ushort.MaxValue, true, "Exit", new Guid("508E8C4F-ADDD-46A6-A430-8F84174D22F0"), _trayMenuId);

            // May be null when the Bugstar registry value is absent; the balloon click handler
            // tolerates that because File.Exists returns false for null.
            _bugstarExe = this.GetBugstarExecutablePath();
            // Passing the Dispatcher makes Tick run on the UI thread, so the handler can touch the
            // taskbar icon directly. The first check happens five minutes after start, not at
            // launch.
            _bugstarCheckTimer = new DispatcherTimer(
                TimeSpan.FromMinutes(5),
                DispatcherPriority.Normal,
                BugstarCheckTimer_Tick,
                this.Dispatcher);
            _bugstarCheckTimer.Start();

            // By using the bin directory we should get events from the other application
            // type directories it ends up containing as well (i.e. PerforceIntegration).
            string shortcutMenuBinDir = _options.Branch.Environment.Subst(_shortcutMenuBinDirectory);
            // FileSystemWatcher raises its events on thread-pool threads, which is why the
            // handlers marshal to the Dispatcher before touching UI state. The constructor throws
            // if the directory does not exist.
            _appDirWatcher = new FileSystemWatcher(shortcutMenuBinDir);
            _appDirWatcher.EnableRaisingEvents = true;
            _appDirWatcher.Changed += this.OnShortcutsBinFolderChanged;
            _appDirWatcher.Renamed += this.OnShortcutsBinFolderRenamed;

            // Register the config directory path so we get events if the config file changes.
            string shortcutMenuConfigFile = _options.Branch.Environment.Subst(_shortcutMenuConfigFilename);
            // The whole config directory is watched with an "*.xml" filter, so a change to any XML
            // file there, not only shortcuts.xml, triggers a reload.
            _configDirWatcher = new FileSystemWatcher(Path.GetDirectoryName(shortcutMenuConfigFile));
            _configDirWatcher.Filter = "*.xml";
            _configDirWatcher.EnableRaisingEvents = true;
            _configDirWatcher.Changed += this.OnShortcutsFileChanged;
            // Renamed is routed to the same handler because editors that save via a temporary file
            // and rename never raise Changed on the target.
            _configDirWatcher.Renamed += this.OnShortcutsFileChanged;
        }
        #endregion // Constructor

        #region Properties
        public override string UniqueName
        {
            // Identity of this application as seen by the RsApplication base.
            get { return "ShortcutMenu"; }
        }

        [Bindable(true)]
        public CommandBarItemViewModelCollection TrayMenuCommands
        {
            // Each get builds a new collection from the instances registered under the tray menu
            // id; it is read once at startup to become the context menu's ItemsSource.
            get { return CommandBarItemViewModel.Create(_trayMenuId); }
        }

        /// <summary>
        /// Disabling stops the timer, so no further Bugstar checks or balloons happen until
        /// re-enabled.
        /// </summary>
        public bool BugstarCheckerEnabled
        {
            get { return _bugstarCheckTimer.IsEnabled; }
            set { _bugstarCheckTimer.IsEnabled = value; }
        }

        public override Boolean TrackSessionStatistics
        {
            get { return false; }
        }
        #endregion // Properties

        #region Overrides
        protected override Window CreateMainWindow()
        {
            // Returning null leaves the app with no window; it lives only as the taskbar icon,
            // which is why ShutdownMode is explicit.
            return null;
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Application.Startup"/> event.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Returns early after ForceExit so that no taskbar icon, commands or service host are
            // set up for an unbootstrapped process.
            if (!this.CommandLineOptions.HasOption("nobootstrap") && !Process.GetCurrentProcess().IsBootstrapped())
            {
                String batFilePath =
                    Path.Combine(_options.Branch.Environment.Subst(_shortcutMenuBinDirectory), "ShortcutMenu.bat");
                RsMessageBox.Show("The Shortcut Menu must be run via the bootstrapper.\n\n" +
                                  $"Please ensure you are launching the application via the ShortcutMenu.bat  batch file ({batFilePath}) or are providing it with the --nobootstrap commandline argument.");
                this.ForceExit();
                return;
            }

            this.Log.Message("Initialising the taskbar icon.");
            // The taskbar icon resource comes from the dictionary merged in the constructor; if
            // that merge failed silently, FindResource throws here.
            _taskbarIcon = (RsTaskbarIcon)this.FindResource("TaskbarIcon");
            _taskbarIcon.DataContext = new TaskbarIconViewModel(_options.Branch);
            _contextMenu = _taskbarIcon.ContextMenu;
            _contextMenu.ItemsSource = this.TrayMenuCommands;

            RestartTask restartTask = new RestartTask();
            // The restart command is only defined here; its menu instance is added later, when an
            // assembly update is detected.
            _restartRoutedCommand = new TaskRoutedCommand(
                restartTask.Name, this.GetType(), new InputGestureCollection(),
                String.Empty, String.Empty, CommonIcons.Restart, restartTask);
            RockstarCommandManager.AddCommandDefinition(
                new InvokeMenuItemDefinition(_restartRoutedCommand, restartTask));

            // Add command bindings for the task bar icon.
            RockstarCommandManager.AddBinding<IShortcutItemTask>(
                _taskbarIcon.ContextMenu, _restartRoutedCommand, this.OnInvokeTask, this.CanInvokeTask);
            RockstarCommandManager.AddBinding(
                _contextMenu, SharedCommands.RockstarCommands.Exit, ExitInvoked);

            new ToggleBugstarCheckerAction(this.ApplicationResolver).AddBinding(
                ShortcutMenuCommands.ToggleBugstarChecker, _contextMenu);

            // Clearing the gestures keeps the Exit command from answering any keyboard shortcut,
            // so it runs only from the menu.
            SharedCommands.RockstarCommands.Exit.InputGestures.Clear();

            // Load the shortcut menu configuration file.
            _shortcutMenuRoot = this.ParseShortcutMenuConfigFile();
            this.CreateItemLookup();
            this.UpdateCommandInstances();

            // Launch the web-service and wait until we get the exit event.
            this.Log.Message("Starting shortcut menu service host.");
            // The service is hosted after the lookup is built, so external InvokeShortcutItem
            // calls never see an unpopulated lookup.
            try
            {
                ShortcutMenuService service = new ShortcutMenuService(this);
                _shortcutMenuServiceHost = new ServiceHost(service);
                _shortcutMenuServiceHost.Open();
            }
            catch (Exception ex)
            {
                this.Log.ToolException(ex, "Exception occurred while starting the shortcut menu service.");
                RsMessageBox.Show(
                    "Unable to start the shortcut menu service.\n\nThis may be because the port " +
                    "it requires is being used by another application or there is another " +
                    "instance of the shortcut menu running which hasn't closed down properly.");
                // Exit code 1 marks a failed start; the usual cause is a second instance still
                // holding the service endpoint.
                this.Shutdown(1); // Something is critically wrong.
            }
        }

        /// <summary>
        /// Refreshes the display text of all the menu items we created from the xml config
        /// file.
        /// </summary>
        private void RefreshMenuItemText()
        {
            // Toggle entries are stored with a null value and are skipped, keeping their fixed
            // captions.
            foreach (KeyValuePair<CommandBarItem, IShortcutItem> pair in _menuItems)
            {
                if (pair.Value != null)
                {
                    pair.Key.Text = this.EscapeAndSubstItemName(pair.Value.Name, _options.Branch.Environment);
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, is responsible for tying up resources before the
        /// application exists.
        /// </summary>
        /// <param name="persistentDirectory">
        /// The string path to the persistent directory which should be saved for this instance.
        /// </param>
        protected override void HandleOnExiting(string persistentDirectory)
        {
            _bugstarCheckTimer.Stop();
            if (_shortcutMenuServiceHost != null)
            {
                Log.Message("Closing shortcut menu service host.");
                // Close on a faulted host throws, so a faulted host is aborted instead.
                if (_shortcutMenuServiceHost.State != CommunicationState.Faulted)
                {
                    _shortcutMenuServiceHost.Close();
                }
                else
                {
                    _shortcutMenuServiceHost.Abort();
                }
            }

            base.HandleOnExiting(persistentDirectory);
        }
        #endregion // Overrides

        #region Private Functions
        private void MergeTaskbarIconResources()
        {
            Collection<ResourceDictionary> mergedDictionaries = this.Resources.MergedDictionaries;
            // Each failure case returns quietly; the later FindResource call for the taskbar icon
            // is then where startup fails.
            if (mergedDictionaries == null)
            {
                return;
            }

            Uri resourceLocater = new Uri(
                "pack://application:,,,/ShortcutMenu;component/TaskbarIconResources.xaml",
                UriKind.RelativeOrAbsolute);

            ResourceDictionary dictionary = new ResourceDictionary();
            try
            {
                dictionary.Source = resourceLocater;
            }
            catch (Exception)
            {
                return;
            }
            mergedDictionaries.Add(dictionary);
        }

        private String GetBugstarExecutablePath()
        {
            // Reads the key's default (unnamed) value; GetValue returns null if the key does not
            // exist at all, which IsNullOrEmpty also covers.
            String result = (String)Registry.GetValue(_bugstarIconRegistryKey, "", String.Empty);
            if (String.IsNullOrEmpty(result))
            {
                return null;
            }

            // Split the result on comma's as bat files registry key is of the form
            // <Main Icon Path>,-<Icon Resource Number Or Something>
            // A value of "\"C:\\x\\Bugstar.exe\",-1" becomes C:\x\Bugstar.exe: text before the
            // first comma, with quotes removed.
            return result.Split(',')[0].Replace("\"", "");
        }

        /// <summary>
        /// Timer event fired when the Bugstar checker is enabled and due to tick.
        /// </summary>
        private void BugstarCheckTimer_Tick(Object sender, EventArgs e)
        {
            // The warning is shown once per outage: the flag stays set while Bugstar is missing
            // and is cleared once it is seen running, so the next outage warns again.
            if (Process.GetProcessesByName("Bugstar").Length == 0)
            {
                if (!_shownBugstarNotRunningWarning)
                {
                    MessageBalloon balloon = new MessageBalloon(
                        "Bugstar Not Running",
                        "Bugstar is not currently running. Click on this popup to launch Bugstar.",
                        ShortcutMenuIcons.Information,
                        _defaultBalloonDisplayTimeout,
                        false);
                    _taskbarIcon.ShowCustomBalloon(
                        balloon, PopupAnimation.Fade, _defaultBalloonDisplayTimeout);

                    // Handlers are attached to this particular popup so a click launches Bugstar;
                    // the Closed handler detaches both when the balloon goes away unclicked.
                    _taskbarIcon.CustomBalloon.Child.MouseDown += this.TaskbarIcon_TrayBalloonTipClicked;
                    _taskbarIcon.CustomBalloon.Closed += this.TaskbarIcon_TrayBalloonTipClosed;
                    _shownBugstarNotRunningWarning = true;
                }
            }
            else
            {
                _shownBugstarNotRunningWarning = false;
            }
        }

        private void TaskbarIcon_TrayBalloonTipClosed(Object sender, EventArgs e)
        {
            Popup popup = sender as Popup;
            if (popup != null)
            {
                popup.Child.MouseDown -= this.TaskbarIcon_TrayBalloonTipClicked;
                popup.Closed -= this.TaskbarIcon_TrayBalloonTipClosed;
            }
        }

        /// <summary>
        /// Called when the balloon tip is clicked, it is expected that we are only NOW picking up
        /// on a Bugstar not running popup.
        /// </summary>
        private void TaskbarIcon_TrayBalloonTipClicked(Object sender, MouseButtonEventArgs e)
        {
            // _bugstarExe may be null or stale; the click then only dismisses the balloon.
            if (File.Exists(_bugstarExe))
            {
                Process.Start(_bugstarExe);
            }

            // Clearing the flag lets the next tick warn again if Bugstar still is not running.
            _shownBugstarNotRunningWarning = false;
            _taskbarIcon.CustomBalloon.Child.MouseDown -= this.TaskbarIcon_TrayBalloonTipClicked;
            _taskbarIcon.CustomBalloon.Closed -= this.TaskbarIcon_TrayBalloonTipClosed;
            _taskbarIcon.CloseBalloon();
        }

        /// <summary>
        /// Called when a file system event indicates that the folder containing the binaries
        /// for the shortcut menu has been changed in some way.
        /// </summary>
        private void OnShortcutsBinFolderChanged(object sender, FileSystemEventArgs e)
        {
            // Invoke blocks the watcher thread until the UI thread has handled the change, so
            // updates are processed one at a time.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(
                    new Action(() => { this.OnShortcutAssembliesChanged(); }));
                return;
            }

            this.OnShortcutAssembliesChanged();
        }

        /// <summary>
        /// Called when a file system event indicates that the folder containing the binaries
        /// for the shortcut menu has been renamed in some way.
        /// </summary>
        private void OnShortcutsBinFolderRenamed(object sender, RenamedEventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(
                    new Action(() => { this.OnShortcutAssembliesChanged(); }));
                return;
            }

            this.OnShortcutAssembliesChanged();
        }

        /// <summary>
        /// Displays the restart balloon indicating to the user that the underlying
        /// image has been changed.
        /// </summary>
        private void OnShortcutAssembliesChanged()
        {
            // A copy into the bin folder raises many events; the flag limits the balloon and the
            // restart menu entry to the first one for the lifetime of the process.
            if (_shownRestartRequiredNotification)
            {
                return;
            }
            _shownRestartRequiredNotification = true;

            MessageBalloon balloon = new MessageBalloon(
                "Shortcut Menu Updated", 
                "The shortcut menu has been updated.  Please restart it at your earliest convenience.",
                ShortcutMenuIcons.Warning,
                null,
                true);
            // A null timeout keeps the balloon up until the user dismisses it, unlike the timed
            // Bugstar warning.
            _taskbarIcon.ShowCustomBalloon(balloon, PopupAnimation.Slide, null);

            // Priority MaxValue - 1 puts Restart just before Exit (priority MaxValue) at the end of
            // the tray menu.
            RockstarCommandManager.AddCommandInstance(
                _restartRoutedCommand, ushort.MaxValue - 1, true,
                "Restart (Required for Shortcut Menu update)",
                Guid.NewGuid(), _trayMenuId);
        }

        /// <summary>
        /// Called when a file system event indicates that our xml configuration file
        /// has changed in some way.
        /// </summary>
        private void OnShortcutsFileChanged(object sender, FileSystemEventArgs e)
        {
            String extension = Path.GetExtension(e.FullPath);
            // The watcher filter already limits to "*.xml"; this check also covers the new name of
            // a rename, since e.FullPath is the target path.
            if (!String.Equals(extension, ".xml", StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(
                    new Action(() => { this.OnShortcutsFileChanged(); }));
                return;
            }

            this.OnShortcutsFileChanged();
        }

        private void OnShortcutsFileChanged()
        {
            // Rebuilding the command items while the menu is open would replace entries under the
            // user; the reload is instead deferred until the menu closes.
            if (!_contextMenu.IsOpen)
            {
                _shortcutMenuRoot = this.ParseShortcutMenuConfigFile();
                this.CreateItemLookup();
                this.UpdateCommandInstances();
                return;
            }

            // Several changes while the menu is open attach the handler several times, and each
            // attachment runs a full reload on close.
            _contextMenu.Closed += this.ContextMenu_Closed;
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            _shortcutMenuRoot = this.ParseShortcutMenuConfigFile();
            this.CreateItemLookup();
            this.UpdateCommandInstances();
            _contextMenu.Closed -= this.ContextMenu_Closed;
        }

        private ShortcutMenuRoot ParseShortcutMenuConfigFile()
        {
            ShortcutMenuRoot root = null;
            // The file may still be locked by the writer when the change event fires, so IO
            // failures are retried: up to 10 attempts 100 ms apart, about 0.9 s of sleeping on the
            // UI thread at most. Other exceptions stop at once. Every failure returns null, which
            // leaves the menu without config entries.
            for (int n = 0; n < 10; ++n)
            {
                try
                {
                    root = ShortcutMenuRoot.Load(
                        _options.Branch.Environment.Subst(_shortcutMenuConfigFilename),
                        _factory,
                        this.Log);
                    break;
                }
                catch (IOException ioE)
                {
                    if (n < 9)
                    {
                        this.Log.Warning(
                            "Failed to load shortcut menu config. IOException, so will retry in {0}ms. ({1})", 
                            100, ioE.Message);
                        Thread.Sleep(100);
                    }
                    else
                    { 
                        this.Log.ToolException(
                            ioE, "Failed to parse the shortcut menu config file.");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    this.Log.ToolException(
                        ex, "Failed to parse the shortcut menu config file.");
                    break;
                }
            }

            return root;
        }

        private void CreateItemLookup()
        {
            _itemLookup.Clear();
            if (_shortcutMenuRoot != null)
            {
                this.PopulateItemLookup(_shortcutMenuRoot);
            }
        }

        private void PopulateItemLookup(IShortcutItemGroup group)
        {
            foreach (IShortcutItem item in group.Items)
            {
                if (item.Guid != Guid.Empty)
                {
                    // Dictionary.Add throws on a duplicate Guid, so the config must give each item
                    // a unique Guid; Guid.Empty marks an item that cannot be invoked externally.
                    _itemLookup.Add(item.Guid, item);
                }

                if (item is IShortcutItemGroup)
                {
                    this.PopulateItemLookup((IShortcutItemGroup)item);
                }
            }
        }

        private void UpdateCommandInstances()
        {
            // Old items are removed before new ones are created, so a reload never leaves stale
            // entries. Command definitions and bindings added for earlier tasks are not removed
            // here.
            foreach (CommandBarItem barItem in _menuItems.Keys)
            {
                RockstarCommandManager.RemoveCommandBarItem(barItem);
            }
            _menuItems.Clear();

            if (_shortcutMenuRoot != null)
            {
                this.CreateInstancesForGroup(_shortcutMenuRoot, _trayMenuId);
            }
        }

        private void CreateInstancesForGroup(IShortcutItemGroup group, Guid parentId)
        {
            // A separator produces no item of its own; it only sets begin so the next item starts
            // a new group. Leading, repeated or trailing separators therefore add nothing.
            Boolean begin = false;
            foreach (IShortcutItem item in group.Items)
            {
                if (item is IShortcutItemGroup)
                {
                    IShortcutItemGroup subgroup = (IShortcutItemGroup)item;
                    // A fresh id per submenu becomes the parent id of its children, so nesting in
                    // the config maps directly to nested menus.
                    Guid subgroupId = Guid.NewGuid();

                    ushort priority = 0;
                    CommandBarItem barItem = RockstarCommandManager.AddMenu(
                        priority, begin, this.EscapeAndSubstItemName(item.Name, _options.Branch.Environment),
                        subgroupId, parentId);
                    _menuItems[barItem] = item;
                    this.CreateInstancesForGroup(subgroup, subgroupId);

                    // The toggle entries are attached only to a group named exactly "Utilities",
                    // matched case-sensitively on the raw name before substitution.
                    if (item.Name == "Utilities")
                    {
                        this.AddToggleCommandInstances(subgroupId);
                    }
                    begin = false;
                }
                else if (item is IShortcutItemTask)
                {
                    IShortcutItemTask task = (IShortcutItemTask)item;
                    TaskRoutedCommand command = new TaskRoutedCommand(
                        this.EscapeAndSubstItemName(item.Name, _options.Branch.Environment) +
                        DateTime.UtcNow.Ticks.ToString(), this.GetType(), new InputGestureCollection(),
                        String.Empty, String.Empty, task.GetImage(_options.Branch.Environment), task);
                    RockstarCommandManager.AddCommandDefinition(
                        new InvokeMenuItemDefinition(command, task));

                    // Add command bindings for the task bar icon.
                    RockstarCommandManager.AddBinding<IShortcutItemTask>(
                        _taskbarIcon.ContextMenu, command, this.OnInvokeTask, this.CanInvokeTask);

                    ushort priority = 0;
                    CommandBarItem barItem = RockstarCommandManager.AddCommandInstance(
                        command, priority, begin, this.EscapeAndSubstItemName(item.Name, _options.Branch.Environment),
                        Guid.NewGuid(), parentId);
                    _menuItems[barItem] = item;
                    begin = false;
                }
                else if (item is SeparatorItem)
                {
                    begin = true;
                }
                else if (item != null)
                {
                    // Items that are neither group, task nor separator appear as entries bound to
                    // the Null command.
                    ushort priority = 0;
                    CommandBarItem barItem = RockstarCommandManager.AddCommandInstance(
                        ShortcutMenuCommands.Null, priority, begin,
                        this.EscapeAndSubstItemName(item.Name, _options.Branch.Environment), Guid.NewGuid(), parentId);
                    _menuItems[barItem] = item;
                    begin = false;
                }
            }
        }

        private string EscapeAndSubstItemName(string name, IEnvironment env)
        {
            // WPF treats "_" as an access-key marker; doubling it shows a literal underscore, so
            // "$(x)_tools" renders as "<x>_tools" with no mnemonic.
            return env.Subst(name).Replace("_", "__");    
        }

        /// <summary>
        /// Adds a special toggle command that only appears as a command within the context menu
        /// and not in the main UI.
        /// </summary>
        private void AddToggleCommandInstances(Guid parentId)
        {
            CommandBarItem bugstarToggle = RockstarCommandManager.AddCommandInstance(
                ShortcutMenuCommands.ToggleBugstarChecker, ushort.MaxValue - 1, true,
                "Bugstar Checker", Guid.NewGuid(), parentId);
            // A null value marks an entry not backed by a config item, which RefreshMenuItemText
            // skips.
            _menuItems[bugstarToggle] = null;

            CommandBarItem buildVersionToggle = RockstarCommandManager.AddCommandInstance(
                ShortcutMenuCommands.ToggleBuildVersionChecker, ushort.MaxValue, false,
                "Build Version Checker", Guid.NewGuid(), parentId);
            _menuItems[buildVersionToggle] = null;
        }

        private IEnumerable<T> GetShortcutItemsOfType<T>(ShortcutMenuRoot menu) where T : IShortcutItem
        {
            foreach (T item in this.GetShortcutItemsOfType<T>((IShortcutItemGroup)menu))
            {
                yield return item;
            }
        }

        /// <summary>
        /// Depth-first: a matching group is yielded before its own descendants.
        /// </summary>
        private IEnumerable<T> GetShortcutItemsOfType<T>(IShortcutItemGroup group) where T : IShortcutItem
        {
            foreach (IShortcutItem item in group.Items)
            {
                if (item is T)
                {
                    yield return (T)item;
                }
                if (item is IShortcutItemGroup)
                {
                    foreach (T subitem in this.GetShortcutItemsOfType<T>((IShortcutItemGroup)item))
                    {
                        yield return subitem;
                    }
                }
            }
        }
        #endregion // Private Functions

        #region Event Handler Functions
        /// <summary>
        /// Called when the exit menu item is invoked
        /// </summary>
        private void ExitInvoked(ExecuteCommandData data)
        {
            this.OnExit(data);
        }

        public ShortcutMenuApp ApplicationResolver(CommandData data)
        {
            return this;
        }
        #endregion // Event Handler Functions

        #region Task Invoking
        /// <summary>
        /// Determines whether the specified task invocation is possible at the moment.
        /// </summary>
        /// <param name="data">
        /// The command data object containing the task that we may run.
        /// </param>
        /// <returns>
        /// True if the specified task can run at the moment; otherwise, false.
        /// </returns>
        private Boolean CanInvokeTask(CanExecuteCommandData<IShortcutItemTask> data)
        {
            return true;
        }

        /// <summary>
        /// Delegate that gets called when a task from the task bar icons shortcut menu has been
        /// invoked. No need for this to be on the dispatcher object because we're firing off a fire
        /// and forget job that has no ties back into the main shortcutmenu app.
        /// </summary>
        private void OnInvokeTask(ExecuteCommandData<IShortcutItemTask> data)
        {
            try
            {
                data.Parameter.Invoke(new TaskInvokeArgs(this, _options.Branch, Log));
            }
            catch (Exception ex)
            {
                String name = _options.Branch.Environment.Subst(data.Parameter.Name);
                this.Log.ToolException(ex, "Exception occurred while running the {0} task", name);
                IMessageBoxService service = GetService<IMessageBoxService>();
                if (service != null)
                {
                    String message =
                        String.Format("An unhandled exception occurred while attempting to run the '{0}' task.\n\n" +
                                      "Please contact the tools team attaching the shorcutmenu log file.", name);
                    service.Show(message, null, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }
        #endregion // Task Invoking

        #region IShortcutItemInvoker Functions
        /// <summary>
        /// Invokes the task with the specified guid externally.
        /// </summary>
        /// <param name="guid">
        /// The guid of the task that you wish to invoke.
        /// </param>
        /// <returns>
        /// True if the task with the specified guid exists and was invoked; otherwise false.
        /// </returns>
        public bool InvokeShortcutItem(Guid guid)
        {
            Boolean result = false;
            IShortcutItem item;
            // Unknown Guids and non-task items such as groups both return false without error.
            if (_itemLookup.TryGetValue(guid, out item))
            {
                IShortcutItemTask task = item as IShortcutItemTask;
                if (task != null)
                {
                    try
                    {
                        task.Invoke(new TaskInvokeArgs(this, _options.Branch, Log));
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        String name = _options.Branch.Environment.Subst(task.Name);
                        this.Log.ToolException(
                            ex, "Exception occurred while running the {0} task from the service.", name);
                        // Rethrown after logging so the service caller sees the failure instead of
                        // a false result.
                        throw;
                    }
                }
            }
            return result;
        }
        #endregion // IShortcutItemInvoker Functions
    } // ShortcutMenu.ShortcutMenuApp {Class}
} // ShortcutMenu {Namespace}
