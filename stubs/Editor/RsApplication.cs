// Stand-in for the editor framework's application base (LORVIVIO.Editor): only the members that
// the shortcut menu calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor.Controls;

namespace LORVIVIO.Editor
{
    /// <summary>
    /// The mode an application runs in.
    /// </summary>
    public enum ApplicationMode
    {
        /// <summary>
        /// The only mode of this stand-in.
        /// </summary>
        Normal
    } // LORVIVIO.Editor.ApplicationMode {Enum}

    /// <summary>
    /// A <c>--name</c> option of the command line.
    /// </summary>
    public static class LongOption
    {
        /// <summary>
        /// What an option takes after its name.
        /// </summary>
        public enum ArgType
        {
            /// <summary>
            /// Nothing: the option is a flag.
            /// </summary>
            None
        } // LORVIVIO.Editor.LongOption.ArgType {Enum}
    } // LORVIVIO.Editor.LongOption {Class}

    /// <summary>
    /// The registered options given on the command line.
    /// </summary>
    public class CommandLineOptions
    {
        /// <summary>
        /// Names of the registered options that were given.
        /// </summary>
        private readonly HashSet<string> _given;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineOptions"/> class.
        /// </summary>
        public CommandLineOptions(IEnumerable<string> given)
        {
            _given = new HashSet<string>(given);
        }

        /// <summary>
        /// Gets whether the option with the specified name was given.
        /// </summary>
        public bool HasOption(string name)
        {
            return _given.Contains(name);
        }
    } // LORVIVIO.Editor.CommandLineOptions {Class}

    /// <summary>
    /// Base of the editor framework's applications.
    /// </summary>
    public abstract class RsApplication : Application
    {
        #region Fields
        /// <summary>
        /// The names of the registered command line options.
        /// </summary>
        private readonly HashSet<string> _commandlineArgs = new HashSet<string>();

        /// <summary>
        /// Private field for the <see cref="Log"/> property.
        /// </summary>
        private ILog _log;
        #endregion // Fields

        #region Properties
        /// <summary>
        /// Gets the name that identifies the application; it names the log file.
        /// </summary>
        public abstract string UniqueName { get; }

        /// <summary>
        /// Gets whether the framework records the session's statistics; this stand-in records none.
        /// </summary>
        public virtual bool TrackSessionStatistics
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the registered options given on the command line, parsed at startup.
        /// </summary>
        public CommandLineOptions CommandLineOptions { get; private set; }

        /// <summary>
        /// Gets the log, written to %TEMP%\&lt;UniqueName&gt;.log.
        /// </summary>
        public ILog Log
        {
            get
            {
                if (_log == null)
                {
                    string filename = Path.Combine(Path.GetTempPath(), this.UniqueName + ".log");
                    _log = new TextLog(new StreamWriter(
                        new FileStream(filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)));
                }
                return _log;
            }
        }
        #endregion // Properties

        #region Public Functions
        /// <summary>
        /// Runs the application.
        /// </summary>
        public static void OnEntry(RsApplication app, ApplicationMode mode)
        {
            app.Run();
        }

        /// <summary>
        /// Ends the application at once.
        /// </summary>
        public void ForceExit()
        {
            this.Shutdown();
        }

        /// <summary>
        /// Gets the service of the specified type; the message box service is the one served.
        /// </summary>
        public T GetService<T>() where T : class
        {
            return new RsMessageBox() as T;
        }
        #endregion // Public Functions

        #region Protected Functions
        /// <summary>
        /// Registers a <c>--name</c> option, to be read through <see cref="CommandLineOptions"/>; this
        /// stand-in shows no help, so the help text is not kept.
        /// </summary>
        protected void RegisterCommandlineArg(string name, LongOption.ArgType argType, string help)
        {
            _commandlineArgs.Add(name);
        }

        /// <summary>
        /// Creates the main window shown at startup, or null for none.
        /// </summary>
        protected abstract Window CreateMainWindow();

        /// <summary>
        /// Called once as the application exits, before its Exit event is raised.
        /// </summary>
        protected virtual void HandleOnExiting(string persistentDirectory)
        {
        }

        /// <summary>
        /// Handler of the exit command: shuts the application down.
        /// </summary>
        protected void OnExit(ExecuteCommandData data)
        {
            this.Shutdown();
        }

        /// <summary>
        /// Parses the command line and shows the main window, if there is one.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            this.CommandLineOptions = new CommandLineOptions(
                e.Args.Where(arg => arg.StartsWith("--")).Select(arg => arg.Substring(2)).Where(_commandlineArgs.Contains));
            Window window = this.CreateMainWindow();
            if (window != null)
            {
                this.MainWindow = window;
                window.Show();
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// Lets the application tidy up, then raises the Exit event.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            this.HandleOnExiting(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), this.UniqueName));
            base.OnExit(e);
        }
        #endregion // Protected Functions
    } // LORVIVIO.Editor.RsApplication {Class}
} // LORVIVIO.Editor {Namespace}
