/*
 * Prepares what outgoing HTTP calls rely on. The incoming Authorization header is registered for
 * header propagation, and ApiDomainsSettings is bound from configuration and exposed through two
 * interfaces, next to the scoped token and authorization-data services.
 */
using Microsoft.AspNetCore.HeaderPropagation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using telmeRex.API.Shared.Models;

namespace telmeRex.API.Shared.Extensions;

public static partial class IServiceCollectionExtensions
{
}
