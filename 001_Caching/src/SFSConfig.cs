public static class SFSConfig
{
	// Prefix that turns a local file path into a WWW URL.
	public const string IMAGE_HOST = "file://";
}
