/*
 * Checks that Draw paints the title, then the stage 1 field and the English pause picture, by
 * comparing one back-buffer pixel with the top-left texel of the texture expected there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace dragonflame.Tests
{
	public class DrawTests
	{
		static Color Pixel(GameDriver game, int x, int y)
		{
			Color[] screen = new Color[640 * 480];
			game.Game.GraphicsDevice.GetBackBufferData(screen);
			// The 640 by 480 back buffer is read row by row, so the pixel at (x, y) sits at y *
			// 640 + x.
			return screen[y * 640 + x];
		}

		static Color Placeholder(GameDriver game, string texture)
		{
			Color[] texel = new Color[1];
			game.Get<Texture2D>(texture).GetData(0, new Rectangle(0, 0, 1, 1), texel, 0, 1);
			return texel[0];
		}

		[Fact]
		public void TitleAndPauseMenuAreDrawn()
		{
			using (GameDriver game = new GameDriver())
			{
				game.Frames(60);
				Assert.Equal(Placeholder(game, "Tex_Title"), Pixel(game, 10, 10));

				game.PlayStage();
				Assert.Equal(Placeholder(game, "Tex_field01"), Pixel(game, 10, 470));
				game.Tap(Keys.Enter);
				Assert.Equal(Placeholder(game, "Tex_pausee"), Pixel(game, 300, 250));
			}
		}
	}
}
