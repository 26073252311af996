// The example's messages and the consumers that it hands to AddRabbitMq: each consumer notes what
// it got and on which queue, and the question consumer answers.
using System.Collections.Concurrent;
using MassTransit;

namespace telmeRex.Example
{
    public record ExampleMessage(string Text);
    public record ExampleQuestion(string Text);
    public record ExampleAnswer(string Text);
    public record ReceivedMessage(string Queue, string Text);

    // What the consumers of this process got, whichever bus instance took the message.
    public static class ExampleInbox
    {
        public static readonly ConcurrentQueue<ReceivedMessage> Received = new();

        public static void Note<T>(ConsumeContext<T> context, string text) where T : class =>
            Received.Enqueue(new ReceivedMessage(context.ReceiveContext.InputAddress.AbsolutePath.Trim('/'), text));
    }

    // On its own queue, named by MassTransit after the consumer.
    public class ExampleMessageConsumer : IConsumer<ExampleMessage>, IConsumer<ExampleQuestion>
    {
        public Task Consume(ConsumeContext<ExampleMessage> context)
        {
            ExampleInbox.Note(context, context.Message.Text);
            return Task.CompletedTask;
        }

        public async Task Consume(ConsumeContext<ExampleQuestion> context)
        {
            ExampleInbox.Note(context, context.Message.Text);
            await context.RespondAsync(new ExampleAnswer(context.Message.Text.ToUpperInvariant()));
        }
    }

    // On telmerex-default, the queue that IMessageBus.Send writes to.
    public class DefaultQueueConsumer : IConsumer<ExampleMessage>
    {
        public Task Consume(ConsumeContext<ExampleMessage> context)
        {
            ExampleInbox.Note(context, context.Message.Text);
            return Task.CompletedTask;
        }
    }
}
