namespace GarvaTo.Private.Types.Devices
{
    // Defines the status of a device with regard to entitlement of unlimited downloads.
    public enum DeviceStatus
    {
        /// <summary>
        /// Unknown is 0, so an unset status is neither entitled nor not entitled.
        /// </summary>
        Unknown,
        DeviceEntitledToNmu, // The device is entitled to NMU downloads
        DeviceNotEntitledToNmu // The device is not entitled to NMU downloades
    }
}
