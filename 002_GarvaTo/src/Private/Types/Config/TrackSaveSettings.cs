using System;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.Config {

  /// <summary>
  /// Represents the server configuration for number of tracks that can be saved.
  /// </summary>
  public class TrackSaveSettings : IComparable<TrackSaveSettings> {
    /// <summary>
    /// The number of tracks allowed to be saved by a user.
    /// </summary>
    public int MaxTracksAllowed { get; set; }

    /// <summary>
    /// Is the maximum number of tracks a user is allowed to save unlimited.
    /// Use this property to check for Premium users, which are unlimited.
    /// </summary>
    public bool UnlimitedTrackSaveAllowed { get; set; }

    /// <summary>
    /// Create an instance of  <see cref="TrackSaveSettings"/> from a JToken response.
    /// </summary>
    /// <returns>The <see cref="TrackSaveSettings"/> instance.</returns>
    /// <param name="item">The JToken to be parsed.</param>
    public static TrackSaveSettings FromJToken(JToken item) {
      // A null token gives the defaults: not unlimited, with MaxTracksAllowed 0.
      var result = new TrackSaveSettings ();
      
      if (item != null) {
        
        // When "unlimited" is true, "limit" is not read and the maximum becomes int.MaxValue, so
        // an unlimited setting compares at or above any finite limit.
        if (item.Value<bool> ("unlimited")) {
          result.UnlimitedTrackSaveAllowed = true;
          result.MaxTracksAllowed = int.MaxValue;
        } else {
          result.UnlimitedTrackSaveAllowed = false;
          result.MaxTracksAllowed = item.Value<int> ("limit");
        }
          
      }
      return result;
    }

    /// <summary>
    /// Compare this instance to another and determine which posesses the greater max allowed track count.
    /// If two instances have the same value, then the first instance to claim to be unlimited will win.
    /// </summary>
    /// <returns>an integer value less than zero if This instance is less the the other instance, zero if they are Equal and an integer value greater than zero if This instance is greater than the other instance</returns>
    /// <param name="other">The other TrackSaveSettings to compare to.</param>
    public int CompareTo (TrackSaveSettings other) {
      // With equal counts, the unlimited flag breaks the tie, and true sorts above false. For
      // example, if both have int.MaxValue but only one is unlimited, that one is greater. other
      // must not be null.
      if (MaxTracksAllowed == other.MaxTracksAllowed) {
        return UnlimitedTrackSaveAllowed.CompareTo (other.UnlimitedTrackSaveAllowed);
      } else {
        return MaxTracksAllowed.CompareTo (other.MaxTracksAllowed);
      }
    }

    /// <summary>
    /// Compares this instance to the passed instance and determines if this instance has changed.
    /// </summary>
    /// <returns><c>true</c>, if instance has changed, <c>false</c> otherwise.</returns>
    /// <param name="settings">Settings.</param>
    public bool HasChangedRelativeTo(TrackSaveSettings settings){
      // A null argument always counts as a change.
      if (settings == null || MaxTracksAllowed != settings.MaxTracksAllowed || UnlimitedTrackSaveAllowed != settings.UnlimitedTrackSaveAllowed)
        return true;
      return false;
    }
  }
}
