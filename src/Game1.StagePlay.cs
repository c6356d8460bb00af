using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace dragonflame
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
		/// <summary>
		/// Runs once per frame from Update: takes this frame's input, then finishes a storage
		/// request that UpdateInput started.
		/// </summary>
		private void UpdateSprite(GameTime gameTime)
		{
			UpdateInput();
			
			// The selector's result gives the device. A save with a device chosen earlier has no
			// result and goes on with that device.
			if (result != null && result.IsCompleted)
			{
				storageDevice = Guide.EndShowStorageDeviceSelector(result);
				result = null;
				
				// LoadGameData fills only gameData when a file exists, so its values are copied
				// into player here.
				if (dataStatus == "load")
				{
					LoadGameData(storageDevice);
					
					player.lang = gameData.langmax;
					player.highstage = gameData.highstagemax;
					player.gold = gameData.goldmax;
					player.mhp = gameData.mhpmax;
					player.hp = player.mhp;
					player.ap = gameData.apmax;
					player.dp = gameData.dpmax;
					player.skill1 = gameData.skill1max;
					player.skill2 = gameData.skill2max;
					player.skill3 = gameData.skill3max;
					player.skill4 = gameData.skill4max;
					player.skill5 = gameData.skill5max;
					player.skill6 = gameData.skill6max;
					player.skill7 = gameData.skill7max;
					player.skill8 = gameData.skill8max;
					player.bearf = gameData.bearmax;
					player.loadf = 1;
					dataStatus = "";
				}
			}
			
			// After the save the file exists, so nosavef 0 makes the next save truncate it.
			if (dataStatus == "save" && result == null && storageDevice != null && storageDevice.IsConnected)
			{
				SaveGameData(storageDevice);
				player.nosavef = 0;
				player.savedf = 1;
				player.savedframe = frame;
				dataStatus = "";
			}
			
			// Stage play carries out what UpdateInput recorded. Like the stage's input, it waits
			// out the first 50 frames, and it stands still while paused, in a shop or leaving.
			if (player.mode == 1 && player.pausef == 0 && player.shopf == 0 && player.clearf == 0 && frame > 50)
			{
				UpdateStage();
			}
		}
		
		/// <summary>
		/// One frame of stage play: the player's moves, jump, exits and timed actions, the
		/// objects, the enemies, the hits both ways, the shop doors and defeat.
		/// </summary>
		private void UpdateStage()
		{
			// fr and fl are attack 9's push, which dies away by 0.5 a frame.
			player.x += player.v2 + player.fr - player.fl;
			player.v2 = 0;
			if (player.fr > 0)
			{
				player.fr -= 0.5f;
			}
			if (player.fl > 0)
			{
				player.fl -= 0.5f;
			}
			
			// On the ground Up adds to v1, so v1 moves up the screen. oy keeps the ground line that
			// a jump and a throw measure from.
			if (player.jumpf == 0)
			{
				player.y -= player.v1;
				player.v1 = 0;
				if (player.y < MinY)
				{
					player.y = MinY;
				}
				else if (player.y > MaxY)
				{
					player.y = MaxY;
				}
				player.oy = player.y;
				
				// Walking off either side starts the stage exit that UpdateInput carries out.
				if (player.x > MaxX)
				{
					player.clearf = 1;
					player.clearframe = frame;
				}
				else if (player.x < MinX)
				{
					player.clearf = 2;
					player.clearframe = frame;
				}
			}
			else if (player.jumpf == 1)
			{
				// g 6 rises and falls back to the ground line in 24 frames. Landing ends an
				// attack made in the air and lets attack 8 be used in the next jump.
				player.y -= player.g;
				player.g -= 0.5f;
				if (player.y >= player.oy)
				{
					player.y = player.oy;
					player.jumpf = 0;
					player.g = 0;
					player.senpuf = 0;
					player.attackf = 0;
				}
			}
			if (player.x < MinX)
			{
				player.x = MinX;
			}
			else if (player.x > MaxX)
			{
				player.x = MaxX;
			}
			
			// An attack lasts 15 frames; the heal (10) and the charge (12) end when the button is
			// let go. A held object used by the attack gets its holding code back.
			if (player.attackf != 0 && player.attackf != 10 && player.attackf != 12 && frame - player.attackframe >= 15)
			{
				if (player.attackf == 3 || player.attackf == 4)
				{
					player.combocount = 0;
				}
				player.attackf = 0;
				
				for (int i = 0; i < 10; i++)
				{
					if (obj[i].state == 1 && obj[i].job == 0 && obj[i].itemf == 2 && player.itemf >= 2)
					{
						obj[i].itemf = player.itemf;
					}
				}
			}
			if (player.attackf == 0 && frame - player.attackframe >= 30)
			{
				player.combocount = 0;
			}
			if (player.attackf == 10 && player.hp < player.mhp)
			{
				player.hp++;
			}
			if (player.damagef == 1 && frame - player.damageframe >= 20)
			{
				player.damagef = 0;
			}
			
			// The pick-up crouch lasts 10 frames, then the object next to the player is held with
			// the code UpdateInput uses for its kind.
			if (player.shagamif == 1 && frame - player.shagamiframe >= 10)
			{
				for (int i = 0; i < 10; i++)
				{
					if (obj[i].state == 1 && obj[i].itemf == 1)
					{
						if (obj[i].kind == 2 || obj[i].kind == 4)
						{
							obj[i].itemf = 2;
						}
						else if (obj[i].kind == 3 || obj[i].kind == 5)
						{
							obj[i].itemf = 4;
						}
						else if (obj[i].kind == 6)
						{
							obj[i].itemf = 5;
						}
						else if (obj[i].kind == 9)
						{
							obj[i].itemf = 6;
						}
						player.itemf = obj[i].itemf;
					}
				}
				player.shagamif = 0;
			}
			
			// An empty-handed player on the ground marks a resting object within reach, so that X
			// crouches to take it.
			if (player.jumpf == 0 && player.itemf <= 1)
			{
				player.itemf = 0;
				for (int i = 0; i < 10; i++)
				{
					if (obj[i].state == 1 && obj[i].job == 0 && (obj[i].kind == 2 || obj[i].kind == 3 || obj[i].kind == 4 || obj[i].kind == 5 || obj[i].kind == 6 || obj[i].kind == 9))
					{
						if (System.Math.Abs(obj[i].x - player.x) <= 40 && System.Math.Abs(obj[i].y - (player.y + 32)) <= 24)
						{
							obj[i].itemf = 1;
							player.itemf = 1;
						}
						else
						{
							obj[i].itemf = 0;
						}
					}
				}
			}
			
			for (int i = 0; i < 10; i++)
			{
				if (obj[i].state == 1)
				{
					if (obj[i].kind == 10)
					{
						// The charged shot flies straight on and hits the first enemy it meets.
						if (obj[i].dir == 1)
						{
							obj[i].x += 8.0f;
						}
						else
						{
							obj[i].x -= 8.0f;
						}
						
						for (int a = 0; a < 50; a++)
						{
							if (obj[i].state == 1 && enemy[a].state == 1 && enemy[a].damagef == 0 && System.Math.Abs(enemy[a].x - obj[i].x) <= 32 && System.Math.Abs(enemy[a].y - obj[i].y) <= 32)
							{
								HitEnemy(a);
								obj[i].state = 0;
							}
						}
					}
					else if (obj[i].job == 1)
					{
						// A thrown object flies in an arc, hurts every enemy it passes and lands on
						// its oy, where it can be taken again.
						obj[i].x += obj[i].fr - obj[i].fl;
						obj[i].y -= obj[i].g;
						obj[i].g -= 0.25f;
						
						for (int a = 0; a < 50; a++)
						{
							if (enemy[a].state == 1 && enemy[a].damagef == 0 && System.Math.Abs(enemy[a].x - obj[i].x) <= 32 && System.Math.Abs(enemy[a].y - obj[i].y) <= 32)
							{
								HitEnemy(a);
							}
						}
						
						if (obj[i].y >= obj[i].oy)
						{
							obj[i].y = obj[i].oy;
							obj[i].job = 0;
							obj[i].jumpf = 0;
							obj[i].fr = 0;
							obj[i].fl = 0;
							obj[i].g = 0;
						}
					}
					else if (obj[i].itemf == 2 || obj[i].itemf == 4 || obj[i].itemf == 5 || obj[i].itemf == 6)
					{
						obj[i].x = player.x;
						obj[i].y = player.y - 24;
						obj[i].dir = player.dir;
					}
					
					if (obj[i].x < -64 || obj[i].x > 704)
					{
						obj[i].state = 0;
					}
				}
			}
			
			// The player's blow lands on the frame its attack begins, on the enemies just ahead
			// on the same ground line.
			if (frame == player.attackframe && (player.attackf >= 1 && player.attackf <= 9 || player.attackf == 11 || player.attackf == 14 || player.attackf == 16 || player.attackf == 18))
			{
				for (int a = 0; a < 50; a++)
				{
					if (enemy[a].state == 1 && enemy[a].damagef == 0 && System.Math.Abs(enemy[a].y - player.oy) <= 16)
					{
						if (player.dir == 1 && enemy[a].x - player.x >= 0 && enemy[a].x - player.x <= 64 || player.dir == 2 && player.x - enemy[a].x >= 0 && player.x - enemy[a].x <= 64)
						{
							HitEnemy(a);
						}
					}
				}
			}
			
			// Enemies set off one after another by their count, walk up to the player and strike
			// once every 60 frames. A hurt enemy stands still.
			for (int a = 0; a < 50; a++)
			{
				if (enemy[a].state == 1)
				{
					if (enemy[a].damagef == 1 && frame - enemy[a].damageframe >= 20)
					{
						enemy[a].damagef = 0;
					}
					if (enemy[a].attackf == 1 && frame - enemy[a].attackframe >= 15)
					{
						enemy[a].attackf = 0;
					}
					
					if (enemy[a].damagef == 0 && frame > 50 + enemy[a].count)
					{
						if (player.x > enemy[a].x)
						{
							enemy[a].dir = 1;
						}
						else
						{
							enemy[a].dir = 2;
						}
						
						if (enemy[a].x < player.x - 48)
						{
							enemy[a].x += 1.0f;
						}
						else if (enemy[a].x > player.x + 48)
						{
							enemy[a].x -= 1.0f;
						}
						if (enemy[a].y < player.oy - 4)
						{
							enemy[a].y += 1.0f;
						}
						else if (enemy[a].y > player.oy + 4)
						{
							enemy[a].y -= 1.0f;
						}
						if (enemy[a].y < MinY)
						{
							enemy[a].y = MinY;
						}
						else if (enemy[a].y > MaxY)
						{
							enemy[a].y = MaxY;
						}
						
						// A player in a jump is out of reach of the blow.
						if (enemy[a].attackf == 0 && System.Math.Abs(enemy[a].x - player.x) <= 48 && System.Math.Abs(enemy[a].y - player.oy) <= 12 && (frame - enemy[a].count) % 60 == 0)
						{
							enemy[a].attackf = 1;
							enemy[a].attackframe = frame;
							
							if (player.jumpf == 0 && player.damagef == 0)
							{
								player.hp -= System.Math.Max(1, enemy[a].ap - player.dp);
								player.damagef = 1;
								player.damageframe = frame;
								if (player.attackf != 10 && player.attackf != 12)
								{
									player.attackf = 0;
								}
								player.combocount = 0;
								soundBank.GetCue("hit2").Play();
							}
						}
					}
				}
			}
			
			// Up at a door in the top wall of stage 3 or 11 opens that shop. The stage music stops
			// until the shop is left.
			if (player.jumpf == 0 && player.y == MinY && player.state == 1 && player.attackf == 0 && frame - player.shopframe > 50)
			{
				if (keyboardState.IsKeyDown(Keys.Up) || gamePadStates[player.index].DPad.Up == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y > 0)
				{
					if (player.stage == 3)
					{
						if (player.x >= 64 && player.x <= 160)
						{
							player.shopf = 3;
						}
						else if (player.x >= 256 && player.x <= 352)
						{
							player.shopf = 2;
						}
						else if (player.x >= 448 && player.x <= 544)
						{
							player.shopf = 1;
						}
					}
					else if (player.stage == 11)
					{
						if (player.x >= 128 && player.x <= 224)
						{
							player.shopf = 5;
						}
						else if (player.x >= 352 && player.x <= 448)
						{
							player.shopf = 4;
						}
					}
					
					if (player.shopf != 0)
					{
						player.shopmenuno = 1;
						player.shopframe = frame;
						player.keyframe = frame;
						player.runf = 0;
						cue.Stop(AudioStopOptions.Immediate);
					}
				}
			}
			
			// Defeat takes the quit path of UpdateInput: after its fade the player is back on the
			// checkpoint stage with full hp.
			if (player.hp <= 0)
			{
				player.hp = 0;
				player.deadcount++;
				cue.Stop(AudioStopOptions.Immediate);
				soundBank.GetCue("end").Play();
				player.clearf = 3;
				player.clearframe = frame;
			}
		}
		
		/// <summary>
		/// One blow on an enemy. One that falls to 0 hp is down, and its mhp is paid as gold and
		/// score.
		/// </summary>
		private void HitEnemy(int a)
		{
			enemy[a].hp -= System.Math.Max(1, player.ap - enemy[a].dp);
			enemy[a].damagef = 1;
			enemy[a].damageframe = frame;
			soundBank.GetCue("hit2").Play();
			
			if (enemy[a].hp <= 0)
			{
				enemy[a].state = 0;
				player.stageenemyd--;
				player.gold += enemy[a].mhp;
				player.score += enemy[a].mhp;
			}
		}
    }
}
