namespace GarvaTo.Private.Types.Advertising
{
    /// <summary>
    /// This class defines the ad trigger type.
    /// </summary>
    public enum AdTriggerType
    {
        /// <summary>
        /// The initiating action is playing a full mix.
        /// </summary>
        PlayMix,
    }
}
