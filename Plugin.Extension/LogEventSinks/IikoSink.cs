using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extension.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            // Property values are rendered into plain text because the host log takes strings, not
            // structured events.
            string message = logEvent.RenderMessage(this._formatProvider);

            // This is tested before the plain Error branch so an attached exception reaches the
            // host log. Fatal goes to Error too, as the host log has no higher level. Every lower
            // level drops the exception.
            if (logEvent.Level >= LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(message, logEvent.Exception);
            }
            else if (logEvent.Level >= LogEventLevel.Error)
            {
                PluginContext.Log.Error(message);
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(message);
            }
            else
            {
                PluginContext.Log.Warn(message);
            }
        }
    }
}
