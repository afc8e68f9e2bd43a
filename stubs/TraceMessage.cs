// Stand-in for the host program's TraceMessage: hands each message to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace ManagedCommon.Utils.Tracing
{
    public static class TraceMessage
    {
        public static void Info(String message)
        {
            Trace.TraceInformation(message);
        }

        public static void Error(String message)
        {
            Trace.TraceError(message);
        }
    }
}
