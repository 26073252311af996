/*
 * Enumerates HTTP methods, each carrying a Description attribute with a readable explanation.
 */
using System.ComponentModel;

namespace telmeRex.API.Shared.RestApi;

/// <summary>
/// Enum describing HTTP verbs.
/// Each value is a distinct power of two from 1 to 64, so members can be combined as bits.
/// Declaration order differs from value order: Head is 16, Patch 32 and Options 64.
/// </summary>
public enum HttpVerbs
{
    /// <summary>
    /// Requests that a specified URI be deleted.
    /// </summary>
    [Description( "Requests that a specified URI be deleted." )]
    Delete = 8,

    /// <summary>
    /// Retrieves the information or entity that is identified by the URI of the request.
    /// </summary>
    [Description( "Retrieves the information or entity that is identified by the URI of the request." )]
    Get = 1,

    /// <summary>
    /// Retrieves the message headers for the information or entity that is identified by the URI of the request.
    /// </summary>
    [Description( "Retrieves the message headers for the information or entity that is identified by the URI of the request." )]
    Head = 16,

    /// <summary>
    /// Represents a request for information about the communication options available on the request/response chain identified by the Request-URI.
    /// </summary>
    [Description( "Represents a request for information about the communication options available on the request/response chain identified by the Request-URI." )]
    Options = 64,

    /// <summary>
    /// Requests that a set of changes described in the request entity be applied to the resource identified by the Request- URI.
    /// </summary>
    [Description( "Requests that a set of changes described in the request entity be applied to the resource identified by the Request- URI." )]
    Patch = 32,

    /// <summary>
    /// Posts a new entity as an addition to a URI.
    /// </summary>
    [Description( "Posts a new entity as an addition to a URI." )]
    Post = 2,

    /// <summary>
    /// Replaces an entity that is identified by a URI.
    /// </summary>
    [Description( "Replaces an entity that is identified by a URI." )]
    Put = 4
};
