// Stands in for Unity's Time: the stand-in's own clock, advanced by Engine.Run.
namespace UnityEngine
{
	public static class Time
	{
		// Kept in double so many small frames add up exactly enough.
		internal static double now;
		internal static double realNow;
		internal static float frameDelta;
		internal static bool inFixedStep;

		public static float time { get { return (float)now; } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			now = 0;
			realNow = 0;
			frameDelta = 0f;
			inFixedStep = false;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}
}
