// The start program's stand-in for the robot scene's file: its root objects. The robot joins
// normal casual rooms ("N"); its countdown object tells the robot's game manager when it is over.
using System;

public static partial class SceneFiles
{
	static readonly bool robotScene = Register("RobotScene", () =>
	{
		Wiring.Values["RobotScenePhotonManager.gameMode"] = "N";
		Wiring.Values["RobotSceneGameManager.countdownObject"] = (Func<object>)(() => Wiring.Roots[typeof(GameSceneCountdownEffect)].gameObject);
		Wiring.StartInactive.Add(typeof(GameSceneCountdownEffect));
		Roots(typeof(RobotScene), typeof(RobotSceneUI), typeof(RobotSceneRobotManager), typeof(RobotScenePhotonManager),
			typeof(RobotSceneAPIManager), typeof(RobotSceneGameManager), typeof(GameSceneCountdownEffect));
		// The countdown's clip: 3 s after the object is shown, its end event.
		var countdown = Wiring.Roots[typeof(GameSceneCountdownEffect)];
		var clip = countdown.gameObject.AddComponent<ClipEvent>();
		clip.receiver = (UnityEngine.MonoBehaviour)countdown;
		clip.message = "OnAnimationCompleted";
		clip.duration = 3f;
		clip.curves = new string[0];
	});
}
