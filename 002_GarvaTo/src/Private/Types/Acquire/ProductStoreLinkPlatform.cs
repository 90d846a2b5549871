/*
 * Names the Android, iOS and Windows platforms for product store links.
 */
namespace GarvaTo.Private.Types.Acquire
{
    public enum ProductStoreLinkPlatform
    {
        Android,
        Ios,
        Windows
    }
}
