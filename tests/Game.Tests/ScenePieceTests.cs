using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Jobs 27-32: components a scene or prefab holds, attached to objects here as the prefab would hold them.
	[Collection("Game")]
	public class ScenePieceTests : IDisposable
	{
		const string Me = "1\nplayer1\n1000\n0\n0\n1", Other = "2\nplayer2\n1000\n0\n0\n1";
		readonly GameObject prefabs = new GameObject("T8Prefabs");
		readonly Vector3 cameraStart = CameraController.CameraTransform.position;
		static int nextId = 880000;

		public ScenePieceTests() { prefabs.SetActive(false); }

		public void Dispose()
		{
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name.StartsWith("T8"))) UnityEngine.Object.DestroyImmediate(t.gameObject);
			UnityEngine.Object.DestroyImmediate(prefabs);
			foreach (var id in World.Entities.Keys.Where(id => id >= 880000).ToArray()) World.Entities.Remove(id);
			GameChatBox.Typing = false;
			if (!GameAudio.MusicEnabled) GameAudio.MusicEnabled = true;
			CameraController.CameraTransform.position = cameraStart;
			CameraController.FocusPosition(cameraStart + Vector3.forward * 65);
			Play.MainMenu();
		}

		// A prefab: an object outside the running scene (under an inactive holder) that Instantiate clones.
		GameObject Prefab(string name, params Type[] components)
		{
			var g = new GameObject("T8" + name);
			g.transform.parent = prefabs.transform;
			foreach (Type c in components) g.AddComponent(c);
			return g;
		}

		static GameObject Child(GameObject parent, string name, Vector3 local)
		{
			var g = new GameObject("T8" + name);
			g.transform.parent = parent.transform;
			g.transform.localPosition = local;
			return g;
		}

		static T[] Live<T>(string name) where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.name == "T8" + name + "(Clone)").ToArray();
		}

		ExplosionParticle Particle(float life, float between = 0)
		{
			var p = Prefab("Smoke", typeof(Rigidbody), typeof(MeshRenderer), typeof(ExplosionParticle)).GetComponent<ExplosionParticle>();
			p.Frames = 2; p.AmountPerFrame = 3; p.LifeTime = life; p.RandomizeLifeTime = false; p.MaxAlpha = 0.8f; p.FadeColor = true;
			p.TimeBetweenEmissions = between;
			return p;
		}

		// An entity of that prototype with its mono on a new object at pos, in the world.
		static IEntity Unit(int type, Vector3 pos, Type mono, AudioClip idle = null)
		{
			IEntity e = Entity.Prototypes[type].Clone(nextId++);
			var g = new GameObject("T8Unit" + type);
			g.AddComponent<AudioSource>();
			g.transform.position = pos;
			e.Mono = (EntityMono)g.AddComponent(mono);
			e.Mono.Entity = e;
			e.Mono.IdleSound = idle;
			e.Mono.PlayIdleSound = idle != null;
			e.Owner = World.Players.Values.FirstOrDefault() ?? new Player();
			World.Entities.Add(e.ID, e);
			return e;
		}

		// Logs in, enters a lobby and starts an online game through the server's answers.
		static void StartGame()
		{
			Play.MainMenu();
			Play.Click("Login to Play Online");
			Play.Type(0, "player1");
			Play.Type(1, "secret12");
			Play.Click("Login");
			Play.Server("UpdateLoginSuccess", Me, 0, new byte[0]);
			Play.Server("UpdateConnectToLobby", (byte)0, 5, 1, 2, new[] { Me, Other });
			Play.Server("UpdateStartGame", new[] { 1, 2 }, new byte[] { 0, 1 });
		}

		static Vector3 Cam { get { return CameraController.CameraPosition; } }

		static void Hold(KeyCode key, float seconds)
		{
			Engine.Hold(key);
			Engine.Run(seconds);
			Engine.Release(key);
		}

		static void Scroll(float amount, int frames)
		{
			for (int i = 0; i < frames; i++) { Engine.Scroll = amount; Engine.Frame(); }
			Engine.Run(3);
		}

		// 27: W A S D move the main camera of the scene within 200..800, the wheel zooms within 50..150, FocusPosition travels.
		[Fact]
		public void CameraMovesZoomsAndFocusesWithinTheMap()
		{
			Play.MainMenu();
			CameraController.FocusPosition(new Vector3(500, 0, 565));
			Play.Frames(40);
			Assert.Equal(500, Cam.z, 0);
			Scroll(-1, 20);
			Assert.Equal(150, Cam.y, 0);
			Scroll(1, 40);
			Assert.Equal(50, Cam.y, 0);
			Hold(KeyCode.W, 0.5f);
			Assert.True(Cam.z > 530, "W moves forward: " + Cam);
			Hold(KeyCode.W, 4);
			Hold(KeyCode.D, 4);
			Assert.InRange(Cam.z, 790, 800);
			Assert.InRange(Cam.x, 790, 800);
			Hold(KeyCode.S, 6);
			Hold(KeyCode.A, 6);
			Assert.InRange(Cam.z, 200, 210);
			Assert.InRange(Cam.x, 200, 210);
			Assert.Equal(50, Cam.y, 0);
			CameraController.FocusPosition(new Vector3(400, 0, 465));
			Play.Frames(40);
			Assert.True(Vector3.Distance(new Vector3(400, 50, 400), Cam) < 2, "focused: " + Cam);
		}

		[Fact]
		public void CameraStaysWhileTheChatBoxIsTyping()
		{
			StartGame();
			Vector3 before = Cam;
			Engine.Press(KeyCode.Return);
			Play.Frames();
			Assert.True(GameChatBox.Typing);
			Hold(KeyCode.W, 1);
			Assert.Equal(before, Cam);
		}

		// 28: menu music in menus, game music once in game, switching when the state changes.
		[Fact]
		public void MusicFollowsTheGameState()
		{
			if (!GameAudio.MusicEnabled) GameAudio.MusicEnabled = true;
			StartGame();
			Engine.Run(0.3f);
			Assert.StartsWith("game", GameAudio.MusicPlayer.clip.name);
			Assert.True(GameAudio.MusicPlayer.isPlaying);
			Play.MainMenu();
			Engine.Run(0.3f);
			Assert.Equal("menu1", GameAudio.MusicPlayer.clip.name);
			Assert.Contains("play menu1", Engine.Log);
		}

		[Fact]
		public void MutedMusicPlaysNothingInMenusOrGames()
		{
			Play.MainMenu();
			Play.Click("Mute Music");
			Assert.False(GameAudio.MusicPlayer.isPlaying);
			Engine.Run(2.5f);
			StartGame();
			Engine.Run(2.5f);
			Assert.False(GameAudio.MusicPlayer.isPlaying);
			Assert.DoesNotContain(Engine.Log, l => l.StartsWith("play menu") || l.StartsWith("play game"));
		}

		// In game the three nearest units of one idle sound play, the rest pause; buildings give way to more than three units.
		[Fact]
		public void IdleSoundsOfTheNearestEntitiesPlay()
		{
			StartGame();
			Vector3 at = Cam;
			AudioClip tank = GameAudio.IdleSounds[0], heli = GameAudio.IdleSounds[1], factory = GameAudio.IdleSounds[2];
			var tanks = new[] { 10, 20, 30, 40, 200 }.Select(d => Unit(1, at + new Vector3(d, 0, 0), typeof(EntityMono), tank)).ToArray();
			IEntity helicopter = Unit(0, at + new Vector3(0, 0, 50), typeof(EntityMono), heli);
			IEntity building = Unit(7, at + new Vector3(0, 0, 5), typeof(EntityMono), factory);
			Play.Frames(1);
			tanks[3].Mono.Audio.Play();
			Play.Frames(1);
			Assert.Equal(new[] { true, true, true, false, false }, tanks.Select(t => t.Mono.Audio.isPlaying));
			Assert.True(helicopter.Mono.Audio.isPlaying);
			Assert.False(building.Mono.Audio.isPlaying);
			helicopter.Position += new Vector3(0, 0, 200);
			Play.Frames(1);
			Assert.False(helicopter.Mono.Audio.isPlaying);
			Assert.True(building.Mono.Audio.isPlaying);
		}

		// 29: an explosion emits its chunks and particles (chunks emit theirs), particles fade and die, the explosion goes after 5 s.
		[Fact]
		public void ExplosionEmitsChunksAndParticlesAndCleansUp()
		{
			ExplosionParticle particle = Particle(1);
			var chunk = Prefab("Chunk", typeof(Rigidbody), typeof(ExplosionChunk)).GetComponent<ExplosionChunk>();
			chunk.Amount = 2; chunk.InitialVelocity = new Vector3(4, 4, 4); chunk.YForceOnlyPositive = true;
			chunk.ParticlesToEmit = new[] { particle }; chunk.ChunksToEmit = new ExplosionChunk[0];
			var explosion = new GameObject("T8Explosion").AddComponent<ExplosionBase>();
			explosion.transform.position = new Vector3(300, 5, 300);
			explosion.ChunksToEmit = new[] { chunk }; explosion.ParticlesToEmit = new[] { particle };
			Play.Frames(1);
			Assert.Equal(2, Live<ExplosionChunk>("Chunk").Length);
			Assert.True(Live<ExplosionChunk>("Chunk").All(c => c.rigidbody.velocity.y >= 4));
			ExplosionParticle[] smoke = Live<ExplosionParticle>("Smoke");
			Assert.Equal(18, smoke.Length);
			Assert.Equal(0.8f, smoke[0].renderer.material.color.a, 3);
			Engine.Run(0.5f);
			Assert.InRange(smoke[0].renderer.material.color.a, 0.4f, 0.6f);
			Engine.Run(0.6f);
			Assert.Empty(Live<ExplosionParticle>("Smoke"));
			Assert.True(explosion);
			Engine.Run(4);
			Assert.False(explosion);
		}

		// A smoke trail emits only while EmissionsEnabled; the jet turns it on while it has frames to fly.
		[Fact]
		public void SmokeTrailEmitsWhileTheJetFlies()
		{
			ExplosionParticle particle = Particle(5, 0.1f);
			particle.Frames = 100; particle.AmountPerFrame = 1;
			IEntity jet = Unit(5, new Vector3(300, 40, 300), typeof(EntityMonoJet));
			var trail = Child(jet.Mono.gameObject, "Trail", Vector3.back).AddComponent<SmokeTrailController>();
			trail.ChunksToEmit = new ExplosionChunk[0]; trail.ParticlesToEmit = new[] { particle }; trail.AutoDestroy = false;
			var mono = (EntityMonoJet)jet.Mono;
			mono.SmokeTrails = new ExplosionBase[] { trail };
			mono.YOffset = 40;
			Engine.Run(1);
			Assert.False(trail.EmissionsEnabled);
			Assert.Empty(Live<ExplosionParticle>("Smoke"));
			mono.UpdateState(new Vector3(350, 40, 300), Quaternion.identity, uLink.Network.time + 2);
			Engine.Run(1);
			Assert.True(trail.EmissionsEnabled);
			Assert.InRange(Live<ExplosionParticle>("Smoke").Length, 8, 11);
		}

		// Helicopter and jet hover within 2 of their height; the helicopter's weapon looks at its target.
		[Fact]
		public void HelicopterAndJetHover()
		{
			IEntity target = Unit(1, new Vector3(350, 0, 300), typeof(EntityMono));
			IEntity heli = Unit(0, new Vector3(300, 30, 300), typeof(EntityMonoHelicopter));
			var h = (EntityMonoHelicopter)heli.Mono;
			h.TopRotor = Child(h.gameObject, "Top", Vector3.up).transform;
			h.BackRotor = Child(h.gameObject, "Back", Vector3.back).transform;
			h.Weapon = Child(h.gameObject, "Gun", Vector3.down).transform;
			h.YOffset = 30;
			((IMilitaryEntity)heli).Target = target;
			IEntity jet = Unit(5, new Vector3(200, 40, 300), typeof(EntityMonoJet));
			var j = (EntityMonoJet)jet.Mono;
			j.YOffset = 40;
			var trail = Child(j.gameObject, "Trail", Vector3.back).AddComponent<SmokeTrailController>();
			trail.ChunksToEmit = new ExplosionChunk[0]; trail.ParticlesToEmit = new ExplosionParticle[0]; trail.AutoDestroy = false;
			j.SmokeTrails = new ExplosionBase[] { trail };
			float hMin = 99, hMax = 0, jMin = 99, jMax = 0;
			for (int i = 0; i < 200; i++)
			{
				Engine.Frame();
				hMin = Math.Min(hMin, h.transform.position.y); hMax = Math.Max(hMax, h.transform.position.y);
				jMin = Math.Min(jMin, j.transform.position.y); jMax = Math.Max(jMax, j.transform.position.y);
			}
			Assert.InRange(hMin, 27.9f, 29.5f); Assert.InRange(hMax, 30.5f, 32.1f);
			Assert.InRange(jMin, 37.9f, 39.5f); Assert.InRange(jMax, 40.5f, 42.1f);
			Assert.NotEqual(Quaternion.identity, h.TopRotor.localRotation);
			Vector3 aim = (target.Position - h.Weapon.position).normalized;
			Assert.True(Vector3.Distance(aim, h.Weapon.forward) < 0.01f, "weapon aims at the target");
		}

		// The tank's weapon turns (level) to its target; it fires a bullet that flies, explodes at the target and cleans up.
		[Fact]
		public void TankAimsAndItsBulletHitsAndCleansUp()
		{
			var effect = Prefab("Launch");
			var blast = Prefab("Blast", typeof(AudioSource));
			var bullet = Prefab("Bullet", typeof(AudioSource), typeof(WeaponProjectileBullet));
			Child(bullet, "Trail", Vector3.zero).AddComponent<TrailRenderer>();
			var b = bullet.GetComponent<WeaponProjectileBullet>();
			b.ExplodeOnHit = true; b.ExplosionPrefab = blast; b.PlayHitSound = true; b.HitSound = GameAudio.Bump;
			IEntity target = Unit(1, new Vector3(500, 0, 300), typeof(EntityMono));
			IEntity tank = Unit(1, new Vector3(300, 2, 300), typeof(EntityMonoTank));
			var t = (EntityMonoTank)tank.Mono;
			t.Weapon = Child(t.gameObject, "Gun", Vector3.zero).transform;
			t.LaunchPoint = Child(t.gameObject, "Muzzle", new Vector3(0, 1, 2)).transform;
			t.ProjectilePrefab = bullet; t.LaunchEffectPrefab = effect; t.FireWeaponSound = GameAudio.Click;
			((IMilitaryEntity)tank).Target = target;
			Play.Frames(1);
			Assert.True(Vector3.Distance(Vector3.right, t.Weapon.forward) < 0.001f, "weapon turns level to the target");
			WeaponProjectile shot = t.FireWeapon(target);
			TrailRenderer trail = shot.GetComponentInChildren<TrailRenderer>();
			Assert.Single(Live<Transform>("Launch"));
			Assert.Contains("play " + GameAudio.Click.name, Engine.Log);
			Play.Frames(1);
			Assert.InRange(shot.transform.position.x, 300, 499);
			Engine.Run(0.6f);
			Assert.Single(Live<Transform>("Blast"));
			Assert.True(Vector3.Distance(target.Position, Live<Transform>("Blast")[0].position) < 2);
			Assert.Contains("play " + GameAudio.Bump.name, Engine.Log);
			Assert.True(trail && trail.transform.parent == null, "the trail stays behind");
			Engine.Run(1.1f);
			Assert.False(shot);
			Assert.False(trail);
		}

		// A death-blow missile flies to where its target was, calls DestroyTarget there instead of exploding, and goes.
		[Fact]
		public void MissileDeathBlowDestroysItsTarget()
		{
			var missile = Prefab("Missile", typeof(AudioSource), typeof(WeaponProjectileMissile));
			var m = missile.GetComponent<WeaponProjectileMissile>();
			m.ExplodeOnHit = true; m.ExplosionPrefab = Prefab("Blast");
			var target = new GameObject("T8Target");
			target.transform.position = new Vector3(100, 0, 0);
			var shot = (GameObject)UnityEngine.Object.Instantiate(missile, Vector3.zero, Quaternion.identity);
			var p = shot.GetComponent<WeaponProjectileMissile>();
			int hits = 0;
			p.Target = target.transform; p.IsDeathBlow = true; p.DestroyTarget = () => hits++;
			Play.Frames(2);
			Assert.True(Vector3.Distance(Vector3.right, shot.transform.forward) < 0.001f);
			UnityEngine.Object.Destroy(target);
			Engine.Run(1);
			Assert.Equal(1, hits);
			Assert.False(shot);
			Assert.Empty(Live<Transform>("Blast"));
		}

		// The building's turret spins while idle, aims level at a target, and stops idling for a while after firing.
		[Fact]
		public void TurretIdlesAimsAndRestsAfterFiring()
		{
			IEntity building = Unit(7, new Vector3(300, 0, 300), typeof(BuildingMonoLookAtTarget));
			var b = (BuildingMonoLookAtTarget)building.Mono;
			b.Turret = Child(b.gameObject, "Turret", new Vector3(0, 6, 0));
			b.TimeBetweenTurretIdles = 1; b.TurretIdleSpinSpeed = 90;
			b.LaunchPoint = b.Turret.transform; b.LaunchEffectPrefab = Prefab("Launch");
			b.ProjectilePrefab = Prefab("Shell", typeof(AudioSource), typeof(WeaponProjectileMissile));
			Play.Frames(1);
			Assert.True(b.TurretIdling);
			Engine.Run(1);
			Assert.True(Vector3.Angle(Vector3.forward, b.Turret.transform.forward) > 80);
			IEntity target = Unit(1, new Vector3(300, 0, 200), typeof(EntityMono));
			((IMilitaryEntity)building).Target = target;
			b.FireWeapon(target);
			Assert.False(b.TurretIdling);
			Play.Frames(1);
			Assert.True(Vector3.Distance(Vector3.back, b.Turret.transform.forward) < 0.001f, "aims level: " + b.Turret.transform.forward);
			((IMilitaryEntity)building).Target = null;
			Engine.Run(0.8f);
			Assert.False(b.TurretIdling);
			Assert.True(Vector3.Distance(Vector3.back, b.Turret.transform.forward) < 0.001f);
			Engine.Run(0.3f);
			Assert.True(b.TurretIdling);
		}

		// Chimney smokes every TimeBetweenSmoke; AutoDestroy goes after its time; the blinker and flasher drive their lights.
		[Fact]
		public void ChimneyAutoDestroyAndLightsKeepTheirTimes()
		{
			ExplosionParticle smoke = Particle(10, 0.5f);
			var chimney = new GameObject("T8Chimney").AddComponent<Chimney>();
			chimney.SmokeParticle = smoke.gameObject;
			var doomed = new GameObject("T8Doomed").AddComponent<AutoDestroy>();
			doomed.TimeUntilDestroy = 0.5f;
			var lamp = new GameObject("T8Lamp");
			Light a = Child(lamp, "A", Vector3.up).AddComponent<Light>(), c = Child(lamp, "B", Vector3.down).AddComponent<Light>();
			var blinker = lamp.AddComponent<LightBlinker>();
			blinker.LightsToBlink = new[] { a, c }; blinker.BlinkTime = 0.2f; blinker.RestTime = 0.3f;
			var flasher = lamp.AddComponent<LightFlasher>();
			var flash = Child(lamp, "F", Vector3.zero).AddComponent<Light>();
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
			float min = 9, max = 0;
			for (int i = 0; i < 60; i++) { Engine.Frame(); min = Math.Min(min, flash.intensity); max = Math.Max(max, flash.intensity); }
			Assert.InRange(min, 0.39f, 0.5f);
			Assert.InRange(max, 1.5f, 1.61f);
		}

		// 30: G combines the children's meshes, one mesh per material, and turns their renderers off.
		[Fact]
		public void CombineChildrenMergesMeshesPerMaterial()
		{
			var root = new GameObject("T8Houses");
			root.transform.position = new Vector3(100, 0, 100);
			var combiner = root.AddComponent<CombineChildren>();
			Material brick = new Material(Shader.Find("Diffuse")), roof = new Material(Shader.Find("Diffuse"));
			MeshRenderer House(Vector3 at, Material mat)
			{
				var g = Child(root, "House", at);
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
			Assert.Equal(new[] { new Vector3(5, 0, 0), new Vector3(5, 1, 0), new Vector3(6, 0, 0), new Vector3(0, 0, 7), new Vector3(0, 1, 7), new Vector3(1, 0, 7) }, mesh.vertices);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
			Assert.Same(brick, root.renderer.sharedMaterial);
			Assert.True(root.renderer.enabled);
			Assert.All(houses, r => Assert.False(r.enabled));

			var street = new GameObject("T8Street");
			street.AddComponent<CombineChildren>();
			root = street;
			House(Vector3.zero, brick); House(Vector3.right, roof); House(Vector3.left, roof);
			Engine.Press(KeyCode.G);
			Play.Frames(1);
			var combined = street.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh").ToArray();
			Assert.Equal(new[] { 3, 6 }, combined.Select(f => f.sharedMesh.vertexCount).OrderBy(n => n));
			Assert.Same(roof, combined.First(f => f.sharedMesh.vertexCount == 6).renderer.sharedMaterial);
			Assert.Null(street.GetComponent<MeshFilter>());
		}

		// 31: R instantiates Test's object at (35, 10, 25).
		[Fact]
		public void TestInstantiatesItsObjectOnR()
		{
			var tester = new GameObject("T8Tester").AddComponent<Test>();
			tester.test = Prefab("Crate");
			Play.Frames(1);
			Assert.Empty(Live<Transform>("Crate"));
			Engine.Press(KeyCode.R);
			Play.Frames(1);
			Assert.Equal(new Vector3(35, 10, 25), Assert.Single(Live<Transform>("Crate")).position);
		}

		// 32: the rude-ban report, permanent or with the whole hours left.
		[Fact]
		public void BanReportsSayPermanentOrHoursLeft()
		{
			var on = new DateTime(2013, 5, 1, 12, 0, 0);
			string permanent = new BanRude(on, on, true, "insults in chat").Report;
			Assert.StartsWith("You have been banned for being rude\nYou were banned on " + on, permanent);
			Assert.Contains("insults in chat", permanent);
			Assert.EndsWith("You ban is permanent", permanent);
			string expiring = new BanRude(on, DateTime.Now.AddHours(5.5), false, "spam").Report;
			Assert.EndsWith("Your ban will expire in 5hours", expiring);
		}
	}
}
