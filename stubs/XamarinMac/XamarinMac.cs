// Stand-in for Xamarin.Mac's AppKit, Foundation and ObjCRuntime, which only the macOS host has; no registry serves them.
// A plain stand-in with only what the agent's main.cs calls, so that the agent app starts and runs the plugin host here:
// NSApplication.Main creates the [Register("AppDelegate")] class, calls DidFinishLaunching, runs the actions queued with
// InvokeOnMainThread on the calling thread until Terminate, then calls WillTerminate and returns.

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Foundation;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class NSObject
    {
        internal static readonly BlockingCollection<Action> MainThreadActions = new BlockingCollection<Action>();

        public void InvokeOnMainThread(Action action)
        {
            MainThreadActions.Add(action);
        }
    }

    public class NSNotification : NSObject
    {
    }

    public class NSProcessInfo : NSObject
    {
        public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

        // this process's command line, program path first
        public string[] Arguments => Environment.GetCommandLineArgs();
    }
}

namespace AppKit
{
    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }
    }

    public class NSApplication : NSObject
    {
        public static NSApplication SharedApplication { get; private set; }

        public static void Init()
        {
            SharedApplication = new NSApplication();
        }

        public static void Main(string[] args)
        {
            var delegateType = Assembly.GetEntryAssembly().GetTypes()
                .First(type => type.GetCustomAttributes<RegisterAttribute>().Any(register => register.Name == "AppDelegate"));
            var appDelegate = (NSApplicationDelegate)Activator.CreateInstance(delegateType);

            appDelegate.DidFinishLaunching(new NSNotification());
            foreach (var action in MainThreadActions.GetConsumingEnumerable())
            {
                action();
            }
            appDelegate.WillTerminate(new NSNotification());
        }

        public void Terminate(NSObject sender)
        {
            MainThreadActions.CompleteAdding();
        }
    }
}

namespace ObjCRuntime
{
    public class MarshalManagedExceptionEventArgs : EventArgs
    {
    }

    public class MarshalObjectiveCExceptionEventArgs : EventArgs
    {
    }

    // there is no Objective-C bridge here, so neither exception is ever marshaled
    public static class Runtime
    {
        public static event EventHandler<MarshalManagedExceptionEventArgs> MarshalManagedException { add { } remove { } }

        public static event EventHandler<MarshalObjectiveCExceptionEventArgs> MarshalObjectiveCException { add { } remove { } }
    }
}
