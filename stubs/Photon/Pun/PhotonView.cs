// Stand-in for Photon PUN (old ~1.2x API, global namespace): PhotonView and its RPC call. An RPC
// runs on every live component, on each target client, that has an [RPC] method of that name taking
// the given arguments (PhotonTargets.All runs it here at once, too).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(methodName, target, parameters ?? new object[0]);
	}

	internal static void Deliver(string methodName, object[] args)
	{
		foreach (MonoBehaviour component in new List<MonoBehaviour>(Engine.FindAll<MonoBehaviour>()))
		{
			MethodInfo method = FindRpc(component.GetType(), methodName, args);
			if (method != null)
				Messages.Call(component, method, args);
		}
	}

	static MethodInfo FindRpc(System.Type type, string methodName, object[] args)
	{
		for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(RPC), false))
					continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length)
					continue;
				bool fits = true;
				for (int i = 0; i < ps.Length; i++)
					fits &= args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
				if (fits)
					return m;
			}
		}
		return null;
	}
}
