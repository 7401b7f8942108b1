// Stand-in for the maker's TerminalService.Sdk, the client of the terminal server: a plain type, no server is called.
// It stands in for the message-bus connection and registers nothing.
using Autofac;

namespace TerminalService.Sdk.RabbitMQ
{
    public class RabbitMQClientModule : Module
    {
    }
}
