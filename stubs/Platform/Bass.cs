// Stand-in for Un4seen.Bass, the .NET wrapper of BASS, an audio device library: no sound device and
// no decoding here, only the calls the player makes. Init and plugin loading keep their state and
// error codes; a plugin loads only when its file is there.
namespace Un4seen.Bass
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public enum BASSError
    {
        BASS_OK = 0,
        BASS_ERROR_FILEOPEN,
        BASS_ERROR_FILEFORM,
        BASS_ERROR_ALREADY,
        BASS_ERROR_ILLTYPE,
        BASS_ERROR_ILLPARAM,
        BASS_ERROR_MEM,
        BASS_ERROR_TIMEOUT,
        BASS_ERROR_NONET
    }

    [Flags]
    public enum BASSInit
    {
        BASS_DEVICE_DEFAULT = 0
    }

    public enum BASSConfig
    {
        BASS_CONFIG_DEV_BUFFER
    }

    public static class Bass
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, int> Plugins = new Dictionary<string, int>();
        private static int? device;

        [ThreadStatic]
        private static BASSError lastError;

        /// <summary>The device in use, or -1 (the default device) before BASS_Init.</summary>
        public static int BASS_GetDevice()
        {
            lock (Sync)
            {
                return Done(device ?? -1);
            }
        }

        public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win)
        {
            lock (Sync)
            {
                if (Bass.device != null)
                {
                    return Fail(BASSError.BASS_ERROR_ALREADY);
                }

                Bass.device = device;
                return Done(true);
            }
        }

        /// <summary>Accepts any option; nothing here reads it back.</summary>
        public static bool BASS_SetConfig(BASSConfig option, int newvalue)
        {
            return Done(true);
        }

        /// <summary>Loads a plugin file; returns its handle, or 0 with the error set.</summary>
        public static int BASS_PluginLoad(string file)
        {
            lock (Sync)
            {
                if (Plugins.ContainsKey(file) || !File.Exists(file))
                {
                    Fail(Plugins.ContainsKey(file) ? BASSError.BASS_ERROR_ALREADY : BASSError.BASS_ERROR_FILEOPEN);
                    return 0;
                }

                Plugins[file] = Plugins.Count + 1;
                return Done(Plugins[file]);
            }
        }

        public static BASSError BASS_ErrorGetCode()
        {
            return lastError;
        }

        private static T Done<T>(T result)
        {
            lastError = BASSError.BASS_OK;
            return result;
        }

        private static bool Fail(BASSError error)
        {
            lastError = error;
            return false;
        }
    }

    public static class BassNet
    {
        /// <summary>Takes the registration; the stand-in checks nothing.</summary>
        public static void Registration(string email, string registrationKey)
        {
        }
    }
}
