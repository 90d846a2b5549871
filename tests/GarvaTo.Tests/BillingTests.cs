/*
 * Drives the client's billing calls against the shared in-process service. The first test follows
 * one signed-in user from offerings through acquiring, starting and completing a payment to a
 * voucher, with no billing state set, so every transaction it opens stays in progress. The second
 * writes subscriptions and transactions straight into the user's state, then reads, cancels and
 * queries them through the client. The third checks the argument rules that throw and the status
 * codes for refused offerings.
 */
using System.Net;
using System.Text.Json.Nodes;
using GarvaTo.MusicService;
using GarvaTo.Private.Types.Account;
using GarvaTo.Private.Types.Acquire;
using GarvaTo.Private.Types.Payments;
using GarvaTo.Types;
using Xunit;

namespace GarvaTo.Tests;

/// <summary>Billing against the in-process service, which always answers unpaid unless a test sets a user's state.</summary>
public class BillingTests : IClassFixture<ServiceFixture>
{
    /// <summary>
    /// xUnit builds one fixture for the whole class; each test gets its user from its own
    /// SignedInAsync call.
    /// </summary>
    private readonly ServiceFixture _service;

    public BillingTests(ServiceFixture service) => _service = service;

    [Fact]
    public async Task BillingAnswersUnpaidFromOfferingsToVoucher()
    {
        var (client, _) = await _service.SignedInAsync();

        var offerings = (await client.GetSubscriptionOfferingsAsync(SubscriptionType.PremiumTier)).Result.Offerings;
        Assert.Equal(new[] { "o1", "o2" }, offerings.Select(o => o.Id));
        Assert.Equal((4.99, "GBP", true, "Unlimited"), (offerings[0].PriceValue, offerings[0].PriceCurrency, offerings[0].Repeats, offerings[0].ProductName));
        Assert.Equal(new[] { "o2" }, (await client.GetSubscriptionOfferingsAsync(freeTrialsOnly: true)).Result.Offerings.Select(o => o.Id));
        var noCredit = await client.GetSubscriptionOfferingsAsync(SubscriptionType.Credit);
        // A type with no offerings is answered 404, yet Offerings is still an empty list, not
        // null, so Count reads 0.
        Assert.Equal((HttpStatusCode.NotFound, 0), (noCredit.StatusCode, noCredit.Result.Offerings.Count));

        var none = await client.GetUserSubscriptionsAsync();
        Assert.True(none.Succeeded);
        Assert.Empty(none.Result.Subscriptions);

        // The reply echoes the offering, the package and the previous length of 30. Its
        // transaction id is then polled both ways: false from the bool call and InProgress from
        // the status call. An id never issued reads NotFound.
        var acquired = (await client.AcquireSubscriptionAsync("o1", "p1-yearly", platform: Platform.Android, currentSubscriptionLength: 30)).Result;
        Assert.Equal(("o1", "p1-yearly", 30), (acquired.OfferingId, acquired.PaymentProductId, acquired.PreviousSubscriptionLength));
        Assert.False((await client.GetTransactionStatusAsync(acquired.TransactionId)).Result);
        Assert.Equal(TransactionStatus.InProgress, (await client.PaymentTransactionStatusAsync(acquired.TransactionId)).Result);
        Assert.Equal(TransactionStatus.NotFound, (await client.PaymentTransactionStatusAsync("tx-unknown")).Result);

        var byDevice = (await client.AcquireSubscriptionByDeviceAsync("device-1")).Result;
        Assert.False((await client.GetTransactionStatusAsync(byDevice.TransactionId)).Result);

        // Both URLs are built on the service's own base address: the start URL names a payments
        // transaction and the end URL a users path.
        var urls = (await client.AcquireSubscriptionUrlAsync("o3", "session-1", "device-1", "p3-monthly", "gb")).Result;
        Assert.StartsWith(_service.Url + "payments/transactions/tx", urls.StartUrl);
        Assert.StartsWith(_service.Url + "users/", urls.EndUrl);

        var started = (await client.StartPaymentAsync("o1", "hash-1", ProviderId.Ios, Platform.Ios, packageId: "p1-monthly")).Result;
        Assert.Equal(("iosstartpaymentinfo", "p1-monthly"), (started.Type, started.ProductIdentifier));
        // Completing echoes the provider transaction id and the receipt, yet that id's status
        // stays InProgress.
        var completed = await client.CompletePaymentAsync(started.ProviderTransactionId, "receipt-1");
        Assert.Equal(("ioscompletepaymentinfo", started.ProviderTransactionId, "receipt-1"), (completed.Result.Type, completed.Result.TransactionId, completed.Result.Receipt));
        Assert.Equal(TransactionStatus.InProgress, (await client.PaymentTransactionStatusAsync(started.ProviderTransactionId)).Result);
        // A Junotele start returns provider parameters instead of iOS fields, with the offering id
        // under "offeringid".
        var client2 = (await client.StartPaymentAsync("o3", "hash-2", ProviderId.Junotele)).Result;
        Assert.Equal(("junotele", "o3"), (client2.Provider, client2.Parameters["offeringid"]));

        var voucher = await client.RedeemVoucherAsync("FREE-MONTH", Platform.Android, outcomes: new[] { RedeemVoucherOutcome.Subscription });
        // An unknown code comes back as a 404 response whose result is VoucherNotFound.
        Assert.Equal((HttpStatusCode.NotFound, RedeemVoucherResult.VoucherNotFound), (voucher.StatusCode, voucher.Result.Result));
    }

