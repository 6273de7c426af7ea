/// <summary>
/// Step names reported to the server by BeginnerSceneStepManager.ReportStep, in the same "Step N"
/// form as the literal steps there. Next is the step between Step3 and Step5.
/// </summary>
public static class BeginnerSceneStep
{
	public const string Step0 = "Step 0";
	public const string Step1 = "Step 1";
	public const string Step2 = "Step 2";
	public const string Step3 = "Step 3";
	public const string Next = "Step 4";
	public const string Step5 = "Step 5";
	public const string Step6 = "Step 6";
	public const string Step7 = "Step 7";
	public const string Step8 = "Step 8";
	public const string Step8_1 = "Step 8_1";
	public const string Step10 = "Step 10";
	public const string Step11 = "Step 11";
	public const string Step15 = "Step 15";
}
