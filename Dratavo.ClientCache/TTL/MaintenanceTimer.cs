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
        readonly private double kMaintenanceTimerIntervalInSeconds = 15f;
        readonly private double kFlushTimerIntervalInMilliseconds = 50f;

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
            var ticks = TimeSpan.FromMilliseconds(kFlushTimerIntervalInMilliseconds);
            _flushTimer.Start(ticks);
        }

        public static bool IsExpired(long ttlInTicks)
        {
            var current = DateTimeOffset.UtcNow.Ticks;
            var expire = ttlInTicks;
            return (expire < current);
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

            StartTtlTimer();
        }

        private void Flush()
        {
            var auxData   = _service;
            if (auxData?.TtlFile == null)
            {
                return;
            }

            auxData.TtlFile.Save(auxData.TtlMap);
        }


        private void RunCleanup()
        {
            PerformTtlCleanup();
            StartFlush();
            StartTtlTimer();
        }
        private void PerformTtlCleanup()
        {
            var auxData   = _service;
            if (auxData?.TtlMap == null)
            {
                return;
            }

            var expiredIds = new List<int>();
            foreach (var kvp in auxData.TtlMap)
            {
                var expire = kvp.Value;
                if (IsExpired(expire))
                {
                    expiredIds.Add(kvp.Key);
                }
            }

            if (expiredIds.Count == 0)
            {
                return;
            }

            _logger.Info($"{expiredIds.Count} expired");
            _delegate.OnItemsExpired(expiredIds.ToArray());
        }

        private void StartTtlTimer()
        {
            _ttlTimer.Start(TimeSpan.FromSeconds(kMaintenanceTimerIntervalInSeconds));
        }
    }
}
