using System;
using System.Collections.Generic;


namespace ExitGames.Client.Photon.Chat
{
    /// <summary>
    /// Common base class for the Chat-Client's peer (used for the Name Server and each assigned Chat Server).
    /// </summary>
    internal class ChatPeer: PhotonPeer
    {
        #region Constructors, Factory, Destructors etc.
        /// <summary>Creates a Chat Peer that supports the Protocol for Name Server.</summary>
        /// <param name="listener">The IPhotonPeerListener interface will get all responses and events.</param>
        /// <param name="protocol">Chat only works with UDP atm.</param>
        public ChatPeer(IPhotonPeerListener listener, ConnectionProtocol protocol) : base(listener, protocol) { }
        #endregion

        /// <summary>
        /// Checks whether the given protocol matches the one this peer uses.
        /// </summary>
        /// <param name="address">The address for the AppId of the peer's application.</param>
        /// <param name="protocol"></param>
        /// <returns>True if the protocol matches the peer's protocol.</returns>
        public bool Connect(string address, ConnectionProtocol protocol)
        {
            // Only compares protocols; it opens no connection, so callers must not treat true as
            // connected.
            if (this.UsedProtocol != protocol)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Request authentication and possibly assignment to a Chat Server.
        /// </summary>
        public bool AuthenticateOnNameServer(string appId, string appVersion, string region, string userId, AuthenticationValues authValues)
        {
            // Logged through the listener, and only when debug output is at INFO or above.
            if (this.DebugOut >= DebugLevel.INFO)
            {
                this.Listener.DebugReturn(DebugLevel.INFO, "OpAuthenticate()");
            }

            // AppVersion, AppId and Region are always sent, even when null.
            Dictionary<byte, object> opParameters = new Dictionary<byte, object>();
            opParameters[(byte)ParameterCode.AppVersion] = appVersion;
            opParameters[(byte)ParameterCode.ApplicationId] = appId;
            opParameters[(byte)ParameterCode.Region] = region; // Request region specific Master Server

            // shortcut, if user id is set
            if (!String.IsNullOrEmpty(userId))
            {
                // The user id is sent only when non-empty; otherwise the key is left out entirely.
                opParameters[(byte)ParameterCode.UserId] = userId;
            }

            // Custom authentication fields are added only for a type other than None.
            if (authValues != null && authValues.AuthType != CustomAuthenticationType.None)
            {
                opParameters[(byte) ParameterCode.ClientAuthenticationType] = (byte) authValues.AuthType;
                if (!string.IsNullOrEmpty(authValues.Secret))
                {
                    // A non-empty Secret is sent on its own, and the params and post data are then
                    // never sent.
                    opParameters[(byte) ParameterCode.Secret] = authValues.Secret;
                }
                else
                {
                    if (!string.IsNullOrEmpty(authValues.AuthParameters))
                    {
                        opParameters[(byte) ParameterCode.ClientAuthenticationParams] = authValues.AuthParameters;
                    }
                    if (authValues.AuthPostData != null)
                    {
                        opParameters[(byte) ParameterCode.ClientAuthenticationData] = authValues.AuthPostData;
                    }
                }
            }


            // request authentication on Name Server
            return this.OpCustom((byte)OperationCode.Authenticate, opParameters, true,(byte) 0, this.IsEncryptionAvailable);  // requires "AppId" and optional "Region"
        }
    }
}
