// Stand-in for the game's server: its access tokens, JSON web tokens (HS256) signed with a key
// made when the server starts. "sub" is the account's id, "exp" the end of the token's day.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Tokens
    {
        public static readonly TimeSpan Lifetime = TimeSpan.FromHours(24);

        private readonly byte[] key = RandomNumberGenerator.GetBytes(32);

        public string Issue(Guid accountId)
        {
            var header = Encode(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            var claims = new JObject
            {
                { "sub", accountId.ToString() },
                { "exp", DateTimeOffset.UtcNow.Add(Lifetime).ToUnixTimeSeconds() }
            };
            var payload = Encode(Encoding.UTF8.GetBytes(claims.ToString(Newtonsoft.Json.Formatting.None)));
            return header + "." + payload + "." + Sign(header + "." + payload);
        }

        /// <summary>The account of a valid, unexpired token ("bearer " in front is allowed); else null.</summary>
        public Guid? Validate(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            if (token.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase))
            {
                token = token.Substring(7).Trim();
            }
            var parts = token.Split('.');
            if (parts.Length != 3 || !CryptographicOperations.FixedTimeEquals(
                    Encoding.ASCII.GetBytes(Sign(parts[0] + "." + parts[1])), Encoding.ASCII.GetBytes(parts[2])))
            {
                return null;
            }
            try
            {
                var claims = JObject.Parse(Encoding.UTF8.GetString(Decode(parts[1])));
                if (DateTimeOffset.FromUnixTimeSeconds((long)claims["exp"]) <= DateTimeOffset.UtcNow)
                {
                    return null;
                }
                return Guid.Parse((string)claims["sub"]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string Sign(string data)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return Encode(hmac.ComputeHash(Encoding.ASCII.GetBytes(data)));
            }
        }

        private static string Encode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] Decode(string text)
        {
            text = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
        }
    }
}
