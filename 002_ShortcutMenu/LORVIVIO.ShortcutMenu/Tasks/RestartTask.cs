using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using LORVIVIO.Base.Configuration;

namespace LORVIVIO.ShortcutMenu.Tasks
{
    /// <summary>
    /// Task behind the restart entry: shuts the running application down and starts the same
    /// program again with the same command line.
    /// </summary>
    public class RestartTask : ShortcutItem, IShortcutItemTask
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RestartTask"/> class.
        /// </summary>
        public RestartTask()
            : base("Restart", Guid.Empty)
        {
        }
        #endregion // Constructor

        #region IShortcutItemTask Functions
        /// <summary>
        /// Shuts the application down and starts it again. The new instance is started from the
        /// application's Exit event, which is raised once the old one has closed its service host,
        /// so the new one finds the service port free.
        /// </summary>
        public void Invoke(TaskInvokeArgs args)
        {
            string[] commandLine = Environment.GetCommandLineArgs();
            string arguments = String.Join(" ", commandLine.Skip(1).Select(argument => "\"" + argument + "\""));
            args.Log.Message("Restarting the shortcut menu.");
            Application.Current.Exit += (sender, e) => Process.Start(commandLine[0], arguments);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Gets no icon: the restart entry's command carries its own.
        /// </summary>
        public BitmapSource GetImage(IEnvironment environment)
        {
            return null;
        }
        #endregion // IShortcutItemTask Functions
    } // LORVIVIO.ShortcutMenu.Tasks.RestartTask {Class}
} // LORVIVIO.ShortcutMenu.Tasks {Namespace}
