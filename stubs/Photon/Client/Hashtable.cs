// Stand-in for Photon's client library (ExitGames.Client.Photon): its Hashtable, used for room and
// player properties. Reading a missing key gives null instead of throwing.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				return TryGetValue(key, out value) ? value : null;
			}
			set { base[key] = value; }
		}
	}
}
