/*
 * Runs a macOS Cocoa app whose delegate keeps a plugin host running for the app's lifetime. Main
 * sets up NSApplication and enters its event loop. The delegate logs global exceptions and starts
 * the host with the process arguments at launch. It terminates the app if the start fails or
 * throws, or if the host reports that its plugin stopped.
 */
using AppKit;
using System;
using Foundation;
using System.Threading;
using Dratavo.Plugin.Host;
using Dratavo.Logging;
using System.Threading.Tasks;
using ObjCRuntime;
using Dratavo.Common;

namespace JalraLia
{
	internal static class MainClass
    {
        static void Main(string[] args)
        {
            // Init sets up the Cocoa runtime and must come before Main, which then runs the event
            // loop.
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }

    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
		ApiPluginHost _host = new ApiPluginHost();

        public AppDelegate()
        {
			this.RegisterForGlobalUnhandledExceptions();
			AppHelper.UIContext = SynchronizationContext.Current;

            _host.PluginStopped += OnPluginStopped;
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
			try
			{
				// The arguments are passed through unfiltered, with the executable path as their
				// first element.
				var success = _host.Start(NSProcessInfo.ProcessInfo.Arguments, true);
				if (!success)
				{
                    this.ShutDown();
				}
				else
				{
					Logger.Info("host started");
                }
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "launch error");
				this.ShutDown();
			}
        }

        public override void WillTerminate(NSNotification notification)
        {
        }

		void RegisterForGlobalUnhandledExceptions()
		{
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            // These two events fire when an exception crosses the managed/Objective-C boundary;
            // the handlers only log, so marshaling behaviour stays unchanged.
            Runtime.MarshalManagedException += Runtime_MarshalManagedException;
            Runtime.MarshalObjectiveCException += Runtime_MarshalObjectiveCException;
        }

		void Runtime_MarshalObjectiveCException(object sender, MarshalObjectiveCExceptionEventArgs args)
		{
            Logger.Error("Global Unhandled Exception", args);
		}

		void Runtime_MarshalManagedException(object sender, MarshalManagedExceptionEventArgs args)
		{
            Logger.Error("Global Unhandled Exception", args);
        }

		void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
            Logger.Error("Global Unhandled Exception", e);
        }

		void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
		{
            Logger.Error("Global Unhandled Exception", args);
        }

        void OnPluginStopped(object sender, EventArgs args)
        {
            // The host is shut down before the app is asked to terminate.
            _host?.ShutDown();

            this.ShutDown();
        }

        void ShutDown()
        {
            // The stop event may arrive off the main thread, and AppKit calls must run on it, so a
            // temporary NSObject is used only to reach InvokeOnMainThread.
            new NSObject().InvokeOnMainThread(() =>
            {
                NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
            });
        }
	}
}
