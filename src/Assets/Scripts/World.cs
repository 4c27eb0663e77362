/*
 * Runs the client side of a networked real-time strategy game, and its offline modes, from one
 * Unity component that keeps most of its state in static fields. Start sets up audio, input,
 * network views 1 and 2 and the AI unit templates. uLink RPC handlers then update players, lobby
 * seats, friends, trades and entities, while MRPC and WRPC send requests to the server. LoadMap
 * and StartGame load or reuse the terrain; offline, StartGame also builds the pathfinding grid,
 * spawns the first building and starts the per-second loops. The loops in this file run while
 * InGame is true, and UnloadMap clears the shared collections and sets InGame false, which ends
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class World : uLink.MonoBehaviour
{	
	/// <summary>
	/// Gives IDs only to entities that SpawnEntity creates locally; entities created by server RPCs
	/// keep the IDs the server sends.
	/// </summary>
	public static IDGen EntityIDGen = new IDGen();
	/// <summary>
	/// Offset is the world x and z where the offline pathfinding grid starts; StartGame samples
	/// each point at Offset plus index times DistanceBetweenGridPoints.
	/// </summary>
	public const float Offset = 300f, WidthAndHeight = 300f, GridResolution = 150f;
	/// <summary>
	/// SecondsPerTick is the wait in PassTicksForEntities; MaxPendings caps constructions and
	/// reinforcements waiting together, checked through AtMaxPendings.
	/// </summary>
	public const int SecondsPerTick = 1, MaxPendings = 8;
	public static float TimeOfLastGameStart, LastGameLength;
	/// <summary>
	/// Set by StartGame in offline mode, either to the colliders on the terrain's "NoMovementZones"
	/// layer or to the cached copy for that map.
	/// </summary>
	public static IEnumerable<Collider> StaticObstacles;
	public static StaticGrid CurrentPathfindingGrid;
	/// <summary>
	/// Online, MeReference is the local player's entry in Players; offline it is MeInfo itself.
	/// </summary>
	public static Player MeReference, SelectedPlayer;
	public static GameObject BackGround;
	public static bool OfflineMode = true;
	/// <summary>
	/// Colliders of offline movable units: SpawnEntity adds them, the death-blow callback removes
	/// them and UnloadMap clears them.
	/// </summary>
	public static List<Collider> RadarObjects = new List<Collider>();
	public static WorldModes Mode;
	public static System.Random rng = new System.Random();
	public static readonly MapType[] AllMaps = new[] { MapType.Atlantis, MapType.Camelot};
	/// <summary>
	/// Until a login replaces it with the server's parsed player, this is a subscriber placeholder
	/// with ID 0 and an empty name.
	/// </summary>
	public static Player MeInfo = new Player(0, String.Empty, AccountTypes.Subscriber);
	public static readonly ChatMessageRepository ChatMessages = new ChatMessageRepository();
	public static GameObject CurrentTerrain = null;
	public bool PlayingLocal;
	public static bool PlayingLocalStatic;
	/// <summary>
	/// MasterView has view ID 1 and WorldView ID 2. While in a lobby, WorldView takes the lobby's
	/// ID, and leaving the lobby or unloading the map sets it back to 2.
	/// </summary>
	public static uLink.NetworkView WorldView, MasterView;
	/// <summary>
	/// Attempts left after failures; uLink_OnFailedToConnect lowers it before deciding whether to
	/// retry.
	/// </summary>
	private static int connectionTries = 3;
	public GUISkin SKIN;
	public Texture2D marqueeGraphics;
	public bool ForceLoginAsGuest;
	/// <summary>
	/// Coins is the account total set by the server; during a game the GUI counts toward
	/// CoinsGainedThisGame instead. CurrentMapType holds a MapType cast to int.
	/// </summary>
	public static int Coins = 0, CoinsGainedThisGame = 0, CurrentMapType = 0, Capacity = 0;
	public static Commodities MySavings = Commodities.GetStartingValues();
	/// <summary>
	/// Registry of live entities by ID. Lookups by ID in the RPCs and fire routines index it
	/// directly, so a missing ID throws unless the code checks ContainsKey first.
	/// </summary>
	public static Dictionary<int, IEntity> Entities = new Dictionary<int, IEntity>();
	public static Dictionary<int,Player> Players = new Dictionary<int,Player>();
	public static Dictionary<int, GoldMine> GoldMines = new Dictionary<int, GoldMine>();
    public static Dictionary<int,Sale> Sales = new Dictionary<int,Sale>();
    public static Dictionary<int, AllianceRequest> AllyRequests = new Dictionary<int, AllianceRequest>();
	public static bool MapsLoaded = false;
	/// <summary>
	/// Terrain root per map, kept after the first load so a later game reactivates it instead of
	/// loading the level again.
	/// </summary>
	public static Dictionary<MapType, GameObject> LoadedTerrains = new Dictionary<MapType, GameObject>();
	/// <summary>
	/// Caches the offline grid and obstacles per map, so StartGame runs its raycast sampling only
	/// once for each map.
	/// </summary>
	public static Dictionary<MapType, LoadedMapOfflineInfo> LoadedMapOfflineInfos
		= new Dictionary<MapType, LoadedMapOfflineInfo>();
	public static bool InGame = false, InLobby = false;
	/// <summary>
	/// Spacing in world units between grid samples: 150 points at 2 units apart cover 300 to 598 on
	/// each axis.
	/// </summary>
	public static float DistanceBetweenGridPoints { get { return 2f;} }
	public static int WaveNumber = 0, DisplayedCoins = 0;
	/// <summary>
	/// Owner of the survival wave units spawned by ManageWaves.
	/// </summary>
	public static Player AI = new Player();
	public static List<UnityEngine.Vector3> AvailableAISpawnPoints = new List<UnityEngine.Vector3>();
	public static List<AIMilitaryEntity> AiTypes = new List<AIMilitaryEntity>();
	/// <summary>
	/// Both pending lists are counted down once per second by PassTimeForPendings, and their sizes
	/// add up in TotalPendings.
	/// </summary>
	public static List<PendingConstruction> PendingConstruction = new List<PendingConstruction>();
	public static List<PendingReinforcement> PendingReinforcements = new List<PendingReinforcement>();

	/// <summary>
	/// Sends the named RPC to the server over the master view.
	/// </summary>
	public static void MRPC(string rpc, params object[] args) {
		MasterView.RPC(rpc, uLink.RPCMode.Server, args);	
	}

	/// <summary>
	/// Sends the named RPC to the server over the world view, so it goes out on whatever lobby ID
	/// that view holds at the time.
	/// </summary>
	public static void WRPC(string rpc, params object[] args) {
		WorldView.RPC(rpc, uLink.RPCMode.Server, args);
	}

	//ULINK
	private void uLink_OnConnectedToServer()
	{
		Login.MessageField = "Connected to master server";
	}

	private void uLink_OnDisconnectedFromServer()
	{
		// Losing the connection unloads any map and empties purchases and friends, which
		// UpdateLoginSuccess and the friends RPCs refill after a later login.
		UnloadMap();
		GUIHandler.GUIState = GUIStates.Disconnected;
		Store.PurchasedItems.Clear();
		FriendsList.Friends.Clear();
	}

	private void uLink_OnFailedToConnect()
	{
		// Starting from 3, the first failure leaves 2 and retries, the second leaves 1 and
		// retries, and the third reaches 0 and stops, so there are three attempts in all.
		connectionTries--;
		if (connectionTries > 0)
		{
			ConnectToServer();
			Login.MessageField = "Failed to connect, " + connectionTries.ToString() + " tries remain";
		}
		else
		{
			Login.MessageField = "Failed to connect";
		}
	}

	public static void ConnectToServer()
	{
		// Reads the static copy that Start takes from the inspector flag PlayingLocal; both
		// targets use port 7010.
		if (PlayingLocalStatic) uLink.Network.Connect("localhost", 7010);
		else uLink.Network.Connect("203.0.113.10", 7010);
	}

	public static bool IsGuest { get { return MeInfo.AccountType == AccountTypes.Guest; } }

	/// <summary>
	/// With 5 constructions and 3 reinforcements waiting this gives 8, so AtMaxPendings is true.
	/// </summary>
	public static int TotalPendings { get { return PendingConstruction.Count + PendingReinforcements.Count; } }

	public static bool AtMaxPendings { get { return TotalPendings >= MaxPendings; } }

	void Start()
	{
		// One-time setup: PlaySound is routed to the shared audio source and respects
		// SoundEnabled, and shared handlers get their resources.
		GUIHandler.TutorialXMin = Screen.width / 2;
		GameAudio.PlaySound += audioClip =>
		{
			if (GameAudio.SoundEnabled) GameAudio.SoundPlayer.PlayOneShot(audioClip);
		};
		Login.World = this;

		InputHandler.marqueeGraphics = marqueeGraphics;
		uLink.Network.config.timeoutDelay = 60f;
		Application.targetFrameRate = 60;
		Application.runInBackground = true;
		PlayingLocalStatic = PlayingLocal;
		Player.MembersBadgeTexture = Resources.Load("MembersBadge") as Texture2D;
		// Creates empty control groups keyed 0 through 9; FireEntityWeaponAndDestroy removes dead
		// units from them.
		for (int i = 0; i < 10; i++)
		{
			InputHandler.UnitControlGroups.Add(i, new Dictionary<int, IEntity>());
		}
		GameAudio.InitializeAudio();
		// One display entry per savings commodity, in the order MySavings enumerates them.
		foreach (Commodity commodity in MySavings) InGameToolbar.DisplayCommodities.Add(new FloatCommodity(commodity));
		// The scene's "Camelot" object is both the menu background and the Camelot terrain.
		// Registering it in LoadedTerrains lets StartGame reactivate it instead of loading that
		// level, and clearing CurrentTerrain afterwards keeps UnloadMap from treating the
		// background as a loaded map.
		CurrentMapType = (int)MapType.Camelot;
		BackGround = GameObject.Find("Camelot");
		CurrentTerrain = BackGround;
		LoadedTerrains.Add(MapType.Camelot, BackGround);
		CurrentTerrain = null;
		// Both views are added to this object with fixed IDs, so the server can address them
		// without instantiating anything; SRoutine also starts its coroutines on WorldView.
		MasterView = gameObject.AddComponent<uLink.NetworkView>();
		MasterView.SetManualViewID(1);
		WorldView = gameObject.AddComponent<uLink.NetworkView>();
		WorldView.SetManualViewID(2);
		StartCoroutine(InGameToolbar.TickRewardsCycleTimer());
		InputHandler.LoadResources();
		// The AI template pool is every prototype that is military and not a Building;
		// PickRandomEntityTypes draws from it.
		foreach (var entity in Entity.Prototypes.Values.Where(e => e is IMilitaryEntity && !(e is Building)))
		{
			AiTypes.Add(new AIMilitaryEntity(entity as IMilitaryEntity));
		}
	}
	
	//LOAD MAP STUFF
	[RPC]
	private void UpdateLoadMapTimeout()
	{
		// Sent by the server when loading takes too long; it returns the GUI to the game list and
		// posts the notice there.
		GUIHandler.GUIState = GUIStates.GameList;
		GameList.Messages.AddMessage("You have been loading the map for more then 60 seconds and have been dropped from the game");
	}

	void OnGUI()
	{
		// Assigns the skin only when it differs, then lets GUIHandler draw everything.
		if (GUI.skin != SKIN) GUI.skin = SKIN;
		
		GUIHandler.Draw();
	}

	private void Update()
	{
		// Each frame, DisplayedCoins moves by the step MoveOneNumberTowardsAnother returns, toward
		// this game's gains while in a game and toward the account total otherwise.
		DisplayedCoins += GUIHandler.MoveOneNumberTowardsAnother(DisplayedCoins,
				GUIHandler.GUIState == GUIStates.Game ? CoinsGainedThisGame : Coins);
		// The chat hide countdown pauses while the player types; once it reaches zero the chat is
		// hidden.
		if (!GameChatBox.Typing)
		{
			if (GameChatBox.TimeUntilHideChat > 0) GameChatBox.TimeUntilHideChat -= Time.deltaTime;
			if (GameChatBox.TimeUntilHideChat <= 0) GameChatBox.HidingChat = true;
		}
		// Keyboard, mouse and idle sounds are processed only in the game GUI state.
		if (GUIHandler.GUIState == GUIStates.Game)
		{
			InputHandler.ProcessKeyboardInput();
			InputHandler.ProcessMouseInput();
			GameAudio.ManageIdleSounds();
		}
	}

	/// <summary>
	/// Every SecondsPerTick, lowers the attack cooldown of the local player's military entities by
	/// one; the loop ends the first time it checks and finds InGame false.
	/// </summary>
	private static IEnumerator PassTicksForEntities()
	{
		while (InGame)
		{
			foreach (var militaryEntity in Entities.Values.Where(e => e.IsMine && e is IMilitaryEntity))
			{
				(militaryEntity as IMilitaryEntity).TimeUntilCanAttack--;
			}
			yield return new WaitForSeconds(SecondsPerTick);
		}
	}

	private static IEnumerator PassTimeForPendings()
	{
		while (InGame)
		{
			// Iterating over ToArray copies lets finished entries be removed from the lists inside
			// the loop without breaking enumeration.
			foreach (var con in PendingConstruction.ToArray())
			{
				con.TimeLeft--;
				if (con.TimeLeft <= 0)
				{
					// A finished construction only clears its flag, because
					// UpdateConstructionStarted has already put the building in Entities.
					con.ToConstruct.UnderConstruction = false;
					PendingConstruction.Remove(con);
				}
			}
			foreach (var re in PendingReinforcements.ToArray())
			{
				re.TimeLeft--;
				if (re.TimeLeft <= 0)
				{
					PendingReinforcements.Remove(re);
					// Offline, each finished reinforcement spawns three units of its prototype for
					// the reinforcer at its location; online only the pending entry is removed
					// here.
					if (OfflineMode)
					{
						for (int i = 0; i < 3; i++)
						{
							SpawnEntity(re.ReinforcementPrototype, re.Reinforcer, re.Location);
						}
					}
				}
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Picks one air template and one ground template at random. AiTypes must hold at least one of
	/// each, because indexing an empty array throws.
	/// </summary>
	private static List<AIMilitaryEntity> PickRandomEntityTypes()
	{
		var toSpawn = new List<AIMilitaryEntity>();
		AIMilitaryEntity[] airTypes = AiTypes.Where(e => e.TargetType == TargetTypes.Air).ToArray();
		toSpawn.Add(airTypes[rng.Next(0, airTypes.Length)]);
		AIMilitaryEntity[] groundTypes = AiTypes.Where(e => e.TargetType == TargetTypes.Ground).ToArray();
		toSpawn.Add(groundTypes[rng.Next(0, groundTypes.Length)]);
		return toSpawn;
	}

	/// <summary>
	/// Survival loop: after 30 seconds, and then every 12 seconds while InGame, it spawns a wave at
	/// one random AI spawn point, sends it at a target, raises WaveNumber and pays a reward.
	/// </summary>
	static IEnumerator ManageWaves()
	{
		yield return new WaitForSeconds(30);
		while (InGame)
		{
			var nextWave = new List<AIMilitaryEntity>();
			Vector3 spawnPoint = AvailableAISpawnPoints[rng.Next(0, AvailableAISpawnPoints.Count)];
			foreach(AIMilitaryEntity toSpawn in PickRandomEntityTypes())
			{
				// Per type, the count is WaveNumber times (WaveNumber / 10 when above 10, else 1),
				// minus 2, with a minimum of 1. Wave 0 gives 1, wave 5 gives 3, wave 10 gives 8,
				// wave 11 gives 9 (11/10 is 1) and wave 25 gives 48 (25*2-2).
				int spawnAmount = (WaveNumber * ((WaveNumber > 10) ? (WaveNumber / 10) : 1)) - 2;
				if (spawnAmount < 1) spawnAmount = 1;
				for (int i = 0; i < spawnAmount; i++)
				{
					var newEntity = SpawnEntity(toSpawn, AI, spawnPoint) as AIMilitaryEntity;
					nextWave.Add(newEntity);
				}
			}
			SetupAI(nextWave);
			// WaveNumber is raised before the reward is computed, so the first wave pays 30000 and
			// the third 90000.
			WaveNumber++;
			GameAudio.PlaySound.Invoke(GameAudio.AcceptCoinGain);
			var waveReward = new Money(WaveNumber * 30000);
			MySavings.AddCommodities(waveReward);
			GUIHandler.MoneyRewardForNewWave = waveReward.Amount;
			GUIHandler.DisplayingNewWave = true;
			// SRoutine is used because this static routine has no instance of its own to call
			// StartCoroutine on.
			SRoutine(GUIHandler.HideNewWaveDisplay());
			yield return new WaitForSeconds(12);
		}
	}

	/// <summary>
	/// Chooses a target through the first unit's radar and sends the whole group to it: followers
	/// copy the lead's target, switch to pursuing, and all movable monos share one path request.
	/// The group must not be empty. If the lead finds no target, an error is logged and no unit
	/// gets a path.
	/// </summary>
	public static void SetupAI(IEnumerable<AIMilitaryEntity> moveGroup)
	{
		var moveableMonos = new List<IEntityMonoMoveableOffline>();
		var lead = moveGroup.First();
		lead.UpdateRadar();
		lead.SetTarget();
		if (lead.Target != null)
		{
			moveableMonos.Add(lead.Mono as IEntityMonoMoveableOffline);
			foreach (var ai in moveGroup.Skip(1))
			{
				moveableMonos.Add(ai.Mono as IEntityMonoMoveableOffline);
				ai.Target = lead.Target;
				(ai.Mono as EntityMonoMoveableMilitaryOffline).PursuingEnemy = true;
			}
		}
		else
		{
			Debug.LogError("cant find target for AI");
			return;
		}
		EntityMonoMovableOffline.SetPathsForUnits(moveableMonos, lead.Target.Position);
	}

	/// <summary>
	/// Offline combat for AI units, once per second. Each pass lowers a unit's cooldown by one, and
	/// only when it reaches zero does the unit refresh its radar (if due), pick a target and, if
	/// the target is in range, deal damage and reset its cooldown to CoolDownTime.
	/// </summary>
	public static IEnumerator ManageWaveAI()
	{
		while (InGame)
		{
			// ToArray takes a snapshot because the fire routines started below remove destroyed
			// entities from Entities.
			foreach (var entity in Entities.Values.Where(e => e is AIMilitaryEntity).ToArray())
			{
				var ai = entity as AIMilitaryEntity;
				ai.TimeUntilCanAttack--;
				if (ai.TimeUntilCanAttack > 0) continue;
				if(Time.time > ai.NextRadarUpdate) ai.UpdateRadar();
				ai.SetTarget();
				if (ai.Target == null || !ai.TargetInRange(ai.Target.Position)) continue;
				// The target is saved before damage, because OfflineDamageEntity clears Target on
				// every attacker of a killed entity, this one included.
				var finalTarget = ai.Target;
				ai.TimeUntilCanAttack = ai.CoolDownTime;
				OfflineDamageEntity(ai.Target, ai.Damage);
				// A surviving target gets only the shot effect; a killed one goes through
				// FireEntityWeaponAndDestroy, which removes it and plays its destruction.
				if(finalTarget.Health > 0)
				{
					SRoutine(FireEntityWeapon(ai.ID, finalTarget.ID));
				}
				else
				{
					SRoutine(FireEntityWeaponAndDestroy(ai.ID, finalTarget.ID));
				}
				// After a kill, the unit looks for a new target at once instead of waiting for its
				// next radar update.
				if(finalTarget.Health <= 0 && InGame)
				{
					ai.UpdateRadar();
					ai.SetTarget();
				}
			}
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Subtracts the damage. Once health reaches zero or below, every military entity aimed at this
	/// target drops it, so none keeps attacking a dead entity.
	/// </summary>
	public static void OfflineDamageEntity(IEntity target, int damageAmount)
	{
		target.Health -= damageAmount;
		if(target.Health <= 0)
		{
			var militaryEntities = Entities.Values.Where(e => e is IMilitaryEntity).Select(e => e as IMilitaryEntity);
			foreach (var militaryEntity in militaryEntities) if (militaryEntity.Target == target) militaryEntity.Target = null;
		}
	}
	/// <summary>
	/// Offline spawn: clones the prototype with a fresh local ID, sets the owner and registers the
	/// entity before its mono is created. Movable monos are then initialized and their collider
	/// joins RadarObjects, where AI radar can find them.
	/// </summary>
	public static IEntity SpawnEntity(IEntity newEntityPrototype, Player owner, Vector3 spawnPosition)
    {
        IEntity newEntity = newEntityPrototype.Clone(EntityIDGen.GetID());
        newEntity.Owner = owner;
		Entities.Add(newEntity.ID, newEntity);
        newEntity.InitializeMono(spawnPosition);
		if (newEntity.Mono is IEntityMonoMoveableOffline)
		{
			(newEntity.Mono as IEntityMonoMoveableOffline).Initialize();
			RadarObjects.Add(newEntity.Mono.gameObject.collider);
		}
		return newEntity;
	}

	[RPC]
	void LoadMap()
	{
		// Map loading runs as a coroutine because StartGame waits frame by frame for the level to
		// appear.
		StartCoroutine(StartGame());
	}

	/// <summary>
	/// Loads or reactivates the map and registers its gold mines. Online, it then tells the server
	/// it is ready; offline, it sets up and starts the whole game itself.
	/// </summary>
	public static IEnumerator StartGame()
	{
		foreach (var player in Players.Values) player.Rank = Rank.Ranks[RankTypes.Novice];
		BackGround.SetActive(false);
		// A map loaded before is reactivated from LoadedTerrains; otherwise its level is loaded
		// additively under the MapType's name.
		var firstTimeLoadingTerrain = !LoadedTerrains.ContainsKey((MapType)CurrentMapType);
		if (!firstTimeLoadingTerrain)
		{
			CurrentTerrain = LoadedTerrains[(MapType) CurrentMapType];
			CurrentTerrain.SetActive(true);
		}
		else
		{
			if (CurrentTerrain != null) CurrentTerrain = null;
			var mapName = ((MapType) CurrentMapType).ToString();
			Application.LoadLevelAdditive(mapName);
			// Checks once per frame for an object named after the map, and throws a UnityException
			// after 5000 frames without it, which ends the coroutine.
			var frames = 5000;
			while (CurrentTerrain == null)
			{
				CurrentTerrain = GameObject.Find(mapName);
				yield return new WaitForEndOfFrame();
				frames--;
				if (frames <= 0)
				{
					throw new UnityException("Cant find map object");
				}
			}
			LoadedTerrains.Add((MapType)CurrentMapType, CurrentTerrain);
		}
        
        //mines
		GoldMine[] mines = FindObjectsOfType<GoldMine>();
		// Gold mines are keyed by ID for ProcessGoldMines and UpdateGoldMineCaptured; two mines
		// with the same ID would throw from Add.
		foreach (GoldMine mine in mines)
		{
			GoldMines.Add(mine.ID, mine);
		}
		GUIHandler.CurrentMinimapTexture = GUIHandler.MinimapTextures[(MapType)CurrentMapType];
		GUIHandler.LWDisplay = LeftWindowDisplay.None;
		// Online, the game then waits for UpdateStartGame; offline, everything below runs here and
		// ends in the game GUI.
		if (!OfflineMode)
		{
			WRPC("MapLoaded");
			ChatMessages.AddMessage("Map has been loaded, waiting for other players to finish loading...");
		}
		else
		{
			MySavings.ResetToStartingValues();
			if (LoadedMapOfflineInfos.ContainsKey((MapType)CurrentMapType))
			{
				var info = LoadedMapOfflineInfos[(MapType)CurrentMapType];
				StaticObstacles = info.StaticObstalces;
				CurrentPathfindingGrid = info.PathfindingGrid;
			}
			else
			{
				var obstaclesForWorld = new List<Collider>();
				// Every transform on the "NoMovementZones" layer adds its collider to the obstacle
				// list.
				foreach (Transform obstacle in CurrentTerrain.GetComponentsInChildren<Transform>()
					.Where(t => t.gameObject.layer == LayerMask.NameToLayer("NoMovementZones")))
				{
					obstaclesForWorld.Add(obstacle.GetComponent<Collider>());
				}
				StaticObstacles = obstaclesForWorld;
                // Builds a 150 by 150 walkability grid by casting a ray straight down from height
                // 100 at each point. Point (x, y) sits at world (300 + 2x, 300 + 2y), so (10, 20)
                // is sampled at (320, 340). A hit on any collider not tagged "Terrain" marks the
                // point unwalkable, and a miss leaves the grid's default.
                var newGrid = new StaticGrid(150, 150);
                for (int x = 0; x < newGrid.width; x++)
                {
                    for (int y = 0; y < newGrid.height; y++)
                    {
                        RaycastHit hit;
                        if (Physics.Raycast(new Ray(
                            new Vector3(Offset + (x * DistanceBetweenGridPoints), 100, Offset + (y * DistanceBetweenGridPoints)), 
                            Vector3.down), out hit))
                        {
                        	if(hit.collider.tag != "Terrain")
                        		newGrid.SetWalkableAt(x, y, false);
                        }
                    }
                }
                CurrentPathfindingGrid = newGrid;
				// Cached so the next offline game on this map skips the sampling.
				LoadedMapOfflineInfos.Add((MapType) CurrentMapType, new LoadedMapOfflineInfo(CurrentPathfindingGrid, StaticObstacles));
            }
			MeReference = MeInfo;
			MeInfo.Color = ButtonColors.Blue;
			AI.Color = ButtonColors.Green;
			SRoutine(FocusCamOnFirstBuilding());
			// Set before the loops start, because starting a Unity coroutine runs it up to its
			// first yield, and each loop checks InGame first.
			InGame = true;
			InLobby = false;
			SRoutine(ManageMyEntities());
			SRoutine(PassTicksForEntities());
			SRoutine(PassTimeForPendings());
			SRoutine(ProcessGoldMines());
			// The building rewards countdown restarts at 10.
			InGameToolbar.TimeUntilRewards = 10;
			// Starting points are the terrain's children named "StartingPoint"; one is chosen at
			// random for the player's base.
			List<UnityEngine.Vector3> spawns = CurrentTerrain.GetComponentsInChildren<Transform>()
				.Where(t => t.name == "StartingPoint").Select(t => t.position).ToList();
			UnityEngine.Vector3 spawnPoint = spawns[rng.Next(0, spawns.Count)];
			// Removing the chosen point keeps it out of the AI spawn points set below; the base is
			// spawned at y 0 from prototype key 7 and marked finished.
			spawns.Remove(spawnPoint);
			((Building)SpawnEntity(Entity.Prototypes[7], MeInfo, new UnityEngine.Vector3(spawnPoint.x, 0f, spawnPoint.z))).UnderConstruction = false;
			if (Mode == WorldModes.Tutorial)
			{
				SRoutine(GUIHandler.TeachPlayerToPlayThisWonderfulAwesomeGameThatIMade());
				AvailableAISpawnPoints = spawns;
			}
			else if (Mode == WorldModes.Survival)
			{
				AvailableAISpawnPoints = spawns;
				SRoutine(ManageWaves());
				SRoutine(ManageWaveAI());
			}
			GUIHandler.GUIState = GUIStates.Game;
		}
	}

	/// <summary>
	/// Tears down the game: hides the terrain and shows the background again, destroys each
	/// entity's game object, and clears the game collections. InGame is set false last, so the
	/// per-second loops stop at their next check.
	/// </summary>
	public static void UnloadMap()
	{
		Mode = WorldModes.Normal;
		WaveNumber = 0;
		if (CurrentTerrain != null)
		{
			CurrentTerrain.SetActive(false);
			BackGround.SetActive(true);
			CurrentTerrain = null;
		}
		GUIHandler.LWDisplay = LeftWindowDisplay.None;
		foreach (var entity in Entities.Values)
		{
			Destroy(entity.Mono.gameObject);
		}
		Entities.Clear();
		// The world view goes back to ID 2, the ID it has outside lobbies.
		WorldView.SetManualViewID(2);
		GUIHandler.GUIState = GUIStates.GameOver;
		ChatMessages.ClearChatMessages();
		Sales.Clear();
		DisplayGameEvents.ClearEvents();
		GoldMines.Clear();
		PendingConstruction.Clear();
		PendingReinforcements.Clear();
		RadarObjects.Clear();
		InGame = false;
	}

	/// <summary>
	/// Once per second, each gold mine updates its capture progress and then pays its owner.
	/// </summary>
	private static IEnumerator ProcessGoldMines()
	{
		while (InGame)
		{
			foreach (var mine in GoldMines.Values)
			{
				mine.ProcessCapturing();
                mine.GiveOwnerIncome();
			}
			yield return new WaitForSeconds(1);
		}
	}

	//NETWORKING RPCS
	[RPC]
	private void UpdateCoins(int coins)
	{
		Coins = coins;
	}

	[RPC]
	private void UpdateCoinGainEntityDestroyed(int entityDestroyedID, int gainAmount)
	{
		// Shows the coin gain popup; Coins itself is not changed here.
		GUIHandler.ActivateDisplayCoinGain("Enemy Unit Destroyed ", gainAmount, false);
	}

	[RPC]
	private void UpdateCoinGainPlayerDefeated(int playerDefeatedID, int gainAmount)
	{
		// The defeated player must still be in Players, or the lookup throws.
		var player = Players[playerDefeatedID];
		GUIHandler.ActivateDisplayCoinGain(player.Username + " has been defeated! You gain their coins", gainAmount, true);
	}

	[RPC]
	private void UpdateLoginSuccess(string playerInfo, int coins, byte[] purchasedItems)
	{
		// A successful login leaves offline mode, so combat, rewards and defeat follow the
		// server's RPCs from then on.
		OfflineMode = false;
		// Each byte is cast to ItemTypes and looked up in Store.Items.
		for (int i = 0; i < purchasedItems.Length; i++)
		{
			Store.PurchasedItems.Add(Store.Items[(ItemTypes) purchasedItems[i]]);
		}
		Coins = coins;
		MeInfo = new Player(playerInfo);
		Login.PasswordField = String.Empty;
		GUIHandler.GUIState = GUIStates.GameList;
	}

	[RPC]
	private void UpdateTop100(string commaSeparatedPlayerData)
	{
		// Splits on commas, dropping empty entries, and parses each entry as one Player, replacing
		// the whole list.
		var data = commaSeparatedPlayerData.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
		Leaderboard.Top100Players.Clear();
		for (int i = 0; i < data.Length; i++)
		{
			Leaderboard.Top100Players.Add(new Player(data[i]));
		}
	}

	//LOBBY
	[RPC]
	private void UpdateAddGlobalChatMessage(int messageSenderID, string message)
	{
		GameList.Messages.AddFormattedMessage(Players[messageSenderID], message);
	}

	[RPC]
	private void UpdateGeneralGameInformation(string[] playerData, int[] lobbyIDs, int[] lobbyCapacities, int[] lobbyCurrentPlayers, int[] lobbyMapTypes)
	{
		// The player list and the lobby list are both replaced, not merged.
		ResetPlayers(playerData);
		ResetGameList(lobbyIDs, lobbyCapacities, lobbyCurrentPlayers, lobbyMapTypes);
	}

	[RPC]
	private void UpdateGameList(int[] lobbyIDs, int[] lobbyCapacities, int[] lobbyCurrentPlayers, int[] lobbyMapTypes)
	{
		ResetGameList(lobbyIDs, lobbyCapacities, lobbyCurrentPlayers, lobbyMapTypes);
	}

	[RPC]
	private void UpdateInitializeFriendsList(string[] players)
	{
		// Friends are keyed by ID, so a repeated ID would throw from Dictionary.Add.
		for (int i = 0; i < players.Length; i++)
		{
			var player = Player.MakeProfile(players[i]);
			FriendsList.Friends.Add(player.ID, player);
		}
	}

	//WAVE
	[RPC]
	private void UpdateWaveNumber(int waveNumber)
	{
		// Stored one below the number received, so 5 becomes 4, which ManageWaves uses for its
		// next spawn count before raising it.
		WaveNumber = waveNumber - 1;
	}

	[RPC]
	private void UpdateReceiveProfile(string profile)
	{
		// Replaces the profile on display and unhides the profile panel.
		Player.SelectedProfile = Player.MakeProfile(profile);
		Player.HidingInfo = false;
	}

	[RPC]
	private void UpdateAddFriend(string profile)
	{
		var player = Player.MakeProfile(profile);
		FriendsList.Friends.Add(player.ID, player);
	}

	[RPC]
	private void UpdateRemoveFriend(int friendID)
	{
		FriendsList.Friends.Remove(friendID);
	}

	[RPC]
	private void UpdateFriendStatus(int friendID, byte onlineStatus)
	{
		// The status byte is cast to OnlineStatus; the friend must already be in the list.
		FriendsList.Friends[friendID].Status = (OnlineStatus) onlineStatus;
	}

	[RPC]
	private void UpdateAddOnlinePlayer(string playerData)
	{
		var player = new Player(playerData);
		Players.Add(player.ID, player);
	}

	[RPC]
	private void UpdateRemoveOnlinePlayer(int playerID)
	{
		Players.Remove(playerID);
	}

	/// <summary>
	/// Rebuilds the game list from parallel arrays with one lobby per index, so each of the other
	/// arrays needs at least lobbyIDs.Length entries.
	/// </summary>
	private static void ResetGameList(int[] lobbyIDs, int[] lobbyCapacities, int[] lobbyCurrentPlayers, int[] lobbyMapTypes)
	{
		GameList.List.Clear();
		for (int i = 0; i < lobbyIDs.Length; i++)
		{
			GameList.List.Add(new LobbyInfo(lobbyIDs[i], lobbyCapacities[i], lobbyCurrentPlayers[i], lobbyMapTypes[i]));
		}
	}

	/// <summary>
	/// Clears Players and, unless the data is null, refills it with one parsed Player per string.
	/// </summary>
	private static void ResetPlayers(string[] newPlayerData = null)
	{
		Players.Clear();
		if (newPlayerData != null)
		{
			for (int i = 0; i < newPlayerData.Length; i++)
			{
				var player = new Player(newPlayerData[i]);
				Players.Add(player.ID, player);
			}
		}
	}

	[RPC]
	private void UpdateConnectToLobby(byte mode, int lobbyID, int lobbyMapType, int lobbyCapacity, string[] playerData)
	{
		InLobby = true;
		// Taking the lobby's ID routes that lobby's RPCs to this view; the players and chat are
		// then replaced by the lobby's.
		WorldView.SetManualViewID(lobbyID);
		Mode = (WorldModes) mode;
		Capacity = lobbyCapacity;
		CurrentMapType = lobbyMapType;
		GUIHandler.GUIState = GUIStates.Lobby;
		ResetPlayers(playerData);
		ChatMessages.ClearChatMessages();
	}

	[RPC]
	private void UpdateDisconnectFromLobby(string[] playerData, int[] lobbyIDs, int[] lobbyCapacities, int[] lobbyCurrentPlayers, int[] lobbyMapTypes)
	{
		InLobby = false;
		WorldView.SetManualViewID(2);
		GUIHandler.GUIState = GUIStates.GameList;
		ResetPlayers(playerData);
		ResetGameList(lobbyIDs, lobbyCapacities, lobbyCurrentPlayers, lobbyMapTypes);
		ChatMessages.ClearChatMessages();
	}

	[RPC]
	private void UpdateAddClientToLobby(string playerData)
	{
		var player = new Player(playerData);
		Players.Add(player.ID, player);
	}

	[RPC]
	private void UpdateRemoveClientFromLobby(int playerID)
	{
		Players.Remove(playerID);
		// Frees the first seat held by the player who left, if there is one.
		if (Lobby.Seats.Values.Any(s => s.Occupier != null && s.Occupier.ID == playerID)) Lobby.Seats.Values.First(s => s.Occupier != null && s.Occupier.ID == playerID).Occupier = null;
	}

	[RPC]
	private void UpdateCreateSeats(byte[] seatIDs, byte[] seatColors)
	{
		// Seats are rebuilt from parallel arrays of IDs and color bytes.
		Lobby.Seats.Clear();
		for (int i = 0; i < seatIDs.Length; i++)
		{
			Lobby.Seats.Add(seatIDs[i], new Seat(seatIDs[i], (ButtonColors) seatColors[i]));
		}
	}

	[RPC]
	private void UpdateInitializeSeats(byte[] seatIDs, int[] sitterIDs)
	{
		// Sitters come as parallel arrays, and each sitter ID must already be in Players.
		for (int i = 0; i < seatIDs.Length; i++)
		{
			Lobby.Seats[seatIDs[i]].Occupier = Players[sitterIDs[i]];
		}
	}

	[RPC]
	private void UpdateSitPlayerDown(int playerID, byte seatID)
	{
		Lobby.Seats[seatID].Occupier = Players[playerID];
	}

	[RPC]
	private void UpdateStandPlayerUp(byte seatID)
	{
		Lobby.Seats[seatID].Occupier = null;
	}

	[RPC]
	private void UpdateChangeSeat(byte seatIDFrom, byte seatIDTo)
	{
		var from = Lobby.Seats[seatIDFrom];
		var to = Lobby.Seats[seatIDTo];
		// Moves the occupant to the new seat and leaves the old one empty.
		to.Occupier = from.Occupier;
		from.Occupier = null;
	}

	[RPC]
	private void UpdateStartCountDown()
	{
		ChatMessages.AddMessage("Starting in 5 seconds if lobby is still full");
	}

	[RPC]
	private void UpdateStopCountDown()
	{
		ChatMessages.AddMessage("Cancelled countdown");
	}

	[RPC]
	private void UpdateStartGame(int[] playerIDs, byte[] colorIDs)
	{
		// Each savings commodity is reset in place to its starting amount, rather than MySavings
		// being replaced.
		var startingValues = Commodities.GetStartingValues();
		foreach (var commodity in MySavings)
			commodity.Set(startingValues.FindCommodity(commodity.CommodityType).Amount);
		GUIHandler.GUIState = GUIStates.Game;
		ChatMessages.ClearChatMessages();
		if (Mode != WorldModes.Tutorial) ChatMessages.AddMessage("To construct buildings press F. To Create Military units press C.");
		MeReference = Players[MeInfo.ID];
		// Colors come as parallel arrays of player IDs and color bytes.
		for (int i = 0; i < playerIDs.Length; i++)
		{
			Players[playerIDs[i]].Color = (ButtonColors) colorIDs[i];
		}
		// Every ordered pair of distinct players starts at war. Stances.Add throws on an existing
		// key, so each player's stances must be empty at this point.
		foreach (var player in Players.Values)
		{
			foreach (var otherPlayer in Players.Values)
			{
				if (player != otherPlayer) player.Stances.Add(otherPlayer.ID, StanceType.War);
			}
		}
		// Online start runs the same entity, tick and pending loops as the offline path in
		// StartGame, but not the gold mine or wave loops.
		StartCoroutine(FocusCamOnFirstBuilding());
		InGame = true;
		InLobby = false;
		StartCoroutine(ManageMyEntities());
		StartCoroutine(PassTicksForEntities());
		StartCoroutine(PassTimeForPendings());
		foreach (var player in Players.Values) player.Rank = Rank.Ranks[RankTypes.Novice];
		InGameToolbar.TimeUntilRewards = 10;
	}

	/// <summary>
	/// Tries once per second, for at most five tries, to centre the camera on the first entity the
	/// local player owns.
	/// </summary>
	private static IEnumerator FocusCamOnFirstBuilding()
	{
		for(int i = 0; i < 5; i++)
		{
			if (Entities.Values.Count > 0)
			{
				if (Entities.Values.Any(e => e.IsMine))
				{
					CameraController.FocusPosition(Entities.Values.First(e => e.IsMine).Position);
					break;
				}
			}
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Lets static methods start coroutines by running them on the WorldView component.
	/// </summary>
	public static void SRoutine(IEnumerator routine)
	{
		WorldView.StartCoroutine(routine);
	}


	//GAME COMMUNICATION RPCS
	[RPC]
	private void UpdateTick(int[] commodityUpdate)
	{
		MySavings.ApplyData(commodityUpdate);
	}

	[RPC]
	private void UpdateBuildingRewards(int[] commodityUpdate)
	{
		// Shows how far the incoming totals differ from current savings before applying them, then
		// restarts the rewards countdown at 10.
		var incomingCommodities = new Commodities(Commodities.MakeCommodities(commodityUpdate));
		InGameToolbar.DisplayBuildingRewards(incomingCommodities.Difference(MySavings.CommodityList));
		MySavings.ApplyData(commodityUpdate);
		InGameToolbar.TimeUntilRewards = 10;
	}

	[RPC]
	private void UpdateAddChatMessage(int messageSenderID, string message)
	{
		ChatMessages.AddFormattedMessage(Players[messageSenderID], message);
		GameChatBox.ShowChat(10); //if its a new chat, show the chat
	}

	[RPC]
	private void UpdateAddPrivateChatMessage(int messageSenderID, string message)
	{
		// The sender's private message history gets the message, and an event and sound announce
		// it.
		var sender = Players[messageSenderID];
		sender.PrivateMessages.AddFormattedMessage(sender, message);
		DisplayGameEvents.AddGE(new GEPrivateMessageRecieved(sender, message));
		GameAudio.PlaySound(GameAudio.NewPrivateMessage);
	}

	//GAME STUFF
	[RPC]
	private void UpdateClientDefeated(int defeatedClientID)
	{
		// Marks the player defeated and undoes their trading: their offers on other players' sales
		// are dropped, their own sales are removed after refunding the local player's offers on
		// them, and their buildings are destroyed.
		var defeatedPlayer = Players[defeatedClientID];
		defeatedPlayer.Defeated = true;
		DisplayGameEvents.AddGE(new GEClientDefeated(Players[defeatedClientID]));
		GameAudio.PlaySound(GameAudio.PlayerDefeated);
		List<Sale> salesToRemove = Sales.Values.Where(s => s.Seller == defeatedPlayer).ToList();

		// Collects offers the defeated player made on sales they don't own; their own sales are
		// handled by the sales loop below.
		var offersToRemove = new Func<IEnumerable<Sale>, IEnumerable<ClientOffer>>((sales) =>
														  {
															  var offerList = new List<ClientOffer>();
															  foreach (Sale s in sales)
															  {
																  if (s.Seller == defeatedPlayer) continue;
																  foreach (ClientOffer o in s.Offers.Values)
																  {
																	  if (o.Offerer == defeatedPlayer) offerList.Add(o);
																  }
															  }
															  return offerList;
														  });
		foreach (ClientOffer offer in offersToRemove(Sales.Values))
		{
			offer.SaleOfferedFor.Offers.Remove(offer.OfferID);
		}
		foreach (Sale s in salesToRemove)
		{
			foreach (ClientOffer offer in s.Offers.Values.Where(o => o.IsMine))
			{
				MySavings.AddCommodities(offer.OfferedCommodities);
			}
			Sales.Remove(s.SaleID);
		}
		// ToArray is needed because buildings are removed from Entities inside the loop.
		foreach (Building building in
			Entities.Values.Where(e => e is Building).Select(e => e as Building).Where(b => b.Owner.ID == defeatedClientID).ToArray())
		{
			Entities.Remove(building.ID);
			Destroy(building.Mono.gameObject);
		}
	}

	[RPC]
	private void UpdateVictorious(int newRating, int coinGain, string[] players, int[] lobbyIDs, int[] lobbyCapacities, int[] lobbyCurrentPlayers, int[] lobbyMapTypes)
	{
		// The change is computed before MeInfo.Rating is overwritten: going from 1200 to 1215
		// records +15.
		Diplomacy.LastGameRatingChange = newRating - MeInfo.Rating;
		MeInfo.Rating = newRating;
		Diplomacy.LastCoinGainAmount = coinGain;
		Diplomacy.LastCoinGainDescription = "Your payment earned for the game";
		Diplomacy.LastGameResult = GameResults.Victory;
		GameAudio.PlaySound(GameAudio.Victory);
		ResetPlayers(players);
		ResetGameList(lobbyIDs, lobbyCapacities, lobbyCurrentPlayers, lobbyMapTypes);
		// UnloadMap runs after both lists are reset and leaves the GUI in GameOver.
		UnloadMap();
	}

	[RPC]
	private void UpdateDefeated(int newRating, int coinGain, string[] players, int[] lobbyIDs, int[] lobbyCapacities, int[] lobbyCurrentPlayers, int[] lobbyMapTypes)
	{
		// Same bookkeeping as a victory, with the defeat result and sound.
		Diplomacy.LastGameRatingChange = newRating - MeInfo.Rating;
		MeInfo.Rating = newRating;
		Diplomacy.LastCoinGainAmount = coinGain;
		Diplomacy.LastCoinGainDescription = "Your payment earned for the game";
		Diplomacy.LastGameResult = GameResults.Defeat;
		GameAudio.PlaySound(GameAudio.Defeat);
		ResetPlayers(players);
		ResetGameList(lobbyIDs, lobbyCapacities, lobbyCurrentPlayers, lobbyMapTypes);
		UnloadMap();
	}

	[RPC]
	private void UpdateCommodities(int[] cData)
	{
		MySavings.ApplyData(cData);
	}

	[RPC]
	private void UpdateMoney(int amount)
	{
		// Sets the money amount directly instead of applying a full commodity array.
		MySavings.FindCommodity(CommodityTypes.Money).Amount = amount;
	}
	
	[RPC]
	private void UpdateRecieveTribute(int tributeSenderID, int[] cData)
	{
		// Tribute is added to savings and announced with a random coin sound.
		IEnumerable<Commodity> commodities = Commodities.MakeCommodities(cData);
		MySavings.AddCommodities(commodities);
		DisplayGameEvents.AddGE(new GETributeRecieved(Players[tributeSenderID], commodities));
		GameAudio.PlaySound(GameAudio.CoinSounds[GameAudio.RNG.Next(0, GameAudio.CoinSounds.Length)]);
	}

	[RPC]
	private void UpdateConfirmTributeSent(int tributeRecieverID, int[] cData)
	{
		IEnumerable<Commodity> commodities = Commodities.MakeCommodities(cData);
		// Savings lose the tribute only once the server confirms it was sent.
		MySavings.SubtractCommodities(commodities);
		DisplayGameEvents.AddGE(new GETributeSent(Players[tributeRecieverID], commodities));
	}

	[RPC]
	private void UpdatePlayerStance(int senderID, int targetID, byte stanceType)
	{
		// Only the sender's stance toward the target changes; the reverse stance is left as it
		// was.
		Players[senderID].Stances[targetID] = (StanceType)stanceType;
	}

	[RPC]
	private void UpdateGoldMineCaptured(int goldMineID, int capturerID)
	{
		GoldMines[goldMineID].SetNewOwner(Players[capturerID]);
	}

	[RPC]
	void UpdateMilitaryEntitiesFireWeapon(int[] entityIDs, int[] targetEntityIDs)
	{
		// Shots arrive as parallel arrays, one per index, each run in its own coroutine.
		for (int i = 0; i < entityIDs.Length; i++)
		{
			StartCoroutine(FireEntityWeapon(entityIDs[i], targetEntityIDs[i]));
		}
	}

	[RPC]
	private void UpdateMilitaryEntitiesFireWeaponAndDestroy(int[] entityIDs, int[] targetEntityIDs)
	{
		for (int i = 0; i < entityIDs.Length; i++)
		{
			StartCoroutine(FireEntityWeaponAndDestroy(entityIDs[i], targetEntityIDs[i]));
		}
	}

	private static IEnumerator CheckForDestroyedMono(EntityMono mono)
	{
		// Twenty seconds after a death blow starts, destroys the target's game object if Unity
		// still reports it alive.
		yield return new WaitForSeconds(20);
		if (mono != null)
		{
			Destroy(mono.gameObject);
			print("cleaned");
		}
	}

	static IEnumerator FireEntityWeapon(int entityID, int targetEntityID)
	{
		// Shot effect only: it resets the attacker's cooldown, waits a random 0 to 0.4 seconds,
		// points the attacker at the target and fires. The attacker's ID must be in Entities.
		if (!Entities.ContainsKey(targetEntityID) || Entities[targetEntityID] == null || Entities[targetEntityID].Mono == null) yield break;
		IMilitaryEntity attacker = Entities[entityID] as IMilitaryEntity;
		attacker.TimeUntilCanAttack = attacker.CoolDownTime;
		if (!Entities.ContainsKey(targetEntityID)) yield break;
		IEntity target = Entities[targetEntityID];
		yield return new WaitForSeconds(0.4f * UnityEngine.Random.value);
		if (attacker.Target == null || attacker.Target.ID != targetEntityID) attacker.Target = target;
		(attacker.Mono as IEntityMonoMilitary).FireWeapon(target);
	}

	static IEnumerator FireEntityWeaponAndDestroy(int entityID, int targetEntityID)
	{
		// A killing shot takes the target out of Entities, selection and control groups at once,
		// before the projectile flies; its game object is destroyed only when the projectile
		// lands.
		if (!Entities.ContainsKey(targetEntityID))
		{
			print("shit dont exist");
			yield break;
		}
		IEntity target = Entities[targetEntityID];
		SRoutine(CheckForDestroyedMono(target.Mono));
		// Online, attackers aimed at the target are cleared here; offline, ManageWaveAI has
		// already cleared them through OfflineDamageEntity before starting this routine.
		if (!OfflineMode)
		{
			foreach (var entity in Entities.Values)
			{
				if (entity is IMilitaryEntity)
				{
					IMilitaryEntity milEntity = entity as IMilitaryEntity;
					if (milEntity.Target != null && milEntity.Target.ID == targetEntityID)
					{
						milEntity.Target = null;
					}
				}

			}
		}
		if (Entities[targetEntityID] == null || Entities[targetEntityID].Mono == null)
		{
			Debug.Log("brk");
			yield break;
		}
		Entities.Remove(targetEntityID);
		IMilitaryEntity attacker = Entities[entityID] as IMilitaryEntity;
		attacker.TimeUntilCanAttack = attacker.CoolDownTime;
		if (InputHandler.SelectedEntities.ContainsKey(targetEntityID))
		{
			InputHandler.SelectedEntities.Remove(targetEntityID);
		}
		// If the dead entity was the main selection, the next selected entity takes its place;
		// with none left, the entity view panel closes.
		if (InputHandler.MainSelectedEntity != null && InputHandler.MainSelectedEntity.ID == targetEntityID)
		{
			if (InputHandler.SelectedEntities.Count == 0)
			{
				if (GUIHandler.LWDisplay == LeftWindowDisplay.ViewingEntity) GUIHandler.LWDisplay = LeftWindowDisplay.None;
			}
			else
			{
				InputHandler.MainSelectedEntity = InputHandler.SelectedEntities.Values.First();
			}
		}
		// Only the first control group holding the target is updated.
		if (InputHandler.UnitControlGroups.Values.Any(g => g.ContainsKey(targetEntityID)))
		{
			InputHandler.UnitControlGroups.Values.First(g => g.ContainsKey(targetEntityID)).Remove(targetEntityID);
		}
		yield return new WaitForSeconds(0.4f * UnityEngine.Random.value); //wait for the proj to travel
		var projectile = (attacker.Mono as IEntityMonoMilitary).FireWeapon(target);
		projectile.IsDeathBlow = true;
		// Runs when the projectile lands. A local attacker is shown a reward of the target's cost
		// divided by 2 for a building or by 5 otherwise, using integer division: a 250-cost unit
		// gives 50 and a 250-cost building gives 125. Offline, the reward is also added as money.
		projectile.DestroyTarget = () =>
		{
			if (attacker.IsMine)
			{
				var reward = target.ProduceCost.Amount/((target is Building) ? 2 : 5);
				GUIHandler.DisplayedEntityDestroyedRewards.Add(new EntityDestroyedReward(reward, target.Position, 3f));
				if (OfflineMode) MySavings.AddCommodities(new Money(reward));
			}
			target.Mono.CreateDestructionEffect(projectile.HitSound);
			Destroy(target.Mono.gameObject);
			if (OfflineMode)
			{
				RadarObjects.Remove(target.Mono.collider);
				// Offline, once Entities holds no building of any owner, the game ends as a defeat
				// with no rating change.
				if (Entities.Values.Count(e => e is Building) == 0)
				{
					Diplomacy.LastGameRatingChange = 0;
					Diplomacy.LastGameResult = GameResults.Defeat;
					UnloadMap();
					GameAudio.PlaySound(GameAudio.Defeat);
					GUIHandler.GUIState = GUIStates.GameOver;
				}
			}
		};
	}

	[RPC]
	private void UpdateMonoOrientation(int[] entityIDs, float[] xPos, float[] zPos, Quaternion[] rotations, uLink.NetworkMessageInfo info)
	{
		for (int i = 0; i < entityIDs.Length; i++)
		{
			// Unknown IDs are skipped; each known mono is given its position at fixed height 40,
			// its rotation and the message timestamp.
			if (!Entities.ContainsKey(entityIDs[i])) continue;
			(Entities[entityIDs[i]].Mono as EntityMonoMovableMilitary).UpdateState(new Vector3(xPos[i], 40f, zPos[i]),
				rotations[i], info.timestamp);
		}
	}

	[RPC]
	void UpdateEntityProduced(Vector3 positionToCreateMono, int entityType, int entityID, int entityOwnerID)
	{
		// Entities announced by the server take the server's ID instead of one from EntityIDGen.
		IEntity newEntity = Entity.Prototypes[entityType].Clone(entityID);
		newEntity.InitializeMono(positionToCreateMono);
		newEntity.Owner = Players[entityOwnerID];
		Entities.Add(newEntity.ID, newEntity);
	}

	[RPC]
	void UpdateReinforcementsConfirmed(int reinforcerID, int reinforcementType, Vector3 location)
	{
		// The location is flattened to the ground, marked with smoke, and the reinforcement then
		// waits 25 one-second passes of PassTimeForPendings.
		location.y = 0f;
		Instantiate(InputHandler.ReinforcementSmoke, location, Quaternion.identity);
		PendingReinforcements.Add(new PendingReinforcement(25, Entity.Prototypes[reinforcementType], location, Players[reinforcerID]));
	}

	[RPC]
	private void UpdateBuildingConstructed(int constructorID, int buildingID, int buildingType, Vector3 positionToCreateMono)
	{
		// A building announced as constructed is created finished (InitializeMono with true) and
		// spawns its indicators right away if it has them.
		var building = Entity.Prototypes[buildingType].Clone(buildingID) as Building;
        building.Owner = Players[constructorID];
        if (!building.IsMine)
        {
            DisplayGameEvents.AddGE(new GEBuildingConstructed(building));
        }
        GameAudio.PlaySound(GameAudio.BuildingConstructed);
		Entities.Add(building.ID, building);
        building.InitializeMono(positionToCreateMono, true);
		if (building is ISpawnIndicators) (building as ISpawnIndicators).SpawnIndicators();
	}

	[RPC]
	private void UpdateConstructionStarted(int constructorID, int buildingID, int buildingType, Vector3 positionToCreateMono)
	{
		// A started building is created unfinished at y 0; its PendingConstruction entry drives
		// both the countdown and the construction animation.
		var building = Entity.Prototypes[buildingType].Clone(buildingID) as Building;
        building.Owner = Players[constructorID];
        if (!building.IsMine)
        {
            DisplayGameEvents.AddGE(new GEBuildingConstructed(building));
        }
        GameAudio.PlaySound(GameAudio.BuildingConstructed);
        positionToCreateMono.y = 0f;
        building.InitializeMono(positionToCreateMono, false);
        var pc = new PendingConstruction(positionToCreateMono, building, building.Owner);
		PendingConstruction.Add(pc);
		Entities.Add(building.ID, building);
		StartCoroutine(building.AnimateBuildingConstruction(pc));
	}

	[RPC]
	private void UpdateConstructionFinished(int buildingID)
	{
		Building building = Entities[buildingID] as Building;
		// Indicators appear once the server reports the building finished.
		if (building is ISpawnIndicators) (building as ISpawnIndicators).SpawnIndicators();
	}

	[RPC]
	private void UpdateBuildingSalvaged(int buildingID)
	{
		Building building = Entities[buildingID] as Building;
		// Other players' salvages only raise an event; the local player gets back the building's
		// salvage value.
		if (!building.IsMine)
		{
			DisplayGameEvents.AddGE(new GEBuildingSavlaged(building));
			GameAudio.PlaySound(GameAudio.Bump);
		}
		else
		{
			MySavings.AddCommodities(building.RecoverFromSalvage);
		}
		building.Mono.CreateDestructionEffect(null);
		Entities.Remove(building.ID);
		Destroy(building.Mono.gameObject);
	}

	[RPC]
	private void UpdateAddSale(int saleID, int sellerID, int commoditytype, int commodityamount, string saleNote)
	{
		// A sale escrows its goods: if the sale is the local player's, the commodity leaves
		// savings now, and UpdateAbortSale gives it back.
		Sale newSale = new Sale(Commodity.Create(commoditytype, commodityamount), Players[sellerID], saleID, saleNote);
		Sales.Add(saleID, newSale);
		if (!newSale.IsMine)
		{
			DisplayGameEvents.AddGE(new GEOtherSaleAdded(newSale));
			GameAudio.PlaySound(GameAudio.Bump);
		}
		else
		{
			MySavings.SubtractCommodities(newSale.CommodityForSale);
		}
	}

	[RPC]
	private void UpdateAbortSale(int saleID)
	{
		Sale aborted = Sales[saleID];
		// Aborting refunds what the local player put in: their offers on another player's sale, or
		// the goods of their own sale.
		if (!aborted.IsMine)
		{
			DisplayGameEvents.AddGE(new GESaleAborted(aborted));
			foreach (ClientOffer offer in aborted.Offers.Values.Where(o => o.IsMine))
			{
				MySavings.AddCommodities(offer.OfferedCommodities);
			}
			GameAudio.PlaySound(GameAudio.Bump);
		}
		else
		{
			MySavings.AddCommodities(aborted.CommodityForSale);
		}
		Sales.Remove(saleID);
	}

	[RPC]
	private void UpdateAddOffer(int saleID, int offerID, int offererID, int[] commodities)
	{
		Sale attachedSale = Sales[saleID];
		var newOffer = new ClientOffer(Commodities.MakeCommodities(commodities), Players[offererID], offerID, Sales[saleID]);
		attachedSale.Offers.Add(offerID, newOffer);
		if (attachedSale.IsMine)
		{
			DisplayGameEvents.AddGE(new GEOfferRecievedForMySale(attachedSale, newOffer));
			GameAudio.PlaySound(GameAudio.OfferAdded);
		}
		else if (newOffer.IsMine)
		{
			MySavings.SubtractCommodities(newOffer.OfferedCommodities);
		}
		else if (attachedSale.ContainsOffersFromMe)
		{
			DisplayGameEvents.AddGE(new GEOfferRecievedForOtherSale(attachedSale, newOffer));
			GameAudio.PlaySound(GameAudio.Bump);
		}
	}

	[RPC]
	private void UpdateDeclineOffer(int saleID, int offerID)
	{
		var attachedSale = Sales[saleID];
		ClientOffer declined = attachedSale.Offers[offerID];
		// Events are shown only when the sale holds offers from the local player, and a declined
		// offer of theirs is refunded there.
		if (attachedSale.ContainsOffersFromMe)
		{
			if (declined.IsMine)
			{
				DisplayGameEvents.AddGE(new GEMyOfferDeclined(declined));
				GameAudio.PlaySound(GameAudio.OfferRemoved);
				MySavings.AddCommodities(declined.OfferedCommodities);
			}
			else
			{
				DisplayGameEvents.AddGE(new GEOtherOfferDeclined(declined));
				GameAudio.PlaySound(GameAudio.Bump);
			}
		}
		Sales[saleID].Offers.Remove(offerID);
	}

	[RPC]
	private void UpdateRetractOffer(int saleID, int offerID)
	{
		var attachedSale = Sales[saleID];
		ClientOffer retracted = attachedSale.Offers[offerID];
		if (attachedSale.ContainsOffersFromMe && !retracted.IsMine)
		{
			DisplayGameEvents.AddGE(new GEOtherOfferDeclined(retracted));
			GameAudio.PlaySound(GameAudio.Bump);
		}
		else if (attachedSale.IsMine)
		{
			DisplayGameEvents.AddGE(new GEOfferRetractedFromMySale(retracted));
			GameAudio.PlaySound(GameAudio.OfferRemoved);
		}
		else if (retracted.IsMine)
		{
			MySavings.AddCommodities(retracted.OfferedCommodities);
		}
		attachedSale.Offers.Remove(offerID);
	}

	[RPC]
	private void UpdateAcceptOffer(int saleID, int acceptedOfferID)
	{
		Sale attachedSale = Sales[saleID];
		ClientOffer accepted = attachedSale.Offers[acceptedOfferID];
		if (!attachedSale.IsMine)
		{
		    foreach (var offer in attachedSale.Offers.Values)
            {
                if (offer.IsMine && offer != accepted)
                {
                    MySavings.AddCommodities(offer.OfferedCommodities);

                }
            }
			if (accepted.IsMine)
			{
				DisplayGameEvents.AddGE(new GEMyOfferAccepted(attachedSale, accepted));
				GameAudio.PlaySound(GameAudio.CoinSounds[GameAudio.RNG.Next(0, GameAudio.CoinSounds.Length)]);
                MySavings.AddCommodities(attachedSale.CommodityForSale);
			}
			else
			{
				DisplayGameEvents.AddGE(new GEOtherOfferAccepted(attachedSale, accepted));
				GameAudio.PlaySound(GameAudio.PageFlip);
			}
		}
		else if (attachedSale.IsMine)
		{
            MySavings.AddCommodities(accepted.OfferedCommodities);
		}
		Sales.Remove(saleID);
	}
    
    [RPC]
    private void UpdateAllianceRequested(int requesterID, int requestID)
    {
    	Player requester = Players[requesterID];
        DisplayGameEvents.AddGE(new GEAllianceRequested(requester, requestID));
        // Requests are kept by ID until an alliance is declared or the request expires.
        AllyRequests.Add(requestID, new AllianceRequest(requester, requestID));
        GameAudio.PlaySound(GameAudio.MenuOpenOrClose);
    }

    [RPC]
    private void UpdateAllianceRequestDeclined(int declinerID)
    {
        Player requestDeclinedBy = Players[declinerID];
        DisplayGameEvents.AddGE(new GEAllianceRequestDeclined(requestDeclinedBy));
        requestDeclinedBy.PendingAllianceRequest = false;
        GameAudio.PlaySound(GameAudio.MenuOpenOrClose);
    }

    [RPC]
    private void UpdateAllianceDeclared(int playerAID, int playerBID, int requestID)
    {
        Player playerA = Players[playerAID];
        Player playerB = Players[playerBID];
        DisplayGameEvents.AddGE(new GEAllianceDeclared(playerA, playerB));
        GameAudio.PlaySound(GameAudio.MenuOpenOrClose);
        // The alliance is recorded in both directions, and both players' pending flags are
        // cleared.
        playerA.Stances[playerBID] = StanceType.Alliance;
        playerB.Stances[playerAID] = StanceType.Alliance;
        playerA.PendingAllianceRequest = playerB.PendingAllianceRequest = false;
        if (playerA.IsMe || playerB.IsMe)
        {
            // The stored request is removed only when the local player is one of the two parties.
            if (AllyRequests.ContainsKey(requestID)) AllyRequests.Remove(requestID);
        }
    }

    [RPC]
    private void UpdateWarDeclared(int playerAID, int playerBID)
    {
        Player playerA = Players[playerAID];
        Player playerB = Players[playerBID];
        DisplayGameEvents.AddGE(new GEWarDeclared(playerA, playerB));
        GameAudio.PlaySound(GameAudio.MenuOpenOrClose);
        // War is recorded in both directions.
        playerA.Stances[playerBID] = StanceType.War;
        playerB.Stances[playerAID] = StanceType.War;
    }

    [RPC]
    private void UpdateAllianceRequestExpired(int requestID)
    {
        AllyRequests.Remove(requestID);
    }
    
	//HELPERS
	public static Vector3 NormalizeY(Vector3 pos)
	{
		// Drops the height: (5, 12, 7) becomes (5, 0, 7).
		return new Vector3(pos.x, 0f, pos.z);
	}

	public static void MoveSelectedEntities(Vector3 rightClickedPosition)
	{
		// Only selected entities whose mono is a movable military mono are sent; other selected
		// entities are left out of the request.
		WRPC("ReqMoveEntities", InputHandler.SelectedEntities.Values.Where(e => e.Mono is EntityMonoMovableMilitary).Select(e => e.ID).ToArray(),
			rightClickedPosition);
	}
}
/// <summary>
/// Values start at 1, so the default value 0 matches no named result.
/// </summary>
public enum GameResults
{
    Victory = 1,
    Defeat = 2,
    TimeoutLoss = 3,
    ConcedeLoss = 4

}
