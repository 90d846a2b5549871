// Stand-in for the Android host's Android.Content.Context and Android.Content.PM.ApplicationInfo:
// only the app's native library folder, which the caller sets.
namespace Android.Content
{
    using Android.Content.PM;

    public class Context
    {
        public ApplicationInfo ApplicationInfo { get; set; }
    }
}

namespace Android.Content.PM
{
    public class ApplicationInfo
    {
        /// <summary>Gets or sets the folder of the app's native (.so) libraries.</summary>
        public string NativeLibraryDir { get; set; }
    }
}
