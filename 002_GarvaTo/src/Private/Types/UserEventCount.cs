/*
 * Names which kind of item is counted: none, tracks, collections, artists or mixes.
 */
namespace GarvaTo.Private.Types
{
    public enum UserEventCount
    {
        None,
        Tracks,
        Collections,
        Artists,
        Mixes
    }
}
