using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class EntityRulesTests
	{
		[Fact]
		public void AWavesSizeAndMoneyGrowWithItsNumber()
		{
			using (new Stage(400, 400, 590, 590))
			{
				Stage.Survival();
				Play.Server("UpdateWaveNumber", 21); // 20 waves survived (the server's count, as online survival sets it)
				Engine.Run(30.5f);
				Assert.Equal(21, World.WaveNumber);
				Assert.Equal(2 * (20 * 2 - 2), Stage.Of(e => e.IsAI).Length); // 38 of each type past wave 20
				Assert.Equal(30000 + 21 * 30000, Play.Money);
				Engine.Run(12); // the next 12 s later
				Assert.Equal(22, World.WaveNumber);
				Assert.Equal(2 * (38 + 21 * 2 - 2), Stage.Of(e => e.IsAI).Length);
				Assert.Equal(30000 + 43 * 30000, Play.Money);
			}
		}

		// Any starting point can be mine, and any of the others a wave's, of any AI type: with these picks, the last of each.
		[Fact]
		public void MyBaseAndAWaveMayStartAtAnyStartingPointWithAnyAIType()
		{
			using (new Stage(400, 400, 500, 400, 590, 590))
			{
				World.rng = new System.Random(111);
				Stage.Survival();
				Assert.Equal(new Vector3(590, 0, 590), World.Entities.Values.Single().Position);
				Engine.Run(30.5f);
				var wave = Stage.Of(e => e.IsAI);
				Assert.Equal(new[] { 6, 3 }, wave.Select(e => e.EntityType)); // the Stealth Fighter and the Mobile Artillery
				Assert.All(wave, e => Assert.True(Vector3.Distance(World.NormalizeY(e.Position), new Vector3(500, 0, 400)) < 10));
			}
		}

		[Fact]
		public void TheAITargetsTheNearestOfWhatItCanAttackWithinItsRadarElseAnywhere()
		{
			using (new Stage(400, 400, 590, 590))
			{
				Stage.Survival();
				var defender = World.Entities.Values.Single();
				var superDefender = Stage.Spawn(8, World.MeInfo, 450, 400);
				Stage.Spawn(0, World.MeInfo, 530, 400); // nearest, but a helicopter: tanks can't attack it
				var tiger = World.AiTypes.First(t => t.EntityType == 1);
				var near = (AIMilitaryEntity)World.SpawnEntity(tiger, World.AI, new Vector3(540, 0, 400));
				var far = (AIMilitaryEntity)World.SpawnEntity(tiger, World.AI, new Vector3(590, 0, 590));
				foreach (var ai in new[] { near, far })
				{
					ai.UpdateRadar();
					ai.SetTarget();
					Assert.Same(superDefender, ai.Target);
				}
				Assert.Equal(new[] { defender, superDefender }, near.Radar.OrderBy(e => e.ID)); // within range + 150
				Assert.Equal(new[] { defender, superDefender }, far.Radar.OrderBy(e => e.ID)); // none within: all it can attack
				Assert.True(((EntityMonoMoveableMilitaryOffline)near.Mono).PursuingEnemy);
			}
		}

		[Fact]
		public void MyEntitiesFireAtTheNearestEnemyInRangeKeepTheirTargetAndEarnTheReward()
		{
			using (new Stage(400, 400, 590, 590))
			{
				Stage.Survival();
				var defender = (IMilitaryEntity)World.Entities.Values.Single(); // range 85, ground targets, 2000 damage every 2 s
				var a = Stage.Spawn(1, World.AI, 420, 400); // units drop from 80 up: a nearest even in the air
				var b = Stage.Spawn(1, World.AI, 483, 400);
				var outOfRange = Stage.Spawn(1, World.AI, 400, 490);
				var air = Stage.Spawn(0, World.AI, 410, 410);
				Engine.Run(1.05f); // one shot: every second my entities whose cooldown is over fire
				Assert.Equal(new[] { 1000, 3000, 3000, 2500 }, new[] { a, b, outOfRange, air }.Select(e => e.Health));

				var nearer = Stage.Spawn(1, World.AI, 405, 400);
				Engine.Run(2.8f);
				Assert.False(World.Entities.ContainsKey(a.ID)); // its target kept, and destroyed
				Assert.Null(defender.Target);
				Assert.Equal(30000 + 7500 / 5, Play.Money);
				Assert.Contains("Label: + $1500", Play.Screen);

				Engine.Run(2);
				Assert.Equal(new[] { 1000, 3000, 3000, 2500 }, new[] { nearer, b, outOfRange, air }.Select(e => e.Health));
			}
		}

		[Fact]
		public void APathGoesAroundUnwalkableCellsAndNoneReachesAWalledInCell()
		{
			var grid = World.CurrentPathfindingGrid;
			try
			{
				World.CurrentPathfindingGrid = new StaticGrid(150, 150);
				for (int y = 0; y <= 120; y++) World.CurrentPathfindingGrid.SetWalkableAt(50, y, false); // a wall at x 400, z 300..540
				var path = EntityMonoMovableOffline.GetPathway(new Vector3(350, 0, 350), new Vector3(450, 0, 350));
				Assert.Equal(new Vector3(450, 0, 350), path.Last());
				Assert.True(path.Max(p => p.z) >= 542);
				Assert.All(path, p => Assert.True(World.CurrentPathfindingGrid.IsWalkableAt((int)(p.x - 300) / 2, (int)(p.z - 300) / 2)));

				var toWall = EntityMonoMovableOffline.GetPathway(new Vector3(350, 0, 350), new Vector3(400, 0, 350)); // to the nearest walkable cell
				Assert.Equal(new Vector3(398, 0, 348), toWall.Last());

				foreach (var node in World.CurrentPathfindingGrid.GetNearbyNodes(World.CurrentPathfindingGrid.GetNodeAt(100, 100), 1)) node.walkable = false;
				Assert.Empty(EntityMonoMovableOffline.GetPathway(new Vector3(350, 0, 350), new Vector3(500, 0, 500)));
			}
			finally
			{
				World.CurrentPathfindingGrid = grid;
			}
		}
	}
}
