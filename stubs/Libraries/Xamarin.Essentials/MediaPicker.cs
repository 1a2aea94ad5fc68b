// Stand-in for Xamarin.Essentials.MediaPicker: picking a photo returns the one the phone's user chooses (Phone.Photo).
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }
    }

    public static class MediaPicker
    {
        /// <summary>
        /// The options, Title included, are ignored here, whereas Xamarin.Essentials passes Title
        /// to the platform's picker.
        /// </summary>
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            return Task.FromResult(Phone.Photo == null ? null : new FileResult(Phone.Photo));
        }
    }
}
