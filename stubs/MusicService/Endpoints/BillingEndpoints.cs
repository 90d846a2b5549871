// Part of the stand-in for the music web service: billing, a plain stand-in that always answers unpaid:
// offerings from Data/billing.json, no subscription, acquire answers payment required, transactions never complete,
// vouchers are not found. Only a test's own call (MusicServiceHost.Users) may set a user's state otherwise.
using System.Text.Json.Nodes;

namespace GarvaTo.MusicService.Endpoints
{
    public static class BillingEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/subscriptions", Offerings);
            app.MapGet("/users/{userId}/subscriptions", Subscriptions);
            app.MapPost("/users/{userId}/subscriptions", Acquire);
            app.MapDelete("/users/{userId}/subscriptions/{subscriptionId}", Cancel);
            app.MapMethods("/users/{userId}/transactions/{transactionId}", new[] { "HEAD" }, (string userId, string transactionId, HttpContext context, UserStore users) =>
                TransactionStatus(users.UserFor(context, userId), transactionId));
            app.MapMethods("/payments/transactions/{transactionId}", new[] { "HEAD" }, (string transactionId, HttpContext context, UserStore users) =>
                TransactionStatus(users.UserOf(context), transactionId));
            app.MapPost("/users/{userId}/payments", StartPayment);
            app.MapPost("/payments/providers/{provider}", CompletePayment);
            app.MapPost("/users/{userId}/vouchers", (Delegate)RedeemVoucher); // as a Delegate, so that its IResult is executed
        }

        /// <summary>GET subscriptions/?type&amp;freetrialsonly: the offerings of that type ("unknown": all); 404 when none.</summary>
        private static IResult Offerings(HttpContext context, Catalogue catalogue)
        {
            var type = context.Query("type") ?? "unknown";
            var trialsOnly = context.Query("freetrialsonly") == "true";
            var found = catalogue.Section("subscriptionofferings").OfType<JsonObject>()
                .Where(o => (type == "unknown" || (string)o["type"] == type) && (!trialsOnly || (bool)o["freetrial"]))
                .Select(o => o.DeepClone()).ToArray();
            return found.Length == 0 ? Reply.Error(404, "no offerings of type " + type) : Reply.Of(new JsonObject { ["items"] = new JsonArray(found) });
        }

        /// <summary>GET users/{id}/subscriptions/: 200 with the user's subscriptions, 404 when there are none.</summary>
        private static IResult Subscriptions(string userId, HttpContext context, UserStore users)
        {
            var user = users.UserFor(context, userId);

            lock (user)
            {
                if (user.Subscriptions.Count == 0)
                {
                    return Reply.Error(404, "no subscriptions");
                }

                return Reply.Of(new JsonObject
                {
                    ["subscriptions"] = new JsonArray(user.Subscriptions.Values.Select(s => s.DeepClone()).ToArray()),
                    ["subscriptionterritory"] = context.Country(),
                });
            }
        }

        /// <summary>
        /// POST 2.x/users/{id}/subscriptions/: {"type":"acquiresubscription","offeringid","packageid"?...} or {"type":"device","id"}.
        /// Always unpaid: a pending transaction and {"type":"paymentrequired","paymentproductid","transactionid"}, or, for the
        /// URL form (with "sessionid"), {"start","complete"} links of that transaction. 404 for an unknown offering, 400 for a
        /// package that is not the offering's or a body of another type.
        /// </summary>
        private static async Task<IResult> Acquire(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            var type = (string)body?["type"];
            if (type == "device")
            {
                return string.IsNullOrEmpty((string)body["id"]) ? Reply.Error(400, "id required") : PaymentRequired(user, null, null);
            }

            if (type != "acquiresubscription")
            {
                return Reply.Error(400, "an acquiresubscription or device body is required");
            }

            var offering = FindOffering(catalogue, (string)body["offeringid"]);
            if (offering == null)
            {
                return Reply.Error(404, "no offering " + (string)body["offeringid"]);
            }

            var packageId = (string)body["packageid"];
            if (packageId != null && !(offering["packages"] as JsonArray ?? new JsonArray()).Any(p => (string)p["id"] == packageId))
            {
                return Reply.Error(400, "no package " + packageId + " in offering " + (string)offering["id"]);
            }

            if (body["sessionid"] == null)
            {
                return PaymentRequired(user, offering, packageId);
            }

            var transaction = NewTransaction(user, (string)offering["id"], null);
            return Reply.Of(new JsonObject
            {
                ["type"] = "paymentrequired",
                ["start"] = context.BaseUrl() + "payments/transactions/" + transaction,
                ["complete"] = context.BaseUrl() + "users/" + user.Id + "/transactions/" + transaction,
            });
        }

        private static IResult PaymentRequired(UserState user, JsonObject offering, string packageId)
        {
            var offeringId = (string)offering?["id"];
            return Reply.Of(new JsonObject
            {
                ["type"] = "paymentrequired",
                ["offeringid"] = offeringId,
                ["paymentproductid"] = packageId ?? offeringId,
                ["transactionid"] = NewTransaction(user, offeringId, null),
            });
        }

        /// <summary>DELETE 2.x/users/{id}/subscriptions/{subscriptionId}: marks it cancelled (204); 404 when the user has none by that id.</summary>
        private static IResult Cancel(string userId, string subscriptionId, HttpContext context, UserStore users)
        {
            var user = users.UserFor(context, userId);

            lock (user)
            {
                if (!user.Subscriptions.TryGetValue(subscriptionId, out var subscription))
                {
                    return Reply.Error(404, "no subscription " + subscriptionId);
                }

                subscription["status"] = "cancelled";
                return Reply.Status(204);
            }
        }

        /// <summary>HEAD of a transaction of the user: 202 pending, 200 completed, 409 failed, 404 unknown.</summary>
        private static IResult TransactionStatus(UserState user, string transactionId)
        {
            if (user == null)
            {
                return Reply.Status(401);
            }

            lock (user)
            {
                if (!user.Transactions.TryGetValue(transactionId, out var transaction))
                {
                    return Reply.Status(404);
                }

                return Reply.Status((string)transaction["status"] switch { "completed" => 200, "failed" => 409, _ => 202 });
            }
        }

        /// <summary>
        /// POST users/{id}/payments/: {"type":"startpayment","providerid","offeringid","hash","packageid"?}: a pending
        /// transaction; ios: {"type":"iosstartpaymentinfo","itunesproductid","providertransactionid"}, other providers:
        /// {"type":"clientstartpaymentinfo","provider","parameters"}. 404 for an unknown offering, 400 without a hash.
        /// </summary>
        private static async Task<IResult> StartPayment(string userId, HttpContext context, UserStore users, Catalogue catalogue)
        {
            var user = users.UserFor(context, userId);

            var body = await context.ReadJsonAsync();
            if ((string)body?["type"] != "startpayment" || string.IsNullOrEmpty((string)body["hash"]))
            {
                return Reply.Error(400, "a startpayment body with a hash is required");
            }

            var offering = FindOffering(catalogue, (string)body["offeringid"]);
            if (offering == null)
            {
                return Reply.Error(404, "no offering " + (string)body["offeringid"]);
            }

            var provider = (string)body["providerid"];
            var offeringId = (string)offering["id"];
            var transaction = NewTransaction(user, offeringId, provider);
            if (provider == "ios")
            {
                return Reply.Of(new JsonObject
                {
                    ["type"] = "iosstartpaymentinfo",
                    ["itunesproductid"] = (string)body["packageid"] ?? offeringId,
                    ["providertransactionid"] = transaction,
                });
            }

            return Reply.Of(new JsonObject
            {
                ["type"] = "clientstartpaymentinfo",
                ["provider"] = provider,
                ["parameters"] = new JsonObject { ["transactionid"] = transaction, ["offeringid"] = offeringId },
            });
        }

        /// <summary>
        /// POST payments/providers/{provider}: {"providertransactionid","receipt"} of a transaction the user started with that
        /// provider: 202 {"type":"ioscompletepaymentinfo","transactionid","receipt"}; the stand-in verifies no receipt, so the
        /// transaction stays pending. 404 for an unknown transaction, 400 without a receipt.
        /// </summary>
        private static async Task<IResult> CompletePayment(string provider, HttpContext context, UserStore users)
        {
            var user = users.UserOf(context);
            if (user == null)
            {
                return Reply.Error(401, "a user token is required");
            }

            var body = await context.ReadJsonAsync();
            var transactionId = (string)body?["providertransactionid"] ?? string.Empty;
            if (string.IsNullOrEmpty((string)body?["receipt"]))
            {
                return Reply.Error(400, "a receipt is required");
            }

            lock (user)
            {
                if (!user.Transactions.TryGetValue(transactionId, out var transaction) || (string)transaction["provider"] != provider)
                {
                    return Reply.Error(404, "no " + provider + " transaction " + transactionId);
                }
            }

            return Reply.Of(new JsonObject { ["type"] = "ioscompletepaymentinfo", ["transactionid"] = transactionId, ["receipt"] = (string)body["receipt"] }, 202);
        }

        /// <summary>POST users/{id}/vouchers/: {"type":"voucher","code","territory"}: never found (404); 400 without a code.</summary>
        private static async Task<IResult> RedeemVoucher(HttpContext context)
        {
            var body = await context.ReadJsonAsync();
            if ((string)body?["type"] != "voucher" || string.IsNullOrEmpty((string)body["code"]))
            {
                return Reply.Error(400, "a voucher body with a code is required");
            }

            return Reply.Error(404, "no voucher " + (string)body["code"]);
        }

        private static JsonObject FindOffering(Catalogue catalogue, string offeringId)
        {
            return catalogue.Section("subscriptionofferings").OfType<JsonObject>().FirstOrDefault(o => offeringId != null && (string)o["id"] == offeringId);
        }

        /// <summary>A new pending transaction of the user; its id.</summary>
        private static string NewTransaction(UserState user, string offeringId, string provider)
        {
            var id = "tx" + UserStore.NewId(8);
            lock (user)
            {
                user.Transactions[id] = new JsonObject { ["id"] = id, ["offeringid"] = offeringId, ["provider"] = provider, ["status"] = "pending" };
            }

            return id;
        }
    }
}
