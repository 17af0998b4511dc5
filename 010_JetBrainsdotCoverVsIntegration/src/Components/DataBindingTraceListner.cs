/*
 * Routes trace output to the error log: lines passed to WriteLine are logged, while partial Write
 * calls are dropped.
 */
using System.Diagnostics;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Vs.Integration.Components
{
    internal class DataBindingTraceListner : TraceListener
    {
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
            Logger.LogError(message);
        }
    }
}
