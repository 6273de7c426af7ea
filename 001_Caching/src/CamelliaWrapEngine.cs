/*
 * Provides RFC 3394 key wrapping over the Camellia block cipher by passing a fresh Camellia engine
 * to the base wrap engine.
 */
using System; using System.Linq; using System.Collections; using ExitGames.Client.Photon; namespace Org.BouncyCastle.Crypto.Engines { public class CamelliaWrapEngine: Rfc3394WrapEngine {
public CamelliaWrapEngine() : base(new CamelliaEngine()) {}
internal static bool AlwaysTrue(){ return true; }
internal static bool AlwaysFalse(){ return false; }
}}
