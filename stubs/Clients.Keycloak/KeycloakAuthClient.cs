// Stand-in for the maker's Clients.Keycloak, a sign-in service client: it keeps its options and signs in nowhere.
using Clients.Keycloak.Models;

namespace Clients.Keycloak
{
    public class KeycloakAuthClient : IKeycloakAuthClient
    {
        private readonly KeycloakClientOptions _options;

        public KeycloakAuthClient(KeycloakClientOptions options)
        {
            _options = options;
        }
    }
}
