using System.Windows.Media;
using LORVIVIO.Editor;
using LORVIVIO.ShortcutMenu.Tasks;

namespace ShortcutMenu.Commands
{
    /// <summary>
    /// Definition of a task's command: its entries pass the task as the command parameter and
    /// show the command's icon.
    /// </summary>
    public class InvokeMenuItemDefinition : CommandDefinition
    {
        #region Fields
        /// <summary>
        /// The task that the entries pass.
        /// </summary>
        private readonly IShortcutItemTask _task;

        /// <summary>
        /// The icon that the entries show.
        /// </summary>
        private readonly ImageSource _icon;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="InvokeMenuItemDefinition"/> class.
        /// </summary>
        public InvokeMenuItemDefinition(TaskRoutedCommand command, IShortcutItemTask task)
            : base(command)
        {
            _task = task;
            _icon = command.Icon;
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Gets the task, passed to the command by the entries.
        /// </summary>
        public override object CommandParameter
        {
            get { return _task; }
        }

        /// <summary>
        /// Gets the command's icon.
        /// </summary>
        public override ImageSource Icon
        {
            get { return _icon; }
        }
        #endregion // Properties
    } // ShortcutMenu.Commands.InvokeMenuItemDefinition {Class}
} // ShortcutMenu.Commands {Namespace}
