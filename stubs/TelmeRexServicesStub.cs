namespace telmeRex.Stubs
{
    public static class TelmeRexServicesStub
    {
        public static void Map(WebApplication app, IConfiguration config) { }
    }
}
