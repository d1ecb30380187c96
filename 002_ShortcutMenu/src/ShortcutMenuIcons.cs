using System;
using System.Windows.Media.Imaging;
using LORVIVIO.Base.Extensions;

namespace ShortcutMenu
{
    /// <summary>
    /// Shared collection of icons for embedded image resources that are commonly used by the 
    /// shortcut menu application.
    /// </summary>
    public static class ShortcutMenuIcons
    {
        /// <summary>
        /// Synchronisation lock we are using to gained thread exclusive access to the icon
        /// objects so they are valid across all threads (freezables need thread access).
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Private field for the <see cref="Information"/> static property.
        /// </summary>
        private static BitmapSource _information;

        /// <summary>
        /// Private field for the <see cref="Warning"/> static property.
        /// </summary>
        private static BitmapSource _warning;

        /// <summary>
        /// Gets a lazy-loaded value containing a freezable
        /// <see cref="System.Windows.Media.Imaging.BitmapSource"/> pointing towards the
        /// embedded information icon.
        /// </summary>
        public static BitmapSource Information
        {
            get
            {
                // Double-checked locking: the unlocked check skips the lock once loaded, and the
                // locked re-check stops two threads from both creating the image.
                if (_information == null)
                {
                    lock (_syncRoot)
                    {
                        if (_information == null)
                        {
                            EnsureLoaded(ref _information, "information32.png");
                        }
                    }
                }
                return _information;
            }
        }

        /// <summary>
        /// Gets a lazy-loaded value containing a freezable
        /// <see cref="System.Windows.Media.Imaging.BitmapSource"/> pointing towards the
        /// embedded warning icon.
        /// </summary>
        public static BitmapSource Warning
        {
            get
            {
                if (_warning == null)
                {
                    lock (_syncRoot)
                    {
                        if (_warning == null)
                        {
                            EnsureLoaded(ref _warning, "warning32.png");
                        }
                    }
                }
                return _warning;
            }
        }

        /// <summary>
        /// Ensures that the specified source object is loaded.
        /// </summary>
        private static void EnsureLoaded(ref BitmapSource source, String resourceName)
        {
            if (source != null)
            {
                return;
            }

            // Load the icon from the embedded resources.
            String assemblyName = typeof(ShortcutMenuIcons).Assembly.GetName().Name;
            // The image must be built as a Resource under a "Resources" folder of this assembly or
            // the pack URI will not resolve.
            String relativeUri = "Resources/" + resourceName;
            Uri location = new Uri(
                "pack://application:,,,/{0};component/{1}".FormatInvariant(assemblyName, relativeUri),
                UriKind.RelativeOrAbsolute);

            // Frozen so the bitmap can be used from any thread, such as balloons shown from
            // dispatcher or service calls; only the frozen bitmap is stored, as a reader that
            // skips the lock takes whatever the field holds.
            BitmapSource image = new BitmapImage(location);
            image.Freeze();
            source = image;
        }
    } // ShortcutMenu.ShortcutMenuIcons {Class}
} // ShortcutMenu {Namespace}
