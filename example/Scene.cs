/*
 * Builds the whole scene in code. It registers itself with Engine, names the physics layers,
 * creates each root object inactive, and wires its components' public fields; only then does it
 * activate the roots, in the order they were made. Small helpers add colliders, bodies, blank
 * sounds, materials and animation clips that carry named events. Fill and Widget use reflection to
 * create child objects for every empty UI field, so the UI scripts find an object behind each
 * reference. Objects made with Engine.NewPrefab never enter the root list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SWS;

// The game's one scene, built as the editor would have saved it: every object, component and field
// the scripts use. Art and sound are blank placeholders. The player walks along +z past everything.
public static class Scene
{
	public const string Name = "Forest";
	/// <summary>
	/// Every root object made by Obj, in creation order; Build activates them in this order once
	/// all wiring is done.
	/// </summary>
	static List<GameObject> roots;
	/// <summary>
	/// BuildUI creates this overlay and BuildGameController hands it to FadeInFadeOut, so BuildUI
	/// must run first.
	/// </summary>
	static Image fadeOverlay;

	public static void Build()
	{
		Engine.AddScene(Name, Build);
		// These layer numbers must match the ones assigned later: terrain and water use 8, beasts
		// 9, the leopard 10 and the player 11. BuildPlayer's LayerMask.GetMask calls need the
		// names to be set already.
		Engine.NameLayer(8, "Terrain");
		Engine.NameLayer(9, "Enemy");
		Engine.NameLayer(10, "Family");
		Engine.NameLayer(11, "Player");
		roots = new List<GameObject>();

		// The order matters: the game controller, the cameras and the world all need the player
		// built here, and the world's bonfire uses its first spawn point.
		UIController ui = BuildUI();
		KTPlayer player = BuildPlayer();
		BuildGameController(ui, player);
		BuildCameras(player);
		BuildWorld(player);
		// Activated in this order, as Unity would wake the saved scene: the UI first (it initialises
		// the save), then the services, the player and the world.
		foreach (GameObject root in roots)
		{
			root.SetActive(true);
		}
	}

	/// <summary>
	/// Root objects start inactive and join roots, so none wakes before the scene is fully wired;
	/// children keep their own active state and follow their root. The coordinates are local, which
	/// for a root means world space.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, string tag = "Untagged", int layer = 0)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.layer = layer;
		if (parent == null)
		{
			go.SetActive(false);
			roots.Add(go);
		}
		else
		{
			// With worldPositionStays set to false, the position set below is taken relative to
			// the parent.
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static SphereCollider Sphere(GameObject go, float radius, bool trigger)
	{
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
		return sphere;
	}

	static CapsuleCollider Capsule(GameObject go)
	{
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 1, 0);
		capsule.radius = 0.5f;
		capsule.height = 2;
		return capsule;
	}

	static Rigidbody Body(GameObject go, float mass, bool gravity = true)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = mass;
		body.useGravity = gravity;
		// Rotation is frozen on every body made here, so collisions never tip an object over.
		body.constraints = RigidbodyConstraints.FreezeRotation;
		return body;
	}

	// A trigger (or solid) box standing on the ground, tagged as what it is.
	static GameObject Thing(string name, string tag, float x, float z, bool trigger = true)
	{
		GameObject go = Obj(name, null, x, 0, z, tag);
		// A 2×2×2 box centred one unit up spans y 0 to 2, so it rests on the ground.
		Box(go, new Vector3(0, 1, 0), new Vector3(2, 2, 2), trigger);
		return go;
	}

	static AudioClip Sound(string name)
	{
		// 22050 mono samples at 44100 Hz make a half-second clip.
		return AudioClip.Create(name, 22050, 1, 44100, false);
	}

	// Every public AudioClip field gets a blank clip, and every AudioClip[] two.
	static void Sounds(Component c)
	{
		// Each clip is named after its field, and an array field gets clips named name0 and name1;
		// fields of any other type are left untouched.
		foreach (var f in c.GetType().GetFields())
		{
			if (f.FieldType == typeof(AudioClip))
			{
				f.SetValue(c, Sound(f.Name));
			}
			else if (f.FieldType == typeof(AudioClip[]))
			{
				f.SetValue(c, new AudioClip[] { Sound(f.Name + "0"), Sound(f.Name + "1") });
			}
		}
	}

	static Material Mat()
	{
		return new Material(Shader.Find("Standard"));
	}

	static SkinnedMeshRenderer Skin(GameObject go)
	{
		SkinnedMeshRenderer skin = go.AddComponent<SkinnedMeshRenderer>();
		// Each skinned renderer gets two material slots.
		skin.materials = new Material[] { Mat(), Mat() };
		return skin;
	}

	// A clip stands in for art: its name is the trigger; events are "Method@seconds".
	static AnimationClip Clip(string name, float length, params string[] events)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		foreach (string e in events)
		{
			string[] parts = e.Split('@');
			clip.AddEvent(new AnimationEvent { functionName = parts[0], time = float.Parse(parts[1]) });
		}
		return clip;
	}

	static Animator Anim(GameObject go, params AnimationClip[] clips)
	{
		Animator animator = go.AddComponent<Animator>();
		animator.clips.AddRange(clips);
		return animator;
	}

	static UIController BuildUI()
	{
		GameObject root = Obj("UI", null);
		UIController ui = root.AddComponent<UIController>();
		// The array is empty but not null, so Fill leaves this field alone.
		ui.sliderTransforms = new RectTransform[0];
		// Avatar numbers are 1-based: FamilyAvatar1 to FamilyAvatar4 get the names Leopard 1 to
		// Leopard 4.
		ui.familyData = Avatars<SimpleAvatarData, FriendAvatar>("FamilyAvatar", 4, root, (a, i) => new SimpleAvatarData { avatar = a, name = "Leopard " + i });
		ui.enemyClanData = Avatars<SimpleAvatarData, FriendAvatar>("ClanAvatar", 2, root, (a, i) => new SimpleAvatarData { avatar = a, name = "Clan " + i });
		// i - 1 maps avatars 1 to 3 onto kBossOne to kBossThree.
		ui.bossData = Avatars<BossAvatarData, BossAvatar>("BossAvatar", 3, root, (a, i) => new BossAvatarData { avatar = a, type = (BossType)(i - 1), name = "Boss " + i });
		ui.superBossData = Avatars<BossAvatarData, BossAvatar>("SuperBossAvatar", 1, root, (a, i) => new BossAvatarData { avatar = a, type = BossType.kBossOne, name = "Super Boss" });
		// Fill runs after the fields above are set, because it fills only null fields; passing
		// true lets it create game components as well as UI ones.
		Fill(ui, root.transform, true);
		// The listeners call the handlers without passing on the new value.
		ui.musicSlider.onValueChanged.AddListener(value => ui.MusicValueChanged());
		ui.sfxSlider.onValueChanged.AddListener(value => ui.SFXValueChanged());
		ui.nameField.onEndEdit.AddListener(ui.OnEndEditName);
		ui.upgradeSource.clip = Sound("Upgrade");
		ui.gameMenuStaminaSlider.fillAmount = 1;
		// The game-over items, the game-over message, both popups and every family card all start
		// hidden.
		ui.gameOverItems.SetActive(false);
		ui.gameOverMessageText.gameObject.SetActive(false);
		ui.popup.gameObject.SetActive(false);
		ui.familyPopup.gameObject.SetActive(false);
		foreach (FamilyUI card in ui.familyUI)
		{
			card.gameObject.SetActive(false);
		}
		// Each menu magic button gets a Button, which EnableDisableButton.Init looks up; without
		// one, Enable would have no button to change.
		foreach (EnableDisableButton button in new[] { ui.menuFireballButton, ui.menuIceBallButton, ui.menuInvincibilityButton, ui.menuLighteningButton })
		{
			button.gameObject.AddComponent<Button>();
		}

		GameObject bookList = Obj("BookList", root.transform);
		bookList.SetActive(false);
		// The book list starts hidden, and all its toggles share this one group.
		ToggleGroup group = bookList.AddComponent<ToggleGroup>();
		foreach (BookType type in Enum.GetValues(typeof(BookType)))
		{
			// Substring(1) drops the leading k, so kBlack gives BlackBookItem.
			GameObject item = Obj(type.ToString().Substring(1) + "BookItem", bookList.transform);
			item.AddComponent<Toggle>().group = group;
			item.AddComponent<BookUIItem>().type = type;
		}
		fadeOverlay = Obj("FadeOverlay", root.transform).AddComponent<Image>();
		fadeOverlay.gameObject.SetActive(false);
		return ui;
	}

	/// <summary>
	/// Creates count avatar widgets under root, named name1, name2 and so on, and builds each entry
	/// with make, which receives the widget and its 1-based number.
	/// </summary>
	static TData[] Avatars<TData, TAvatar>(string name, int count, GameObject root, Func<TAvatar, int, TData> make) where TAvatar : Component
	{
		TData[] data = new TData[count];
		for (int i = 0; i < count; i++)
		{
			data[i] = make((TAvatar)Widget(name + (i + 1), typeof(TAvatar), root.transform, false), i + 1);
		}
		return data;
	}

	// Makes a child object for every empty widget field of c (four for an array), as the editor's
	// saved references would point at them.
	static void Fill(Component c, Transform parent, bool gameWidgets)
	{
		foreach (var f in c.GetType().GetFields())
		{
			Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			// A field counts as a widget when it holds GameObjects or components. Game components
			// count only when gameWidgets is true, while UnityEngine.UI components always count.
			bool widget = type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && (gameWidgets || type.Assembly == typeof(Text).Assembly));
			// Fields that are already set are kept, so values assigned before Fill survive.
			if (!widget || f.GetValue(c) != null)
			{
				continue;
			}
			if (!f.FieldType.IsArray)
			{
				f.SetValue(c, Widget(f.Name, type, parent, gameWidgets));
				continue;
			}
			// Arrays get four items, named field1 to field4.
			Array items = Array.CreateInstance(type, 4);
			for (int i = 0; i < items.Length; i++)
			{
				items.SetValue(Widget(f.Name + (i + 1), type, parent, gameWidgets), i);
			}
			f.SetValue(c, items);
		}
	}

	static object Widget(string name, Type type, Transform parent, bool gameWidgets)
	{
		// For example, a Text field named title ends up as a titleBox object with a title child.
		if (type == typeof(Text))
		{
			// A label's parent is what the UI shows and hides with it (its button or badge).
			parent = Obj(name + "Box", parent).transform;
		}
		GameObject go = Obj(name, parent);
		if (type == typeof(GameObject))
		{
			return go;
		}
		Component widget = go.AddComponent(type);
		// A game component gets its own fields filled with false, which creates only GameObjects
		// and UI widgets. UI widgets are not filled any further, so the recursion stops there.
		if (type.Assembly != typeof(Text).Assembly)
		{
			Fill(widget, go.transform, false);
		}
		return widget;
	}

	static KTPlayer BuildPlayer()
	{
		GameObject go = Obj("Player", null, 0, 0, 0, "Player", 11);
		Body(go, 50);
		Capsule(go);
		GameObject model = Obj("PlayerModel", go.transform);
		// Attack fires Throw at 0.2 s and AttackComplete at its 0.5 s end; GotHit and Dead carry
		// no events.
		Anim(model, Clip("Attack", 0.5f, "Throw@0.2", "AttackComplete@0.5"), Clip("Attack2", 0.5f, "AttackComplete@0.5"),
			Clip("Jump", 0.4f, "JumpComplete@0.4"), Clip("Howl", 1f, "HowlComplete@1"), Clip("GotHit", 0.4f), Clip("Dead", 1f));
		model.AddComponent<PlayerModel>();
		KTPlayer player = go.AddComponent<KTPlayer>();
		Sounds(player);
		player.model = model;
		player.myRenderer = new Renderer[] { Skin(model) };
		player.invincibilityMat = Mat();
		player.terrainLayer = LayerMask.GetMask("Terrain");
		player.enemyLayer = LayerMask.GetMask("Enemy");
		player.fireballPrefab = MagicBallPrefab("Fireball");
		player.iceballPrefab = MagicBallPrefab("IceBall");
		// The hand, the mouth and the drop point sit ahead of the player at 0.8, 1 and 1.5 units
		// along z.
		player.throwHandTransform = Obj("Hand", go.transform, 0, 1, 0.8f).transform;
		player.foodPickupLocation = Obj("Mouth", go.transform, 0, 1, 1).transform;
		player.foodDropLocation = Obj("DropPoint", go.transform, 0, 0, 1.5f).transform;
		player.sphereRadius = 20;
		// This leopard swims and can take to the air; its swimming model sits lower.
		player.canSwim = true;
		player.canChangeModelPosForSwim = true;
		player.swimmingYPos = -0.4f;
		player.minYPos = -1;
		player.canHighFly = true;
		// A trigger box 3 wide, 2 high and 4 deep, centred one unit up and one ahead, tagged
		// AttackCheckCollider.
		Box(Obj("AttackCheck", go.transform, 0, 1, 1, "AttackCheckCollider"), Vector3.zero, new Vector3(3, 2, 4), true);
		// The spawn points are roots at z 60 and z 150; the bonfire unlocks the first one.
		player.spawnPoints = new PlayerSpawnPoint[]
		{
			Obj("SpawnPoint1", null, 3, 0, 60).AddComponent<PlayerSpawnPoint>(),
			Obj("SpawnPoint2", null, 3, 0, 150).AddComponent<PlayerSpawnPoint>()
		};
		return player;
	}

	static MagicBall MagicBallPrefab(string name)
	{
		// Prefab objects are not in roots, so Build never activates them.
		GameObject go = Engine.NewPrefab(name);
		Body(go, 1, false);
		// A trigger sphere of radius 0.3 on a body without gravity.
		Sphere(go, 0.3f, true);
		return go.AddComponent<MagicBall>();
	}

	static void BuildGameController(UIController ui, KTPlayer player)
	{
		GameObject go = Obj("GameController", null);
		GameController game = go.AddComponent<GameController>();
		game.player = player;
		game.uiController = ui;
		game.soundManager = go.AddComponent<SoundManager>();
		Sounds(game.soundManager);
		game.soundManager.musicSource = go.AddComponent<AudioSource>();
		game.soundManager.musicSource.clip = Sound("Music");
		game.soundManager.musicSource.loop = true;
		game.characterEditor = go.AddComponent<CharacterEditor>();
		game.characterEditor.mats = new Material[] { Mat(), Mat(), Mat() };
		game.characterEditor.tatooTextures = new Texture[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
		game.fadeInfadeOut = go.AddComponent<FadeInFadeOut>();
		game.fadeInfadeOut.overlay = fadeOverlay;
		game.enemyGenerator = go.AddComponent<EnemyGenerator>();
		// Beast(GameObject) sets no tag or layer, so the deer prefab gets Enemy and layer 9 here,
		// matching the other Beast overload.
		GameObject deer = Engine.NewPrefab("Deer");
		deer.tag = "Enemy";
		deer.layer = 9;
		game.enemyGenerator.enemyPrefab = Beast(deer);
		game.effectsHandler = go.AddComponent<EffectsHandler>();
		// The thunder object starts hidden.
		game.effectsHandler.thunderEffect = Obj("Thunder", go.transform);
		game.effectsHandler.thunderEffect.SetActive(false);
		game.cutSceneCamera = Obj("CutSceneCamera", null).AddComponent<Camera>();
		// Taken out of roots, so the cut-scene camera's object stays inactive, as Obj left it.
		roots.Remove(game.cutSceneCamera.gameObject);

		FamilyController family = go.AddComponent<FamilyController>();
		game.familyController = family;
		// Slots 1-3 are the adult leopards; slot 4 is the cub.
		family.maxFamilyMembers = 3;
		// Start points at x and z of (5, 18), (-12, 90) and (12, 140).
		family.nonFriendsStartingPoints = new Transform[]
		{
			Obj("StartPoint1", null, 5, 0, 18).transform,
			Obj("StartPoint2", null, -12, 0, 90).transform,
			Obj("StartPoint3", null, 12, 0, 140).transform
		};
		GameObject leopard = Engine.NewPrefab("Leopard");
		leopard.layer = 10;
		GameObject leopardModel = Obj("LeopardModel", leopard.transform);
		Anim(leopardModel, Clip("Sit", 1f), Clip("Walk", 1f), Clip("Run", 1f), Clip("Howl", 1f), Clip("Idle", 1f), Clip("Attack", 1f), Clip("Tired", 1f));
		Body(leopard, 40);
		Capsule(leopard);
		family.familyPrefab = leopard.AddComponent<FamilyMember>();
		family.familyPrefab.model = leopardModel;
		family.familyPrefab.mapIcon = Obj("MapIcon", leopard.transform);
		leopard.AddComponent<MiniQuest>().title = "Befriend a leopard";

		family.cubPrefab = Engine.NewPrefab("Cub");
		GameObject cubModel = Obj("CubModel", family.cubPrefab.transform);
		Anim(cubModel, Clip("Sit", 1f));
		family.cubPrefab.transform.localScale = Vector3.one * 0.5f;
		family.cubPrefab.AddComponent<Cub>().meshRenderers = new SkinnedMeshRenderer[] { Skin(cubModel) };
	}

	static void BuildCameras(KTPlayer player)
	{
		GameObject path = Obj("CameraPath", null);
		PathManager manager = path.AddComponent<PathManager>();
		// Three waypoints around the origin, at heights of 3 to 4.
		manager.waypoints = new Transform[]
		{
			Obj("Waypoint1", path.transform, 6, 3, 0).transform,
			Obj("Waypoint2", path.transform, 0, 4, 8).transform,
			Obj("Waypoint3", path.transform, -6, 3, 0).transform
		};
		// The camera path and the look-at component both start disabled.
		manager.enabled = false;

		GameObject go = Obj("MainCamera", null, 0, 4, -8, "MainCamera");
		go.AddComponent<Camera>();
		go.AddComponent<KTCamera>().player = player;
		CameraLookAt lookAt = go.AddComponent<CameraLookAt>();
		lookAt.target = player.transform;
		lookAt.enabled = false;
		go.AddComponent<splineMove>().pathContainer = manager;
	}

	static Enemy Beast(string name, Transform parent, float x, float z)
	{
		// Places the beast on the ground, tagged Enemy, on layer 9.
		return Beast(Obj(name, parent, x, 0, z, "Enemy", 9));
	}

	static Enemy Beast(GameObject go)
	{
		// A solid sphere of radius 1.5 centred one unit up; Enemy.Die later turns it into a
		// trigger.
		Sphere(go, 1.5f, false).center = new Vector3(0, 1, 0);
		// Kinematic and without gravity, so physics never moves it.
		Body(go, 1, false).isKinematic = true;
		Anim(go, Clip("Dead", 1f));
		go.AddComponent<EnemyEatTransform>();
		go.AddComponent<Food>();
		Enemy enemy = go.AddComponent<Enemy>();
		// 40 health, below Enemy's default of 100; points keep the default of 100.
		enemy.health = 40;
		enemy.miniMapItem = Obj("MiniMapItem", go.transform);
		return enemy;
	}

	static void BuildWorld(KTPlayer player)
	{
		// 200 by 1 by 400, centred at y -0.5 and z 100: its top is at y 0, and it spans x -100 to
		// 100 and z -100 to 300.
		Box(Obj("Terrain", null, 0, -0.5f, 100, "Terrain", 8), Vector3.zero, new Vector3(200, 1, 400), false);
		// The water's top stands a little above the ground, so leaving it drops the player back onto the terrain.
		GameObject water = Obj("Water", null, 0, -0.4f, 130, "Water", 8);
		// Centred at y -0.4 with a height of 1, the water's top sits at y 0.1.
		Box(water, Vector3.zero, new Vector3(10, 1, 10), false);
		water.AddComponent<Water>().ripples = Obj("Ripples", water.transform);
		water.GetComponent<Water>().ripples.SetActive(false);

		// The pickups line the path at x 0, one after another from z 8 onward.
		Thing("WiseCat", "WiseCat", 0, 8).AddComponent<WiseObject>().tip = "Hunt when your energy is low, and drink at the lake.";
		Thing("Mushroom", "Untagged", 0, 12).AddComponent<Mushroom>().healValue = 20;
		Thing("Chest", "Chest", 0, 24).AddComponent<Chest>().points = 500;
		Thing("Gem", "Gem", 0, 28).AddComponent<Gem>().points = 100;
		// The nymph is solid rather than a trigger.
		Thing("Nymph", "Nymph", 0, 32, false).AddComponent<Nymph>().points = 250;
		Thing("MagicItem", "OtherMagicItem", 0, 38).AddComponent<OtherMagicItem>().type = MagicType.kFireball;
		Thing("CaveEnter", "CaveEnter", 0, 44);
		Thing("CaveExit", "CaveExit", 0, 50);
		// The bonfire at z 60 unlocks the spawn point that stands at z 60.
		Thing("Bonfire", "Bonfire", 0, 60).AddComponent<Bonfire>().spawnPoint = player.spawnPoints[0];
		// A 20 by 4 by 20 trigger area around z 80.
		Box(Obj("EnemyArea", null, 0, 0, 80, "EnemyArea"), new Vector3(0, 1, 0), new Vector3(20, 4, 20), true);

		Enemy guard = Beast("Enemy1", null, 0, 100);
		GameObject book = Thing("BlackBook", "Book", 0, 104);
		book.AddComponent<MiniQuest>().title = "Find the Black Book";
		Book black = book.AddComponent<Book>();
		black.type = BookType.kBlack;
		// The book lists Enemy1, which stands four units before it at z 100.
		black.enemies = new Enemy[] { guard };
		GameObject hunt = Obj("HuntQuest", null);
		hunt.AddComponent<RunTimeQuest>().title = "Hunt a deer";
		// Enemy2 is a child of HuntQuest, so the parent that Enemy records at Start holds a
		// RunTimeQuest.
		Beast("Enemy2", hunt.transform, 0, 120);

		GameObject zone = Obj("FireZone", null, 0, 0, 175);
		// A 20 by 4 by 20 trigger zone at z 175.
		Box(zone, new Vector3(0, 1, 0), new Vector3(20, 4, 20), true);
		GameObject shot = Engine.NewPrefab("FireShot");
		// The shot prefab is tagged SpecialEffect and has a solid sphere on a body without
		// gravity.
		shot.tag = "SpecialEffect";
		Body(shot, 1, false);
		Sphere(shot, 0.3f, false);
		// The plant sits 8 units to the side of the zone and one unit up.
		SpecialEffectEnemy plant = Obj("FirePlant", null, 8, 1, 175).AddComponent<SpecialEffectEnemy>();
		plant.effectPrefab = shot;
		SpecialEffectTrigger trigger = zone.AddComponent<SpecialEffectTrigger>();
		trigger.specialEnemy = plant;
		trigger.moreSpecialEnemies = new SpecialEffectEnemy[0];
		trigger.clipToPlay = Sound("ZoneMusic");
	}
}
