// Stand-in for the maker's Clients.Keycloak: the sign-in client's options.
namespace Clients.Keycloak.Models
{
    public class KeycloakClientOptions
    {
        public string Server { get; set; }
        public string Realm { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
    }
}
