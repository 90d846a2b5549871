/*
 * Billing calls of the client. Each interface member has one MusicClient method that copies its
 * arguments onto a new command object, awaits PrepareAsync on it, then awaits the command's
 * InvokeAsync and returns that result unchanged. No argument is checked or altered here, so nulls,
 * empty strings and enum defaults such as Platform.NotSet or SubscriptionType.Unknown reach the
 * command exactly as given. The PrepareAsync await keeps the caller's synchronization context,
 * while the InvokeAsync await is configured not to.
 */
using System.Threading.Tasks;
using GarvaTo.Private.Commands.Acquire;
using GarvaTo.Private.Commands.Payments;
using GarvaTo.Private.Commands.Subscriptions;
using GarvaTo.Private.Types.Account;
using GarvaTo.Private.Types.Acquire;
using GarvaTo.Private.Types.Payments;
using GarvaTo.Types;

namespace GarvaTo
{
    public partial interface IMusicClient
    {
        /// <summary>
        /// Gets the subscription offerings of a type (Unknown: all), free trials only if asked.
        /// </summary>
        Task<Response<PremiumOfferings>> GetSubscriptionOfferingsAsync(SubscriptionType type = SubscriptionType.Unknown, bool freeTrialsOnly = false, string mcc = null, string mnc = null);

        /// <summary>
        /// Gets the user's subscriptions; none gives an empty result.
        /// </summary>
        Task<Response<SubscriptionResponse>> GetUserSubscriptionsAsync(bool allTerritories = false, string deviceId = null);

        /// <summary>
        /// Asks to acquire a subscription to an offering (a package is needed unless it is a free trial).
        /// </summary>
        Task<Response<AcquireSubscriptionResponse>> AcquireSubscriptionAsync(string offeringId, string packageId, bool freeTrial = false, Platform platform = Platform.NotSet, string mcc = null, string mnc = null, Flow flow = Flow.None, int currentSubscriptionLength = 0);

        /// <summary>
        /// Asks to acquire a subscription for a device.
        /// </summary>
        Task<Response<AcquireSubscriptionResponse>> AcquireSubscriptionByDeviceAsync(string deviceId, int currentSubscriptionLength = 0);

        /// <summary>
        /// Asks for the start and complete URLs of a subscription purchase; null when the request fails.
        /// </summary>
        Task<Response<AcquireSubscriptionUrl>> AcquireSubscriptionUrlAsync(string offeringId, string sessionId, string deviceId, string packageId, string territory = null, Platform platform = Platform.NotSet, string mnc = null);

        /// <summary>
        /// Cancels one of the user's subscriptions.
        /// </summary>
        Task<Response<string>> CancelUserSubscriptionAsync(string subscriptionId);

        /// <summary>
        /// Gets whether one of the user's transactions has completed.
        /// </summary>
        Task<Response<bool>> GetTransactionStatusAsync(string transactionId);

        /// <summary>
        /// Gets the status of a payment transaction.
        /// </summary>
        Task<Response<TransactionStatus>> PaymentTransactionStatusAsync(string transactionId);

        /// <summary>
        /// Starts the payment of an offering with a provider.
        /// </summary>
        Task<Response<StartPaymentResponse>> StartPaymentAsync(string offeringId, string hash, ProviderId providerId = ProviderId.Ios, Platform platform = Platform.NotSet, string sessionHash = null, string mcc = null, string mnc = null, string packageId = null, bool? isConnectionWifi = null, string manufacturer = null);

        /// <summary>
        /// Completes a payment with the provider's transaction id and receipt.
        /// </summary>
        Task<Response<CompletePaymentResponse>> CompletePaymentAsync(string providerTransactionId, string receipt, ProviderId providerId = ProviderId.Ios, string sessionHash = null);

        /// <summary>
        /// Redeems a voucher code for the user.
        /// </summary>
        Task<Response<RedeemVoucherResponse>> RedeemVoucherAsync(string voucherCode, Platform? platform = null, bool? force = null, RedeemVoucherOutcome[] outcomes = null);
    }

    public sealed partial class MusicClient
    {
        #region Billing

