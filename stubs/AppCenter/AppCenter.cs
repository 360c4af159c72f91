// Stand-in for App Center (not served): Start records the services it was given, and
// Crashes.TrackError writes the error to standard error instead of sending a crash report.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.Error.WriteLine("AppCenter: started " + string.Join(", ", Array.ConvertAll(services, s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception)
        {
            Console.Error.WriteLine("AppCenter: error " + exception);
        }
    }
}
