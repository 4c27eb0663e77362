using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// What the map scene and the entity prefabs hold, built in code and registered where the game looks them up;
	// Dispose ends the game and puts back what it replaced.
	sealed class Stage : IDisposable
	{
		/// <summary>
		/// Static, so the prefabs are built once and shared by every Stage. A Stage made later
		/// finds holder set and reuses them.
		/// </summary>
		static GameObject holder; // inactive: the prefabs under it do not run, as prefabs don't
		static GameObject unit, building, onlineUnit, onlineBuilding, smoke;
		/// <summary>
		/// Field initializers run before the constructor body, so these hold the game's own values
		/// from before the constructor replaces them. Dispose puts them back.
		/// </summary>
		readonly Dictionary<int, GameObject> offline = Entity.EntityMonoOfflinePrefabs, online = Entity.EntityMonoPrefabs;
		readonly GameObject sfx = Entity.ConstructionSFX;
		readonly Player me = World.MeInfo, meReference = World.MeReference;
		readonly StaticGrid grid = World.CurrentPathfindingGrid;
		public readonly GameObject Map;

		static GameObject Prefab<T>() where T : EntityMono
		{
			var g = Play.Child(holder, typeof(T).Name, Vector3.zero);
			g.AddComponent<AudioSource>();
			g.AddComponent<BoxCollider>();
			// IsAssignableFrom also matches subtypes, so every movable offline kind gets the
			// steering parts it looks up.
			if (typeof(EntityMonoMovableOffline).IsAssignableFrom(typeof(T)))
			{
				g.AddComponent<AutonomousVehicle>();
				g.AddComponent<SteerForTarget>().enabled = false;
				g.AddComponent<SteerForSeparation>();
			}
			var mono = g.AddComponent<T>();
			// Each prefab gets its own missile under the inactive holder, so the missile does not
			// run either.
			var missile = Play.Child(holder, "Missile", Vector3.zero);
			missile.AddComponent<WeaponProjectileMissile>();
			// The two military types share no base that holds these members, so each is set on its
			// own. Their shots make no sound.
			if (mono is EntityMonoMilitary m) { m.LaunchPoint = g.transform; m.ProjectilePrefab = missile; m.PlayFireWeaponSound = false; }
			if (mono is EntityMonoMoveableMilitaryOffline o) { o.LaunchPoint = g.transform; o.ProjectilePrefab = missile; o.PlayFireWeaponSound = false; }
			return g;
		}

		// A map "Camelot" (the first scene's background, and the map both single-player modes load) with these starting points.
		public Stage(params float[] startingPoints)
		{
			Play.MainMenu();
			Engine.Run(1.1f); // a game's one-second loops left running see it is over
			World.rng = new System.Random(1); // the same picks each run: my base at the first starting point
			Camera.main.transform.position = new Vector3(500, 100, 500); // where the first scene has it
			CameraController.FocusPosition(new Vector3(500, 0, 565));
			if (holder == null)
			{
				holder = new GameObject("Prefabs");
				holder.SetActive(false);
				unit = Prefab<EntityMonoMoveableMilitaryOffline>();
				building = Prefab<EntityMonoMilitary>();
				onlineUnit = Prefab<EntityMonoMovableMilitary>();
				// The same type as building, but a separate object, so the online and offline
				// tables never share a prefab.
				onlineBuilding = Prefab<EntityMonoMilitary>();
				smoke = Play.Child(holder, "Smoke", Vector3.zero);
				smoke.AddComponent<AutoDestroy>();
			}
			// Types 0 to 6 get the unit prefab and 7 to 10 the building prefab. The tests use 0, 1
			// and 5 as units and 7 as a building.
			Entity.EntityMonoOfflinePrefabs = Enumerable.Range(0, 11).ToDictionary(i => i, i => i < 7 ? unit : building);
			Entity.EntityMonoPrefabs = Enumerable.Range(0, 11).ToDictionary(i => i, i => i < 7 ? onlineUnit : onlineBuilding);
			Entity.ConstructionSFX = smoke;
			Map = new GameObject("Camelot");
			// 1000 wide and centred at 450, so the ground spans -50..950 in x and z and takes
			// every point the tests click or spawn at.
			var ground = Play.Child(Map, "Terrain", new Vector3(450, -0.5f, 450)); // its top at y 0
			ground.tag = "Terrain";
			ground.layer = LayerMask.NameToLayer("TerrainLayer");
			ground.AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
			// The points come as x, z pairs; an odd count throws at i + 1. No points at all (the
			// online tests) adds none.
			for (int i = 0; i < startingPoints.Length; i += 2) Play.Child(Map, "StartingPoint", new Vector3(startingPoints[i], 0, startingPoints[i + 1]));
			World.BackGround = World.LoadedTerrains[MapType.Camelot] = Map;
		}

		public void Dispose()
		{
			// A survival game that ended in defeat is no longer in game, so there is no map left
			// to unload.
			if (World.InGame) World.UnloadMap();
			World.WorldView.StopAllCoroutines();
			// Only after the coroutines stop and the loops have seen the game end are the prefabs
			// and the player restored. Otherwise a running loop could meet the restored ones.
			Engine.Run(1.1f);
			Entity.EntityMonoOfflinePrefabs = offline;
			Entity.EntityMonoPrefabs = online;
			Entity.ConstructionSFX = sfx;
			// References to the map are cleared before it is destroyed, so nothing keeps the
			// destroyed object.
			World.BackGround = World.LoadedTerrains[MapType.Camelot] = null;
			World.LoadedMapOfflineInfos.Remove(MapType.Camelot);
			UnityEngine.Object.Destroy(Map);
			World.MeInfo = me;
			World.MeReference = meReference;
			World.CurrentPathfindingGrid = grid;
			World.Mode = WorldModes.Normal;
			World.MySavings.ResetToStartingValues();
			InputHandler.SelectedEntities.Clear();
			InputHandler.MainSelectedEntity = null;
			foreach (var group in InputHandler.UnitControlGroups.Values) group.Clear();
			GUIHandler.DisplayingNewWave = false;
			Play.MainMenu();
		}

		/// <summary>
		/// A copy, so entities destroyed while a test walks the result do not disturb it.
		/// </summary>
		public static IEntity[] Of(Func<IEntity, bool> which) { return World.Entities.Values.Where(which).ToArray(); }

		// Drags the selection box over these entities, top left to bottom right on the screen.
		public static void Drag(params IEntity[] entities)
		{
			var points = entities.Select(e => Camera.main.WorldToScreenPoint(e.Position)).ToArray();
			// Screen y grows upward, so the top left is the least x and the greatest y. The 10
			// pixel margin keeps entities on the edge inside the box.
			Engine.MousePosition = new Vector3(points.Min(p => p.x) - 10, points.Max(p => p.y) + 10, 0);
			Engine.Hold(KeyCode.Mouse0);
			// Press and move fall on separate frames, so the input sees a drag and not a click.
			Play.Frames();
			Engine.MousePosition = new Vector3(points.Max(p => p.x) + 10, points.Min(p => p.y) - 10, 0);
			Play.Frames();
			Engine.Release(KeyCode.Mouse0);
			Play.Frames(6);
		}

		public static void Press(KeyCode key, float seconds = 0.1f)
		{
			Engine.Press(key);
			Engine.Run(seconds);
		}

		// The mouse over this point of the world, and a click of this button there.
		public static void Click(Vector3 at, KeyCode button = KeyCode.Mouse0)
		{
			Engine.MousePosition = Camera.main.WorldToScreenPoint(at);
			Press(button);
		}

		// The one message of that name, sent with this type and about this point's x and z.
		public static void SentAt(string rpc, int type, float x, float z)
		{
			// Single fails if the message was sent twice or never, not only if its contents
			// differ.
			object[] args = uLink.Server.Received.Single(m => m.Name == rpc).Args;
			Assert.Equal(type, args[0]);
			// Within 0.1 because the point comes back through a screen-to-world ray and is a
			// float.
			Assert.InRange((float)args[1], x - 0.1f, x + 0.1f);
			Assert.InRange((float)args[2], z - 0.1f, z + 0.1f);
		}

		public static void Group(int number) // Ctrl + digit
		{
			Engine.Hold(KeyCode.LeftControl);
			// The KeyCode digits are consecutive, so number must be 0..9.
			Press(KeyCode.Alpha0 + number);
			Engine.Release(KeyCode.LeftControl);
		}

		// Online: logged in as player 7 "me", a game on this map with player 8 "foe" (colours blue and yellow).
		public void StartOnline()
		{
			string me = "7\nme\n1000\n1\n0\n1";
			Play.LogIn(me);
			Play.StartOnlineGame(me, "8\nfoe\n1000\n1\n0\n1", 2, loadMap: true);
		}

		public static IEntity Spawn(int type, Player owner, float x, float z)
		{
			return World.SpawnEntity(Entity.Prototypes[type], owner, new Vector3(x, 0, z));
		}

		public static void Survival()
		{
			Play.Click("Play Survival mode against the computer");
			Play.Click("Survive in Camelot");
		}

		public static IEntity Produce(int type, int id, int owner, float x, float z)
		{
			Play.Server("UpdateEntityProduced", new Vector3(x, 0, z), type, id, owner);
			// Throws if the message did not create an entity with this id.
			return World.Entities[id];
		}
	}

	[Collection("Game")]
	public class EntityTests
	{
		[Fact]
		public void SurvivalStartsMyBaseSendsWavesAndEndsInDefeat()
		{
			// With seed 1 my base is at (400, 400) and the computer's units come at (430, 400).
			using (new Stage(400, 400, 430, 400))
			{
				Stage.Survival();
				Assert.Contains("Box: Wave : 0", Play.Screen);
				Assert.Equal(30000, Play.Money);
				// Single: at the start my defender is the only entity.
				var defender = Assert.IsType<GroundDefender>(World.Entities.Values.Single());
				Assert.True(defender.IsMine && defender.AttackingEnabled); // built at the first starting point, ready to fire
				Assert.Equal(new Vector3(400, 0, 400), defender.Position);

				Engine.Run(30.5f); // the first wave after 30 s: one air and one ground unit at the other starting point
				Assert.Contains("Wave : 1" + Environment.NewLine + "$30,000 Bonus!", Play.Screen);
				var wave = Stage.Of(e => e.IsAI);
				Assert.Equal(new[] { TargetTypes.Air, TargetTypes.Ground }, wave.Select(e => e.TargetType));
				Assert.All(wave, e => Assert.True(Vector3.Distance(World.NormalizeY(e.Position), new Vector3(430, 0, 400)) < 10));
				Assert.Equal(60000, Play.Money);
				Assert.Contains("Box: Production", Play.Screen); // the in-game GUI drawn to its end, the computer's green icons too
				Assert.DoesNotContain(Engine.Log, line => line.Contains("Exception"));

				// At most 600 s, so a base that never falls fails the test instead of hanging it.
				for (int s = 0; s < 600 && World.InGame; s++) Engine.Run(1); // waves come every 12 s until the base falls
				Assert.Contains("Window: Loser!\nBox: Defeat", Play.Screen);
				Assert.Contains("play Defeat", Engine.Log);
				Assert.Empty(World.Entities);
			}
		}

		[Fact]
		public void TheTutorialTeachesStepByStepThenSendsTheAssault()
		{
			using (new Stage(400, 400, 430, 400))
			{
				Play.Click("Play Tutorial");
				Assert.Contains("Button: Turn off Tutorial", Play.Screen);
				Assert.Contains("Welcome to the tutorial.", Play.Screen);
				foreach (var step in new[] { "Enemy Helicopters are approaching", "Press C and click", "The smoke shows", "you should build some defenses", "Press 'F'" })
				{
					Stage.Press(KeyCode.Space, 1.1f);
					Assert.Contains(step, GUIHandler.TutorialContent);
				}
				Stage.Press(KeyCode.C);
				Stage.Press(KeyCode.X); // the Scout Helicopter
				for (int i = 0; i < 2; i++) Stage.Click(new Vector3(420, 0, 420 + 10 * i)); // each pays and queues three
				Stage.Press(KeyCode.F);
				Assert.Equal(30000, Play.Money); // the tutorial gives the money for the defence
				Assert.Contains("'Super Air Defender'", GUIHandler.TutorialContent);
				Stage.Press(KeyCode.E);
				Stage.Click(new Vector3(380, 0, 380));
				var defence = (Building)Stage.Of(e => e is SuperAirDefender).Single();
				Stage.Press(KeyCode.Tab, 25);
				var helicopters = Stage.Of(e => e.EntityType == EntityTypes.Helicopter);
				Assert.Equal(6, helicopters.Length);
				Assert.False(defence.UnderConstruction);
				Stage.Drag(helicopters);
				Assert.Contains("right click anywhere to move", GUIHandler.TutorialContent);
				Stage.Press(KeyCode.Space, 1.1f);
				Stage.Press(KeyCode.Space);
				Assert.Equal(5, Stage.Of(e => e.IsAI && e.EntityType == EntityTypes.Helicopter).Length);
				for (int s = 0; s < 60 && GUIHandler.TutorialContent != "Press F to open the construction menu."; s++) Engine.Run(1);
				Assert.Empty(Stage.Of(e => e.IsAI)); // my helicopters destroyed them
				Stage.Press(KeyCode.F);
				Assert.Contains("The ambush will arrive in 1 minute!", GUIHandler.TutorialContent);
				Assert.Equal(World.AiTypes.Select(t => t.EntityType), Stage.Of(e => e.IsAI).Select(e => e.EntityType).OrderBy(t => t));
				Stage.Press(KeyCode.Space);
				Assert.DoesNotContain("Turn off Tutorial", Play.Screen);
			}
		}

		[Fact]
		public void ConstructionAndProductionClicksOnTheGroundReinforcementsAndSalvage()
		{
			using (new Stage(400, 400, 590, 590))
			{
				Stage.Survival();
				Engine.Run(2); // the camera goes to my first building
				var defender = Stage.Of(e => e is Building).Single();
				Stage.Press(KeyCode.F);
				Assert.Equal(LeftWindowDisplay.ViewingConstructBuilding, GUIHandler.LWDisplay);
				Stage.Press(KeyCode.E);
				Assert.IsType<SuperAirDefender>(InputHandler.SelectedBuildingToConstruct);
				Stage.Click(new Vector3(400, 0, 480));
				Assert.Contains("Box: Too far from your buildings", Play.Screen);
				Stage.Click(new Vector3(400, 0, 440));
				Assert.DoesNotContain("Too far", Play.Screen);
				var superAirDefender = (Building)Stage.Of(e => e is SuperAirDefender).Single(); // only the second click builds
				Assert.True(Vector3.Distance(new Vector3(400, 0, 440), World.NormalizeY(superAirDefender.Position)) < 0.1f);
				// 30000 less the Super Air Defender's 15000.
				Assert.Equal(15000, Play.Money);
				Assert.Contains("Box: 1/8", Play.Screen);
				Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception")); // idle sounds pass over it until it has its audio source

				Stage.Press(KeyCode.C);
				Play.Click("icontank");
				Assert.Contains("Label: Tiger Tank (Q)", Play.Screen);
				Stage.Press(KeyCode.G);
				Assert.Contains("Label: Stealth Fighter (G)", Play.Screen);
				Assert.Contains("Box: Cant afford unit", Play.Screen);
				Stage.Press(KeyCode.Q);
				// 15000 pays for two tanks at 7500 each; the third click is refused.
				for (int i = 0; i < 3; i++) Stage.Click(new Vector3(440 + 10 * i, 0, 460)); // two are paid and queued
				Assert.Contains("Box: Cant afford unit", Play.Screen);
				Assert.Equal(0, Play.Money);
				Assert.Contains("Box: 3/8", Play.Screen);
				Stage.Press(KeyCode.F);
				Stage.Click(new Vector3(430, 0, 420));
				Assert.Contains("Box: Cant afford building", Play.Screen);
				Assert.Equal(2, Stage.Of(e => e is Building).Length);

				World.MySavings.AddCommodities(new Money(6 * 7500)); // the wave bonuses, at once
				Stage.Press(KeyCode.C);
				// 45000 more pays five at 7500, leaving 7500. The sixth is refused because the
				// queue is full: 3 + 5 = 8.
				for (int i = 0; i < 6; i++) Stage.Click(new Vector3(380 + 10 * i, 0, 480)); // five more, and no more
				Assert.Contains("Box: 8/8", Play.Screen);
				Assert.Equal(7500, Play.Money);
				Stage.Press(KeyCode.Escape, 21);
				Assert.False(superAirDefender.UnderConstruction); // built in 20 s
				Assert.Contains("Box: 7/8", Play.Screen);
				Assert.Equal(2, World.Entities.Count);
				Engine.Run(5); // three units a reinforcement after 25 s
				Assert.Contains("Box: 0/8", Play.Screen);
				// Seven queued reinforcements of three tanks each.
				Assert.Equal(3 * 7, Stage.Of(e => e.IsMine && e.Name == "Tiger Tank").Length);

				Stage.Drag(defender);
				Stage.Group(4);
				Stage.Press(KeyCode.Alpha4);
				Assert.Same(defender, InputHandler.MainSelectedEntity);
				int money = Play.Money;
				Stage.Press(KeyCode.E); // salvage: half the cost back
				Assert.False(World.Entities.ContainsKey(defender.ID));
				// The Defender costs 4000, so 2000 comes back.
				Assert.Equal(money + 4000 / 2, Play.Money);
				Stage.Press(KeyCode.Alpha4);
				Stage.Press(KeyCode.E); // once only: it left the selection and its group
				Assert.Equal(money + 4000 / 2, Play.Money);
				Assert.Null(InputHandler.MainSelectedEntity);
			}
		}

		[Fact]
		public void SelectionControlGroupsFiltersAMoveAroundAWallAndAnAttackThatPursues()
		{
			using (var stage = new Stage(400, 400, 590, 590))
			{
				// The collider is 3 wide and 180 long around this centre: x 458.5..461.5, z
				// 300..480.
				var wall = Play.Child(stage.Map, "Wall", new Vector3(460, 5, 390)); // at x 460, z 300..480
				wall.tag = "NoMovementZone";
				wall.AddComponent<BoxCollider>().size = new Vector3(3, 10, 180);
				Stage.Survival();
				var tanks = new[] { Stage.Spawn(1, World.MeInfo, 420, 420), Stage.Spawn(1, World.MeInfo, 455, 420) };
				var helicopter = Stage.Spawn(0, World.MeInfo, 425, 435);
				Engine.Run(2);
				Stage.Drag(tanks[0], tanks[1], helicopter);
				Assert.Equal(3, InputHandler.SelectedEntities.Count);
				Assert.Equal(2, Play.Screen.Split('\n').Count(l => l == "Label: icontank"));
				Stage.Press(KeyCode.Q); // ground units only
				Assert.Equal(tanks, InputHandler.SelectedEntities.Values);
				Stage.Group(3);
				Stage.Drag(tanks[0], tanks[1], helicopter);
				Assert.Equal(3, InputHandler.SelectedEntities.Count);
				Stage.Press(KeyCode.E); // aircraft only
				Assert.Equal(new[] { helicopter }, InputHandler.SelectedEntities.Values);
				Stage.Group(2);
				Stage.Press(KeyCode.Escape);
				Assert.Empty(InputHandler.SelectedEntities);
				Assert.Equal(LeftWindowDisplay.None, GUIHandler.LWDisplay);
				Stage.Press(KeyCode.Alpha2);
				Assert.Same(helicopter, InputHandler.MainSelectedEntity);
				Stage.Press(KeyCode.Alpha3);
				Stage.Press(KeyCode.Alpha3, 3); // the same group again: the camera goes to it
				Assert.Equal(tanks, InputHandler.SelectedEntities.Values);
				// The camera settles 65 behind the group in z; within 3 while it is still moving.
				Assert.True(Vector3.Distance(World.NormalizeY(CameraController.CameraPosition), tanks[0].Position + new Vector3(0, 0, -65)) < 3);

				Stage.Click(new Vector3(500, 0, 430), KeyCode.Mouse1); // a right click on the ground behind the wall
				var tracks = tanks.Select(t => new List<Vector3>()).ToArray();
				for (int s = 0; s < 60; s++) { Engine.Run(0.25f); for (int t = 0; t < 2; t++) tracks[t].Add(tanks[t].Position); }
				foreach (var track in tracks) // the path goes round the wall; the second tank takes the first's from the last point it sees
				{
					Assert.Contains(track, p => p.z > 480);
					// The band is a little wider than the wall, and z stops short of its end where
					// the path turns round it.
					Assert.DoesNotContain(track, p => p.x > 458 && p.x < 462 && p.z < 475); // not through it
				}
				Assert.All(tanks, t => Assert.True(Vector3.Distance(World.NormalizeY(t.Position), new Vector3(500, 0, 430)) < 15));
				var enemy = Stage.Spawn(1, World.AI, 500, 520);
				// Two seconds for it to land before the click can hit it.
				Engine.Run(2); // it drops from the sky with no collider
				Stage.Click(enemy.Position, KeyCode.Mouse1); // a right click on it
				Engine.Run(10);
				Assert.True(tanks[0].Position.z > 460); // pursued it into range
				Assert.False(World.Entities.ContainsKey(enemy.ID));
			}
		}

		[Fact]
		public void OnlineUnitsAppearMoveAndFightAsTheServerSaysAndTakeOrders()
		{
			using (var stage = new Stage())
			{
				stage.StartOnline();
				Assert.Single(Play.Sent("MapLoaded"));
				var mine = new[] { Stage.Produce(1, 101, 7, 420, 420), Stage.Produce(1, 102, 7, 430, 420), Stage.Produce(0, 103, 7, 425, 435) };
				var foe = Stage.Produce(1, 201, 8, 500, 440);
				Assert.Same(World.Players[8], foe.Owner);
				Engine.Run(2); // the camera goes to my first unit
				Stage.Drag(mine);
				Stage.Click(new Vector3(450, 0, 480), KeyCode.Mouse1); // a right click on the ground
				Engine.MousePosition = new Vector3(GUIHandler.MinimapLeft + 50, 50, 0);
				Stage.Press(KeyCode.Mouse1, 0.3f); // a right click on the minimap, and not a double click with the next
				var moves = Play.Sent("ReqMoveEntities");
				// The ground hit can give -0.0 for y, so the pattern allows either sign.
				Assert.Matches(@"^ReqMoveEntities\(\[101, 102, 103\], \(450\.0, -?0\.0, 480\.0\)\)$", moves[0]);
				Assert.Equal("ReqMoveEntities([101, 102, 103], (375.0, 0.0, 370.5))", moves[1]); // the minimap's point
				Stage.Click(foe.Position, KeyCode.Mouse1); // a right click on the foe's unit
				Assert.Equal(new[] { "ReqAttackEntity([101, 102, 103], 201)" }, Play.Sent("ReqAttackEntity"));

				var mono = (EntityMonoMovableMilitary)mine[0].Mono;
				// The batch also names 999, which has no entity; only 101's frame is checked.
				Play.Server("UpdateMonoOrientation", new[] { 101, 999 }, new[] { 450f, 0 }, new[] { 420f, 0 }, new[] { Quaternion.identity, Quaternion.identity });
				Assert.Equal(new Vector3(450, 40, 420), mono.Frames.Single().Position);
				Engine.Run(1);
				Assert.Empty(mono.Frames); // played
				Assert.True(Vector3.Distance(new Vector3(450, mono.YOffset, 420), mono.transform.position) < 0.1f); // on the ground
				Engine.DeltaTime = 0.001f; // the client lags: over 100 frames buffer up, then it snaps to the last and plays on from there
				for (int f = 1; f <= 102; f++) { uLink.Server.Send(1, "UpdateMonoOrientation", new[] { 101 }, new[] { 450f + f }, new[] { 420f }, new[] { Quaternion.identity }); Engine.Frame(); }
				Engine.DeltaTime = 0.05f;
				Engine.Run(1);
				Assert.True(Vector3.Distance(new Vector3(552, mono.YOffset, 420), mono.transform.position) < 0.1f, "at " + mono.transform.position);

				Play.Server("UpdateMilitaryEntitiesFireWeaponAndDestroy", new[] { 102 }, new[] { 201 });
				Assert.False(World.Entities.ContainsKey(201));
				Assert.All(mine, e => Assert.Null(((IMilitaryEntity)e).Target));
				Engine.Run(1);
				Assert.True(foe.Mono == null);
				Assert.Contains("Label: + $1500", Play.Screen);
				// The kill shows a reward label, but the money stays at 30000 until the server
				// sends it.
				Assert.Equal(30000, Play.Money); // online the server pays
			}
		}

		[Fact]
		public void OnlineBuildingsMinesReinforcementsAndADefeatedPlayerFollowTheServer()
		{
			using (var stage = new Stage())
			{
				var goldMine = Play.Child(stage.Map, "GoldMine", new Vector3(500, 0, 500)).AddComponent<GoldMine>();
				goldMine.ID = 3;
				goldMine.OwnerFlag = Play.Child(goldMine.gameObject, "Flag", Vector3.zero);
				goldMine.OwnerFlag.AddComponent<MeshRenderer>();
				stage.StartOnline();
				Play.Server("UpdateConstructionStarted", 7, 301, 8, new Vector3(450, 0, 450));
				Play.Server("UpdateReinforcementsConfirmed", 7, 1, new Vector3(420, 0, 420));
				var building = (Building)World.Entities[301];
				Assert.True(building.UnderConstruction);
				Assert.Contains("Box: 2/8", Play.Screen);
				Engine.Run(20.5f);
				Assert.False(building.UnderConstruction);
				Assert.Contains("Box: 1/8", Play.Screen);
				Play.Server("UpdateConstructionFinished", 301);
				Assert.NotNull(building.ConstructionDistanceIndicator);
				Stage.Press(KeyCode.F);
				Stage.Press(KeyCode.Z); // the Defender
				Stage.Click(new Vector3(450, 0, 490));
				Stage.Press(KeyCode.C);
				Stage.Press(KeyCode.Q); // the Tiger Tank
				Stage.Click(new Vector3(470, 0, 480));
				Stage.SentAt("ReqConstructBuilding", 7, 450, 490); // where the mouse is
				Stage.SentAt("ReqProduceEntityAtPosition", 1, 470, 480);
				Stage.Press(KeyCode.Escape);
				Stage.Drag(building);
				Stage.Group(5);
				Stage.Press(KeyCode.Alpha5);
				Stage.Press(KeyCode.E); // salvage
				Assert.Equal(new[] { "ReqSalvageBuilding(301)" }, Play.Sent("ReqSalvageBuilding"));
				Stage.Press(KeyCode.Escape);
				Engine.Run(5);
				Assert.Contains("Box: 0/8", Play.Screen);
				Assert.Single(World.Entities); // online the server sends the units

				Play.Server("UpdateBuildingConstructed", 8, 302, 7, new Vector3(520, 0, 520));
				Assert.Contains("Box: foe built a Defender", Play.Screen);
				Play.Server("UpdateBuildingSalvaged", 301);
				// 30000 plus half the 15000 building back.
				Assert.Equal(30000 + 15000 / 2, Play.Money);
				Play.Server("UpdateGoldMineCaptured", 3, 8);
				Assert.Same(World.Players[8], goldMine.Owner);
				Assert.Equal(World.Players[8].ToColor, goldMine.OwnerFlag.renderer.material.color);
				Play.Server("UpdateClientDefeated", 8);
				Assert.True(World.Players[8].Defeated);
				Assert.Contains("Box: foe has been defeated!", Play.Screen);
				Assert.Empty(World.Entities);
			}
		}

		[Fact]
		public void AGoldMineGoesToWhoeverIsAloneNearItAndPaysMe250ASecond()
		{
			using (var stage = new Stage(400, 400, 590, 310))
			{
				var goldMine = Play.Child(stage.Map, "GoldMine", new Vector3(500, 0, 500)).AddComponent<GoldMine>();
				goldMine.OwnerFlag = Play.Child(goldMine.gameObject, "Flag", Vector3.zero);
				goldMine.OwnerFlag.AddComponent<MeshRenderer>();
				Stage.Survival();
				var tank = Stage.Spawn(1, World.MeInfo, 420, 500);
				// Type 5, which my tank cannot fire at, so the AI's unit stays by the mine while
				// the tank is there.
				var jet = Stage.Spawn(5, World.AI, 505, 500); // my tank can't fire at it
				Engine.Run(2);
				Assert.Same(World.AI, goldMine.Owner);
				((IEntityMonoMoveableOffline)tank.Mono).MoveToPoint(new Vector3(495, 0, 500));
				Engine.Run(9);
				// Nine seconds with both there, and the owner does not change.
				Assert.Same(World.AI, goldMine.Owner); // not while the AI's jet is there too
				Assert.Equal(30000, Play.Money);
				((IEntityMonoMoveableOffline)jet.Mono).MoveToPoint(new Vector3(500, 0, 450));
				Engine.Run(6);
				Assert.Same(World.MeInfo, goldMine.Owner);
				int money = Play.Money;
				Engine.Run(3);
				// Three seconds at 250 each: 750.
				Assert.Equal(money + 3 * 250, Play.Money);
			}
		}
	}
}
