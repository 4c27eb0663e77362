/*
 * Exercises scene components by building them in the one shared loaded scene and stepping frames
 * through Engine: the camera, music, idle sounds, explosions, aircraft, weapons, lights, mesh
 * combining and ban reports. Each test names its root objects with a "T8" prefix and gives its
 * entities IDs from 880000 up. Dispose destroys those, restores chat, music and camera, and
 * returns to the main menu, so test order does not matter. Prefabs hang under an inactive holder,
 * so only their instantiated copies run, and Live finds those copies by their "(Clone)" names.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// Components a scene or prefab holds, attached here as the prefab would hold them.
	[Collection("Game")]
	public class ScenePieceTests : IDisposable
	{
		/// <summary>
		/// The first line of each string is the player ID that Play.StartOnlineGame reads with
		/// int.Parse; the whole strings go to the server messages as the lobby's player list.
		/// </summary>
		const string Me = "1\nplayer1\n1000\n0\n0\n1", Other = "2\nplayer2\n1000\n0\n0\n1";
		/// <summary>
		/// Every prefab is a child of this holder, so deactivating it stops their components from
		/// running while Instantiate still gives active, parentless clones.
		/// </summary>
		readonly GameObject prefabs = new GameObject("T8Prefabs");
		/// <summary>
		/// Captured per test, before the test moves the camera, so Dispose can put it back.
		/// </summary>
		readonly Vector3 cameraStart = CameraController.CameraTransform.position;
		/// <summary>
		/// Static, so IDs keep rising across tests and World.Entities.Add never sees a duplicate;
		/// Dispose removes every ID from here up and leaves lower IDs alone.
		/// </summary>
		static int nextId = 880000;

		public ScenePieceTests() { prefabs.SetActive(false); }

		public void Dispose()
		{
			// Only root objects are matched; children such as rotors, lights and houses go with
			// their roots. "(Clone)" copies of prefabs also start with "T8", so they match too.
			foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name.StartsWith("T8"))) Object.DestroyImmediate(t.gameObject);
			Object.DestroyImmediate(prefabs);
			// ToArray copies the keys first because removing from the dictionary while enumerating
			// its keys would throw.
			foreach (var id in World.Entities.Keys.Where(id => id >= 880000).ToArray()) World.Entities.Remove(id);
			GameChatBox.Typing = false;
			GameAudio.MusicPlayer.volume = 1;
			// The mute test switches music off through the menu button, and later tests expect it
			// on.
			if (!GameAudio.MusicEnabled) GameAudio.MusicEnabled = true;
			CameraController.CameraTransform.position = cameraStart;
			// The camera sits 65 behind its focus in z (focusing (500,0,565) puts it at z 500), so
			// focusing 65 ahead of the saved position keeps it there.
			CameraController.FocusPosition(cameraStart + Vector3.forward * 65);
			// Also drops any server connection and clears sent messages and the engine log.
			Play.MainMenu();
		}

		// A prefab: kept out of the running scene (under an inactive holder); Instantiate clones it.
		GameObject Prefab(string name, params Type[] components)
		{
			// The "T8" prefix lets Live and Dispose find the clones.
			GameObject g = Play.Child(prefabs, "T8" + name, Vector3.zero);
			foreach (Type c in components) g.AddComponent(c);
			return g;
		}

		/// <summary>
		/// FindObjectsOfType returns only active objects, and the name test keeps only clones of
		/// this prefab.
		/// </summary>
		static T[] Live<T>(string name) where T : Component { return Object.FindObjectsOfType<T>().Where(c => c.name == "T8" + name + "(Clone)").ToArray(); }

		ExplosionParticle Particle(float life, float between = 0)
		{
			var p = Prefab("Smoke", typeof(Rigidbody), typeof(MeshRenderer), typeof(ExplosionParticle)).GetComponent<ExplosionParticle>();
			// With Frames 2 and AmountPerFrame 3, one emission makes 6 particles, the unit the
			// explosion counts are built from. Lifetime is not randomized, so particles die
			// exactly at life seconds.
			p.Frames = 2; p.AmountPerFrame = 3; p.LifeTime = life; p.RandomizeLifeTime = false; p.MaxAlpha = 0.8f; p.FadeColor = true; p.TimeBetweenEmissions = between;
			return p;
		}

		// An entity of that prototype in the world, its mono on a new object with an AudioSource.
		static IEntity Unit(int type, Vector3 pos, Type mono, AudioClip idle = null)
		{
			IEntity e = Entity.Prototypes[type].Clone(nextId++);
			var g = new GameObject("T8Unit" + type);
			g.AddComponent<AudioSource>();
			g.transform.position = pos;
			// Mono and entity point at each other, so tests can reach the mono from the entity and
			// back.
			EntityMono m = e.Mono = (EntityMono)g.AddComponent(mono);
			m.Entity = e; m.IdleSound = idle; m.PlayIdleSound = idle != null;
			// Uses the last player in World.Players, or a new Player when no game has joined any.
			e.Owner = World.Players.Values.LastOrDefault() ?? new Player();
			World.Entities.Add(e.ID, e);
			return e;
		}

		// Logs in and starts an online game through the server's answers.
		static void StartGame()
		{
			// typed is true, so a name and password are typed and Login is clicked before the
			// server's UpdateLoginSuccess arrives.
			Play.LogIn(Me, 0, true);
			// The other player gets colour 3; mine is 0.
			Play.StartOnlineGame(Me, Other, 3);
		}

		/// <summary>
		/// Compares unit vectors; a distance under 0.01 is roughly half a degree.
		/// </summary>
		static void Facing(Vector3 direction, Transform t) { Assert.True(Vector3.Distance(direction.normalized, t.forward) < 0.01f, t.name + " faces " + t.forward); }

		static Vector3 Cam { get { return CameraController.CameraPosition; } }

		static void Hold(KeyCode key, float seconds) { Engine.Hold(key); Engine.Run(seconds); Engine.Release(key); }

		static void Scroll(float amount, int frames)
		{
			// Scroll is set again before every frame, then three seconds run before the asserts
			// read the height.
			for (int i = 0; i < frames; i++) { Engine.Scroll = amount; Engine.Frame(); }
			Engine.Run(3);
		}

		// The scene's camera: W A S D within 200..800, the wheel within 50..150, FocusPosition; still while chat types.
		[Fact]
		public void CameraMovesZoomsAndFocusesWithinTheMap()
		{
			StartGame();
			CameraController.FocusPosition(new Vector3(500, 0, 565));
			Play.Frames(40);
			// The focus z of 565 leaves the camera at z 500, 65 behind.
			Assert.Equal(500, Cam.z, 0);
			// Zooming out for 20 frames reaches the 150 height cap, and zooming in for 40 frames
			// reaches the 50 floor.
			Scroll(-1, 20);
			Assert.Equal(150, Cam.y, 0);
			Scroll(1, 40);
			Assert.Equal(50, Cam.y, 0);
			Hold(KeyCode.W, 0.5f);
			Assert.True(Cam.z > 530, "W moves forward: " + Cam);
			// Four seconds on each key is long enough to reach the 800 bound; the range allows
			// stopping up to 10 short.
			Hold(KeyCode.W, 4);
			Hold(KeyCode.D, 4);
			Assert.InRange(Cam.z, 790, 800);
			Assert.InRange(Cam.x, 790, 800);
			// Six seconds back on S and A reach the 200 bound, and the height stays at 50
			// throughout.
			Hold(KeyCode.S, 6);
			Hold(KeyCode.A, 6);
			Assert.InRange(Cam.z, 200, 210);
			Assert.InRange(Cam.x, 200, 210);
			Assert.Equal(50, Cam.y, 0);
			CameraController.FocusPosition(new Vector3(400, 0, 465));
			Play.Frames(40);
			// Focusing (400,0,465) keeps the zoomed height of 50 and sits 65 back in z, giving
			// (400,50,400).
			Assert.True(Vector3.Distance(new Vector3(400, 50, 400), Cam) < 2, "focused: " + Cam);
			// Return opens the chat box; while it types, holding W must leave the camera where it
			// is.
			Engine.Press(KeyCode.Return);
			Play.Frames();
			Assert.True(GameChatBox.Typing);
			Vector3 before = Cam;
			Hold(KeyCode.W, 1);
			Assert.Equal(before, Cam);
		}

		// Menu music in menus, game music in game, switching with the state.
		[Fact]
		public void MusicFollowsTheGameState()
		{
			if (!GameAudio.MusicEnabled) GameAudio.MusicEnabled = true;
			StartGame();
			// A short run lets the music switch to the new state before its clip is read.
			Engine.Run(0.3f);
			Assert.StartsWith("game", GameAudio.MusicPlayer.clip.name);
			Assert.True(GameAudio.MusicPlayer.isPlaying);
			Play.MainMenu();
			Engine.Run(0.3f);
			Assert.Equal("menu1", GameAudio.MusicPlayer.clip.name);
			// Engine.Log records each clip started as "play " plus its name.
			Assert.Contains("play menu1", Engine.Log);
		}

		[Fact]
		public void MutedMusicPlaysNothingInMenusOrGames()
		{
			Play.MainMenu();
			Play.Click("Mute Music");
			Assert.False(GameAudio.MusicPlayer.isPlaying);
			// The 2.5 s runs give the menu and the game time to start music; the log check also
			// catches a clip started and stopped between checks.
			Engine.Run(2.5f);
			StartGame();
			Engine.Run(2.5f);
			Assert.False(GameAudio.MusicPlayer.isPlaying);
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("play menu") || l.StartsWith("play game"));
		}

		// The three nearest of one idle sound play, the rest pause; buildings give way to over three units.
		[Fact]
		public void IdleSoundsOfTheNearestEntitiesPlay()
		{
			StartGame();
			Vector3 at = Cam;
			AudioClip tank = GameAudio.IdleSounds[0], heli = GameAudio.IdleSounds[1], factory = GameAudio.IdleSounds[2];
			// Five tanks share one idle clip at 10, 20, 30, 40 and 200 from the camera, so only
			// the first three are nearest.
			var tanks = new[] { 10, 20, 30, 40, 200 }.Select(d => Unit(1, at + new Vector3(d, 0, 0), typeof(EntityMono), tank)).ToArray();
			IEntity helicopter = Unit(0, at + new Vector3(0, 0, 50), typeof(EntityMono), heli);
			IEntity building = Unit(7, at + new Vector3(0, 0, 5), typeof(EntityMono), factory);
			Play.Frames(1);
			// The fourth tank is started by hand, to show the next frame pauses it again rather
			// than just never starting it.
			tanks[3].Mono.Audio.Play();
			Play.Frames(1);
			Assert.Equal(new[] { true, true, true, false, false }, tanks.Select(t => t.Mono.Audio.isPlaying));
			Assert.True(helicopter.Mono.Audio.isPlaying);
			Assert.False(building.Mono.Audio.isPlaying);
			// Moving the helicopter 200 further out stops its sound and lets the building's play.
			helicopter.Position += new Vector3(0, 0, 200);
			Play.Frames(1);
			Assert.False(helicopter.Mono.Audio.isPlaying);
			Assert.True(building.Mono.Audio.isPlaying);
		}

		// An explosion emits chunks and particles (chunks emit theirs); particles fade and die; it goes after 5 s.
		[Fact]
		public void ExplosionEmitsChunksAndParticlesAndCleansUp()
		{
			ExplosionParticle particle = Particle(1);
			var chunk = Prefab("Chunk", typeof(Rigidbody), typeof(ExplosionChunk)).GetComponent<ExplosionChunk>();
			// Amount 2 gives the two live chunks; chunks emit only particles, no further chunks.
			chunk.Amount = 2; chunk.InitialVelocity = new Vector3(4, 4, 4); chunk.YForceOnlyPositive = true;
			chunk.ParticlesToEmit = new[] { particle }; chunk.ChunksToEmit = new ExplosionChunk[0];
			var explosion = new GameObject("T8Explosion").AddComponent<ExplosionBase>();
			explosion.transform.position = new Vector3(300, 5, 300);
			explosion.ChunksToEmit = new[] { chunk }; explosion.ParticlesToEmit = new[] { particle };
			Play.Frames(1);
			Assert.Equal(2, Live<ExplosionChunk>("Chunk").Length);
			ExplosionParticle[] smoke = Live<ExplosionParticle>("Smoke");
			// 6 particles from the explosion plus 6 from each of the 2 chunks makes 18.
			Assert.Equal(18, smoke.Length);
			Assert.Equal(0.8f, smoke[0].renderer.material.color.a, 3);
			Engine.Run(0.5f);
			// Halfway through the 1 s life, alpha has faded from 0.8 to between 0.4 and 0.6; by
			// 1.1 s every particle is gone.
			Assert.InRange(smoke[0].renderer.material.color.a, 0.4f, 0.6f);
			Engine.Run(0.6f);
			Assert.Empty(Live<ExplosionParticle>("Smoke"));
			Assert.True(explosion);
			Engine.Run(4);
			// 1.1 s after the first frame it is still there; after 5.1 s it is gone.
			Assert.False(explosion);

			// Emissions turned off with no time between them: each waits a frame at a time, and the game goes on.
			var held = new GameObject("T8Held").AddComponent<ExplosionBase>();
			held.ChunksToEmit = new[] { chunk }; held.ParticlesToEmit = new[] { particle }; held.EmissionsEnabled = false;
			// The frames run on a background thread, so if the held explosion loops without
			// returning, Join's 5 s timeout fails the test instead of hanging the run.
			var frames = new System.Threading.Thread(() => Play.Frames(2)) { IsBackground = true };
			frames.Start();
			Assert.True(frames.Join(5000), "the game hangs");
			Assert.Empty(Live<ExplosionParticle>("Smoke"));
			held.EmissionsEnabled = true;
			Play.Frames(1);
			// Once enabled, a single frame gives the full 18.
			Assert.Equal(18, Live<ExplosionParticle>("Smoke").Length);
		}

		// Helicopter and jet hover within 2 of their height, the helicopter's weapon on its target; the jet's trail smokes in flight.
		[Fact]
		public void HelicopterAndJetHoverTheJetSmokingInFlight()
		{
			IEntity target = Unit(1, new Vector3(350, 0, 300), typeof(EntityMono));
			var h = (EntityMonoHelicopter)Unit(0, new Vector3(300, 30, 300), typeof(EntityMonoHelicopter)).Mono;
			h.TopRotor = Play.Child(h.gameObject, "T8Top", Vector3.up).transform;
			h.BackRotor = Play.Child(h.gameObject, "T8Back", Vector3.back).transform;
			h.Weapon = Play.Child(h.gameObject, "T8Gun", Vector3.down).transform;
			// YOffset matches the start height of 30 (40 for the jet), and the heights below are
			// measured from it.
			h.YOffset = 30;
			((IMilitaryEntity)h.Entity).Target = target;
			ExplosionParticle smoke = Particle(5, 0.1f);
			smoke.Frames = 100; smoke.AmountPerFrame = 1;
			var j = (EntityMonoJet)Unit(5, new Vector3(200, 40, 300), typeof(EntityMonoJet)).Mono;
			var trail = Play.Child(j.gameObject, "T8Trail", Vector3.back).AddComponent<SmokeTrailController>();
			trail.ChunksToEmit = new ExplosionChunk[0]; trail.ParticlesToEmit = new[] { smoke }; trail.AutoDestroy = false;
			j.SmokeTrails = new ExplosionBase[] { trail };
			j.YOffset = 40;
			var heights = Enumerable.Range(0, 200).Select(i => { Engine.Frame(); return new[] { h.transform.position.y - 30, j.transform.position.y - 40 }; }).ToArray();
			foreach (var y in new[] { heights.Select(p => p[0]), heights.Select(p => p[1]) })
			{
				Assert.InRange(y.Min(), -2.1f, -1e-6f); // each turn at a random point: below and above, by up to 2
				Assert.InRange(y.Max(), 1e-6f, 2.1f);
			}
			Facing(target.Position - h.Weapon.position, h.Weapon);
			Assert.False(trail.EmissionsEnabled);
			Assert.Empty(Live<ExplosionParticle>("Smoke"));
			// A new position 50 away and a time 2 s ahead set the jet moving, which turns its
			// trail on.
			j.UpdateState(new Vector3(250, 40, 300), Quaternion.identity, uLink.Network.time + 2);
			Engine.Run(1);
			Assert.True(trail.EmissionsEnabled);
			// At one particle every 0.1 s, a second of flight gives about 10. The 5 s particle
			// life means none die in that time.
			Assert.InRange(Live<ExplosionParticle>("Smoke").Length, 8, 11);

			// Each fires with its sound, online and offline: its Start finds its audio source.
			GameObject missile = Prefab("Missile", typeof(WeaponProjectileMissile));
			// The click clip is the fire sound here, so counting "play" lines for it counts shots.
			foreach (EntityMonoMilitary m in new EntityMonoMilitary[] { h, j }) { m.LaunchPoint = m.transform; m.LaunchEffectPrefab = m.ProjectilePrefab = missile; m.FireWeaponSound = GameAudio.Click; }
			var offline = new[] { typeof(EntityMonoHelicopterOffline), typeof(EntityMonoJetOffline) }.Select(t => (EntityMonoMoveableMilitaryOffline)Unit(0, new Vector3(300, 30, 350), t).Mono).ToArray();
			foreach (var o in offline) { o.LaunchPoint = o.transform; o.LaunchEffectPrefab = o.ProjectilePrefab = missile; o.FireWeaponSound = GameAudio.Click; }
			Play.Frames(1);
			// Cleared after the Start frame, so only the four shots below are counted: two online
			// and two offline.
			Engine.Log.Clear();
			h.FireWeapon(target); j.FireWeapon(target);
			foreach (var o in offline) o.FireWeapon(target);
			Assert.Equal(4, Engine.Log.Count(l => l == "play " + GameAudio.Click.name));
		}

		// The tank aims level at its target and fires a bullet that flies, explodes there and cleans up.
		[Fact]
		public void TankAimsAndItsBulletHitsAndCleansUp()
		{
			var bullet = Prefab("Bullet", typeof(AudioSource), typeof(WeaponProjectileBullet));
			Play.Child(bullet, "T8Trail", Vector3.zero).AddComponent<TrailRenderer>();
			var b = bullet.GetComponent<WeaponProjectileBullet>();
			b.ExplodeOnHit = true; b.ExplosionPrefab = Prefab("Blast", typeof(AudioSource)); b.PlayHitSound = true; b.HitSound = GameAudio.Bump;
			IEntity target = Unit(1, new Vector3(500, 0, 300), typeof(EntityMono));
			// The tank is at height 2 and the target at 0, yet the weapon must face straight along
			// x: it aims level.
			var t = (EntityMonoTank)Unit(1, new Vector3(300, 2, 300), typeof(EntityMonoTank)).Mono;
			t.Weapon = Play.Child(t.gameObject, "T8Gun", Vector3.zero).transform;
			t.LaunchPoint = Play.Child(t.gameObject, "T8Muzzle", new Vector3(0, 1, 2)).transform;
			t.ProjectilePrefab = bullet; t.LaunchEffectPrefab = Prefab("Launch"); t.FireWeaponSound = GameAudio.Click;
			((IMilitaryEntity)t.Entity).Target = target;
			Play.Frames(1);
			Facing(Vector3.right, t.Weapon);
			WeaponProjectile shot = t.FireWeapon(target);
			TrailRenderer trail = shot.GetComponentInChildren<TrailRenderer>();
			// One launch effect per shot.
			Assert.Single(Live<Transform>("Launch"));
			Assert.Contains("play " + GameAudio.Click.name, Engine.Log);
			// In 0.6 s the bullet covers the 200 to the target; the blast lands within 2 of it and
			// plays the bump hit sound.
			Engine.Run(0.6f);
			Assert.Single(Live<Transform>("Blast"));
			Assert.True(Vector3.Distance(target.Position, Live<Transform>("Blast")[0].position) < 2);
			Assert.Contains("play " + GameAudio.Bump.name, Engine.Log);
			// The trail is unparented when the bullet hits, so it outlives the bullet; 1.1 s later
			// both are gone.
			Assert.True(trail && trail.transform.parent == null, "the trail stays behind");
			Engine.Run(1.1f);
			Assert.False(shot);
			Assert.False(trail);
		}

		// A turret spins while idle, aims level at a target and rests from idling after firing; its death-blow
		// missile (as World.FireEntityWeaponAndDestroy makes it) flies there, calls DestroyTarget instead of exploding, and goes.
		[Fact]
		public void TurretIdlesAimsAndFiresADeathBlowMissile()
		{
			var b = (BuildingMonoLookAtTarget)Unit(7, new Vector3(300, 0, 300), typeof(BuildingMonoLookAtTarget)).Mono;
			b.Turret = Play.Child(b.gameObject, "T8Turret", new Vector3(0, 6, 0));
			// Idles start 1 s apart and spin at 90 degrees a second, so after 1 s the turret has
			// turned more than 80.
			b.TimeBetweenTurretIdles = 1; b.TurretIdleSpinSpeed = 90;
			b.LaunchPoint = b.Turret.transform; b.LaunchEffectPrefab = Prefab("Launch");
			b.ProjectilePrefab = Prefab("Missile", typeof(AudioSource), typeof(WeaponProjectileMissile));
			b.ProjectilePrefab.GetComponent<WeaponProjectile>().ExplodeOnHit = true;
			b.ProjectilePrefab.GetComponent<WeaponProjectile>().ExplosionPrefab = Prefab("Blast");
			Play.Frames(1);
			Assert.True(b.TurretIdling);
			Engine.Run(1);
			Assert.True(Vector3.Angle(Vector3.forward, b.Turret.transform.forward) > 80);
			// The target is 100 behind in z, so the turret should face Vector3.back.
			IEntity target = Unit(1, new Vector3(300, 0, 200), typeof(EntityMono));
			var building = (IMilitaryEntity)b.Entity;
			building.Target = target;
			WeaponProjectile shot = b.FireWeapon(target);
			int hits = 0;
			// Set on the returned projectile straight after firing, before its first frame runs.
			shot.IsDeathBlow = true; shot.DestroyTarget = () => hits++;
			Assert.False(b.TurretIdling);
			Play.Frames(1);
			Facing(Vector3.back, b.Turret.transform);
			Facing(target.Position - shot.transform.position, shot.transform);
			// With the target cleared, the turret holds its aim; idling resumes only after 1.1 s
			// in all, past the 1 s TimeBetweenTurretIdles.
			building.Target = null;
			Engine.Run(0.8f);
			Assert.Equal(1, hits);
			Assert.False(shot);
			Assert.Empty(Live<Transform>("Blast"));
			Assert.False(b.TurretIdling);
			Facing(Vector3.back, b.Turret.transform);
			Engine.Run(0.3f);
			Assert.True(b.TurretIdling);
		}

		// Chimney smokes every TimeBetweenSmoke; AutoDestroy goes in time; blinker and flasher drive their lights.
		[Fact]
		public void ChimneyAutoDestroyAndLightsKeepTheirTimes()
		{
			// A 10 s life keeps every puff alive, so the count shows emissions: one at the start
			// and a second after 0.5 s.
			ExplosionParticle smoke = Particle(10, 0.5f);
			new GameObject("T8Chimney").AddComponent<Chimney>().SmokeParticle = smoke.gameObject;
			var doomed = new GameObject("T8Doomed").AddComponent<AutoDestroy>();
			// Still there at 0.3 s, gone by 0.6 s.
			doomed.TimeUntilDestroy = 0.5f;
			var lamp = new GameObject("T8Lamp");
			Light a = Play.Child(lamp, "T8A", Vector3.up).AddComponent<Light>(), c = Play.Child(lamp, "T8B", Vector3.down).AddComponent<Light>();
			var blinker = lamp.AddComponent<LightBlinker>();
			// Lights are on 0.2 s and off 0.3 s, a 0.5 s cycle: at 0.3 s both are off, and at 0.6
			// s both are on again.
			blinker.LightsToBlink = new[] { a, c }; blinker.BlinkTime = 0.2f; blinker.RestTime = 0.3f;
			var flasher = lamp.AddComponent<LightFlasher>();
			var flash = Play.Child(lamp, "T8F", Vector3.zero).AddComponent<Light>();
			flasher.Lights = new[] { flash }; flasher.LightMinimumIntensity = 0.5f; flasher.LightMaximumIntensity = 1.5f; flasher.FlashSpeed = 2;
			Play.Frames(1);
			Assert.Single(Live<ExplosionParticle>("Smoke"));
			Engine.Run(0.3f);
			Assert.False(a.enabled || c.enabled);
			Assert.Single(Live<ExplosionParticle>("Smoke"));
			Assert.True(doomed);
			Engine.Run(0.3f);
			Assert.True(a.enabled && c.enabled);
			Assert.Equal(2, Live<ExplosionParticle>("Smoke").Length);
			Assert.False(doomed);
			float[] levels = Enumerable.Range(0, 60).Select(i => { Engine.Frame(); return flash.intensity; }).ToArray();
			// Intensity swings between 0.5 and 1.5; the ranges allow a frame's overshoot either
			// way.
			Assert.InRange(levels.Min(), 0.39f, 0.5f);
			Assert.InRange(levels.Max(), 1.5f, 1.61f);
		}

		// G combines the children's meshes, one per material, and turns their renderers off.
		[Fact]
		public void CombineChildrenMergesMeshesPerMaterial()
		{
			var root = new GameObject("T8Houses");
			root.transform.position = new Vector3(100, 0, 100);
			root.AddComponent<CombineChildren>();
			Material brick = new Material(Shader.Find("Diffuse")), roof = new Material(Shader.Find("Diffuse"));
			MeshRenderer House(Vector3 at, Material mat)
			{
				var g = Play.Child(root, "T8House", at);
				g.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
				var r = g.AddComponent<MeshRenderer>();
				r.sharedMaterial = mat;
				return r;
			}
			var houses = new[] { House(new Vector3(5, 0, 0), brick), House(new Vector3(0, 0, 7), brick) };
			Play.Frames(1);
			Assert.Null(root.GetComponent<MeshFilter>());
			Engine.Press(KeyCode.G);
			Play.Frames(1);
			Mesh mesh = root.GetComponent<MeshFilter>().sharedMesh;
			// Vertices are in the root's local space: the first house's (0,0,0), (0,1,0), (1,0,0)
			// shift by its (5,0,0), while the root's own (100,0,100) is left out.
			Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(5, 1, 0), new Vector3(6, 0, 0), new Vector3(0, 0, 7) }, mesh.vertices.Take(4));
			// The second triangle's indices are shifted by the first mesh's 3 vertices.
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
			Assert.Same(brick, root.renderer.sharedMaterial);
			Assert.True(root.renderer.enabled);
			Assert.All(houses, r => Assert.False(r.enabled));

			// Reassigning root makes the local House function parent the new houses to the street.
			GameObject street = root = new GameObject("T8Street");
			street.AddComponent<CombineChildren>();
			House(Vector3.zero, brick); House(Vector3.right, roof); House(Vector3.left, roof);
			Engine.Press(KeyCode.G);
			Play.Frames(1);
			var combined = street.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh").ToArray();
			// Two materials give two "Combined mesh" children: one brick house of 3 vertices and
			// two roof houses of 6.
			Assert.Equal(new[] { 3, 6 }, combined.Select(f => f.sharedMesh.vertexCount).OrderBy(n => n));
			Assert.Same(roof, combined.First(f => f.sharedMesh.vertexCount == 6).renderer.sharedMaterial);
		}

		// R instantiates Test's object at (35, 10, 25).
		[Fact]
		public void TestInstantiatesItsObjectOnR()
		{
			new GameObject("T8Tester").AddComponent<Test>().test = Prefab("Crate");
			Play.Frames(1);
			Assert.Empty(Live<Transform>("Crate"));
			Engine.Press(KeyCode.R);
			Play.Frames(1);
			// Exactly one clone exists after R, at that fixed position.
			Assert.Equal(new Vector3(35, 10, 25), Assert.Single(Live<Transform>("Crate")).position);
		}

		// The rude-ban report, permanent or with the hours left.
		[Fact]
		public void BanReportsSayPermanentOrHoursLeft()
		{
			var on = new DateTime(2013, 5, 1, 12, 0, 0);
			// The report text is compared exactly, spacing included.
			Assert.Equal("You have been banned for being rude\nYou were banned on " + on + "For\n\n insults\n\nYou ban is permanent", new BanRude(on, on, true, "insults").Report);
			// An expiry 5.5 hours ahead reports 5: the fraction of an hour is dropped.
			Assert.EndsWith(" spam\n\nYour ban will expire in 5hours", new BanRude(on, DateTime.Now.AddHours(5.5), false, "spam").Report);
		}
	}
}
