using System;
using System.IO;
using System.ServiceModel;
using System.Text.RegularExpressions;
using LORVIVIO.ShortcutMenu.Common;
using LORVIVIO.ShortcutMenu.Console;
using LORVIVIO.ShortcutMenu.Services;
using Xunit;

// The service tests bind port 7020, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShortcutMenu.Tests
{
    /// <summary>
    /// Drives the console as a user does, typing at its prompt, against the shortcut menu
    /// service hosted in the test.
    /// </summary>
    public class ShortcutMenuConsoleTests
    {
        #region Constants
        /// <summary>
        /// The one item the test invoker runs.
        /// </summary>
        private static readonly Guid _knownGuid = new Guid("0B5D3C52-4C1A-4F0B-9A43-2D7E33B7D001");

        /// <summary>
        /// The item whose task throws in the test invoker.
        /// </summary>
        private static readonly Guid _failingGuid = new Guid("0B5D3C52-4C1A-4F0B-9A43-2D7E33B7D002");
        #endregion // Constants

        #region Tests
        [Fact]
        public void StartsAtLocalhostListsTheCommandsAndExits()
        {
            string output = RunConsole("help", "exit", "help");

            Assert.StartsWith(Environment.UserName + "@localhost> ", output);
            Assert.Contains("invoke <GUID> Invokes the specified shortcut menu item.", output);
            Assert.Contains("connect <IP> Connects the console to the specified ip.", output);
            // The help typed after exit is never read.
            Assert.Single(Regex.Matches(output, "invoke <GUID>"));
        }

        [Fact]
        public void ConnectAcceptsAnyAddressOrLocalhostAndShowsTheHostInThePrompt()
        {
            string output = RunConsole("connect 127.0.0.1", "connect ::1", "connect LocalHost", "exit");

            Assert.Contains("@127.0.0.1> ", output);
            Assert.Contains("@::1> ", output);
            Assert.Contains("@LocalHost> ", output);
            Assert.DoesNotContain("Error", output);
        }

        [Fact]
        public void BadArgumentsAreLoggedWithTheCommandsHelpAndTheHostStays()
        {
            string output = RunConsole(
                "connect 127.0.0.1", "connect", "connect 127.0.0.1 ::1", "connect buildserver",
                "invoke", "invoke not-a-guid", "exit");

            Assert.Equal(2, Regex.Matches(output, @"Invalid number of arguments \(\d\); expecting 1: <IP>\.").Count);
            Assert.Contains("First argument must be a valid ip address.", output);
            Assert.Equal(3, Regex.Matches(output, "  connect <IP> Connects").Count);
            Assert.Contains("Invalid number of arguments (0); expecting 1: <GUID>.", output);
            Assert.Contains("First argument must be a valid guid.", output);
            Assert.Equal(2, Regex.Matches(output, "  invoke <GUID> Invokes").Count);
            Assert.DoesNotContain("@buildserver> ", output);
            Assert.EndsWith("@127.0.0.1> ", output);
        }

        [Fact]
        public void InvokeReportsEachAnswerOfTheServiceAtTheConnectedHost()
        {
            ServiceHost host = new ServiceHost(new ShortcutMenuService(new TestInvoker()));
            host.AddServiceEndpoint(
                typeof(IShortcutMenuService), new NetTcpBinding(), "net.tcp://localhost:7020/ShortcutMenuService.svc");
            host.Open();
            string output;
            try
            {
                output = RunConsole(
                    "invoke " + _knownGuid, "invoke " + Guid.Empty, "invoke " + _failingGuid,
                    "connect 127.0.0.1", "invoke " + _knownGuid, "exit");
            }
            finally
            {
                host.Abort();
            }

            Assert.Equal(2, Regex.Matches(output, "Item successfully invoked.").Count);
            Assert.Single(Regex.Matches(output, "doesn't exist"));
            Assert.Contains("Item with guid '" + Guid.Empty + "' doesn't exist.", output);
            // The fault of the failing task is a connection error, not a missing item.
            Assert.Single(Regex.Matches(output, "Error connecting to shortcut menu service."));
        }

        [Fact]
        public void InvokeWithNothingListeningReportsTheConnectionErrorAndGoesOn()
        {
            string output = RunConsole(
                "invoke " + _knownGuid, "connect ::1", "invoke " + _knownGuid, "help invoke", "exit");

            // Each failed connection, at an IPv6 address too, is one error and nothing escapes
            // the command.
            Assert.Equal(2, Regex.Matches(output, "Error connecting to shortcut menu service.").Count);
            Assert.DoesNotContain("please contact", output);
            Assert.DoesNotContain("Item successfully invoked.", output);
            Assert.Contains("  invoke <GUID> Invokes", output);
        }
        #endregion // Tests

        #region Helpers
        /// <summary>
        /// Runs a new console with the lines as its standard input and returns what it wrote.
        /// </summary>
        private static string RunConsole(params string[] lines)
        {
            TextReader input = System.Console.In;
            TextWriter output = System.Console.Out;
            StringWriter written = new StringWriter();
            System.Console.SetIn(new StringReader(String.Join(Environment.NewLine, lines)));
            System.Console.SetOut(written);
            try
            {
                new ShortcutMenuConsoleApp().Run();
            }
            finally
            {
                System.Console.SetIn(input);
                System.Console.SetOut(output);
            }
            return written.ToString();
        }

        /// <summary>
        /// Invoker that knows one item and throws for another.
        /// </summary>
        private class TestInvoker : IShortcutItemInvoker
        {
            public bool InvokeShortcutItem(Guid guid)
            {
                if (guid == _failingGuid)
                {
                    throw new InvalidOperationException("The task failed.");
                }
                return guid == _knownGuid;
            }
        }
        #endregion // Helpers
    } // ShortcutMenu.Tests.ShortcutMenuConsoleTests {Class}
} // ShortcutMenu.Tests {Namespace}
