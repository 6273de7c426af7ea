// Stand-in for Photon's client library (ExitGames.Client.Photon): the peer that the chat peer
// derives from. There is no chat server here, so an operation is recorded (queued), not sent.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public enum ConnectionProtocol { Udp, Tcp }

	public enum DebugLevel { OFF, ERROR, WARNING, INFO, ALL }

	public interface IPhotonPeerListener
	{
		void DebugReturn(DebugLevel level, string message);
	}

	public class PhotonPeer
	{
		public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
		{
			Listener = listener;
			UsedProtocol = protocolType;
		}

		public ConnectionProtocol UsedProtocol { get; private set; }
		public DebugLevel DebugOut { get; set; } = DebugLevel.ERROR;
		public IPhotonPeerListener Listener { get; private set; }
		// No key exchange is ever made here.
		public bool IsEncryptionAvailable { get { return false; } }

		// Stand-in side: what OpCustom was last given, and how many operations were queued.
		public byte LastOperationCode { get; private set; }
		public Dictionary<byte, object> LastOperationParameters { get; private set; }
		public bool LastSendReliable { get; private set; }
		public byte LastChannelId { get; private set; }
		public bool LastEncrypt { get; private set; }
		public int OperationCount { get; private set; }

		public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
		{
			LastOperationCode = customOpCode;
			LastOperationParameters = new Dictionary<byte, object>(customOpParameters);
			LastSendReliable = sendReliable;
			LastChannelId = channelId;
			LastEncrypt = encrypt;
			OperationCount++;
			return true;
		}
	}
}
