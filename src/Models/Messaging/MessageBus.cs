/*
 * Wraps MassTransit behind IMessageBus. Publish delivers to every consumer subscribed to the
 * message type, Send puts the message on one fixed queue whatever its type, and Request waits for
 * a typed reply.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;
using MassTransit;

namespace telmeRex.API.Shared.Models.Messaging
{
    public class MessageBus : IMessageBus
    {
        private readonly IPublishEndpoint _publishEndpoint;
        private readonly ISendEndpointProvider _sendEndpointProvider;
        private readonly IBus _bus;

        public MessageBus(IPublishEndpoint publishEndpoint, ISendEndpointProvider sendEndpointProvider,
            IBus bus)
        {
            _publishEndpoint = publishEndpoint;
            _sendEndpointProvider = sendEndpointProvider;
            _bus = bus;
        }

        public async Task Publish<T>(T message, CancellationToken cancellationToken = default) where T : class
        {
            await _publishEndpoint.Publish(message, cancellationToken);
        }

        public async Task Send<T>(T message, CancellationToken cancellationToken = default) where T : class
        {
            // Every message type goes to the telmerex-default queue, so a receive endpoint there
            // gets them all.
            var endpoint = await _sendEndpointProvider.GetSendEndpoint(new Uri("queue:telmerex-default"));
            await endpoint.Send(message, cancellationToken);
        }

        /// <summary>
        /// Faults and timeouts surface as exceptions from GetResponse, not as a response.
        /// </summary>
        public async Task<Response<TResponse>> Request<TRequest, TResponse>(TRequest request, CancellationToken cancellationToken = default)
            where TRequest : class where TResponse : class
        {
            var client = _bus.CreateRequestClient<TRequest>();
            return await client.GetResponse<TResponse>(request, cancellationToken);
        }
    }
}
