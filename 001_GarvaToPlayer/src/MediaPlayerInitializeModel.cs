/*
 * Sets up BASS audio on Android by shortening the device buffer, running the base initialization
 * and then loading the AAC plugin from the app's native library directory. It returns false if
 * either step fails. The context is kept only to locate that directory.
 */
using Android.Content;
using Java.IO;
using GarvaTo.Features.Utilities.Logging;
using Un4seen.Bass;

namespace GarvaTo.Player
{
    public sealed class MediaPlayerInitializeModel : MediaPlayerInitializeBase
    {
        private readonly Context _context;

        public MediaPlayerInitializeModel(Context context, string email, string registrationKey) : base(email, registrationKey)
        {
            _context = context;
        }

        public override bool Initialize()
        {
            // See http://www.bass.radio42.com/help/html/66c41c03-86fd-feba-9691-30e98f69ef24.htm
            // Reduce the latency
            Bass.BASS_SetConfig(BASSConfig.BASS_CONFIG_DEV_BUFFER, 100);

            bool result = base.Initialize();
            // The AAC plugin is loaded only after base initialization succeeds; otherwise false is
            // returned unchanged.
            if (result)
            {
                // Libraries with the .so extension are loaded into the lib folder by gradle.
                var library = _context.ApplicationInfo.NativeLibraryDir;
                using (var nativeLibraryDirPath = new File(library))
                {
                    // Load the AAC format plugin
                    var libraryName = "libbass_aac.so";
                    Bass.BASS_PluginLoad(string.Format("{0}/{1}", library, libraryName));

                    // Success is read from the last BASS error code, not from the load call's
                    // return value. BASS_ERROR_ALREADY counts as success, so loading the same
                    // plugin again does not make Initialize fail.
                    BASSError code = Bass.BASS_ErrorGetCode();
                    if (code != BASSError.BASS_OK && code != BASSError.BASS_ERROR_ALREADY)
                    {
                        Logger.Debug(this, "Error loading plugin: {0} from {1}, error {2}", libraryName, library, code);
                        result = false;
                    }
                }
            }
            return result;
        }
    }
}
