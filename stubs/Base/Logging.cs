// Stand-in for the editor framework's logging (LORVIVIO.Base.Logging): only the members that the
// shortcut menu programs call, writing each entry as a line of text.
using System;
using System.IO;

namespace LORVIVIO.Base.Logging
{
    /// <summary>
    /// Log that the shortcut menu programs write their messages, warnings and errors to.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Logs a formatted message.
        /// </summary>
        void Message(string format, params object[] args);

        /// <summary>
        /// Logs a formatted warning.
        /// </summary>
        void Warning(string format, params object[] args);

        /// <summary>
        /// Logs a formatted error together with the message of the exception that caused it.
        /// </summary>
        void ToolException(Exception ex, string format, params object[] args);

        /// <summary>
        /// Logs a formatted message under the specified context.
        /// </summary>
        void MessageCtx(string context, string format, params object[] args);

        /// <summary>
        /// Logs a formatted error under the specified context.
        /// </summary>
        void ErrorCtx(string context, string format, params object[] args);

        /// <summary>
        /// Logs a formatted error and the exception's message under the specified context.
        /// </summary>
        void ToolExceptionCtx(string context, Exception ex, string format, params object[] args);
    } // LORVIVIO.Base.Logging.ILog {Interface}

    /// <summary>
    /// Log that writes each entry as a line to a text writer.
    /// </summary>
    public class TextLog : ILog
    {
        #region Fields
        /// <summary>
        /// Writer that receives the lines; synchronised as services log from their own threads.
        /// </summary>
        private readonly TextWriter _writer;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TextLog"/> class.
        /// </summary>
        public TextLog(TextWriter writer)
        {
            _writer = TextWriter.Synchronized(writer);
        }
        #endregion // Constructor

        #region ILog Functions
        /// <summary>
        /// Logs a formatted message.
        /// </summary>
        public void Message(string format, params object[] args)
        {
            this.Write("Message", null, String.Format(format, args));
        }

        /// <summary>
        /// Logs a formatted warning.
        /// </summary>
        public void Warning(string format, params object[] args)
        {
            this.Write("Warning", null, String.Format(format, args));
        }

        /// <summary>
        /// Logs a formatted error together with the message of the exception that caused it.
        /// </summary>
        public void ToolException(Exception ex, string format, params object[] args)
        {
            this.ToolExceptionCtx(null, ex, format, args);
        }

        /// <summary>
        /// Logs a formatted message under the specified context.
        /// </summary>
        public void MessageCtx(string context, string format, params object[] args)
        {
            this.Write("Message", context, String.Format(format, args));
        }

        /// <summary>
        /// Logs a formatted error under the specified context.
        /// </summary>
        public void ErrorCtx(string context, string format, params object[] args)
        {
            this.Write("Error", context, String.Format(format, args));
        }

        /// <summary>
        /// Logs a formatted error and the exception's message under the specified context.
        /// </summary>
        public void ToolExceptionCtx(string context, Exception ex, string format, params object[] args)
        {
            this.Write("Error", context, String.Format(format, args) + " (" + ex.Message + ")");
        }
        #endregion // ILog Functions

        #region Private Functions
        /// <summary>
        /// Writes one entry as "Level [context]: text", leaving out a missing context.
        /// </summary>
        private void Write(string level, string context, string text)
        {
            _writer.WriteLine(context == null ? "{0}: {2}" : "{0} [{1}]: {2}", level, context, text);
            _writer.Flush();
        }
        #endregion // Private Functions
    } // LORVIVIO.Base.Logging.TextLog {Class}
} // LORVIVIO.Base.Logging {Namespace}
