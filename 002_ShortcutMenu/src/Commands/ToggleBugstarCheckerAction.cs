using System;
using System.Windows;
using System.Windows.Input;
using LORVIVIO.Editor;

namespace ShortcutMenu.Commands
{
    /// <summary>
    /// Action behind the "Bugstar Checker" entry: turns the application's Bugstar check on and
    /// off, and shows the entry checked while the check is on.
    /// </summary>
    public class ToggleBugstarCheckerAction
    {
        #region Fields
        /// <summary>
        /// Resolves the application whose check is turned.
        /// </summary>
        private readonly Func<CommandData, ShortcutMenuApp> _resolver;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleBugstarCheckerAction"/> class.
        /// </summary>
        public ToggleBugstarCheckerAction(Func<CommandData, ShortcutMenuApp> resolver)
        {
            _resolver = resolver;
        }
        #endregion // Constructor

        #region Public Functions
        /// <summary>
        /// Binds the command on the element to the action and defines its entries as checked
        /// while the check is on.
        /// </summary>
        public void AddBinding(RoutedCommand command, UIElement element)
        {
            CommandDefinition definition = new CommandDefinition(command);
            definition.IsChecked = _resolver(new CommandData(command)).BugstarCheckerEnabled;
            RockstarCommandManager.AddCommandDefinition(definition);
            RockstarCommandManager.AddBinding(element, command, data =>
            {
                ShortcutMenuApp app = _resolver(data);
                app.BugstarCheckerEnabled = !app.BugstarCheckerEnabled;
                definition.IsChecked = app.BugstarCheckerEnabled;
            });
        }
        #endregion // Public Functions
    } // ShortcutMenu.Commands.ToggleBugstarCheckerAction {Class}
} // ShortcutMenu.Commands {Namespace}
