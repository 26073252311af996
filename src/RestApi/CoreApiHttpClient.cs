/*
 * Targets the core API at ApiDomainsSettings.CoreApi and adds typed calls for checking whether a
 * customer can pay, charging a payment card and listing accessible clients. Each call builds a
 * relative v3 URL or body and sends it through the inherited GetWithRetry or PostWithRetry, and
 * GET results are wrapped in ApiResultWrapper.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using telmeRex.API.Shared.Models;
using telmeRex.API.Shared.Models.Payments;
using telmeRex.API.Shared.Models.User;
using telmeRex.Common;

namespace telmeRex.API.Shared.RestApi;

public sealed partial class CoreApiHttpClient : TelmeRexApiHttpClient
{
    protected override string BaseAddress => ApiDomainsSettings.CoreApi;

    public CoreApiHttpClient(HttpClient httpClient,
        IApiDomainsSettings apiDomainsSettings,
        IApiAuthorizationTokens tokens,
        IApiAuthorizationData authorizationData)
        : base(httpClient, apiDomainsSettings, tokens, authorizationData)
    {
    }

    public async Task<ApiResultWrapper<PaymentOpportunityModel>> CheckCustomerPaymentOpportunityAsync(decimal sum,
        Guid restaurantId,
        CateringPointProductType productId,
        Guid? userId = null,
        DateTime? dateTimeUtc = null)
    {
        // Invariant culture writes the sum with a dot, so 12.50m becomes sum=12.50. productId is
        // written as its enum name, or as its number if undefined.
        var url = $"v3/payments/check-customer-payment-opportunity?" +
            $"sum={sum.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}&restaurantId={restaurantId}&productId={productId}";

        if (userId.HasValue)
            url += $"&&userId={userId}";
        // The Z is literal text whatever the value's Kind, so callers must pass a UTC time.
        if (dateTimeUtc.HasValue)
            url += $"&dateTimeUtc={dateTimeUtc.Value.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)}";

        return new ApiResultWrapper<PaymentOpportunityModel>(await GetWithRetry(url));
    }

    public async Task<IApiResult> PayByCardAsync(string uid, int amount, Guid externalId)
    {
        // The property names of the anonymous object become the JSON field names of the body.
        var payByCardModel = new
        {
            uid,
            amount,
            externalId
        };

        return await PostWithRetry(payByCardModel, "v3/transactions/pay-by-card");
    }

    public async Task<ApiResultWrapper<AccessibleClientModel[]>> GetAccessibleClientsAsync()
    {
        return new ApiResultWrapper<AccessibleClientModel[]>(await GetWithRetry("v3/user/accessible-clients"));
    }
}
