// Stand-in for Syncfusion.Licensing: the licence check of a paid product. The stand-in only notes that a key
// was registered; it neither validates nor keeps the key, and unlocks nothing.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        // Stand-in only: true once RegisterLicense has been called.
        public static bool Registered { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            Registered = true;
        }
    }
}
