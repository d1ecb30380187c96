// Stand-in for the editor framework's taskbar icon and balloon (LORVIVIO.Editor.Controls), on
// the NuGet package H.NotifyIcon.Wpf: only the members that the shortcut menu calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using H.NotifyIcon;

namespace LORVIVIO.Editor.Controls
{
    /// <summary>
    /// Taskbar icon that can be kept in a resource dictionary: it creates its icon once it has
    /// been initialised.
    /// </summary>
    public class RsTaskbarIcon : TaskbarIcon
    {
        /// <summary>
        /// Creates the icon in the taskbar once the properties have been set.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.ForceCreate(false);
        }
    } // LORVIVIO.Editor.Controls.RsTaskbarIcon {Class}

    /// <summary>
    /// Balloon that shows an icon, a title and a text, and optionally a close button.
    /// </summary>
    public class MessageBalloon : Border
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBalloon"/> class. The timeout, in
        /// milliseconds, is how long the taskbar icon shows it; null shows it until it is closed.
        /// </summary>
        public MessageBalloon(string title, string text, ImageSource icon, int? timeout, bool showCloseButton)
        {
            this.Background = SystemColors.InfoBrush;
            this.BorderBrush = Brushes.Gray;
            this.BorderThickness = new Thickness(1);
            this.Padding = new Thickness(8);
            this.Width = 320;

            DockPanel header = new DockPanel();
            if (showCloseButton)
            {
                Button closeButton = new Button() { Content = "X", VerticalAlignment = VerticalAlignment.Top };
                closeButton.Click += (sender, e) => TaskbarIcon.GetParentTaskbarIcon(this).CloseBalloon();
                DockPanel.SetDock(closeButton, Dock.Right);
                header.Children.Add(closeButton);
            }
            header.Children.Add(new Image() { Source = icon, Width = 32, Height = 32, Margin = new Thickness(0, 0, 8, 0) });
            header.Children.Add(new TextBlock() { Text = title, FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center });

            StackPanel content = new StackPanel();
            content.Children.Add(header);
            content.Children.Add(new TextBlock() { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) });
            this.Child = content;
        }
    } // LORVIVIO.Editor.Controls.MessageBalloon {Class}
} // LORVIVIO.Editor.Controls {Namespace}
