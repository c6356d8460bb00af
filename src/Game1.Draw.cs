using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace dragonflame
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
		/// <summary>
		/// Draws the screen of player.mode from the state that Update keeps. The English pictures
		/// (names ending in e) are drawn when lang is 0 and the Japanese ones when it is 1.
		/// </summary>
		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.Black);
			
			// XNA 3.1 blended sprites non-premultiplied, so alpha fades the pictures as the code
			// means.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			Color fade = new Color(255, 255, 255, (int)player.alpha);
			
			// Title: the menu rows appear once the save data is loaded, with the cursor on row
			// cursorf and the language row showing lang.
			if (player.mode == 0)
			{
				spriteBatch.Draw(Tex_Title, Vector2.Zero, fade);
				if (player.loadf == 0)
				{
					spriteBatch.Draw(Tex_pressstart, new Vector2(192, 384), fade);
				}
				else
				{
					spriteBatch.Draw(Tex_Titlet, new Vector2(192, 320), fade);
					DrawCursor(160, 288 + player.cursorf * 32, fade);
					spriteBatch.Draw(Tex_language, new Vector2(384, 352), new Rectangle(player.lang * 64, 0, 64, 32), fade);
					if (player.lang == 0)
					{
						spriteBatch.Draw(Tex_operatione, new Vector2(160, 192), fade);
					}
					else
					{
						spriteBatch.Draw(Tex_operation, new Vector2(160, 192), fade);
					}
				}
			}
			else if (player.mode == 2)
			{
				if (player.storyf == 1)
				{
					spriteBatch.Draw(player.lang == 0 ? Tex_story1e : Tex_story1, Vector2.Zero, fade);
				}
				else if (player.storyf == 10)
				{
					spriteBatch.Draw(player.lang == 0 ? Tex_story2e : Tex_story2, Vector2.Zero, fade);
				}
				else if (player.storyf == 2)
				{
					spriteBatch.Draw(Tex_ending01, Vector2.Zero, fade);
				}
			}
			else if (player.mode == 1)
			{
				DrawStage(fade);
			}
			else if (player.mode == 3)
			{
				// Each layer of the ending fades in and out on its own alpha, over the first
				// picture.
				spriteBatch.Draw(Tex_ending01, Vector2.Zero, fade);
				spriteBatch.Draw(Tex_ending02, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha1));
				spriteBatch.Draw(Tex_ending03, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha2));
				spriteBatch.Draw(Tex_ending04, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha3));
				spriteBatch.Draw(Tex_ending05, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha4));
				spriteBatch.Draw(Tex_ending06, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha5));
				spriteBatch.Draw(Tex_ending07, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha6));
				spriteBatch.Draw(Tex_ending08, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha7));
				spriteBatch.Draw(Tex_ending09, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha8));
				spriteBatch.Draw(Tex_ending10, Vector2.Zero, new Color(255, 255, 255, (int)player.alpha9));
				spriteBatch.Draw(Tex_cast, new Vector2(160, 120), new Color(255, 255, 255, (int)player.alpha10));
				spriteBatch.Draw(Tex_lyrics, new Vector2(160, 120), new Color(255, 255, 255, (int)player.alpha11));
				spriteBatch.Draw(Tex_theend, new Vector2(192, 208), new Color(255, 255, 255, (int)player.alpha14));
				DrawCharacter(Tex_chara, player, 1, fade);
			}
			
			spriteBatch.End();
			base.Draw(gameTime);
		}
		
		/// <summary>
		/// Stage play: the field, the objects, the enemies and the player, the status bar, then
		/// the notices, the pause menu and a shop over them.
		/// </summary>
		private void DrawStage(Color fade)
		{
			Texture2D[] fields = { Tex_field0, Tex_field01, Tex_field02, Tex_field03, Tex_field04, Tex_field05, Tex_field06, Tex_field07, Tex_field08, Tex_field09, Tex_field10, Tex_field11, Tex_field12, Tex_field13, Tex_field14, Tex_field15, Tex_field16, Tex_field17 };
			if (player.stage >= 1 && player.stage <= 17)
			{
				spriteBatch.Draw(fields[player.stage], Vector2.Zero, fade);
			}
			else
			{
				spriteBatch.Draw(Tex_field0, Vector2.Zero, fade);
			}
			
			for (int i = 0; i < 10; i++)
			{
				if (obj[i].state == 1 && obj[i].kind == 10)
				{
					spriteBatch.Draw(Tex_effect, new Vector2(obj[i].x, obj[i].y), new Rectangle(32, 0, 32, 32), fade);
				}
				else if (obj[i].state == 1)
				{
					spriteBatch.Draw(Tex_object, new Vector2(obj[i].x, obj[i].y), null, fade, Rotation, Vector2.Zero, Scale, obj[i].dir == 2 ? SpriteEffects.FlipHorizontally : SpriteEffects.None, Depth);
				}
			}
			
			Texture2D[] charas = { Tex_chara2, Tex_chara3, Tex_chara4, Tex_chara5 };
			for (int i = 0; i < 50; i++)
			{
				if (enemy[i].state == 1 && enemy[i].kind >= 1 && enemy[i].kind <= 4)
				{
					DrawCharacter(charas[enemy[i].kind - 1], enemy[i], enemy[i].runf, fade);
				}
			}
			DrawCharacter(Tex_chara, player, player.runf, fade);
			
			// The hp gauge is cut to hp/mhp of its width.
			spriteBatch.Draw(player.lang == 0 ? Tex_statuse : Tex_status, Vector2.Zero, fade);
			spriteBatch.Draw(Tex_hpgauge2, new Vector2(64, 12), fade);
			if (player.mhp > 0)
			{
				spriteBatch.Draw(Tex_hpgauge, new Vector2(64, 12), new Rectangle(0, 0, Tex_hpgauge.Width * player.hp / player.mhp, Tex_hpgauge.Height), fade);
			}
			DrawNumber(player.gold, 320, 12, fade);
			DrawNumber(player.score, 480, 12, fade);
			
			if (frame <= 50)
			{
				spriteBatch.Draw(Tex_stagestart, new Vector2(160, 160), fade);
				spriteBatch.Draw(player.lang == 0 ? Tex_stagee : Tex_stage, new Vector2(224, 240), fade);
				DrawNumber(player.stage, 368, 248, fade);
			}
			if (player.stageenemy > 0 && player.stageenemyd == 0)
			{
				spriteBatch.Draw(Tex_stageclear, new Vector2(160, 160), fade);
			}
			if (player.hp == 0)
			{
				spriteBatch.Draw(Tex_stagegameover, new Vector2(160, 160), fade);
			}
			if (player.pausef == 1)
			{
				spriteBatch.Draw(player.lang == 0 ? Tex_pausee : Tex_pause, new Vector2(192, 192), fade);
				DrawCursor(160, 160 + player.pauseno * 32, fade);
			}
			if (player.savedf == 1)
			{
				spriteBatch.Draw(player.lang == 0 ? Tex_savee : Tex_save, new Vector2(224, 432), fade);
			}
			
			// A shop covers the stage, with its cursor row, the gold, and a mark over each skill
			// already bought.
			if (player.shopf >= 1 && player.shopf <= 5)
			{
				Texture2D[] shops = { Tex_shop01, Tex_shop02, Tex_shop03, Tex_shop04, Tex_shop05 };
				Texture2D[] shopse = { Tex_shop01e, Tex_shop02e, Tex_shop03e, Tex_shop04e, Tex_shop05e };
				spriteBatch.Draw(player.lang == 0 ? shopse[player.shopf - 1] : shops[player.shopf - 1], Vector2.Zero, fade);
				DrawCursor(32, 56 + player.shopmenuno * 40, fade);
				DrawNumber(player.gold, 480, 32, fade);
				
				int[] skills = { player.skill1, player.skill2, player.skill3, player.skill4 };
				if (player.shopf == 4)
				{
					skills = new int[] { player.skill5, player.skill6, player.skill7, player.skill8 };
				}
				if (player.shopf == 1 || player.shopf == 4)
				{
					for (int i = 0; i < 4; i++)
					{
						if (skills[i] == 1)
						{
							spriteBatch.Draw(Tex_shopso, new Vector2(448, 96 + i * 40), fade);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// A character from its sheet of 64×64 cells: the animation frame while it runs, else the
		/// first, flipped when it faces left.
		/// </summary>
		private void DrawCharacter(Texture2D texture, Character chara, int runf, Color color)
		{
			int cell = 0;
			if (runf == 1)
			{
				cell = player.animef;
			}
			spriteBatch.Draw(texture, new Vector2(chara.x, chara.y), new Rectangle(cell * 64, 0, 64, 64), color, Rotation, Vector2.Zero, Scale, chara.dir == 2 ? SpriteEffects.FlipHorizontally : SpriteEffects.None, Depth);
		}
		
		/// <summary>
		/// The cursor mark, the first cell of Tex_effect.
		/// </summary>
		private void DrawCursor(int x, int y, Color color)
		{
			spriteBatch.Draw(Tex_effect, new Vector2(x, y), new Rectangle(0, 0, 32, 32), color);
		}
		
		/// <summary>
		/// A number from Tex_score, a strip of the ten digits 0 to 9.
		/// </summary>
		private void DrawNumber(int value, int x, int y, Color color)
		{
			int width = Tex_score.Width / 10;
			string digits = value.ToString();
			for (int i = 0; i < digits.Length; i++)
			{
				if (digits[i] >= '0' && digits[i] <= '9')
				{
					spriteBatch.Draw(Tex_score, new Vector2(x + i * width, y), new Rectangle((digits[i] - '0') * width, 0, width, Tex_score.Height), color);
				}
			}
		}
    }
}
