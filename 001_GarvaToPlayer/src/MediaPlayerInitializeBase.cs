namespace GarvaTo.Player
{
    using GarvaTo.Features.Playback;
    using System;
    using Un4seen.Bass;

    /// <summary>
    /// Initialization for media player. Overridden for each version due to differences between versions.
    /// </summary>
    public abstract class MediaPlayerInitializeBase : IMediaPlayerInitialize
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaPlayerInitializeBase"/> class.
        /// </summary>
        /// <param name="email">Email address to register.</param>
        /// <param name="registrationKey">Registration key.</param>
        protected MediaPlayerInitializeBase(string email, string registrationKey)
        {
            // The values are stored before validation, so the properties hold them even when the
            // constructor throws.
            this.Email = email;
            this.RegistrationKey = registrationKey;

            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(registrationKey))
            {
                throw new ArgumentException("Both email and registration key should not be empty.");
            }

            // Registration runs once per instance, only after both values pass the empty check.
            BassNet.Registration(this.Email, this.RegistrationKey);
        }

        /// <summary>
        /// Gets email.
        /// </summary>
        public string Email { get; private set; }

        /// <summary>
        /// Gets registration key.
        /// </summary>
        public string RegistrationKey { get; private set; }

        /// <summary>
        /// Initialize the media player API.
        /// </summary>
        /// <returns>True if initialized, otherwise false.</returns>
        public virtual bool Initialize()
        {
            // BASS_ERROR_ALREADY counts as success, so calling Initialize again on an already
            // started device returns true instead of failing.
            if (!Bass.BASS_Init(Bass.BASS_GetDevice(), 44100, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero)
                && Bass.BASS_ErrorGetCode() != BASSError.BASS_ERROR_ALREADY)
            {
                return false;
            }

            return true;
        }
    }
}
