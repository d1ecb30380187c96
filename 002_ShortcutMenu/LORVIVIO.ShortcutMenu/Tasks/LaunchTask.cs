using System;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using LORVIVIO.Base.Configuration;

namespace LORVIVIO.ShortcutMenu.Tasks
{
    /// <summary>
    /// Task that starts a program, document, folder or URL through the shell.
    /// </summary>
    public class LaunchTask : ShortcutItem, IShortcutItemTask
    {
        #region Fields
        /// <summary>
        /// The program, document, folder or URL to start; may hold <c>$(name)</c> variables.
        /// </summary>
        private readonly string _path;

        /// <summary>
        /// The arguments it is started with, or null; may hold <c>$(name)</c> variables.
        /// </summary>
        private readonly string _arguments;

        /// <summary>
        /// The path of the menu icon, or null; may hold <c>$(name)</c> variables.
        /// </summary>
        private readonly string _iconPath;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchTask"/> class.
        /// </summary>
        public LaunchTask(string name, Guid guid, string path, string arguments, string iconPath)
            : base(name, guid)
        {
            _path = path;
            _arguments = arguments;
            _iconPath = iconPath;
        }
        #endregion // Constructor

        #region IShortcutItemTask Functions
        /// <summary>
        /// Starts the path with its arguments, both substituted through the branch environment.
        /// </summary>
        public void Invoke(TaskInvokeArgs args)
        {
            IEnvironment environment = args.Branch.Environment;
            string path = environment.Subst(_path);
            args.Log.Message("Starting {0}.", path);
            Process.Start(new ProcessStartInfo(path, environment.Subst(_arguments ?? String.Empty))
            {
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Gets the icon read from the substituted icon path, or null when the task names none.
        /// </summary>
        public BitmapSource GetImage(IEnvironment environment)
        {
            if (String.IsNullOrEmpty(_iconPath))
            {
                return null;
            }

            BitmapImage image = new BitmapImage(new Uri(environment.Subst(_iconPath), UriKind.Absolute));
            image.Freeze();
            return image;
        }
        #endregion // IShortcutItemTask Functions
    } // LORVIVIO.ShortcutMenu.Tasks.LaunchTask {Class}
} // LORVIVIO.ShortcutMenu.Tasks {Namespace}
