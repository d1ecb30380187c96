using System;
using System.Windows.Input;
using System.Windows.Media;
using LORVIVIO.ShortcutMenu.Tasks;

namespace ShortcutMenu.Commands
{
    /// <summary>
    /// Routed command of a shortcut menu task.
    /// </summary>
    public class TaskRoutedCommand : RoutedCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskRoutedCommand"/> class.
        /// </summary>
        public TaskRoutedCommand(
            string name, Type ownerType, InputGestureCollection gestures, string category,
            string description, ImageSource icon, IShortcutItemTask task)
            : base(name, ownerType, gestures)
        {
            this.Category = category;
            this.Description = description;
            this.Icon = icon;
            this.Task = task;
        }

        /// <summary>
        /// Gets the category the command is listed under.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Gets the command's description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the icon of the command's entries.
        /// </summary>
        public ImageSource Icon { get; private set; }

        /// <summary>
        /// Gets the task that the command runs.
        /// </summary>
        public IShortcutItemTask Task { get; private set; }
    } // ShortcutMenu.Commands.TaskRoutedCommand {Class}
} // ShortcutMenu.Commands {Namespace}
