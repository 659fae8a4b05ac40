/*
 * Runs the plugin's WebSocket server until told to stop. Start parses the command line, optionally
 * watches an owner process, then tries ports in a range until the server starts, with an
 * ApiHostAdapter wired to it. Two events can end the run. _processExit is set when the owner
 * process exits or the client disconnects, and _shutdown is set by the shutdown method call.
 * WaitForExit blocks on both, either on the calling thread or on a background task.
 */
using Dratavo.Logging;
using Dratavo.Plugin.Host.Communication;
using Dratavo.Plugin.Host.Utils;
using Dratavo.Plugin.Utilities;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Dratavo.Plugin.Host
{
    public class ApiPluginHost : ProcessMonitor.Delegate
    {
        private readonly ManualResetEvent _processExit = new ManualResetEvent(false);
        private readonly ManualResetEvent _shutdown = new ManualResetEvent(false);
        /// <summary>
        /// Cancelled on any exit signal so the process monitor stops watching.
        /// </summary>
        private readonly CancellationTokenSource _processWatchDogCancelation = new CancellationTokenSource();

        private DratavoPluginWebSocketServer _server;
        private ApiHostAdapter _apiAdapter;

        public EventHandler PluginStopped;

        public ApiPluginHost() 
        {
        }

        private void Init()
        {
            RadiumLogProvider.SetupLogging(null);
        }

        public bool Start(string[] args, bool async = false)
        {
            try
            {
                Init();
                Logger.Info($"launch cagent (async: {async}) {String.Join(",", args)}");

                var options = CommandLineOptions.Create(args);

                if (options.ProcessId.HasValue)
                {
                    Logger.Info($"start monitor process: {options.ProcessId.Value}");
                    ProcessMonitor.StartMonitorTask(options.ProcessId.Value, this, _processWatchDogCancelation.Token);
                }

                _server = new DratavoPluginWebSocketServer();
                _server.OnDisconnected += OnDisconnected;
                _apiAdapter = new ApiHostAdapter(_server, _shutdown);
                
                var started = false;
                // Ports are tried from Port up to ToPort inclusive, defaulting to 12345 and to a
                // single port. For example, with --port 5000 --to-port 5002 and 5000 busy, the
                // server starts on 5001 and never tries 5002. Start exceptions are swallowed so
                // the next port is tried.
                int port = options.Port ?? 12345;
                
                int toPort = options.ToPort ?? port;
                
                for (; port <= toPort && !started; port++)
                {
                    try
                    {
                        _server.Start(port, _apiAdapter);
                        Logger.Error($"server start '{port}'");
                        started = true;
                    }
                    catch
                    {
                    }
                }

                if (!started)
                {
                    Logger.Error("fail to start server");
                    // With no port available, the process terminates itself immediately.
                    Process.GetCurrentProcess().Kill();
                    return false;
                }

                // In synchronous mode Start returns only after an exit signal, and the finally
                // block then closes the server. In async mode it returns true at once, and the
                // background task ends by killing the process without calling ShutDown.
                if (!async)
                {
                    WaitForExit();
                }
                else
                {
                    Task.Run(() =>
                    {
                        WaitForExit();

                        Logger.Info("Plugin stopped");
                        Logger.Shutdown();

                        PluginStopped?.Invoke(this, EventArgs.Empty);

                        Process.GetCurrentProcess().Kill();
                    });
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Start Dratavo server host error");
                return false;
            }
            finally
            {
                if (!async)
                {
                    ShutDown();
                }
            }
        }

        public void ShutDown()
        {
            _server?.Close();
            _apiAdapter?.Dispose();
        }

        public void WaitForExit()
        {
            try
            {
                // Index 0 is _processExit and 1 is _shutdown, following the array order. A client
                // disconnect also arrives as index 0 and is logged as a parent exit.
                var signalIndex = WaitHandle.WaitAny(new[] { _processExit, _shutdown });
                switch (signalIndex)
                {
                    case 0:
                        Logger.Warn("OS parent process exit, shutting down...");
                        break;
                    case 1:
                        Logger.Info("shutting down command...");
                        break;
                }
            }
            catch
            {
            }
        }

        public void OnProcessExit()
        {
            Logger.Warn("monitor process exit....");
            SignalExit();
        }

        void OnDisconnected(object sender, EventArgs e)
        {
            Logger.Warn("server disconnect, shutting down...");
            SignalExit();
        }

        /// <summary>
        /// Shared by the process-monitor and disconnect paths, so both stop the watchdog and
        /// release WaitForExit the same way.
        /// </summary>
        void SignalExit()
        {
            _processWatchDogCancelation?.Cancel();
            _processExit?.Set();
        }
        
    }
}
