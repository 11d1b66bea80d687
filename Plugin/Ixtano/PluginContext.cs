using Serilog;

namespace Plugin.Ixtano
{
    public static class PluginContext
    {
        /// <summary>
        /// Built from the plugin's logger, so Initialize must run after EntryPoint.InitializeLogger.
        /// </summary>
        public static ILogger Log { get; private set; }

        public static void Initialize()
        {
            Log = Serilog.Log.ForContext("Module", "Ixtano");
        }
    }
}
