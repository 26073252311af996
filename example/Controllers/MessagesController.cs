// Example routes over the library's message bus: publish, send and request go through RabbitMQ
// to the example's own consumers, and the inbox shows what they got.
using Microsoft.AspNetCore.Mvc;
using telmeRex.API.Shared.Models.Messaging;

namespace telmeRex.Example.Controllers
{
    [ApiController]
    [Route("messages")]
    public class MessagesController : ControllerBase
    {
        private readonly IMessageBus bus;

        public MessagesController(IMessageBus bus) => this.bus = bus;

        [HttpPost("publish")]
        public async Task<IActionResult> Publish(ExampleMessage message)
        {
            await bus.Publish(message);
            return Ok(message);
        }

        [HttpPost("send")]
        public async Task<IActionResult> Send(ExampleMessage message)
        {
            await bus.Send(message);
            return Ok(message);
        }

        [HttpPost("request")]
        public async Task<IActionResult> Ask(ExampleQuestion question) =>
            Ok((await bus.Request<ExampleQuestion, ExampleAnswer>(question)).Message);

        [HttpGet("inbox")]
        public IActionResult Inbox() => Ok(ExampleInbox.Received.ToArray());
    }
}
