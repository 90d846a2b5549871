/*
 * Declares the set of error values that a voucher redemption can report.
 */
namespace GarvaTo.Private.Types.Acquire
{
	public enum RedeemVoucherError
	{
		/// <summary>
		/// None comes first, so it has the value 0, and an unassigned RedeemVoucherError reads as
		/// None.
		/// </summary>
		None,

		VoucherNotFound,

		Redeemed,

		NoLongerValid,

		NotYetValid,

		Draft,

		Disabled,

		UserAlreadyRedeemed,

		WrongSubscriptionTerritory,

		WrongSubscriptionType,

		ForceRequired,

		UnsupportedResponseType,

		UnknownError
	}
}
