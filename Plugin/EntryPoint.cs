/*
 * Starts and stops a Resto Front plugin. The constructor configures Serilog with Sentry and iiko
 * sinks, initializes the Ixtano and State plugin contexts and the view session, and then runs both
 * modules, handing them a shared stack of disposables. Dispose stops both modules, pops and
 * disposes every subscription in last-in-first-out order, shuts down the view session and finally
 * flushes the logger. Each teardown step before the flush has its own try, so one failure is
 * logged through PluginContext.Log and the later steps still run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Serilog;
using Serilog.Events;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Filled by the two Run calls; being a stack, Dispose releases subscriptions in reverse
        /// order of creation.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;
        
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // One try covers all of startup, so an exception in any step skips every later one; if
            // the logger setup throws, neither module runs. The error goes to the host log, which
            // does not depend on Serilog being configured.
            try
            {
                // Comes first so the logger and both plugin contexts are set up before the view
                // session and the modules start.
                InitializeComponents();
                ViewSession.Initialize();
                Ixtano.Main.Run(subscriptions);
                State.Main.Run(subscriptions);
                ShowStartInfo();
            }
            catch (Exception exc)
            {
                PluginContext.Log.Error(exc.Message, exc);
            }
        }

        private void ShowStartInfo()
        {
            try
            {
                // Logged at Warning, which equals MinimumEventLevel below, so this line reaches
                // Sentry as an event and not only as a breadcrumb.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType);
            }
            catch (Exception exc)
            {
                PluginContext.Log.Error(exc.Message, exc);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            Ixtano.PluginContext.Initialize();
            State.PluginContext.Initialize();
        }
        
        private static void InitializeLogger()
        {
            // Replaces the global Serilog logger, and each enriched property is attached to every
            // event written through it.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://PUBLIC_KEY@sentry.example/0";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    // Information and above are kept as breadcrumbs, up to the 300 allowed above,
                    // while Warning and above are sent as events.
                    item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    item.MinimumEventLevel = LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    item.DefaultTags.Add("SourceName", Consts.SourceName);
                    item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                    // Queries the host while the sink is being built, so these tags are read once
                    // at startup; an exception here propagates out and aborts startup.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            var hostid = PluginContext.Operations.GetHostAgentId();
            item.DefaultTags.Add("HostAgentId", hostid.ToString());
            
            var hostterminal =  PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", hostterminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", hostterminal.Name);
            
            var hostrestaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", hostrestaurant.Name);
            item.DefaultTags.Add("DepartmentCode", hostrestaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is dropped without logging, while any other exception
                // is logged.
                Ixtano.Main.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception exc)
            {
                PluginContext.Log.Error(exc.Message, exc);
            }
            
            try
            {
                State.Main.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception exc)
            {
                PluginContext.Log.Error(exc.Message, exc);
            }
            
            // A failing Dispose is caught per item, so the loop still empties the stack and
            // releases the remaining subscriptions.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException) { }
                catch (Exception exc)
                {
                    PluginContext.Log.Error(exc.Message, exc);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception exc)
            {
                PluginContext.Log.Error(exc.Message, exc);
            }

            // Flushed last so errors logged during teardown are still delivered; this call sits
            // outside any try.
            Log.CloseAndFlush();
            // Written through the host log because the Serilog logger is already closed.
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
