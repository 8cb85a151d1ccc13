/*
 * Platform service contract to save, read and delete a stored username, password and auth token.
 */
namespace Enterprise.Utils.DependencyServices
{
    public interface IAccountManager
    {
        void SaveCredentials(string username, string password, string authToken);
        void DeleteCredentials();
        string GetAuthToken();
        string GetUsername();
        string GetPassword();
    }
}
