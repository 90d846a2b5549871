/*
 * Every member has an explicit number from 0 to 13, so reordering members leaves their values
 * unchanged; Unspecified, at 0, is the default.
 */
namespace GarvaTo.Private.Types.PrivatePartials
{
    public enum UserEventPlayType
    {
        Unspecified = 0,
        PlayMe = 1,
        ArtistCreate = 2,
        CuratedMix = 3,
        MyMusic = 4,
        SharedCreate = 5,
        SharedPlayme = 6,
        FriendMix = 7,
        SharedCurated = 8,
        OnDemandStream = 9,
        Saved = 10,
        ArtistSeedOnly = 11,
        SharedArtistSeedOnly = 12,
        Playlist = 13
    }
}
