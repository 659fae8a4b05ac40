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
            return Task.Factory.StartNew(() => AwaitParentProcessExit(parentProcessId, _delegate), cancellationToken, TaskCreationOptions.LongRunning,
                TaskScheduler.Default);
        }
        
        private static void AwaitParentProcessExit(int parentProcessId, Delegate _delegate) {
            try {
                while (true) {
                    var process = Process.GetProcessById(parentProcessId);
                    if (process == null || process.HasExited) {
                        throw new Exception();
                    }
                    Thread.Sleep(1000);
                }
            }
            catch {
                // empty
            }
            _delegate?.OnProcessExit();
        }
    }
}
