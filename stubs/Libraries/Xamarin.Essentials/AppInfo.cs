// Stand-in for Xamarin.Essentials: VersionTracking, AppInfo, DeviceDisplay, FileSystem and Platform.Init,
// answering from the stand-in phone (Phone).
namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion => Phone.AppVersion;

        public static string CurrentBuild => Phone.AppBuild;
    }

    public static class AppInfo
    {
        public static string VersionString => Phone.AppVersion;

        public static string BuildString => Phone.AppBuild;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }

        public double Height { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340);
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Phone.DataDirectory;
    }

    public static class Platform
    {
        // Called by the Android head with its activity and bundle; nothing to set up here.
        public static void Init(object activity, object bundle)
        {
        }
    }
}
