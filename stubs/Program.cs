// Starts one of the stand-ins of this folder (not the real services):
//   dotnet run --project stubs -- iiko|services|vault --urls http://localhost:PORT
namespace telmeRex.Stubs
{
    public static class Program
    {
        public static void Main(string[] args) => StubHost.Build(args[0], args[1..]).Run();
    }
}
