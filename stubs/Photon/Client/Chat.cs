// Stand-in for Photon Chat's client library (ExitGames.Client.Photon.Chat): the operation and
// parameter codes and the authentication values the game's ChatPeer sends. The code values are
// this stand-in's own (distinct bytes), not the real service's.
namespace ExitGames.Client.Photon.Chat
{
	public class ParameterCode
	{
		public const byte ApplicationId = 1;
		public const byte AppVersion = 2;
		public const byte Region = 3;
		public const byte UserId = 4;
		public const byte Secret = 5;
		public const byte ClientAuthenticationType = 6;
		public const byte ClientAuthenticationParams = 7;
		public const byte ClientAuthenticationData = 8;
	}

	public class OperationCode
	{
		public const byte Authenticate = 1;
	}

	public enum CustomAuthenticationType : byte { Custom, None }

	public class AuthenticationValues
	{
		public CustomAuthenticationType AuthType { get; set; } = CustomAuthenticationType.None;
		public string AuthParameters { get; set; }
		public object AuthPostData { get; set; }
		public string Secret { get; set; }
	}
}
