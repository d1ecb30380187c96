using System.Windows.Input;

namespace ShortcutMenu.Commands
{
    /// <summary>
    /// Routed commands of the shortcut menu's own entries.
    /// </summary>
    public static class ShortcutMenuCommands
    {
        /// <summary>
        /// Command of entries that run nothing; it has no binding, so they show disabled.
        /// </summary>
        public static readonly RoutedCommand Null = new RoutedCommand("Null", typeof(ShortcutMenuCommands));

        /// <summary>
        /// Turns the check for a running Bugstar on and off.
        /// </summary>
        public static readonly RoutedCommand ToggleBugstarChecker =
            new RoutedCommand("ToggleBugstarChecker", typeof(ShortcutMenuCommands));

        /// <summary>
        /// Turns the check of the build version on and off.
        /// </summary>
        public static readonly RoutedCommand ToggleBuildVersionChecker =
            new RoutedCommand("ToggleBuildVersionChecker", typeof(ShortcutMenuCommands));
    } // ShortcutMenu.Commands.ShortcutMenuCommands {Class}
} // ShortcutMenu.Commands {Namespace}
