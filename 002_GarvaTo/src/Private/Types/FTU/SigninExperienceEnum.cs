/*
 * Unknown is pinned to zero and is the default, so Signin, Anonymous and NoStore follow as 1, 2
 * and 3.
 */
namespace GarvaTo.Private.Types.FTU
{
    public enum SigninExperienceEnum
    {
        Unknown = 0,
        Signin,
        Anonymous,
        NoStore
    }
}
