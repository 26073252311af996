/*
 * Holds token settings: lifetimes, issuer and audience, exclusion lists and the signing key
 * strings, which are turned into symmetric keys by ASCII encoding.
 */
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace telmeRex.API.Shared.Auth
{
    public class AuthSettings
    {
        public int RegularTokenLifeMinutes { get; init; }

        public int RefreshTokenLifeDays { get; init; }
        public bool RefreshTokenAuthIsActive { get; init; }

        public string Issuer { get; init; } = "telmeRex.example";

        public string Audience { get; init; } = "https://localhost:5001/";

        public int Lifetime { get; init; } = 365;

        /// <summary>
        /// These are comma-separated names and roles; JwtBearerEventsExtension reads the same keys
        /// from the ServicesSettings:AuthSettings section and splits them on commas.
        /// </summary>
        public string ExcludeUsersTokenLifeTimeValidation { get; init; }

        public string ExcludeRolesTokenLifeTimeValidation { get; init; }

        public string Key { get; init; }

        public string NewKey { get; init; }

        [Obsolete("Left for compatibility. Use GetNewSymmetricSecurityKey instead")]
        public SymmetricSecurityKey GetSymmetricSecurityKey()
        {
            return new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Key));
        }

        /// <summary>
        /// Builds a new key object from NewKey on each call.
        /// </summary>
        public SymmetricSecurityKey GetNewSymmetricSecurityKey()
        {
            return new SymmetricSecurityKey(Encoding.ASCII.GetBytes(NewKey));
        }
    }
}
