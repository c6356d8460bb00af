/*
 * Drives stage play through GameDriver and checks the enemy rules of UpdateStage and HitEnemy:
 * blows land only ahead on the same ground line, a defeat pays the enemy's mhp as gold and score,
 * enemies step 1 a frame and strike every 60 frames but miss a jumping player, and MapInit records
 * starting hp.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace dragonflame.Tests
{
	public class EnemyTests
	{
		/// <summary>
		/// Puts an enemy at a place of the test's choosing; a waiting enemy neither walks nor
		/// strikes.
		/// </summary>
		static void Place(Character enemy, float x, float y, bool waits)
		{
			enemy.x = x;
			enemy.y = y;
			// UpdateStage moves an enemy only once frame passes 50 + count, which a count of
			// 100000 keeps out of reach.
			enemy.count = waits ? 100000 : 0;
		}

		[Fact]
		public void HitsLandInFrontAndDefeatPaysGoldAndScore()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				Character[] enemy = game.Enemy;
				Place(enemy[0], game.Player.x + 40, game.Player.oy, true);
				// enemy[1] stands behind the player and enemy[2] 30 off the ground line, past the
				// 16 a blow reaches, so the blow misses both.
				Place(enemy[1], game.Player.x - 40, game.Player.oy, true);
				Place(enemy[2], game.Player.x + 40, game.Player.oy + 30, true);
				game.Tap(Keys.X);
				Assert.Equal(25, enemy[0].hp);
				Assert.Equal(1, enemy[0].damagef);
				Assert.Equal(30, enemy[1].hp);
				Assert.Equal(30, enemy[2].hp);

				// Waiting 20 frames lets damagef clear, since a hurt enemy takes no blow; six
				// blows of 5 empty its 30 hp.
				for (int i = 0; i < 5; i++)
				{
					game.Frames(20);
					game.Tap(Keys.X);
				}
				Assert.Equal(0, enemy[0].state);
				Assert.Equal(2, game.Player.stageenemyd);
				Assert.Equal(30, game.Player.gold);
				Assert.Equal(30, game.Player.score);
				Assert.Equal(30, enemy[1].hp);
			}
		}

		[Fact]
		public void EnemiesWalkUpAndStrikeButMissAJumpAndCanBeatThePlayer()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				game.WalkToNextStage();
				Character[] enemy = game.Enemy;
				for (int i = 1; i < 4; i++)
				{
					Place(enemy[i], 600, 384, true);
				}
				Place(enemy[0], game.Player.x + 100, game.Player.oy + 20, false);
				enemy[0].ap = 20;
				game.Frames(60 - game.Frame);
				Assert.Equal(2, enemy[0].dir);
				// Eight frames of steps of 1 on each axis take the enemy from +100 to +92 and from
				// +20 to +12.
				Assert.Equal(game.Player.x + 92, enemy[0].x);
				Assert.Equal(game.Player.oy + 12, enemy[0].y);
				Assert.Equal(50, game.Player.hp);

				game.Frames(60);
				Assert.Equal(game.Player.x + 48, enemy[0].x);
				// The strike at frame 120 costs ap 20 less the player's dp of 6, so 50 falls to
				// 36.
				Assert.Equal(36, game.Player.hp);
				Assert.Equal(1, game.Player.damagef);

				game.Frames(50);
				Assert.Equal(0, game.Player.damagef);
				game.Tap(Keys.Z);
				game.Frames(10);
				// The strike at frame 180 finds the player in the jump from Z, so hp stays 36.
				Assert.Equal(1, enemy[0].attackf);
				Assert.Equal(36, game.Player.hp);

				game.Player.hp = 1;
				game.Frames(75);
				Assert.Equal(1, game.Player.deadcount);
				Assert.Equal(1, game.Player.stage);
				Assert.Equal(50, game.Player.hp);
			}
		}

		[Fact]
		public void ChargedShotAndThrownTableHurtEnemies()
		{
			GameData save = GameDriver.NewSave(1, 0);
			save.skill8max = 1;
			using (GameDriver game = new GameDriver(save))
			{
				game.PlayStage();
				Place(game.Enemy[0], game.Player.x + 200, game.Player.y + 23, true);
				game.Tap(Keys.X, 50);
				game.Frames(20);
				Assert.Equal(25, game.Enemy[0].hp);
				Assert.Equal(0, game.Obj[0].state);

				game.WalkToNextStage();
				game.Tap(Keys.Right, 30);
				game.Tap(Keys.X);
				game.Frames(10);
				Place(game.Enemy[1], game.Player.x + 20, game.Player.y - 20, true);
				game.Tap(Keys.C);
				Assert.Equal(25, game.Enemy[1].hp);
			}
		}

		[Fact]
		public void StatusInitRecordsEachEnemysStartingHp()
		{
			using (GameDriver game = new GameDriver())
			{
				game.Player.stage = 13;
				game.Game.MapInit();
				Assert.Equal(350, game.Enemy[0].mhp);
				Assert.Equal(120, game.Enemy[1].mhp);
				Assert.Equal(120, game.Enemy[3].mhp);
			}
		}
	}
}
