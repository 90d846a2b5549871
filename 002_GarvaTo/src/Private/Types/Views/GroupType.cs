namespace GarvaTo.Private.Types.Views
{
	/// <summary>
	/// This class defines the types of group.
	/// </summary>
    public enum GroupType
    {
		/// <summary>
		/// Defines the group type of a genre radio station.
		/// </summary>
		GenreRadioStation = 0,

		/// <summary>
		/// Defines the group type of a general radio station.
		/// </summary>
		GeneralRadioStation = 1,
    }
}
