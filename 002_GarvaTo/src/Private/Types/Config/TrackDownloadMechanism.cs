/*
 * Either no track download mechanism, or downloads through the API.
 */
namespace GarvaTo.Private.Types.Config
{
    public enum TrackDownloadMechanism
    {
        None,
        Api
    }
}
