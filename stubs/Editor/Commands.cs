// Stand-in for the editor framework's command system (LORVIVIO.Editor): command definitions,
// command instances under their menu parents, the view models that a menu shows, and the
// bindings through which an entry runs its command. Only the members the shortcut menu calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LORVIVIO.Editor
{
    /// <summary>
    /// Commands shared by the framework's applications.
    /// </summary>
    public static class SharedCommands
    {
        /// <summary>
        /// The framework's own commands.
        /// </summary>
        public static class RockstarCommands
        {
            /// <summary>
            /// Ends the application.
            /// </summary>
            public static readonly RoutedCommand Exit = new RoutedCommand("Exit", typeof(RockstarCommands));
        } // LORVIVIO.Editor.SharedCommands.RockstarCommands {Class}
    } // LORVIVIO.Editor.SharedCommands {Class}

    /// <summary>
    /// What a command handler gets.
    /// </summary>
    public class CommandData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandData"/> class.
        /// </summary>
        public CommandData(ICommand command)
        {
            this.Command = command;
        }

        /// <summary>
        /// Gets the command being handled.
        /// </summary>
        public ICommand Command { get; private set; }
    } // LORVIVIO.Editor.CommandData {Class}

    /// <summary>
    /// What the handler of an executed command gets.
    /// </summary>
    public class ExecuteCommandData : CommandData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteCommandData"/> class.
        /// </summary>
        public ExecuteCommandData(ICommand command)
            : base(command)
        {
        }
    } // LORVIVIO.Editor.ExecuteCommandData {Class}

    /// <summary>
    /// What the handler of an executed command with a parameter gets.
    /// </summary>
    public class ExecuteCommandData<T> : ExecuteCommandData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteCommandData{T}"/> class.
        /// </summary>
        public ExecuteCommandData(ICommand command, T parameter)
            : base(command)
        {
            this.Parameter = parameter;
        }

        /// <summary>
        /// Gets the command's parameter.
        /// </summary>
        public T Parameter { get; private set; }
    } // LORVIVIO.Editor.ExecuteCommandData{T} {Class}

    /// <summary>
    /// What the handler that decides whether a command with a parameter can run gets.
    /// </summary>
    public class CanExecuteCommandData<T> : CommandData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CanExecuteCommandData{T}"/> class.
        /// </summary>
        public CanExecuteCommandData(ICommand command, T parameter)
            : base(command)
        {
            this.Parameter = parameter;
        }

        /// <summary>
        /// Gets the command's parameter.
        /// </summary>
        public T Parameter { get; private set; }
    } // LORVIVIO.Editor.CanExecuteCommandData{T} {Class}

    /// <summary>
    /// Describes how the entries of a command show: the parameter they pass, their icon and
    /// whether they are checked.
    /// </summary>
    public class CommandDefinition : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Private field for the <see cref="IsChecked"/> property.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandDefinition"/> class.
        /// </summary>
        public CommandDefinition(RoutedCommand command)
        {
            this.Command = command;
        }

        /// <summary>
        /// Gets the command that the definition describes.
        /// </summary>
        public RoutedCommand Command { get; private set; }

        /// <summary>
        /// Gets the parameter that the entries pass to the command.
        /// </summary>
        public virtual object CommandParameter
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the icon that the entries show.
        /// </summary>
        public virtual ImageSource Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets whether the entries show checked.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set { this.SetProperty(ref _isChecked, value); }
        }
    } // LORVIVIO.Editor.CommandDefinition {Class}

    /// <summary>
    /// An instance of a command, or a submenu, under a parent menu.
    /// </summary>
    public class CommandBarItem : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Private field for the <see cref="Text"/> property.
        /// </summary>
        private string _text;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandBarItem"/> class.
        /// </summary>
        internal CommandBarItem(RoutedCommand command, ushort priority, bool startsGroup, string text, Guid id, Guid parentId)
        {
            this.Command = command;
            this.Priority = priority;
            this.StartsGroup = startsGroup;
            _text = text;
            this.Id = id;
            this.ParentId = parentId;
        }

        /// <summary>
        /// Gets the command that the entry runs; null for a submenu.
        /// </summary>
        public RoutedCommand Command { get; private set; }

        /// <summary>
        /// Gets the priority: a parent shows its items from the lowest.
        /// </summary>
        public ushort Priority { get; private set; }

        /// <summary>
        /// Gets whether a separator comes before the item.
        /// </summary>
        public bool StartsGroup { get; private set; }

        /// <summary>
        /// Gets or sets the text that the entry shows.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { this.SetProperty(ref _text, value); }
        }

        /// <summary>
        /// Gets the item's id, the parent id of a submenu's items.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the id of the menu that shows the item.
        /// </summary>
        public Guid ParentId { get; private set; }
    } // LORVIVIO.Editor.CommandBarItem {Class}

    /// <summary>
    /// The command definitions, the command instances and the command bindings.
    /// </summary>
    public static class RockstarCommandManager
    {
        #region Fields
        /// <summary>
        /// The command instances and submenus, in the order added.
        /// </summary>
        private static readonly List<CommandBarItem> _items = new List<CommandBarItem>();

        /// <summary>
        /// The command definitions, by command.
        /// </summary>
        private static readonly Dictionary<ICommand, CommandDefinition> _definitions =
            new Dictionary<ICommand, CommandDefinition>();
        #endregion // Fields

        #region Events
        /// <summary>
        /// Raised when an item has been added or removed.
        /// </summary>
        internal static event EventHandler ItemsChanged;
        #endregion // Events

        #region Public Functions
        /// <summary>
        /// Adds the definition of a command.
        /// </summary>
        public static void AddCommandDefinition(CommandDefinition definition)
        {
            _definitions[definition.Command] = definition;
        }

        /// <summary>
        /// Adds an entry of the command under the parent.
        /// </summary>
        public static CommandBarItem AddCommandInstance(
            RoutedCommand command, ushort priority, bool startsGroup, string text, Guid id, Guid parentId)
        {
            return AddItem(new CommandBarItem(command, priority, startsGroup, text, id, parentId));
        }

        /// <summary>
        /// Adds a submenu under the parent; its items are added with its id as their parent.
        /// </summary>
        public static CommandBarItem AddMenu(ushort priority, bool startsGroup, string text, Guid id, Guid parentId)
        {
            return AddItem(new CommandBarItem(null, priority, startsGroup, text, id, parentId));
        }

        /// <summary>
        /// Removes an entry or submenu.
        /// </summary>
        public static void RemoveCommandBarItem(CommandBarItem item)
        {
            _items.Remove(item);
            OnItemsChanged();
        }

        /// <summary>
        /// Runs the handler when the command is executed from the element or within it.
        /// </summary>
        public static void AddBinding(UIElement element, ICommand command, Action<ExecuteCommandData> execute)
        {
            element.CommandBindings.Add(new CommandBinding(
                command, (sender, e) => execute(new ExecuteCommandData(command))));
        }

        /// <summary>
        /// Runs the handlers, with the command's parameter, when the command is executed or
        /// queried from the element or within it.
        /// </summary>
        public static void AddBinding<T>(
            UIElement element, ICommand command, Action<ExecuteCommandData<T>> execute,
            Func<CanExecuteCommandData<T>, bool> canExecute)
        {
            element.CommandBindings.Add(new CommandBinding(
                command,
                (sender, e) => execute(new ExecuteCommandData<T>(command, (T)e.Parameter)),
                (sender, e) => e.CanExecute = canExecute(new CanExecuteCommandData<T>(command, (T)e.Parameter))));
        }
        #endregion // Public Functions

        #region Internal Functions
        /// <summary>
        /// Gets the definition of the command, or null.
        /// </summary>
        internal static CommandDefinition GetDefinition(ICommand command)
        {
            CommandDefinition definition;
            _definitions.TryGetValue(command, out definition);
            return definition;
        }

        /// <summary>
        /// Gets the items under the parent by priority, ties in the order added.
        /// </summary>
        internal static IEnumerable<CommandBarItem> GetItems(Guid parentId)
        {
            return _items.Where(item => item.ParentId == parentId).OrderBy(item => item.Priority).ToList();
        }
        #endregion // Internal Functions

        #region Private Functions
        /// <summary>
        /// Adds the item and tells the menus.
        /// </summary>
        private static CommandBarItem AddItem(CommandBarItem item)
        {
            _items.Add(item);
            OnItemsChanged();
            return item;
        }

        /// <summary>
        /// Raises <see cref="ItemsChanged"/>.
        /// </summary>
        private static void OnItemsChanged()
        {
            EventHandler handler = ItemsChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
        #endregion // Private Functions
    } // LORVIVIO.Editor.RockstarCommandManager {Class}

    /// <summary>
    /// What a menu shows of an item: an entry, a submenu, or a separator (no item).
    /// </summary>
    public class CommandBarItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandBarItemViewModel"/> class; a null
        /// item makes a separator.
        /// </summary>
        internal CommandBarItemViewModel(CommandBarItem item)
        {
            this.Item = item;
            if (item != null && item.Command == null)
            {
                this.Children = new CommandBarItemViewModelCollection(item.Id);
            }
            else if (item != null)
            {
                this.Definition = RockstarCommandManager.GetDefinition(item.Command);
            }
        }

        /// <summary>
        /// Gets the item shown; null for a separator.
        /// </summary>
        public CommandBarItem Item { get; private set; }

        /// <summary>
        /// Gets the definition of the entry's command, or null.
        /// </summary>
        public CommandDefinition Definition { get; private set; }

        /// <summary>
        /// Gets the items of a submenu; null for an entry.
        /// </summary>
        public CommandBarItemViewModelCollection Children { get; private set; }

        /// <summary>
        /// Creates the items under the parent, kept current as items are added and removed.
        /// </summary>
        public static CommandBarItemViewModelCollection Create(Guid parentId)
        {
            CommandBarItemViewModelCollection items = new CommandBarItemViewModelCollection(parentId);
            RockstarCommandManager.ItemsChanged += (sender, e) => items.Refresh();
            return items;
        }
    } // LORVIVIO.Editor.CommandBarItemViewModel {Class}

    /// <summary>
    /// The items that a menu shows under a parent, with a separator before each item that starts
    /// a group, unless it comes first.
    /// </summary>
    public class CommandBarItemViewModelCollection : ObservableCollection<CommandBarItemViewModel>
    {
        /// <summary>
        /// The id of the parent whose items are shown.
        /// </summary>
        private readonly Guid _parentId;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandBarItemViewModelCollection"/> class.
        /// </summary>
        internal CommandBarItemViewModelCollection(Guid parentId)
        {
            _parentId = parentId;
            this.Refresh();
        }

        /// <summary>
        /// Builds the items, and those of their submenus, anew.
        /// </summary>
        internal void Refresh()
        {
            this.Clear();
            foreach (CommandBarItem item in RockstarCommandManager.GetItems(_parentId))
            {
                if (item.StartsGroup && this.Count > 0)
                {
                    this.Add(new CommandBarItemViewModel(null));
                }
                this.Add(new CommandBarItemViewModel(item));
            }
        }
    } // LORVIVIO.Editor.CommandBarItemViewModelCollection {Class}

    /// <summary>
    /// Icons of the framework's commands: blank placeholder images here.
    /// </summary>
    public static class CommonIcons
    {
        /// <summary>
        /// Icon of restart commands.
        /// </summary>
        public static readonly BitmapSource Restart = CreateBlankIcon();

        /// <summary>
        /// Creates a blank, frozen 16x16 image.
        /// </summary>
        private static BitmapSource CreateBlankIcon()
        {
            BitmapSource icon = BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);
            icon.Freeze();
            return icon;
        }
    } // LORVIVIO.Editor.CommonIcons {Class}
} // LORVIVIO.Editor {Namespace}
