// The host's part: the three scenes and the prefabs, built in code as plain boxes, under the names the
// scripts load. Art and sound are blank placeholders.
using System;
using UnityEngine;

/// <summary>
/// Register fills Engine.Scenes in load order, so index 0 is the menu, 1 the local game and 2 the
/// credits. Every new Engine builds index 0 first, and LoadLevel picks a scene by this index.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These prefabs are built once by Register and shared by every copy. The game scene hands the
	/// players to SpawnScript, which passes them to Network.Instantiate to be cloned.
	/// </summary>
	static Transform s_RedPlayer, s_GreenPlayer;
	static Transform s_Impact, s_Flash, s_PlatformParticle;

	public static void Register()
	{
		Engine.Current = null;
		s_Impact = Particle("ImpactParticle", 0.5f);
		s_Flash = Particle("FlashParticle", 0.1f);
		s_PlatformParticle = Particle("PlatformParticle", 0.5f);
		s_RedPlayer = Player("RedTeam");
		s_GreenPlayer = Player("GreenTeam");
		// The list is cleared before adding, so building a second Host leaves three entries, not
		// six.
		Engine.Scenes.Clear();
		Engine.Scenes.Add(("PoiseMenu", Menu));
		Engine.Scenes.Add(("PoiseLocal", Game));
		Engine.Scenes.Add(("PoiseCredits", Credits));
	}

	/// <summary>
	/// The parent is set before localPosition and localScale, so both are relative to it. Every box
	/// gets a BoxCollider unless collider is false.
	/// </summary>
	static GameObject Box(string name, Vector3 position, Vector3 scale, string tag = "Untagged", Transform parent = null, bool collider = true)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.parent = parent;
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		if (collider) go.AddComponent<BoxCollider>();
		return go;
	}

	static GameObject Empty(string name, Vector3 position, Transform parent = null, string tag = "Untagged") =>
		Box(name, position, Vector3.one, tag, parent, false);

	static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	static GameObject Part(string name, Vector3 position, Transform parent, params Type[] components)
	{
		GameObject go = Empty(name, position, parent);
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	static void MainCamera(Vector3 position)
	{
		Add<Camera>(Empty("Main Camera", position, null, "MainCamera"));
	}

	static Transform Particle(string name, float duration)
	{
		GameObject go = Empty(name, Vector3.zero);
		Add<ParticleSystem>(go).duration = duration;
		Add<SelfDestroyParticle>(go);
		return go.transform;
	}

	/// <summary>
	/// The team becomes the root's tag, which SpawnScript counts with FindGameObjectsWithTag to
	/// pick the smaller team.
	/// </summary>
	static Transform Player(string team)
	{
		GameObject root = Box("Player", Vector3.zero, Vector3.one, team);
		// Two units tall and centred on a spawn point at y 1, the collider reaches down to y 0,
		// the floor's top.
		root.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		Add<Rigidbody>(root).useGravity = false;
		// NetworkViews sit on the root, Weapon, PlayerMesh and Flame. NetState.Spawn numbers them
		// in tree order and every peer reuses that id list, so each copy's clone gets the same
		// view IDs.
		Add<NetworkView>(root);
		Add<PlayerController>(root);
		Add<PlayerHealthScript>(root).m_DeathSound = new AudioClip("death");
		Add<HUDScript>(root);
		Add<CrosshairScript>(root).m_CrosshairTexture = new Texture2D(64, 64);
		Add<CameraScript>(root);
		Add<UpdatePlayerMovement>(root);
		Add<UniquePlayerNameScript>(root);
		Add<PlayerBaseScript>(root);

		Empty("CameraDummy", new Vector3(0, 0.8f, 0), root.transform);
		Part("NameMesh", new Vector3(0, 1.5f, 0), root.transform, typeof(TextMesh), typeof(Renderer), typeof(ShowPlayerNameScript));

		GameObject weapon = Empty("Weapon", new Vector3(0.4f, 0.4f, 0.6f), root.transform);
		RayCasterWeapon gun = Add<RayCasterWeapon>(weapon);
		gun.m_ImpactParticle = s_Impact;
		gun.m_MovePlatformParticle = s_PlatformParticle;
		gun.m_FlashRightParticle = s_Flash;
		// One flash prefab serves both barrels.
		gun.m_FlashLeftParticle = s_Flash;
		gun.m_EnemyAudioClip = new AudioClip("shot");
		gun.m_ImpactClip = new AudioClip("impact");
		gun.m_PlatformAudioClip = new AudioClip("platform shot");
		Add<NetworkView>(weapon);
		Empty("FlashDummyR", new Vector3(0.1f, 0, 0.5f), weapon.transform);
		Empty("FlashDummyL", new Vector3(-0.1f, 0, 0.5f), weapon.transform);
		GameObject firstPerson = Empty("FirstPersonMesh", Vector3.zero, weapon.transform);
		Add<MeshFilter>(firstPerson);
		Add<FirstPersonMeshScript>(firstPerson).m_FirstPersonMesh = new Mesh { name = "first person mesh" };

		Part("PlayerMesh", Vector3.zero, root.transform, typeof(Renderer), typeof(PlayerMeshScript), typeof(NetworkView));
		Part("Flame", new Vector3(0, -1, 0), root.transform, typeof(ParticleSystem), typeof(PlayerFlameScript), typeof(NetworkView));
		return root.transform;
	}

	// Camera at the origin; the entries and their hover anchors lie on the same lines through it.
	static void Menu()
	{
		MainCamera(Vector3.zero);
		string[] entries = { "Play", "Credits", "Quit" };
		for (int i = 0; i < 3; i++)
		{
			// Entries sit at y 1, 0 and -1 at depth 10, each tagged with its own name. For
			// example, Quit's hover anchor, (0, -0.8, 8), is 0.8 times (0, -1, 10).
			Box(entries[i], new Vector3(0, 1 - i, 10), new Vector3(3, 0.6f, 0.2f), entries[i]);
			Empty("Hover" + entries[i], new Vector3(0, 0.8f * (1 - i), 8));
		}
		Empty("armsPivot", new Vector3(-4, 0, 10));
		Empty("Statue", new Vector3(-4, -1, 10));
		Empty("Poise", new Vector3(0, 2.5f, 10));
		// This is a large backdrop at depth 30, tagged World, behind the entries.
		Box("World", new Vector3(0, 0, 30), new Vector3(80, 60, 1), "World");
		GameObject menu = Empty("Menu", Vector3.zero);
		Add<AudioSource>(menu).clip = new AudioClip("hover");
		Add<MenuSelectionScript>(menu);
		Add<TextureCreatorScript>(menu);
	}

	static void Game()
	{
		MainCamera(new Vector3(0, 5, -20));
		// The managers are tagged so scripts can reach them by tag; SpawnScript, for one, gets
		// PlayerStatus from the object tagged GameManager.
		GameObject network = Empty("NetworkManager", Vector3.zero, null, "NetworkManager");
		// Host's Format prints a GUISkin with ToString rather than opening its fields.
		Add<NetworkScript>(network).thisAmigaGUISkin = ScriptableObject.CreateInstance<GUISkin>();
		Add<NetworkView>(network);
		GameObject loader = Empty("LevelLoader", Vector3.zero, null, "LevelLoader");
		Add<LoadLevelScript>(loader);
		Add<NetworkView>(loader);
		GameObject manager = Empty("GameManager", Vector3.zero, null, "GameManager");
		Add<PlayerStatus>(manager);
		Add<CombatLog>(manager);
		Add<NetworkView>(manager);

		GameObject spawn = Empty("SpawnManager", Vector3.zero, null, "SpawnManager");
		SpawnScript spawner = Add<SpawnScript>(spawn);
		spawner.m_RedTeamPlayer = s_RedPlayer;
		spawner.m_GreenTeamPlayer = s_GreenPlayer;
		// The spawn points are 20 apart along z, one unit above the floor's top.
		spawner.m_RedSpawnPoint = Empty("RedSpawnPoint", new Vector3(0, 1, -10)).transform;
		spawner.m_GreenSpawnPoint = Empty("GreenSpawnPoint", new Vector3(0, 1, 10)).transform;

		Add<GameStatus>(Empty("GameStatus", Vector3.zero));
		GameObject sound = Empty("SoundManager", Vector3.zero);
		Add<AudioSource>(sound);
		SoundManager music = Add<SoundManager>(sound);
		music.BackgroundMenu = new AudioClip("menu music");
		music.BackgroundGame = new AudioClip("game music");

		// A centre of -0.5 and a height of 1 put the floor's top at y 0; it spans 30 by 30.
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(30, 1, 30));
		// This trigger slab lies 20 below the floor and is 200 wide, far larger than the floor.
		GameObject death = Box("DeathVolume", new Vector3(0, -20, 0), new Vector3(200, 2, 200));
		death.GetComponent<BoxCollider>().isTrigger = true;
		Add<DeathVolumeScript>(death);

		// The base trigger stands on the floor: with centre 1.5 and height 3, it spans y 0 to 3.
		// Its four children all sit at its origin.
		GameObject baseVolume = Box("Base", new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4), "BaseVolume");
		baseVolume.GetComponent<BoxCollider>().isTrigger = true;
		Add<BaseScript>(baseVolume);
		Add<NetworkView>(baseVolume);
		Part("FlameLight", Vector3.zero, baseVolume.transform, typeof(Light), typeof(FlameLightScript), typeof(NetworkView));
		Part("Pillow", Vector3.zero, baseVolume.transform, typeof(Renderer), typeof(PillowScript), typeof(NetworkView));
		Part("PillowRedFlame", Vector3.zero, baseVolume.transform, typeof(ParticleSystem), typeof(PillowRedFlameScript), typeof(NetworkView));
		Part("PillowGreenFlame", Vector3.zero, baseVolume.transform, typeof(ParticleSystem), typeof(PillowGreenFlameScript), typeof(NetworkView));

		// platformAt and volumeAt are offsets from the parent: PlatformA's platform ends up at
		// (-6, 1.8, -10) and its 6-unit volume is centred at (-6, 3, -10).
		Platform("PlatformA", new Vector3(-6, 0, -10), new Vector3(0, 1.8f, 0), new Vector3(1, 1, 3), new Vector3(0, 3, 0), new Vector3(6, 6, 6));
		Platform("PlatformB", new Vector3(6, 0, 10), new Vector3(0, 4, 0), new Vector3(3, 0.5f, 3), new Vector3(0, 3.5f, 0), new Vector3(3, 5, 3));
		Add<UniquePlatformNameScript>(Empty("PlatformNames", Vector3.zero));
		Add<PlatformRotator>(Empty("Rotator", new Vector3(12, 0.5f, 0)));
	}

	static void Platform(string name, Vector3 position, Vector3 platformAt, Vector3 platformSize, Vector3 volumeAt, Vector3 volumeSize)
	{
		GameObject parent = Empty(name, position);
		GameObject platform = Box("Platform", platformAt, platformSize, "Platform", parent.transform);
		Add<Rigidbody>(platform).isKinematic = true;
		Add<PlatformMovement>(platform);
		Add<NetworkView>(platform);
		GameObject volume = Box("Volume", volumeAt, volumeSize, "Untagged", parent.transform);
		volume.GetComponent<BoxCollider>().isTrigger = true;
		// The volume has a renderer, but it starts hidden.
		Add<Renderer>(volume).enabled = false;
		Add<PlatformOutlineScript>(volume);
	}

	static void Credits()
	{
		MainCamera(new Vector3(0, 0, -10));
		Empty("Credits", Vector3.zero);
		Empty("Pics", new Vector3(4, 0, 0));
		// Both team entries share the Team tag.
		Empty("Team1", new Vector3(-4, 1, 0), null, "Team");
		Empty("Team2", new Vector3(-4, -1, 0), null, "Team");
		Add<CreditsNavigationScript>(Empty("CreditsNavigation", Vector3.zero));
	}
}
