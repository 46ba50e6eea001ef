// Stand-in for the BMS.Utils library that the real program links: only what Mdws2ORM calls.
using System;
using System.Diagnostics;

namespace BMS.Utils
{
    /// <summary>
    /// Writes trace text through System.Diagnostics.Trace.
    /// </summary>
    public static class Tracer
    {
        public static void TraceMessage(string message)
        {
            Trace.WriteLine(message);
        }

        public static void TraceException(Exception exception)
        {
            Trace.WriteLine(exception.ToString());
        }
    }
}
