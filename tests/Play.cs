using System;
using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scene as a user of the example would: a fresh build on a cleared save, then
// the example's own commands.
static class Play
{
	public static GameController Game { get { return GameController.SharedController(); } }
	public static KTPlayer Player { get { return Game.player; } }
	public static UIController UI { get { return Game.uiController; } }

	// save runs after the first-run defaults, before the scene loads; then the camera's opening
	// sweep is waited out unless sweep is false.
	public static void Start(Action save = null, bool sweep = true)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Controller.Init();
		if (save != null)
		{
			save();
		}
		Scene.Build();
		Do(sweep ? "wait 3.5" : "frames 1");
	}

	public static string Do(string command)
	{
		return Program.Run(command.Split(' '));
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static void Put(float x, float z)
	{
		Player.transform.position = new Vector3(x, 0, z);
		Do("frames 3");
	}

	// Two attacks of 20 kill an enemy of 40 standing just ahead.
	public static void KillFrom(float z)
	{
		Put(0, z);
		Do("call Player Attack");
		Do("wait 1");
		Do("call Player Attack");
		Do("frames 3");
	}

	public static bool Shown(Component c)
	{
		return c.gameObject.activeInHierarchy;
	}
}
