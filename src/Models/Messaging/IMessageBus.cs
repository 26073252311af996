/*
 * A messaging abstraction over MassTransit: Publish and Send deliver a message without a reply,
 * and Request waits for a reply wrapped in MassTransit's Response<TResponse>. All three accept a
 * cancellation token.
 */
using MassTransit;

namespace telmeRex.API.Shared.Models.Messaging
{
    public interface IMessageBus
    {
        Task Publish<T>(T message, CancellationToken cancellationToken = default)
            where T : class;

        Task Send<T>(T message, CancellationToken cancellationToken = default)
            where T : class;

        Task<Response<TResponse>> Request<TRequest, TResponse>(TRequest request,
            CancellationToken cancellationToken = default)
            where TRequest : class
            where TResponse : class;
    }
}
