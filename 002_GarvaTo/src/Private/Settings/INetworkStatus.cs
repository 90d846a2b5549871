/*
 * Reports whether a network connection is currently available, as a single boolean.
 */
namespace GarvaTo.Private.Settings
{
    public interface INetworkStatus
    {
        bool IsNetworkAvailable { get; }
    }
}
