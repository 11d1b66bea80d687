using System;
using System.Globalization;
using System.IO;
using Plugin.Extension;
using Resto.Front.Api;
using Serilog;
using Stubs;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// The host's context, Serilog's logger, the Sentry SDK and the modules are static, so the
    /// tests share one class and run one at a time. The host's licence check refuses every
    /// plugin, so each test creates EntryPoint itself, as the host would once licensed.
    /// </summary>
    public class PluginTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty log.
        /// </summary>
        private readonly StringWriter hostLog = new StringWriter();

        public PluginTests()
        {
            new FrontHost(hostLog, "Bar 2", "Cafe Nord", "D-07");
        }

        private string[] Lines()
        {
            // TrimEnd drops the last newline, so Split leaves no empty trailing entry and
            // Lines()[^1] is the last line written.
            return hostLog.ToString().TrimEnd().Split(Environment.NewLine);
        }

        [Fact]
        public void LoadStartsModulesAndUnloadStopsThem()
        {
            var plugin = new EntryPoint();

            Assert.Contains("INFO  Ixtano module started", Lines());
            Assert.Contains("INFO  State module started", Lines());
            Assert.Contains("WARN  Start project:\"iiko-ixtano\", version:\"0.5.49.1\", env:\"dev\"", Lines());
            Assert.DoesNotContain("ERROR", hostLog.ToString());

            plugin.Dispose();

            Assert.Contains("INFO  Ixtano module stopped", Lines());
            Assert.Contains("INFO  State module stopped", Lines());
            // The stop message must come last, after both module stop messages.
            Assert.Equal("INFO  Plugin stopped.", Lines()[^1]);
        }

        [Fact]
        public void FailingStartIsLoggedAndUnloadStillRuns()
        {
            // With no host operations, the plugin's start fails: an error is logged and neither
            // module reports starting.
            PluginContext.Operations = null;

            var plugin = new EntryPoint();

            Assert.Contains("ERROR", hostLog.ToString());
            Assert.DoesNotContain("module started", hostLog.ToString());

            plugin.Dispose();

            // Exactly one error line over load and unload, so Dispose after a failed start logs no
            // error of its own.
            Assert.Single(Lines(), line => line.StartsWith("ERROR"));
            Assert.Equal("INFO  Plugin stopped.", Lines()[^1]);
        }

        [Fact]
        public void IikoSinkMapsLevelsToHostLog()
        {
            var exception = new InvalidOperationException("broken till");
            var logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.IikoSink(CultureInfo.GetCultureInfo("de-DE"))
                .CreateLogger();

            logger.Error(exception, "a");
            logger.Error("b");
            // Under de-DE the decimal 1234.5 renders as "1234,5", with a comma as decimal
            // separator.
            logger.Information("c {Sum}", 1234.5m);
            logger.Warning("d");
            // Fatal maps to the host's Error, with the exception text on the same line, as for
            // Error.
            logger.Fatal(exception, "e");
            logger.Fatal("f");
            // Debug reaches the host as a warning, as the final assertion shows.
            logger.Debug("g");

            string[] lines = Lines();
            Assert.StartsWith("ERROR a", lines[0]);
            Assert.Contains("broken till", lines[0]);
            Assert.Equal("ERROR b", lines[1]);
            Assert.Equal("INFO  c 1234,5", lines[2]);
            Assert.Equal("WARN  d", lines[3]);
            Assert.StartsWith("ERROR e", lines[4]);
            Assert.Contains("broken till", lines[4]);
            // The range lines[5..] pins the last two lines exactly, so nothing else may be logged
            // after "f".
            Assert.Equal(new[] { "ERROR f", "WARN  g" }, lines[5..]);
        }
    }
}
