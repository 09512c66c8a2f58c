/*
 * Holds a reply that carries either an error message or an access token string.
 */
namespace Assets._GarvoVoLibs.Net.AccessToken
{
    public class AccessTokenReply
    {
        public string Error { get; set; }

        public string AccessToken { get; set; }
    }
}
