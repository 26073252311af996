namespace telmeRex.Stubs
{
    public static class VaultStub
    {
        public static void Map(WebApplication app, IConfiguration config) { }
    }
}
