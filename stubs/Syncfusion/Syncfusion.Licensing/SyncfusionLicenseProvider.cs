// Stand-in for Syncfusion.Licensing (not served; a paid licence). There is no licence server and
// no key is valid: as the real library does with an unregistered key, the licence warning is
// reported once and the controls go on working.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static bool warned;

        public static void RegisterLicense(string licenseKey)
        {
            if (warned) return;
            warned = true;
            Console.Error.WriteLine("Syncfusion licence: the key is not valid; this application was built with an unlicensed copy of Syncfusion controls.");
        }
    }
}
