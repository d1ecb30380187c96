// Stand-in for the editor framework's configuration (LORVIVIO.Base.Configuration): the branch,
// its environment and its project, all read from the process environment.
using System;
using System.Text.RegularExpressions;

namespace LORVIVIO.Base.Configuration
{
    /// <summary>
    /// A branch of the project that the tools work in.
    /// </summary>
    public interface IBranch
    {
        /// <summary>
        /// Gets the environment that substitutes the branch's variables.
        /// </summary>
        IEnvironment Environment { get; }

        /// <summary>
        /// Gets the project that the branch belongs to.
        /// </summary>
        IProject Project { get; }
    } // LORVIVIO.Base.Configuration.IBranch {Interface}

    /// <summary>
    /// Environment that substitutes <c>$(name)</c> variables in text.
    /// </summary>
    public interface IEnvironment
    {
        /// <summary>
        /// Replaces each <c>$(name)</c> with the variable of that name; an unset one stays as
        /// written.
        /// </summary>
        string Subst(string value);
    } // LORVIVIO.Base.Configuration.IEnvironment {Interface}

    /// <summary>
    /// The project that the tools work for.
    /// </summary>
    public interface IProject
    {
        /// <summary>
        /// Gets the project's name.
        /// </summary>
        string Name { get; }
    } // LORVIVIO.Base.Configuration.IProject {Interface}

    /// <summary>
    /// Application wide command options.
    /// </summary>
    public class CommandOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandOptions"/> class.
        /// </summary>
        public CommandOptions()
        {
            this.Branch = new ProcessBranch();
        }

        /// <summary>
        /// Gets the branch that the application works in.
        /// </summary>
        public IBranch Branch { get; private set; }
    } // LORVIVIO.Base.Configuration.CommandOptions {Class}

    /// <summary>
    /// Branch, environment and project taken from the process environment variables; the
    /// project's name is the variable <c>project</c>.
    /// </summary>
    internal class ProcessBranch : IBranch, IEnvironment, IProject
    {
        /// <summary>
        /// Matches a <c>$(name)</c> variable.
        /// </summary>
        private static readonly Regex _variable = new Regex(@"\$\((\w+)\)");

        /// <summary>
        /// Gets this branch as its own environment.
        /// </summary>
        public IEnvironment Environment
        {
            get { return this; }
        }

        /// <summary>
        /// Gets this branch as its own project.
        /// </summary>
        public IProject Project
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the project's name, the variable <c>project</c>.
        /// </summary>
        public string Name
        {
            get { return System.Environment.GetEnvironmentVariable("project"); }
        }

        /// <summary>
        /// Replaces each <c>$(name)</c> with the process environment variable of that name.
        /// </summary>
        public string Subst(string value)
        {
            return _variable.Replace(
                value, match => System.Environment.GetEnvironmentVariable(match.Groups[1].Value) ?? match.Value);
        }
    } // LORVIVIO.Base.Configuration.ProcessBranch {Class}
} // LORVIVIO.Base.Configuration {Namespace}
