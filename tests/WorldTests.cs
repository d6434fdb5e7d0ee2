/*
 * Checks the world that the scene builds from the save and the story: books, family members, the
 * cub, the fire zone, enemy placement and a few helper extensions. Several cases restart the game
 * to show that a change is read back from the save on the next load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
	[Fact]
	public void ABookIsSavedShownAndGoneOnTheNextLoad()
	{
		Play.Start();
		// Touching the black book at 104 saves it and shows a message and a cutscene, which ends
		// within two seconds.
		Play.Put(0, 104);
		Assert.True(Controller.IsBookUnlocked(BookType.kBlack));
		Assert.Equal("Black Book Collected!", Play.UI.msgText.text);
		Assert.True(Play.Find<MiniQuest>("BlackBook").isComplete);
		Assert.True(Play.Game.cutSceneCamera.gameObject.activeSelf);
		Play.Do("wait 2");
		Assert.Null(GameObject.Find("BlackBook"));
		Assert.False(Play.Game.cutSceneCamera.gameObject.activeSelf);

		// The reload leaves out the book and Enemy1 but still builds Enemy2.
		Play.Do("call GameController RestartGame");
		Play.Do("wait 0.5");
		Assert.Null(GameObject.Find("BlackBook"));
		Assert.Null(GameObject.Find("Enemy1"));
		Assert.NotNull(GameObject.Find("Enemy2"));
	}

	[Fact]
	public void TheBookListShowsSavedBooks()
	{
		Play.Start(() => Controller.UnlockBook(BookType.kBlue));
		Play.Do("call BookList SetActive true");
		Assert.True(Play.Find<Toggle>("BlueBookItem").isOn);
		Assert.False(Play.Find<Toggle>("BlackBookItem").isOn);
	}

	[Fact]
	public void TheFamilyIsMadeFromTheSave()
	{
		Play.Start(() => Controller.MakeFamilyFriend(2));
		FamilyMember friend = Play.Find<FamilyMember>("FamilyMember_2");
		FamilyMember wild = Play.Find<FamilyMember>("FamilyMember_1");
		// Only friend 2 joins the family, while the wild member 1 stays disabled near z 18.
		Assert.Equal(new[] { friend }, Play.Player.familyMembers);
		Assert.True(Play.Shown(Play.UI.familyUI[1]));
		Assert.True(Play.Shown(Play.UI.callButton));
		Assert.False(wild.enabled);
		Assert.Equal(18, wild.transform.position.z, 1);

		Play.Do("move 0 3");
		Play.Do("wait 3");
		// After three seconds of walking, the friend is following within 6 units.
		Assert.True(Vector3.Distance(friend.transform.position, Play.Player.transform.position) < 6);
	}

	[Fact]
	public void AWildLeopardComesAndJoins()
	{
		Play.Start();
		FamilyMember wild = Play.Find<FamilyMember>("FamilyMember_1");
		Play.Do("move 0 3");
		Play.Do("wait 3.3");
		Play.Do("move 0 0");
		Play.Do("wait 4");
		// Meeting the wild leopard starts a scene that hides the game UI and turns off the follow
		// camera.
		Assert.False(Play.UI.gameUIObj.activeSelf);
		Assert.False(Camera.main.GetComponent<KTCamera>().enabled);
		Play.Do("wait 4");
		// Four seconds later the leopard is a saved friend, and the UI and camera are back.
		Assert.True(Controller.IsFamilyFriend(1));
		Assert.Contains(wild, Play.Player.familyMembers);
		Assert.True(Play.Shown(Play.UI.familyUI[0]));
		Assert.Equal("Befriend a leopard complete", Play.UI.instructionsText.text);
		Assert.True(Play.UI.gameUIObj.activeSelf);
		Assert.True(Camera.main.GetComponent<KTCamera>().enabled);
	}

	[Fact]
	public void TheCubIsBornAndThePlayerBecomesIt()
	{
		Play.Start(() => Controller.MakeFamilyFriend(1));
		Play.Do("call FamilyMember_1 StartBirth");
		Play.Do("wait 7");
		Assert.NotNull(GameObject.Find("Cub(Clone)"));
		Assert.Equal("A Baby is Born", Play.UI.msgText.text);
		Play.Do("wait 5");
		// After the birth the player becomes the cub: the story is at 6, the model scale is 0.75
		// and the family list is emptied.
		Assert.Equal(6, Controller.GetStoryNumber());
		Assert.True(Play.Player.IsCub);
		Assert.Equal(0.75f, Play.Player.model.transform.localScale.x);
		Assert.Empty(Play.Player.familyMembers);

		// On a load at story 7, the cub comes back as FamilyMember_4 at half scale.
		PlayerPrefs.SetInt("StoryNumber", 7);
		Play.Do("call GameController RestartGame");
		Play.Do("wait 0.5");
		FamilyMember cub = Play.Find<FamilyMember>("FamilyMember_4");
		Assert.Contains(cub, Play.Player.familyMembers);
		Assert.Equal(0.5f, cub.transform.localScale.x);
	}

	[Fact]
	public void CubInitSitsItBehindThePlayerDressedFromSlotFour()
	{
		Play.Start(() =>
		{
			// Slot 4 of the save dresses the cub, so texture 2 and tattoo 1 are expected on its
			// first renderer.
			PlayerPrefs.SetInt("TextureIndex_4", 2);
			PlayerPrefs.SetInt("TatooIndex_4", 1);
		});
		Play.Game.familyController.ShowCub();
		Play.Do("call Cub(Clone) Init");
		Play.Do("wait 0.5");
		Cub cub = Play.Player.cub;
		Assert.Equal(new Vector3(-1, 0, 0), cub.transform.position);
		Assert.Equal(180, cub.transform.eulerAngles.y, 1);
		Assert.Same(Play.Game.characterEditor.mats[2], cub.meshRenderers[0].material);
		Assert.Same(Play.Game.characterEditor.tatooTextures[1], cub.meshRenderers[0].materials[1].mainTexture);
	}

	[Fact]
	public void TheFireZoneAttacksWhileThePlayerIsInside()
	{
		Play.Start();
		Play.Put(0, 175);
		Play.Do("wait 3");
		AudioSource music = Camera.main.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		// Inside the fire zone at 175 the music starts and health falls; back at 150, both stop.
		Assert.True(Play.UI.healthSlider.value < 100);

		Play.Put(0, 150);
		Play.Do("wait 2");
		float health = Play.UI.healthSlider.value;
		Play.Do("wait 4");
		Assert.Equal(health, Play.UI.healthSlider.value);
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void Helpers()
	{
		Play.Start(() => Controller.UnlockBook(BookType.kGreen));
		Animator animator = Play.Player.model.GetComponent<Animator>();
		Assert.True(animator.ContainsParam("Attack"));
		Assert.False(animator.ContainsParam("Fly"));
		Play.Do("call BookList SetActive true");
		Assert.Equal("GreenBookItem", Play.Find<ToggleGroup>("BookList").GetActive().name);

		Animation animation = Play.Player.gameObject.AddComponent<Animation>();
		AnimationClip roar = new AnimationClip();
		roar.length = 1;
		animation.AddClip(roar, "Roar");
		bool played = false, waited = false;
		// Game time is frozen here. The 0.5 s real-time wait ends within the first 0.6 s step, and
		// the one-second Roar clip's callback only after the second step, so both still finish.
		// Finally restores the global time scale.
		Time.timeScale = 0;
		try
		{
			Play.Player.StartCoroutine(animation.Play("Roar", false, () => played = true));
			Play.Player.StartCoroutine(Then(CoroutineUtil.WaitForRealSeconds(0.5f), () => waited = true));
			Play.Do("wait 0.6");
			Assert.True(waited);
			Assert.False(played);
			Play.Do("wait 0.6");
			Assert.True(played);
		}
		finally
		{
			Time.timeScale = 1;
		}
	}

	[Fact]
	public void EnemiesArePlacedWhereThePlayersTriggersAllowIt()
	{
		Play.Start();
		Assert.Equal(2, EnemiesAfterWaitingAt(20));
		Assert.True(EnemiesAfterWaitingAt(80) > 2);

		// After story 6 anywhere, but never in the cave.
		Play.Start(() => PlayerPrefs.SetInt("StoryNumber", 7));
		Play.Put(0, 44);
		// Entering the cave at 44 first means 47 is still inside, where the count stays at the
		// scene's two starting enemies.
		Assert.Equal(2, EnemiesAfterWaitingAt(47));
		Assert.True(EnemiesAfterWaitingAt(50) > 2);
	}

	/// <summary>
	/// Counts every Enemy in the scene after six seconds standing at z, so any placed there are
	/// included.
	/// </summary>
	static int EnemiesAfterWaitingAt(float z)
	{
		Play.Put(0, z);
		Play.Do("wait 6");
		return Object.FindObjectsOfType<Enemy>().Length;
	}

	/// <summary>
	/// Runs the given wait as a nested coroutine step and then calls done, so a case can tell when
	/// the wait has finished.
	/// </summary>
	static IEnumerator Then(IEnumerator wait, System.Action done)
	{
		yield return wait;
		done();
	}
}
