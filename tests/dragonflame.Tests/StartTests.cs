/*
 * Checks content loading, the title menu, loading a save and saving from the pause menu, all
 * through GameDriver. Save builds a GameData whose max fields become the player's fields when the
 * title loads it. The tests compare those fields, the mode and the stage reached, with mode 0 as
 * the title, 2 as the story and 1 as stage play.
 */
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace dragonflame.Tests
{
	public class StartTests
	{
		/// <summary>
		/// Each max field is read into the player field with the same stem, for example goldmax
		/// 1234 into gold.
		/// </summary>
		static GameData Save(int highstage, int gold)
		{
			GameData data = new GameData();
			data.langmax = 1;
			data.highstagemax = highstage;
			data.goldmax = gold;
			data.mhpmax = 80;
			data.apmax = 12;
			data.dpmax = 9;
			data.skill3max = 1;
			data.skill8max = 1;
			data.bearmax = 1;
			return data;
		}

		[Fact]
		public void StartLoadsAllContentAndFadesInTheTitle()
		{
			using (GameDriver game = new GameDriver())
			{
				// Every non-public Game1 instance field whose name starts with Tex_ must hold a
				// Texture2D, so a null field fails.
				foreach (FieldInfo field in typeof(Game1).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
				{
					if (field.Name.StartsWith("Tex_"))
					{
						Assert.IsType<Texture2D>(field.GetValue(game.Game));
					}
				}
				game.Frames(60);
				Assert.Equal(0, game.Player.mode);
				Assert.Equal(255, game.Player.alpha);
			}
		}

		[Fact]
		public void TitleLoadsDefaultsOnAFreshHomeAndStartsTheStory()
		{
			using (GameDriver game = new GameDriver())
			{
				// After 55 frames the first Z loads the save. With no save present the player gets
				// highstage 1, mhp 50 and nosavef 1, and stays in mode 0.
				game.Frames(55);
				game.Tap(Keys.Z);
				Assert.Equal(1, game.Player.loadf);
				Assert.Equal(1, game.Player.highstage);
				Assert.Equal(50, game.Player.mhp);
				Assert.Equal(1, game.Player.nosavef);
				Assert.Equal(0, game.Player.mode);

				game.Tap(Keys.Z);
				game.Frames(55);
				Assert.Equal(2, game.Player.mode);
				Assert.Equal(1, game.Player.storyf);
				Assert.Equal(1, game.Player.stage);
			}
		}

		[Fact]
		public void TitleCopiesASaveIntoPlayerAndStartsAtItsCheckpoint()
		{
			using (GameDriver game = new GameDriver(Save(9, 1234)))
			{
				game.LoadAndStart();
				Assert.Equal(1, game.Player.lang);
				Assert.Equal(9, game.Player.highstage);
				Assert.Equal(1234, game.Player.gold);
				Assert.Equal(80, game.Player.mhp);
				Assert.Equal(80, game.Player.hp);
				Assert.Equal(12, game.Player.ap);
				Assert.Equal(9, game.Player.dp);
				Assert.Equal(1, game.Player.skill3);
				Assert.Equal(1, game.Player.skill8);
				Assert.Equal(1, game.Player.bearf);
				Assert.Equal(0, game.Player.nosavef);
				Assert.Equal(2, game.Player.mode);
				// The checkpoint is not the high stage itself: highstage 9 starts on stage 7, and
				// hp is filled up to mhp 80.
				Assert.Equal(7, game.Player.stage);
			}
		}

		[Fact]
		public void TitleLanguageRowSwitchesLanguageAndQuitRowExits()
		{
			using (GameDriver game = new GameDriver())
			{
				game.Frames(55);
				game.Tap(Keys.Z);
				// The language row is cursorf 2, where Right sets lang 1, and row 3 quits after 55
				// frames.
				game.Tap(Keys.Down);
				Assert.Equal(2, game.Player.cursorf);
				game.Frames(8);
				game.Tap(Keys.Right);
				Assert.Equal(1, game.Player.lang);

				game.Frames(15);
				game.Tap(Keys.Down);
				Assert.Equal(3, game.Player.cursorf);
				game.Tap(Keys.Z);
				game.Frames(55);
				Assert.True(game.Exited);
			}
		}

		[Fact]
		public void StoryScreensLeadToStagePlayAtTheCheckpoint()
		{
			using (GameDriver game = new GameDriver(Save(5, 0)))
			{
				game.PlayStage();
				Assert.Equal(1, game.Player.mode);
				Assert.Equal(0, game.Player.storyf);
				// Save(5, 0) starts on stage 3, whose single enemy is live with 1200 hp.
				Assert.Equal(3, game.Player.stage);
				Assert.Equal(1, game.Player.stageenemy);
				Assert.Equal(1, game.Enemy[0].state);
				Assert.Equal(1200, game.Enemy[0].hp);
			}
		}

		[Fact]
		public void PauseMenuSaveWritesThePlayerAndAShorterSaveStillLoads()
		{
			using (GameDriver game = new GameDriver())
			{
				game.PlayStage();
				game.Player.gold = 123456;
				game.Player.ap = 20;
				game.Tap(Keys.Enter);
				game.Frames(25);
				game.Tap(Keys.Down);
				// Enter pauses the game, and after 25 frames Down then Z saves and unpauses, so
				// ReadSave then returns the written values.
				game.Tap(Keys.Z);
				Assert.Equal(1, game.Player.savedf);
				Assert.Equal(0, game.Player.pausef);
				Assert.Equal(123456, game.ReadSave().goldmax);
				Assert.Equal(20, game.ReadSave().apmax);

				game.Player.gold = 7;
				game.Frames(45);
				game.Tap(Keys.Enter);
				game.Frames(25);
				game.Tap(Keys.Down);
				game.Tap(Keys.Z);
				// The second save writes gold 7, which is shorter than 123456, and it still reads
				// back as 7.
				Assert.Equal(7, game.ReadSave().goldmax);
			}
		}
	}
}