        /// <summary>
        /// All four values, defaults included, go straight onto the command; null mcc and mnc stay
        /// null rather than becoming empty strings.
        /// </summary>
        public async Task<Response<PremiumOfferings>> GetSubscriptionOfferingsAsync(SubscriptionType type = SubscriptionType.Unknown, bool freeTrialsOnly = false, string mcc = null, string mnc = null)
        {
            var command = await this.PrepareAsync(new GetSubscriptionOfferingsCommand { Type = type, FreeTrialsOnly = freeTrialsOnly, Mcc = mcc, Mnc = mnc });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Both filters are copied unchanged; a null deviceId is passed through as null.
        /// </summary>
        public async Task<Response<SubscriptionResponse>> GetUserSubscriptionsAsync(bool allTerritories = false, string deviceId = null)
        {
            var command = await this.PrepareAsync(new GetUserSubscriptionsCommand { AllTerritories = allTerritories, DeviceId = deviceId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<AcquireSubscriptionResponse>> AcquireSubscriptionAsync(string offeringId, string packageId, bool freeTrial = false, Platform platform = Platform.NotSet, string mcc = null, string mnc = null, Flow flow = Flow.None, int currentSubscriptionLength = 0)
        {
            // packageId is not checked against freeTrial here, so a null package for a paid
            // offering is only rejected, if at all, beyond this method. A
            // currentSubscriptionLength of 0 is sent like any other value.
            var command = await this.PrepareAsync(new AcquireSubscriptionCommand
            {
                OfferingId = offeringId,
                PackageId = packageId,
                FreeTrial = freeTrial,
                Platform = platform,
                Mcc = mcc,
                Mnc = mnc,
                Flow = flow,
                CurrentSubscriptionLength = currentSubscriptionLength
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<AcquireSubscriptionResponse>> AcquireSubscriptionByDeviceAsync(string deviceId, int currentSubscriptionLength = 0)
        {
            // Only a device id and the current length are set; no offering, package or platform is
            // given on this path.
            var command = await this.PrepareAsync(new AcquireSubscriptionByDeviceCommand { DeviceId = deviceId, CurrentSubscriptionLength = currentSubscriptionLength });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<AcquireSubscriptionUrl>> AcquireSubscriptionUrlAsync(string offeringId, string sessionId, string deviceId, string packageId, string territory = null, Platform platform = Platform.NotSet, string mnc = null)
        {
            // territory null and Platform.NotSet are passed unchanged. Unlike
            // AcquireSubscriptionAsync, this call carries only mnc, with no mcc.
            var command = await this.PrepareAsync(new AcquireSubscriptionUrlCommand
            {
                OfferingId = offeringId,
                SessionId = sessionId,
                DeviceId = deviceId,
                PackageId = packageId,
                Territory = territory,
                Platform = platform,
                Mnc = mnc
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<string>> CancelUserSubscriptionAsync(string subscriptionId)
        {
            // The command's string result is returned as is; a null or empty subscriptionId is not
            // checked before PrepareAsync.
            var command = await this.PrepareAsync(new CancelUserSubscriptionCommand { SubscriptionId = subscriptionId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<bool>> GetTransactionStatusAsync(string transactionId)
        {
            // Differs from PaymentTransactionStatusAsync only in the command built and the result
            // type: a bool here, a TransactionStatus there.
            var command = await this.PrepareAsync(new GetTransactionStatusCommand { TransactionId = transactionId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<TransactionStatus>> PaymentTransactionStatusAsync(string transactionId)
        {
            var command = await this.PrepareAsync(new PaymentTransactionStatusCommand { TransactionId = transactionId });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<StartPaymentResponse>> StartPaymentAsync(string offeringId, string hash, ProviderId providerId = ProviderId.Ios, Platform platform = Platform.NotSet, string sessionHash = null, string mcc = null, string mnc = null, string packageId = null, bool? isConnectionWifi = null, string manufacturer = null)
        {
            // Ten values are copied one to one. providerId defaults to Ios, and a null
            // isConnectionWifi stays null rather than turning into false.
            var command = await this.PrepareAsync(new StartPaymentCommand
            {
                OfferingId = offeringId,
                Hash = hash,
                ProviderId = providerId,
                Platform = platform,
                SessionHash = sessionHash,
                Mcc = mcc,
                Mnc = mnc,
                PackageId = packageId,
                IsConnectionWifi = isConnectionWifi,
                Manufacturer = manufacturer
            });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<CompletePaymentResponse>> CompletePaymentAsync(string providerTransactionId, string receipt, ProviderId providerId = ProviderId.Ios, string sessionHash = null)
        {
            // sessionHash is optional here, as in StartPaymentAsync; the receipt string is copied
            // without any inspection.
            var command = await this.PrepareAsync(new CompletePaymentCommand { ProviderTransactionId = providerTransactionId, Receipt = receipt, ProviderId = providerId, SessionHash = sessionHash });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        public async Task<Response<RedeemVoucherResponse>> RedeemVoucherAsync(string voucherCode, Platform? platform = null, bool? force = null, RedeemVoucherOutcome[] outcomes = null)
        {
            // Unlike the other billing calls, platform is nullable, so null rather than
            // Platform.NotSet reaches the command. A null outcomes array is passed as null, not as
            // an empty array.
            var command = await this.PrepareAsync(new RedeemVoucherCommand { VoucherCode = voucherCode, Platform = platform, Force = force, Outcomes = outcomes });
            return await command.InvokeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
