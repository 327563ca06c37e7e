/*
 * Starts the WPF application only when the single-instance check, given the first user argument or
 * "Default", reports this as the first instance. Startup stores that argument as the remote device
 * address. Later launches deliver their arguments to SignalExternalCommandLineArgs, which raises
 * the window only when the address matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ServiceView
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application, Microsoft.Shell.ISingleInstanceApp
	{
        private const string DEFAULT = "Default";

		/// <summary>
		/// Application Entry Point.
		/// </summary>
		[System.STAThreadAttribute()]
		public static void Main()
		{
            // get command line argument
            String[] commandLineArgs = Environment.GetCommandLineArgs();

            // GetCommandLineArgs puts the program path at index 0, so index 1 is the first user
            // argument.
            String argument = DEFAULT;
            if (commandLineArgs.Length > 1)
            {
                argument = commandLineArgs[1];
            }

            // check if instance running
            if (Microsoft.Shell.SingleInstance<App>.InitializeAsFirstInstance(argument))
            {
                // initialize app
                ServiceView.App app = new ServiceView.App();
    			app.InitializeComponent();
    			app.Run();
                // Runs only after Run returns, once the application has shut down.
                Microsoft.Shell.SingleInstance<App>.Cleanup();
            }
		}

        protected override void OnStartup(StartupEventArgs e)
        {
            if ((e.Args != null) && (e.Args.Count() > 0))
            {
                // e.Args omits the program path, so Args[0] matches commandLineArgs[1] from Main.
                this.Properties["RemoteDeviceAddress"] = e.Args[0];
            }
            base.OnStartup(e);
        }

        public bool SignalExternalCommandLineArgs(IList<String> args)
        {
            // Forwarded args include the program path, hence index 1; with no stored address the
            // comparison is false.
            if ((args.Count > 1) && (args[1].Equals(this.Properties["RemoteDeviceAddress"])))
            {
                MainWindow.Activate();
                // Setting and clearing Topmost pushes the window to the front without keeping it
                // pinned there.
                MainWindow.Topmost = true;
                MainWindow.Topmost = false;
                MainWindow.Focus();
            }

            // Returns true whether or not the address matched.
            return true;
        }
	}
}
