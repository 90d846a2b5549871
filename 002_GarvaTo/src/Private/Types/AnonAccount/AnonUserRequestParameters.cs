/*
 * Plain holder of seven settable string properties, such as DeviceId, RefreshToken and
 * UserOpaqueId, with no logic; nothing here validates, defaults or combines the values.
 */
namespace GarvaTo.Private.Types.AnonAccount
{
    public class AnonUserRequestParameters
    {
        #region Properties
        public string DeviceId { get; set; }

        public string HardwareId { get; set; }

        public string ImsiHash { get; set; }

        public string Mcc { get; set; }

        public string RefreshToken { get; set; }

        public string UserOpaqueId { get; set; }

        public string WindowsPhoneProductId { get; set; }
        #endregion
    }
}
