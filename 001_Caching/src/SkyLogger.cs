/*
 * Static log methods with empty bodies, so each call outputs nothing.
 */
using UnityEngine;

public class SkyLogger {
	public static void Log(string str)
	{
	}
	public static void LogWarning(string str)
	{
	}
	public static void LogError(string str)
	{
	}
}
