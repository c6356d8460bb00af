/*
 * Drives the game through GameDriver to check shop doors, leaving and purchases. Start makes a
 * save with the given high stage and 5000 gold, plays the stage and taps Up. On stage 3 this
 * leaves the player inside shop 3, and on stage 11 outside any shop. WalkTo, Choose and OpensAt
 * script the input frame by frame, and tests overwrite gold and stats to put a purchase just under
 * a price or cap.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace dragonflame.Tests
{
	public class ShopTests
	{
		static GameDriver Start(int highstage)
		{
			GameDriver game = new GameDriver(GameDriver.NewSave(highstage, 5000));
			game.PlayStage();
			game.Tap(Keys.Up, 20);
			return game;
		}

		static void WalkTo(GameDriver game, float x)
		{
			// The direction is picked once, so the loop ends only when the player is within 2
			// units of the target.
			Keys key = x > game.Player.x ? Keys.Right : Keys.Left;
			game.Press(key);
			while (System.Math.Abs(game.Player.x - x) > 2)
			{
				game.Frames(1);
			}
			game.Release(key);
			game.Frames(1);
		}

		/// <summary>
		/// Waits out the shop's 50 frames, moves the cursor down to the row and presses Z.
		/// </summary>
		static void Choose(GameDriver game, int row)
		{
			game.Frames(51);
			// Rows start at 1 and the cursor only moves down here, so a row above the cursor is
			// pressed where the cursor already is.
			while (game.Player.shopmenuno < row)
			{
				game.Tap(Keys.Down);
				game.Frames(14);
			}
			game.Frames(15);
			game.Tap(Keys.Z);
		}

		static void OpensAt(GameDriver game, float x, int shop)
		{
			WalkTo(game, x);
			game.Frames(51);
			game.Tap(Keys.Up);
			Assert.Equal(shop, game.Player.shopf);
			Assert.Equal(1, game.Player.shopmenuno);
			game.Frames(51);
			game.Tap(Keys.V);
			Assert.Equal(0, game.Player.shopf);
		}

		[Fact]
		public void DoorsOpenTheirShopsAndLeavingRestartsTheMusic()
		{
			using (GameDriver game = Start(3))
			{
				Assert.Equal(3, game.Player.shopf);
				Assert.Equal(194, game.Player.y);
				Cue music = game.Get<Cue>("cue");
				Assert.True(music.IsStopped);
				game.Frames(51);
				game.Tap(Keys.V);
				Assert.Equal(0, game.Player.shopf);
				Assert.NotSame(music, game.Get<Cue>("cue"));
				Assert.Equal("stage", game.Get<Cue>("cue").Name);

				// Right after leaving, Up does not reopen the shop, but it does after 50 more
				// frames.
				game.Tap(Keys.Up);
				Assert.Equal(0, game.Player.shopf);
				game.Frames(50);
				game.Tap(Keys.Up);
				Assert.Equal(3, game.Player.shopf);
				music = game.Get<Cue>("cue");
				Choose(game, 5);
				Assert.Equal(0, game.Player.shopf);
				Assert.NotSame(music, game.Get<Cue>("cue"));

				WalkTo(game, 208);
				game.Frames(51);
				game.Tap(Keys.Up);
				Assert.Equal(0, game.Player.shopf);
				OpensAt(game, 304, 2);
				OpensAt(game, 496, 1);
			}
			using (GameDriver game = Start(11))
			{
				Assert.Equal(11, game.Player.stage);
				Assert.Equal(0, game.Player.shopf);
				OpensAt(game, 176, 5);
				OpensAt(game, 400, 4);
			}
		}

		[Fact]
		public void PurchasesChargeOnceAndStopAtTheCaps()
		{
			using (GameDriver game = Start(3))
			{
				game.Frames(51);
				game.Tap(Keys.V);
				WalkTo(game, 496);
				game.Frames(51);
				game.Tap(Keys.Up);
				Assert.Equal(1, game.Player.shopf);
				Choose(game, 1);
				Assert.Equal(1, game.Player.skill1);
				// Row 1 of shop 1 costs 300, taking 5000 to 4700, and buying it a second time
				// charges nothing.
				Assert.Equal(4700, game.Player.gold);
				Choose(game, 1);
				Assert.Equal(4700, game.Player.gold);
				game.Player.gold = 399;
				// With 399 gold the row 3 purchase is refused, so skill3 stays 0 and gold is
				// untouched.
				Choose(game, 3);
				Assert.Equal(0, game.Player.skill3);
				Assert.Equal(399, game.Player.gold);
				game.Player.gold = 5000;
				Choose(game, 5);

				OpensAt(game, 304, 2);
				game.Frames(51);
				game.Tap(Keys.Up);
				// Four buys of row 2 end with ap 12 and only 300 spent in total.
				for (int i = 0; i < 4; i++)
				{
					Choose(game, 2);
				}
				Assert.Equal(12, game.Player.ap);
				Assert.Equal(4700, game.Player.gold);
			}
			using (GameDriver game = Start(11))
			{
				WalkTo(game, 176);
				game.Frames(51);
				// Each stat sits just under its cap. Buying ap 49 to 50, dp 48 to 50 and mhp 295
				// to 300 costs 650 together, taking 5000 to 4350, and a further row 7 press
				// charges nothing.
				game.Player.ap = 49;
				game.Player.dp = 48;
				game.Player.mhp = 295;
				game.Tap(Keys.Up);
				Choose(game, 2);
				Choose(game, 5);
				Choose(game, 7);
				Assert.Equal(50, game.Player.ap);
				Assert.Equal(50, game.Player.dp);
				Assert.Equal(300, game.Player.mhp);
				Assert.Equal(4350, game.Player.gold);
				Choose(game, 7);
				Assert.Equal(4350, game.Player.gold);
			}
		}
	}
}
