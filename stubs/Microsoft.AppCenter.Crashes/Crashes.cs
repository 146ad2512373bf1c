// Stands in for App Center's crash-report service: reports go to standard error, where a developer reads them.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine("[Crashes] " + exception);
        }
    }
}
