// Stand-in for the editor framework's interactive console (LORVIVIO.Editor.Controls): only the
// members that the shortcut menu console calls.
using System;
using System.Collections.Generic;
using System.Linq;
using LORVIVIO.Base.Logging;

namespace LORVIVIO.Editor.Controls
{
    /// <summary>
    /// Console application that reads commands at a prompt and runs the handlers registered
    /// under their first word.
    /// </summary>
    public abstract class RsInteractiveConsoleApplication
    {
        #region Fields
        /// <summary>
        /// Handlers of the registered commands, by command name.
        /// </summary>
        private readonly SortedDictionary<string, Action<string, string[]>> _handlers =
            new SortedDictionary<string, Action<string, string[]>>();

        /// <summary>
        /// Help texts of the registered commands, by command name.
        /// </summary>
        private readonly SortedDictionary<string, string> _helpTexts = new SortedDictionary<string, string>();

        /// <summary>
        /// Cleared by the exit command to end <see cref="Run"/>.
        /// </summary>
        private bool _running;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="RsInteractiveConsoleApplication"/> class
        /// with the help and exit commands and a log that writes to the console.
        /// </summary>
        protected RsInteractiveConsoleApplication()
        {
            this.Log = new TextLog(Console.Out);
            this.RegisterConsoleCommand("help", this.HelpListCommandHandler, "[NAME] Lists the commands, or shows the help of one.");
            this.RegisterConsoleCommand("exit", (command, arguments) => _running = false, "Ends the console.");
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Gets the address of whom to contact when a command fails.
        /// </summary>
        public abstract string AuthorEmailAddress { get; }

        /// <summary>
        /// Gets the text shown at the prompt.
        /// </summary>
        protected virtual string CaretText
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Gets the log that writes to the console.
        /// </summary>
        protected ILog Log { get; private set; }
        #endregion // Properties

        #region Public Functions
        /// <summary>
        /// Shows the prompt and runs each line read from standard input until the exit command
        /// or the end of input.
        /// </summary>
        public void Run()
        {
            _running = true;
            while (_running)
            {
                Console.Write("{0}> ", this.CaretText);
                string line = Console.ReadLine();
                if (line == null)
                {
                    break;
                }

                string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }

                Action<string, string[]> handler;
                if (!_handlers.TryGetValue(words[0], out handler))
                {
                    this.Log.ErrorCtx("Console", "Unknown command '{0}'.", words[0]);
                    this.HelpListCommandHandler("help", new string[0]);
                    continue;
                }

                try
                {
                    handler(words[0], words.Skip(1).ToArray());
                }
                catch (Exception ex)
                {
                    this.Log.ToolException(ex, "Command '{0}' failed; please contact {1}.", words[0], this.AuthorEmailAddress);
                }
            }
        }
        #endregion // Public Functions

        #region Protected Functions
        /// <summary>
        /// Registers a command under its name with the help text that the help command shows.
        /// </summary>
        protected void RegisterConsoleCommand(string name, Action<string, string[]> handler, string help)
        {
            _handlers[name] = handler;
            _helpTexts[name] = help;
        }

        /// <summary>
        /// Shows the help of the specified command.
        /// </summary>
        protected void HelpCommandHandler(string command, string[] arguments)
        {
            string help;
            if (!_helpTexts.TryGetValue(command, out help))
            {
                this.Log.ErrorCtx("Console", "Unknown command '{0}'.", command);
                return;
            }

            Console.WriteLine("  {0} {1}", command, help);
        }
        #endregion // Protected Functions

        #region Private Functions
        /// <summary>
        /// Handler of the help command: the help of every command, or of those named.
        /// </summary>
        private void HelpListCommandHandler(string command, string[] arguments)
        {
            foreach (string name in arguments.Length == 0 ? _helpTexts.Keys.ToArray() : arguments)
            {
                this.HelpCommandHandler(name, arguments);
            }
        }
        #endregion // Private Functions
    } // LORVIVIO.Editor.Controls.RsInteractiveConsoleApplication {Class}
} // LORVIVIO.Editor.Controls {Namespace}
