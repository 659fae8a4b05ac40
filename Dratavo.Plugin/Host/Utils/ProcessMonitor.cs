/*
 * Watches a parent process on a long-running task and notifies a delegate once that process is
 * gone. The loop looks up the process about once per second. A failed lookup or an exited process
 * ends the loop and triggers OnProcessExit. Cancellation returns without notifying.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Dratavo.Plugin.Host.Utils {
    class ProcessMonitor {

        public interface Delegate
        {
            void OnProcessExit();
        }
        
        public static Task StartMonitorTask(int parentProcessId, Delegate _delegate, CancellationToken cancellationToken) {
            return Task.Factory.StartNew(() => AwaitParentProcessExit(parentProcessId, _delegate, cancellationToken), cancellationToken, TaskCreationOptions.LongRunning,
                TaskScheduler.Default);
        }
        
        private static void AwaitParentProcessExit(int parentProcessId, Delegate _delegate, CancellationToken cancellationToken) {
            try {
                while (true) {
                    // GetProcessById throws once no process has that id. The catch below treats
                    // that the same as the parent exiting. The handle is disposed on each pass.
                    using var process = Process.GetProcessById(parentProcessId);
                    if (process == null || process.HasExited) {
                        throw new Exception();
                    }
                    // Waits up to one second. If the token is signalled, this returns early and
                    // skips the notification.
                    if (cancellationToken.WaitHandle.WaitOne(1000)) {
                        return;
                    }
                }
            }
            catch {
                // empty
            }
            _delegate?.OnProcessExit();
        }
    }
}
