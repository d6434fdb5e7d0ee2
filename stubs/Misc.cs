// Stands in for small parts of Unity: Application, RuntimePlatform, QualitySettings, Debug, Camera and
// the inspector attributes.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	}

	public static class QualitySettings
	{
		static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		static int level = levels.Length - 1;

		public static string[] names { get { return (string[])levels.Clone(); } }

		public static int GetQualityLevel()
		{
			return level;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class Camera : Behaviour
	{
		// The first live camera on an object tagged MainCamera.
		public static Camera main
		{
			get { return Engine.Live<Camera>().Find(c => c.CompareTag("MainCamera")); }
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
