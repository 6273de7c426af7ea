// Stand-in for BestHTTP's authentication credentials (BestHTTP.Authentication.Credentials): a user
// name and password that HTTPRequest sends as a Basic Authorization header.
namespace BestHTTP.Authentication
{
	public class Credentials
	{
		public string UserName { get; private set; }
		public string Password { get; private set; }

		public Credentials(string userName, string password)
		{
			UserName = userName;
			Password = password;
		}
	}
}
