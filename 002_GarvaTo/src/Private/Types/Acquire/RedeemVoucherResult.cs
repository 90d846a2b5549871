namespace GarvaTo.Private.Types.Acquire
{
    // Defines the redemption result of a redeem query.
    public enum RedeemVoucherResult
    {
        /// <summary>
        /// Success is 0, so an unset result reads as Success rather than UnknownError.
        /// </summary>
        Success, // The voucher was successfully redeemed.
        VoucherNotFound, // The voucher was not found.
        Redeemed, // The voucher was already redeemed.
        NoLongerValid, // The voucher is no longer valid.
        NotYetValid, // The voucher is not yet valid.
        Draft, // The voucher is in draft status.
        Disabled, // The voucher is disabled.
        UserAlreadyRedeemed, // The user has already redeemed a voucher.
        WrongSubscriptionTerritory, // The user tried to redeem on wrong carrier type
        WrongSubscriptionType, // voucher is not appropiate for the processing device type;This means probably due to multi-uses code meant for handset customers but processed using tablet or vice versa
        ForceRequired, //One of the tenders are invalid in the request
        UnsupportedResponseType, // The response is not a valid for this profile
        /// <summary>
        /// UnknownError is value 12; inserting members above it changes its number.
        /// </summary>
        UnknownError //Default don't know what happened with call. Possibly things like ArgumentNull and InvalidCast
    }
}
