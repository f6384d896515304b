/*
 * Fans each tracked event out to every registered analytics service, each on its own started task,
 * so the caller does not wait for any of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform.Services.AnalyticsService;

namespace App.Platform.Providers
{
    public class AnalyticsServiceProvider : IAnalyticsServiceProvider
    {
        private readonly ILoggingServiceProvider                _logger;
        private readonly IEnumerable<IAnalyticsService> _services;

        public AnalyticsServiceProvider(ILoggingServiceProvider logger, IEnumerable<IAnalyticsService> analytics)
        {
            _services = analytics;
            _logger = logger;
        }

        public void TrackEvent(string name, IDictionary<string, string> data = null)
        {
            try
            {
                foreach (IAnalyticsService analyticsService in _services)
                {
                    // The foreach variable is fresh on each iteration, so each task calls its own
                    // service. An exception thrown inside a service's TrackEvent stays on that
                    // task and is not caught here. The catch covers only enumeration and task
                    // start.
                    Task.Factory.StartNew(() => analyticsService.TrackEvent(name, data));
                }
            }
            catch (System.Exception e)
            {
                _logger.Debug(e.Message, e);
            }
        }
    }
}
