/*
 * Gathers the plugin's fixed settings as compile-time constants: a license module id, a user PIN,
 * a Sentry DSN, a log endpoint, the release version and type, and naming strings.
 */
namespace Plugin.Extension
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string IikoUserPin = "<USER_PIN>";
        public const string SentryDsn = "https://<SENTRY_KEY>@sentry.example/49";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "0.5.49.1";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-ixtano";
        public const string SourceName = "plugin";
        public const string PluginName = "IxtanoPlugin";
    }
}
