// Stand-in for the editor framework's extensions (LORVIVIO.Base.Extensions and
// LORVIVIO.Base.OS): only the members that the shortcut menu calls.
using System;
using System.Diagnostics;
using System.Globalization;

namespace LORVIVIO.Base.Extensions
{
    /// <summary>
    /// Extensions of strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Formats the string with the arguments in the invariant culture.
        /// </summary>
        public static string FormatInvariant(this string format, params object[] args)
        {
            return String.Format(CultureInfo.InvariantCulture, format, args);
        }
    } // LORVIVIO.Base.Extensions.StringExtensions {Class}
} // LORVIVIO.Base.Extensions {Namespace}

namespace LORVIVIO.Base.OS
{
    /// <summary>
    /// Extensions of processes.
    /// </summary>
    public static class ProcessExtensions
    {
        /// <summary>
        /// The environment variable that the bootstrapper sets for the tools it starts.
        /// </summary>
        public const string BootstrapVariable = "TOOLS_BOOTSTRAPPED";

        /// <summary>
        /// Gets whether the process was started by the bootstrapper: the bootstrapper's variable
        /// is present in the environment that this process runs in.
        /// </summary>
        public static bool IsBootstrapped(this Process process)
        {
            return Environment.GetEnvironmentVariable(BootstrapVariable) != null;
        }
    } // LORVIVIO.Base.OS.ProcessExtensions {Class}
} // LORVIVIO.Base.OS {Namespace}
