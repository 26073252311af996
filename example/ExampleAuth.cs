// What the example hands the library for its auth filters (in-memory users and devices, as a
// service would hand in its own stores), and the signer of local tokens that the README's
// `sign-token` command and the tests use; there is no sign-in server here.
using System.Security.Claims;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using telmeRex.API.Shared.Auth;
using telmeRex.API.Shared.Models;

namespace telmeRex.Example
{
    public class ExampleUserGetService : IUserGetService
    {
        private readonly Dictionary<string, UserModel> users = new[]
        {
            new UserModel { Id = 1, Name = "alice", Roles = "User", NewId = Guid.Parse("5b2f7a86-1c7e-4f3b-9a61-3f2d8e4b7c01") },
            new UserModel { Id = 2, Name = "bob", Roles = "User", UserIsDeleted = true },
            new UserModel { Id = 3, Name = "cook", Roles = "User,CH", StaffIsDeleted = false },
            new UserModel { Id = 4, Name = "former-cook", Roles = "User,CH", StaffIsDeleted = true },
            new UserModel { Id = 5, Name = "new-cook", Roles = "User,CH" }
        }.ToDictionary(u => u.Name);

        public UserModel GetByUserName(string username) => users.GetValueOrDefault(username)!;
    }

    public class ExampleDeviceService : IDeviceService
    {
        private readonly Dictionary<string, DeviceModel> devices = new[]
        {
            new DeviceModel { Id = 1, SerialNumber = "T-100", IsQrPaymentActive = true },
            new DeviceModel { Id = 2, SerialNumber = "T-200", IsQrPaymentActive = false },
            new DeviceModel { Id = 3, SerialNumber = "T-300", IsQrPaymentActive = true, IsDeleted = true }
        }.ToDictionary(d => d.SerialNumber);

        private readonly HashSet<int> terminalRestaurants = [1, 2];

        public DeviceModel GetDevice(string serialNumber) => devices.GetValueOrDefault(serialNumber)!;

        public bool IsRestaurantAvailableForTerminal(int restaurantId) => terminalRestaurants.Contains(restaurantId);
    }

    public static class TokenSigner
    {
        /// <summary>A token signed with AuthSettings:NewKey, its claims named as ClaimTypes names them.</summary>
        public static string Sign(AuthSettings settings, string name, string role, double minutes, params (string Type, string Value)[] claims)
        {
            var subject = new ClaimsIdentity([new Claim(ClaimTypes.Name, name), new Claim(ClaimTypes.Role, role), .. claims.Select(c => new Claim(c.Type, c.Value))]);
            return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Subject = subject,
                Issuer = settings.Issuer,
                Audience = settings.Audience,
                Expires = DateTime.UtcNow.AddMinutes(minutes),
                SigningCredentials = new SigningCredentials(settings.GetNewSymmetricSecurityKey(), SecurityAlgorithms.HmacSha256)
            });
        }
    }
}
