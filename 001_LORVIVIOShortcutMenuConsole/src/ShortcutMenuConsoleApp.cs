using System;
using System.Net;
using System.ServiceModel;
using LORVIVIO.ShortcutMenu.Clients;
using LORVIVIO.Editor.Controls;

namespace LORVIVIO.ShortcutMenu.Console
{
    public class ShortcutMenuConsoleApp : RsInteractiveConsoleApplication
    {
        /// <summary>
        /// STA is declared on the entry point because RsInteractiveConsoleApplication comes from
        /// the editor controls assembly.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            new ShortcutMenuConsoleApp().Run();
        }

        private string _hostName = "localhost";
        public ShortcutMenuConsoleApp()
            : base()
        {
            RegisterConsoleCommand("invoke", this.InvokeItemCommandHandler, "<GUID> Invokes the specified shortcut menu item.");
            RegisterConsoleCommand("connect", this.ConnectCommandHandler, "<IP> Connects the console to the specified ip.");
        }

        public override string AuthorEmailAddress
        {
            get
            {
                return "tools@studio.example";
            }
        }

        protected override string CaretText
        {
            get
            {
                // The prompt shows the current target, so a connect is visible at once.
                return String.Format("{0}@{1}", Environment.UserName, this._hostName);
            }
        }

        private void InvokeItemCommandHandler(string command, string[] arguments)
        {
            if (arguments.Length != 1)
            {
                Log.ErrorCtx("Command", "Invalid number of arguments ({0}); expecting 1: <GUID>.",
                    arguments.Length);
                this.HelpCommandHandler(command, arguments);
                return;
            }

            Guid itemGuid;
            if (!Guid.TryParse(arguments[0], out itemGuid))
            {
                Log.ErrorCtx("Command", "First argument must be a valid guid.");
                this.HelpCommandHandler(command, arguments);
                return;
            }

            // The port and service path are fixed. Only the host part follows the last successful
            // connect, which starts as "localhost"; the builder puts an IPv6 address in brackets.
            EndpointAddress address = new EndpointAddress(new UriBuilder("net.tcp",
                this._hostName, 7020, "/ShortcutMenuService.svc").Uri);
            NetTcpBinding binding = new NetTcpBinding();
            ShortcutMenuClient client = null;
            try
            {
                client = new ShortcutMenuClient(binding, address);
                client.Open();
                // A false return means the service found no item with that guid. Faults arrive as
                // exceptions instead.
                if (client.InvokeShortcutItem(itemGuid))
                {
                    Log.MessageCtx("Command", "Item successfully invoked.");
                }
                else
                {
                    Log.ErrorCtx("Command", "Item with guid '{0}' doesn't exist.", itemGuid);
                }
            }
            catch (Exception ex)
            {
                // Connection, timeout and service faults all end here and are reported as a
                // connection error, with no retry.
                Log.ToolExceptionCtx("Command", ex, 
                    "Error connecting to shortcut menu service.");
            }
            finally
            {
                if (client != null)
                {
                    // Close is also reached after a failed Open or a faulted call. Those failures
                    // are logged; Close would throw again, so only an opened client is closed and a
                    // faulted one is aborted (one left Created by a failed Open holds no channel).
                    // The command returns normally, so the console keeps running.
                    if (client.State == CommunicationState.Opened)
                    {
                        client.Close();
                    }
                    else if (client.State == CommunicationState.Faulted)
                    {
                        client.Abort();
                    }
                }
            }
        }

        private void ConnectCommandHandler(string command, string[] arguments)
        {
            if (arguments.Length != 1)
            {
                Log.ErrorCtx("Command", "Invalid number of arguments ({0}); expecting 1: <IP>.",
                    arguments.Length);
                this.HelpCommandHandler(command, arguments);
                return;
            }

            IPAddress addr;
            // Anything IPAddress.TryParse accepts is allowed, plus "localhost" in any letter case.
            // Other host names are refused here, even ones that would resolve.
            if (!IPAddress.TryParse(arguments[0], out addr) && arguments[0].ToLower() != "localhost")
            {
                Log.ErrorCtx("Command", "First argument must be a valid ip address.");
                this.HelpCommandHandler(command, arguments);
                return;
            }
            
            // The raw argument is stored unchanged; invoke puts an IPv6 address in brackets.
            this._hostName = arguments[0];
        }
    } // ShortcutMenuConsoleApp
}
