/*
 * Plays stages through GameDriver and checks walking, jumping, the attack combo, the table, the
 * charged shot and defeat. Each check reads the player's or an object's fields after a counted
 * number of frames, so the frame counts and coordinates here are the expected timing. The player
 * starts at y 224, and both the table on stage 2 and a fired shot are read from Obj[0].
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace dragonflame.Tests
{
	public class StagePlayTests
	{
		[Fact]
		public void WalkingOffTheSidesChangesStage()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				game.Tap(Keys.Left, 40);
				game.Frames(15);
				Assert.Equal(1, game.Player.stage);
				// From the start, holding Left brings the player onto stage 1 at x 561, and 20
				// more frames of Left move it 60 units to 501.
				Assert.Equal(561, game.Player.x);

				game.Frames(55);
				game.Tap(Keys.Left, 20);
				Assert.Equal(501, game.Player.x);
				game.WalkToNextStage();
				Assert.Equal(2, game.Player.stage);
				Assert.Equal(13, game.Player.x);
				// The next stage starts at x 13 with 4 enemies.
				Assert.Equal(4, game.Player.stageenemy);
			}
		}

		[Fact]
		public void UpAndDownStayWithinTheGround()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				game.Tap(Keys.Up, 5);
				// Five frames of Up take y from 224 to 214, y stops at 194 going up and at 384
				// going down, and oy follows y.
				Assert.Equal(214, game.Player.y);
				game.Tap(Keys.Up, 30);
				Assert.Equal(194, game.Player.y);
				game.Tap(Keys.Down, 120);
				Assert.Equal(384, game.Player.y);
				Assert.Equal(384, game.Player.oy);
			}
		}

		[Fact]
		public void JumpLandsOnTheSameLineAndCanBeRepeated()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				game.Tap(Keys.Z);
				Assert.Equal(1, game.Player.jumpf);
				game.Frames(10);
				// Mid-jump y is above the 224 start line, and after 14 more frames the jump is
				// over and y is back at 224.
				Assert.True(game.Player.y < 224);
				game.Tap(Keys.Right, 14);
				Assert.Equal(0, game.Player.jumpf);
				Assert.Equal(224, game.Player.y);
				Assert.True(game.Player.x > 96);

				game.Tap(Keys.Z);
				Assert.Equal(1, game.Player.jumpf);
			}
		}

		[Fact]
		public void AttacksEndAndTheThirdGroundPressIsTheFinisher()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				game.Tap(Keys.X);
				Assert.Equal(1, game.Player.attackf);
				game.Tap(Keys.X);
				// A press during an attack raises combocount without restarting the attack, which
				// ends within 13 frames.
				Assert.Equal(1, game.Player.combocount);
				game.Frames(13);
				Assert.Equal(0, game.Player.attackf);

				game.Frames(6);
				game.Tap(Keys.X);
				Assert.Equal(1, game.Player.attackf);
				Assert.Equal(2, game.Player.combocount);
				game.Frames(21);
				game.Tap(Keys.X);
				// The third ground press gives attackf 3, the finisher. Once it ends, attackf and
				// combocount both return to 0, and a lone press is also dropped after 50 frames.
				Assert.Equal(3, game.Player.attackf);
				game.Frames(15);
				Assert.Equal(0, game.Player.attackf);
				Assert.Equal(0, game.Player.combocount);

				game.Tap(Keys.X);
				game.Frames(50);
				Assert.Equal(0, game.Player.combocount);
			}
		}

		[Fact]
		public void TableIsPickedUpCarriedAndThrown()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				game.WalkToNextStage();
				Character table = game.Obj[0];
				game.Tap(Keys.Right, 30);
				Assert.Equal(1, game.Player.itemf);
				game.Tap(Keys.X);
				// Picking up crouches for under 10 frames before both the player and the table
				// show itemf 2, and the carried table then follows the player 24 units above.
				Assert.Equal(1, game.Player.shagamif);
				game.Frames(10);
				Assert.Equal(0, game.Player.shagamif);
				Assert.Equal(2, game.Player.itemf);
				Assert.Equal(2, table.itemf);
				game.Tap(Keys.Down, 10);
				Assert.Equal(game.Player.x, table.x);
				Assert.Equal(game.Player.y - 24, table.y);

				game.Frames(25);
				game.Tap(Keys.C);
				Assert.Equal(0, game.Player.itemf);
				Assert.Equal(1, table.job);
				float oy = table.oy;
				// The thrown table flies for under 60 frames, then lands on its oy line more than
				// 200 units past the player with state 1.
				game.Frames(60);
				Assert.Equal(0, table.job);
				Assert.Equal(1, table.state);
				Assert.Equal(oy, table.y);
				Assert.True(table.x > game.Player.x + 200);
			}
		}

		[Fact]
		public void ChargedShotFliesOffTheScreen()
		{
			GameData save = GameDriver.NewSave(1, 0);
			// With skill8 set, holding X for 50 frames fires the charged shot as Obj[0] of kind
			// 10.
			save.skill8max = 1;
			using (GameDriver game = new GameDriver(save))
			{
				game.PlayStage();
				game.Tap(Keys.X, 50);
				Assert.Equal(20, game.Player.attackf);
				Character shot = game.Obj[0];
				Assert.Equal(10, shot.kind);
				Assert.Equal(1, shot.state);
				float x = shot.x;
				game.Frames(10);
				// The shot moves 80 units in 10 frames, which is 8 per frame, and is gone within
				// 80 more frames.
				Assert.Equal(x + 80, shot.x);
				game.Frames(80);
				Assert.Equal(0, shot.state);
			}
		}

		[Fact]
		public void DefeatReturnsToTheCheckpointWithFullHp()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				game.WalkToNextStage();
				// Zero hp on stage 2 sends the player back to stage 1 in mode 1, with hp refilled
				// to 50 and deadcount at 1.
				game.Player.hp = 0;
				game.Frames(15);
				Assert.Equal(1, game.Player.mode);
				Assert.Equal(1, game.Player.stage);
				Assert.Equal(50, game.Player.hp);
				Assert.Equal(1, game.Player.deadcount);
			}
		}
	}
}
