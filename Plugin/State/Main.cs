/*
 * Runs the State module around one static CancellationTokenSource: Run creates it, pushes it onto
 * the caller's stack and logs, and Stop cancels it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Plugin.State
{
    public static class Main
    {
        private static CancellationTokenSource cancellation;

        public static void Run(Stack<IDisposable> subscriptions)
        {
            cancellation = new CancellationTokenSource();
            subscriptions.Push(cancellation);
            PluginContext.Log.Information("State module started");
        }

        public static void Stop()
        {
            if (cancellation == null)
            {
                return;
            }

            cancellation.Cancel();
            // Once the field is null, a later Stop returns at the guard above, so the stop message
            // is logged only once.
            cancellation = null;
            PluginContext.Log.Information("State module stopped");
        }
    }
}
