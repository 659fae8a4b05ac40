/*
 * Runs two TimerHelper timers for a TTL cache. StartFlush starts the flush timer with a 50 ms
 * interval; when it fires, the shared TTL map is saved to the ttl file. The TTL timer is started
 * with a 15-second interval. On each tick it collects ids whose expiry ticks are in the past,
 * passes them to the delegate for removal, schedules a flush and starts itself again. Exceptions
 * inside either callback are logged rather than propagated.
 */
using System;
using System.Collections.Generic;
using Dratavo.Logging;
using DataTanker.Utils;

namespace Dratavo.ClientCache.TTL
{
    public interface IMaintenanceTimerDelegate
    {
        void OnItemsExpired(int[] ids);
    }

    public class MaintenanceTimer : IDisposable
    {
        // vars
        readonly private LogCategory _logger;

        // members
        readonly private ICacheStorageWithTTLService _service;
        readonly private IMaintenanceTimerDelegate _delegate;

        // timers
        readonly private TimerHelper _flushTimer;
        readonly private TimerHelper _ttlTimer;
        readonly private double kMaintenanceTimerIntervalInSeconds = 15;
        readonly private double kFlushTimerIntervalInMilliseconds = 50;

        // public API
        // ctors
        public MaintenanceTimer(ICacheStorageWithTTLService service, IMaintenanceTimerDelegate delegate_)
        {
            _logger = new LogCategory(GetType().Name);

            _service = service;
            _delegate = delegate_;

            _ttlTimer = new TimerHelper();
            _flushTimer = new TimerHelper();
            InitializeFlushTimer();
            InitializeTtlTimer();

        }
        public void Dispose()
        {
            _flushTimer.Dispose();
            _ttlTimer.Dispose();
        }

        public void StartFlush()
        {
            _flushTimer.Start(TimeSpan.FromMilliseconds(kFlushTimerIntervalInMilliseconds));
        }

        /// <summary>
        /// Uses a strict comparison against UTC now, so an expiry exactly equal to now has not
        /// expired yet.
        /// </summary>
        public static bool IsExpired(long ttlInTicks)
        {
            return ttlInTicks < DateTimeOffset.UtcNow.Ticks;
        }

        // private API
        private void InitializeFlushTimer()
        {
            _flushTimer.Elapsed += (timer, o) =>
            {
                try
                {
                    Flush();
                }
                catch (Exception e)
                {
                    _logger.Error("Flush exception", e);
                }
                return;
            };
        }
        private void InitializeTtlTimer()
        {
            _ttlTimer.Elapsed += (timer, o) =>
            {
                try
                {
                    RunCleanup();
                }
                catch (Exception e)
                {
                    _logger.Error("RunCycle exception", e);
                }
                return;
            };

            // The TTL timer starts from the constructor, so a tick can come before the owning
            // storage has finished setting up; the null checks in Flush and PerformTtlCleanup
            // cover that.
            StartTtlTimer();
        }

        private void Flush()
        {
            if (_service?.TtlFile == null)
            {
                return;
            }

            // The whole map is written each time, replacing the previous file.
            _service.TtlFile.Save(_service.TtlMap);
        }


        private void RunCleanup()
        {
            // Expired ids are removed first so that the flush that follows saves the map without
            // them.
            PerformTtlCleanup();
            StartFlush();
            StartTtlTimer();
        }
        private void PerformTtlCleanup()
        {
            if (_service?.TtlMap == null)
            {
                return;
            }

            var expiredIds = new List<int>();
            // ConcurrentDictionary's enumerator does not throw if other threads add or remove
            // entries meanwhile. Ids are collected first and removed afterwards through the
            // delegate, not during the loop.
            foreach (var kvp in _service.TtlMap)
            {
                if (IsExpired(kvp.Value))
                {
                    expiredIds.Add(kvp.Key);
                }
            }

            if (expiredIds.Count == 0)
            {
                return;
            }

            _logger.Info($"{expiredIds.Count} expired");
            // The delegate removes each id from the map and from the store.
            _delegate.OnItemsExpired(expiredIds.ToArray());
        }

        private void StartTtlTimer()
        {
            _ttlTimer.Start(TimeSpan.FromSeconds(kMaintenanceTimerIntervalInSeconds));
        }
    }
}