    [Fact]
    public async Task SubscriptionsAndTransactionsSetByTheTestAreReadAndCancelled()
    {
        var (client, auth) = await _service.SignedInAsync();
        // The user is found in the store behind the service's URL and written under lock (user),
        // as UserState requires for its collections. The next client call reads these entries.
        var user = MusicServiceHost.Users(_service.Url).Find(auth.UserId);
        lock (user)
        {
            user.Subscriptions["s1"] = new JsonObject { ["id"] = "s1", ["status"] = "active", ["packageid"] = "p1-monthly", ["validity"] = new JsonObject { ["expires"] = "2030-01-01T00:00:00Z" } };
            user.Transactions["t-done"] = new JsonObject { ["id"] = "t-done", ["status"] = "completed" };
            user.Transactions["t-failed"] = new JsonObject { ["id"] = "t-failed", ["status"] = "failed" };
        }

        // The raw JSON written above is read back typed: "active" becomes Active and the expiry
        // string becomes a DateTime whose year is checked.
        var active = (await client.GetUserSubscriptionsAsync()).Result;
        Assert.Equal(("s1", SubscriptionStatus.Active, "gb"), (active.Subscriptions.Single().Id, active.Subscriptions.Single().Status, active.SubscriptionTerritory));
        Assert.Equal(2030, active.Subscriptions.Single().Validity.Expires.Year);

        // Cancelling answers 204, and the stored status then reads Cancelled. An id the user
        // lacks, s2, gives a failed 404.
        Assert.Equal(HttpStatusCode.NoContent, (await client.CancelUserSubscriptionAsync("s1")).StatusCode);
        Assert.Equal(SubscriptionStatus.Cancelled, (await client.GetUserSubscriptionsAsync()).Result.Subscriptions.Single().Status);
        var unknown = await client.CancelUserSubscriptionAsync("s2");
        Assert.Equal((false, HttpStatusCode.NotFound), (unknown.Succeeded, unknown.StatusCode));

        // A "completed" transaction is true and CompletedSuccessfully. A "failed" one is
        // TransactionFailed, and the bool call does not succeed for it at all.
        Assert.True((await client.GetTransactionStatusAsync("t-done")).Result);
        Assert.Equal(TransactionStatus.CompletedSuccessfully, (await client.PaymentTransactionStatusAsync("t-done")).Result);
        Assert.Equal(TransactionStatus.TransactionFailed, (await client.PaymentTransactionStatusAsync("t-failed")).Result);
        Assert.False((await client.GetTransactionStatusAsync("t-failed")).Succeeded);
    }

    [Fact]
    public async Task AcquireRefusesAMissingOfferingOrPackageUnlessAFreeTrial()
    {
        var (client, _) = await _service.SignedInAsync();

        // A null offering always throws. A null package throws only when freeTrial is false, as
        // the trial on o2 below shows.
        var noOffering = await Assert.ThrowsAsync<ArgumentException>(() => client.AcquireSubscriptionAsync(null, "p1-monthly"));
        Assert.Equal("Offering Id must be set", noOffering.Message);
        var noPackage = await Assert.ThrowsAsync<ArgumentException>(() => client.AcquireSubscriptionAsync("o1", null));
        Assert.Equal("Package Id must be set if not a free trial", noPackage.Message);

        var trial = await client.AcquireSubscriptionAsync("o2", null, freeTrial: true);
        Assert.NotNull(trial.Result.TransactionId);
        // The service refuses the unknown offering o9 with 404, and o3 paired with p1-monthly with
        // 400.
        Assert.Equal(HttpStatusCode.NotFound, (await client.AcquireSubscriptionAsync("o9", "p1-monthly")).StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, (await client.AcquireSubscriptionAsync("o3", "p1-monthly")).StatusCode);
    }
}
