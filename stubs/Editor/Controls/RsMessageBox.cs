// Stand-in for the editor framework's message boxes (LORVIVIO.Editor and
// LORVIVIO.Editor.Controls): only the members that the shortcut menu calls.
using System.Windows;

namespace LORVIVIO.Editor
{
    /// <summary>
    /// Service that shows message boxes.
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// Shows the message in a message box and returns the button that closed it.
        /// </summary>
        MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image);
    } // LORVIVIO.Editor.IMessageBoxService {Interface}
} // LORVIVIO.Editor {Namespace}

namespace LORVIVIO.Editor.Controls
{
    /// <summary>
    /// The framework's message box.
    /// </summary>
    public class RsMessageBox : IMessageBoxService
    {
        /// <summary>
        /// Shows the text in a message box.
        /// </summary>
        public static MessageBoxResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        /// <summary>
        /// Shows the message in a message box and returns the button that closed it.
        /// </summary>
        public MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(message, caption, button, image);
        }
    } // LORVIVIO.Editor.Controls.RsMessageBox {Class}
} // LORVIVIO.Editor.Controls {Namespace}
