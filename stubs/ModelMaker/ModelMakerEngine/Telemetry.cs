// Stand-in for the host program's error reporting: writes the error to the trace.
using System;
using System.Diagnostics;

namespace ModelMakerEngine
{
    public static class Telemetry
    {
        public static void SubmitException(Exception e)
        {
            Trace.TraceError(e.ToString());
        }
    }
}
