// Stand-in for the maker's Clients.Keycloak, a sign-in service client: not rebuilt here.
namespace Clients.Keycloak
{
    public interface IKeycloakAuthClient
    {
    }
}
