// The start program's stand-in for the Photon test scene's file: its root object.
public static partial class SceneFiles
{
	static readonly bool photonTestScene = Register("PhotonTestScene", () => Roots(typeof(PhotonTestScene)));
}
