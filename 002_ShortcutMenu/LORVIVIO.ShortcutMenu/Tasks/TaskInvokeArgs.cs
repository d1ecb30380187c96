using LORVIVIO.Base.Configuration;
using LORVIVIO.Base.Logging;
using LORVIVIO.ShortcutMenu.Common;

namespace LORVIVIO.ShortcutMenu.Tasks
{
    /// <summary>
    /// What a task gets when it runs.
    /// </summary>
    public class TaskInvokeArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskInvokeArgs"/> class.
        /// </summary>
        public TaskInvokeArgs(IShortcutItemInvoker invoker, IBranch branch, ILog log)
        {
            this.Invoker = invoker;
            this.Branch = branch;
            this.Log = log;
        }

        /// <summary>
        /// Gets the invoker that runs the menu's items.
        /// </summary>
        public IShortcutItemInvoker Invoker { get; private set; }

        /// <summary>
        /// Gets the branch whose environment substitutes the task's variables.
        /// </summary>
        public IBranch Branch { get; private set; }

        /// <summary>
        /// Gets the application's log.
        /// </summary>
        public ILog Log { get; private set; }
    } // LORVIVIO.ShortcutMenu.Tasks.TaskInvokeArgs {Class}
} // LORVIVIO.ShortcutMenu.Tasks {Namespace}
