/*
 * Turns keyboard input and the gamepad at gamePadStates[player.index] into game-state changes,
 * driven by a state machine on player.mode: a start menu (0), gameplay with its pause menu and
 * shops (1), story screens (2) and a timed scrolling sequence (3). Screen fades step player.alpha
 * by 5 and clamp it to 0..255; startf 0 means the screen is fading in and accepting input, and
 * startf 1 means it is fading out, with the mode switch made once alpha reaches 0. A button acts
 * once per press through latch fields (dashkey, changekey, pausekey, Bkey) that are set on press
 * and cleared only when the button is seen released. Repeat delays compare frame with stamps such
 * as keyframe, attackframe and shopframe. Saves and loads copy fields between player and gameData,
 * set dataStatus and start the storage-device selector, keeping its IAsyncResult in result.
 */
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace dragonflame
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
		/// <summary>
		/// Runs the whole input step for one update. Every delay below compares the shared frame
		/// counter with a stored frame stamp, so timings are in steps of that counter.
		/// </summary>
		private void UpdateInput()
		{
			// The keyboard is read once, so every test in this call sees the same key set. The
			// snapshot is also kept in the field at the end of the method.
			KeyboardState keyboardState = Keyboard.GetState();
			
			// Start menu. cursorf picks the entry: 1 starts the game, 2 toggles the language, 3
			// quits.
			if (player.mode == 0)
			{
				// Fade-in and input phase. At 5 per call, alpha goes from 0 to 255 in 51 calls.
				if (player.startf == 0)
				{
					// The clamp brings back any value that went past 255. The confirm tests below
					// need alpha at 255 or more.
					if (player.alpha >= 255)
					{
						player.alpha = 255;
					}
					else
					{
						player.alpha += 5;
					}
					
					// The dashkey latch clears only when Z, A and Start are all released. Without
					// this, the press that asked for a load would also fire the start branch once
					// loadf turns 1.
					if (keyboardState.IsKeyDown(Keys.Z) == false && gamePadStates[player.index].Buttons.A == ButtonState.Released && gamePadStates[player.index].Buttons.Start == ButtonState.Released)
					{
						player.dashkey = 0;
					}
					
					// Confirm is taken only after the fade-in is complete. Because && binds
					// tighter than ||, each of the three inputs carries its own alpha test.
					if (keyboardState.IsKeyDown(Keys.Z) && player.alpha >= 255 || gamePadStates[player.index].Buttons.A == ButtonState.Pressed && player.alpha >= 255 || gamePadStates[player.index].Buttons.Start == ButtonState.Pressed && player.alpha >= 255)
					{
						// Maps player.index 1..4 to the signed-in gamer of that pad. Any other
						// index leaves gamer null.
						SignedInGamer gamer = null;
						
						if (player.index == 1)
						{
							gamer = Gamer.SignedInGamers[PlayerIndex.One];
						}
						else if (player.index == 2)
						{
							gamer = Gamer.SignedInGamers[PlayerIndex.Two];
						}
						else if (player.index == 3)
						{
							gamer = Gamer.SignedInGamers[PlayerIndex.Three];
						}
						else if (player.index == 4)
						{
							gamer = Gamer.SignedInGamers[PlayerIndex.Four];
						}
						
						// While loadf is 0, a confirm requests a load, and the request needs a
						// signed-in gamer unless the key is keyboard Z. The start branch below is
						// reached only after loadf becomes 1.
						if (player.loadf == 0 && gamer != null || player.loadf == 0 && keyboardState.IsKeyDown(Keys.Z))
						{
							soundBank.GetCue("pause").Play();
							
							// Opens the device selector only when the Guide is not already showing
							// and no load is pending. Setting dataStatus to "load" first stops a
							// held button from starting a second selector on later calls.
							if (Guide.IsVisible == false && dataStatus != "load")
							{
								dataStatus = "load";
								
								if (player.index == 1)
								{
									result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null);
								}
								else if (player.index == 2)
								{
									result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Two, null, null);
								}
								else if (player.index == 3)
								{
									result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Three, null, null);
								}
								else if (player.index == 4)
								{
									result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Four, null, null);
								}
							}
							
							// Sets the latch so the same held press cannot start the game. The
							// start branch needs dashkey 0, which needs a release first.
							player.dashkey = 1;
						}
						else if (player.cursorf == 1 && player.loadf == 1 && player.dashkey == 0)
						{
							player.startf = 1;
							
							// Picks the start stage from the best stage reached: highstage 1–2
							// gives 1, 3–7 gives 3, 8–10 gives 7, and 11 or more gives 11. For
							// example, highstage 9 starts at stage 7. A highstage of 0 or less
							// also gives stage 1.
							if (player.highstage <= 2)
							{
								player.stage = 1;
							}
							else if (player.highstage <= 7)
							{
								player.stage = 3;
							}
							else if (player.highstage <= 10)
							{
								player.stage = 7;
							}
							else
							{
								player.stage = 11;
							}
							
							// Puts the player at the fixed start spot facing dir 1, with hp full.
							// The old position (ox, oy) is set to match.
							player.x = 96.0f;
							player.ox = 96.0f;
							player.y = 224.0f;
							player.oy = 224.0f;
							player.dir = 1;
							player.hp = player.mhp;
							// The map is built after player.stage is set, so it is built for the
							// chosen start stage.
							MapInit();
							soundBank.GetCue("hit2").Play();
							
							// With storyf 0, play goes straight to the stage music. With storyf 1,
							// the opening music plays, because the fade-out then goes to the story
							// screens (mode 2) instead of gameplay.
							if (player.storyf == 0)
							{
								// The old cue stops first. A fresh cue is fetched only when the
								// stopped one is no longer prepared; if it still is, the same cue
								// object is played again.
								cue.Stop(AudioStopOptions.Immediate);
								
								// Stage music groups: 1–4 use "stage", 5–7 "stage2", 8–11
								// "stage3", 12–16 "stage4", and anything else "stage5". From the
								// start stages 1, 3, 7 and 11, only the first three cues can be
								// picked here.
								if (player.stage >= 1 && player.stage <= 4)
								{
									if (cue.IsPrepared == false)
									{
										cue = soundBank.GetCue("stage");
									}
								}
								else if (player.stage >= 5 && player.stage <= 7)
								{
									if (cue.IsPrepared == false)
									{
										cue = soundBank.GetCue("stage2");
									}
								}
								else if (player.stage >= 8 && player.stage <= 11)
								{
									if (cue.IsPrepared == false)
									{
										cue = soundBank.GetCue("stage3");
									}
								}
								else if (player.stage >= 12 && player.stage <= 16)
								{
									if (cue.IsPrepared == false)
									{
										cue = soundBank.GetCue("stage4");
									}
								}
								else
								{
									if (cue.IsPrepared == false)
									{
										cue = soundBank.GetCue("stage5");
									}
								}
								cue.Play();
							}
							else if (player.storyf == 1)
							{
								cue.Stop(AudioStopOptions.Immediate);
								
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("opening");
								}
								cue.Play();
							}
						}
						else if (player.cursorf == 3)
						{
							player.startf = 1;
							soundBank.GetCue("end").Play();
						}
					}
					
					// Language toggle with an 8-frame repeat gap. It works only on the second
					// entry, and only after data is loaded.
					if (frame - player.keyframe >= 8)
					{
						if (player.cursorf == 2)
						{
							if (player.loadf == 1)
							{
								if (keyboardState.IsKeyDown(Keys.Right) || gamePadStates[player.index].DPad.Right == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.X > 0)
								{
									// Right selects lang 1 and left selects lang 0. keyframe is
									// stamped only when the value actually changes, so holding the
									// direction plays no repeated sound and starts no new delay.
									if (player.lang == 0)
									{
										player.lang = 1;
										soundBank.GetCue("cursor").Play();
										player.keyframe = frame;
									}
								}
								else if (keyboardState.IsKeyDown(Keys.Left) || gamePadStates[player.index].DPad.Left == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.X < 0)
								{
									if (player.lang == 1)
									{
										player.lang = 0;
										soundBank.GetCue("cursor").Play();
										player.keyframe = frame;
									}
								}
							}
						}
					}
					
					// Vertical cursor moves are gated three ways: by a 15-frame repeat gap, by the
					// loaded data, and by frame passing 20 so input right after the menu opens is
					// ignored.
					if (player.loadf == 1 && frame - player.keyframe >= 15 && frame > 20)
					{
						// Because && binds tighter than ||, the X == 0 test applies only to the
						// stick. A diagonal stick push does not move the cursor, but the D-pad and
						// keys always do.
						if (keyboardState.IsKeyDown(Keys.Up) || gamePadStates[player.index].DPad.Up == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y > 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)
						{
							// Up moves only from entries 2 or 3, and down only from entries 1 or
							// 2, so cursorf stays in 1..3.
							if (player.cursorf == 2 || player.cursorf == 3)
							{
								player.cursorf--;
								player.keyframe = frame;
								soundBank.GetCue("cursor").Play();
							}
						}
						else if (keyboardState.IsKeyDown(Keys.Down) || gamePadStates[player.index].DPad.Down == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y < 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)
						{
							if (player.cursorf == 1 || player.cursorf == 2)
							{
								player.cursorf++;
								player.keyframe = frame;
								soundBank.GetCue("cursor").Play();
							}
						}
					}
				}
				else if (player.startf == 1)
				{
					// Fade-out done. The chosen menu action happens once, here.
					if (player.alpha <= 0)
					{
						player.alpha = 0;
						player.startf = 0;
						
						// Starting goes to the story screens when storyf is 1 and to gameplay
						// otherwise. frame is reset so gameplay's frame > 50 input gate counts
						// from this switch.
						if (player.cursorf == 1)
						{
							if (player.storyf == 1)
							{
								player.mode = 2;
							}
							else
							{
								player.mode = 1;
							}
							frame = 0;
						}
						else if (player.cursorf == 3)
						{
							// Quit entry: ends the game loop once the screen is fully faded.
							this.Exit();
						}
					}
					else
					{
						player.alpha -= 5;
					}
				}
			}
			else if (player.mode == 2)
			{
				// Story screen. Z or A advances once the fade-in is complete; Start does not.
				if (player.startf == 0)
				{
					if (player.alpha >= 255)
					{
						player.alpha = 255;
					}
					else
					{
						player.alpha += 5;
					}
					
					if (keyboardState.IsKeyDown(Keys.Z) && player.alpha >= 255 || gamePadStates[player.index].Buttons.A == ButtonState.Pressed && player.alpha >= 255)
					{
						player.startf = 1;
						
						// What the confirm does depends on storyf. 2 switches to the ending music.
						// 1 keeps the current music. 11 silences it. Any other value rebuilds the
						// map and starts stage music, ready for gameplay.
						if (player.storyf == 2)
						{
							cue.Stop(AudioStopOptions.Immediate);
							if (cue.IsPrepared == false)
							{
								cue = soundBank.GetCue("ending");
							}
							cue.Play();
						}
						else if (player.storyf == 1)
						{
							
						}
						else if (player.storyf == 11)
						{
							cue.Stop(AudioStopOptions.Immediate);
						}
						else
						{
							// Reached for storyf values such as 10 and 8. For example, storyf 8
							// rebuilds the map here, then gets the ending music at the fade-out
							// below.
							MapInit();
							
							cue.Stop(AudioStopOptions.Immediate);
							if (player.stage >= 1 && player.stage <= 4)
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage");
								}
							}
							else if (player.stage >= 5 && player.stage <= 7)
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage2");
								}
							}
							else if (player.stage >= 8 && player.stage <= 11)
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage3");
								}
							}
							else if (player.stage >= 12 && player.stage <= 16)
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage4");
								}
							}
							else
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage5");
								}
							}
							cue.Play();
						}
					}
				}
				else if (player.startf == 1)
				{
					// Fade-out done. storyf decides the next screen, and frame is reset so the
					// next mode's timers start at 0.
					if (player.alpha <= 0)
					{
						player.alpha = 0;
						player.startf = 0;
						frame = 0;
						
						if (player.storyf == 2)
						{
							// The ending sequence starts with the player off screen to the left.
							// Mode 3 moves x by 5 per call up to 700, which takes 160 calls from
							// -100.
							player.x = -100.0f;
							player.y = 280.0f;
							player.mode = 3;
						}
						else if (player.storyf == 8)
						{
							cue.Stop(AudioStopOptions.Immediate);
							if (cue.IsPrepared == false)
							{
								cue = soundBank.GetCue("ending");
							}
							cue.Play();
							
							player.x = -100.0f;
							player.y = 170.0f;
							player.mode = 3;
						}
						else if (player.storyf == 1)
						{
							// storyf 1 becomes 10 and the mode stays 2, so the next story screen
							// fades in. Its confirm takes the default branch, which leads to
							// gameplay.
							player.storyf = 10;
						}
						else if (player.storyf == 11)
						{
							// storyf 11 goes back to the start menu, with the story flag and the
							// score cleared.
							player.storyf = 0;
							player.mode = 0;
							player.score = 0;
						}
						else
						{
							player.storyf = 0;
							player.mode = 1;
						}
					}
					else
					{
						player.alpha -= 5;
					}
				}
			}
			else if (player.mode == 3)
			{
				// Scrolling ending. Caption layers alpha1..alpha11 each fade in by 5 per call
				// while frame is inside their window and fade out otherwise. A layer needs 51
				// calls to become fully opaque.
				if (player.startf == 0)
				{
					if (player.x < 700.0f)
					{
						player.x += 5.0f;
					}
					
					// The windows are open at both ends. At exactly frame 800, both alpha1
					// (200–800) and alpha2 (800–1400) are fading out.
					if (frame > 200 && frame < 800)
					{
						if (player.alpha1 >= 255)
						{
							player.alpha1 = 255;
						}
						else
						{
							player.alpha1 += 5;
						}
					}
					else
					{
						if (player.alpha1 <= 0)
						{
							player.alpha1 = 0;
						}
						else
						{
							player.alpha1 -= 5;
						}
					}
					
					if (frame > 800 && frame < 1400)
					{
						if (player.alpha2 >= 255)
						{
							player.alpha2 = 255;
						}
						else
						{
							player.alpha2 += 5;
						}
					}
					else
					{
						if (player.alpha2 <= 0)
						{
							player.alpha2 = 0;
						}
						else
						{
							player.alpha2 -= 5;
						}
					}
					
					if (frame > 1400 && frame < 1950)
					{
						if (player.alpha3 >= 255)
						{
							player.alpha3 = 255;
						}
						else
						{
							player.alpha3 += 5;
						}
					}
					else
					{
						if (player.alpha3 <= 0)
						{
							player.alpha3 = 0;
						}
						else
						{
							player.alpha3 -= 5;
						}
					}
					
					if (frame > 1950 && frame < 3050)
					{
						if (player.alpha4 >= 255)
						{
							player.alpha4 = 255;
						}
						else
						{
							player.alpha4 += 5;
						}
					}
					else
					{
						if (player.alpha4 <= 0)
						{
							player.alpha4 = 0;
						}
						else
						{
							player.alpha4 -= 5;
						}
					}
					
					// alpha5..alpha11 split the same timeline into shorter windows: 200–500,
					// 500–800, 800–1100, 1100–1400, 1400–1950, 1950–2500 and 2500–3050.
					// alpha1..alpha4 span the longer ranges.
					if (frame > 200 && frame < 500)
					{
						if (player.alpha5 >= 255)
						{
							player.alpha5 = 255;
						}
						else
						{
							player.alpha5 += 5;
						}
					}
					else
					{
						if (player.alpha5 <= 0)
						{
							player.alpha5 = 0;
						}
						else
						{
							player.alpha5 -= 5;
						}
					}
					
					if (frame > 500 && frame < 800)
					{
						if (player.alpha6 >= 255)
						{
							player.alpha6 = 255;
						}
						else
						{
							player.alpha6 += 5;
						}
					}
					else
					{
						if (player.alpha6 <= 0)
						{
							player.alpha6 = 0;
						}
						else
						{
							player.alpha6 -= 5;
						}
					}
					
					if (frame > 800 && frame < 1100)
					{
						if (player.alpha7 >= 255)
						{
							player.alpha7 = 255;
						}
						else
						{
							player.alpha7 += 5;
						}
					}
					else
					{
						if (player.alpha7 <= 0)
						{
							player.alpha7 = 0;
						}
						else
						{
							player.alpha7 -= 5;
						}
					}
					
					if (frame > 1100 && frame < 1400)
					{
						if (player.alpha8 >= 255)
						{
							player.alpha8 = 255;
						}
						else
						{
							player.alpha8 += 5;
						}
					}
					else
					{
						if (player.alpha8 <= 0)
						{
							player.alpha8 = 0;
						}
						else
						{
							player.alpha8 -= 5;
						}
					}
					
					if (frame > 1400 && frame < 1950)
					{
						if (player.alpha9 >= 255)
						{
							player.alpha9 = 255;
						}
						else
						{
							player.alpha9 += 5;
						}
					}
					else
					{
						if (player.alpha9 <= 0)
						{
							player.alpha9 = 0;
						}
						else
						{
							player.alpha9 -= 5;
						}
					}
					
					if (frame > 1950 && frame < 2500)
					{
						if (player.alpha10 >= 255)
						{
							player.alpha10 = 255;
						}
						else
						{
							player.alpha10 += 5;
						}
					}
					else
					{
						if (player.alpha10 <= 0)
						{
							player.alpha10 = 0;
						}
						else
						{
							player.alpha10 -= 5;
						}
					}
					
					if (frame > 2500 && frame < 3050)
					{
						if (player.alpha11 >= 255)
						{
							player.alpha11 = 255;
						}
						else
						{
							player.alpha11 += 5;
						}
					}
					else
					{
						if (player.alpha11 <= 0)
						{
							player.alpha11 = 0;
						}
						else
						{
							player.alpha11 -= 5;
						}
					}
					
					// After frame 3050, alpha14 only fades in here. It is faded out during the
					// exit fade.
					if (frame > 3050)
					{
						if (player.alpha14 >= 255)
						{
							player.alpha14 = 255;
						}
						else
						{
							player.alpha14 += 5;
						}
					}
					
					if (player.alpha >= 255)
					{
						player.alpha = 255;
					}
					else
					{
						player.alpha += 5;
					}
					
					// The sequence can be confirmed as soon as the main alpha reaches 255, even
					// before the caption timeline ends.
					if (keyboardState.IsKeyDown(Keys.Z) && player.alpha >= 255 || gamePadStates[player.index].Buttons.A == ButtonState.Pressed && player.alpha >= 255)
					{
						if (player.startf == 0)
						{
							player.startf = 1;
							cue.Stop(AudioStopOptions.Immediate);
							
							// Raises highstage to the current stage when the stage is at least as
							// high. For example, highstage 12 at stage 18 becomes 18; highstage 18
							// at stage 12 stays 18.
							if (player.highstage <= player.stage)
							{
								player.highstage = player.stage;
							}
							
							// Copies progress and stats into gameData so a save can write them.
							gameData.langmax = player.lang;
							gameData.highstagemax = player.highstage;
							gameData.goldmax = player.gold;
							gameData.mhpmax = player.mhp;
							gameData.apmax = player.ap;
							gameData.dpmax = player.dp;
							gameData.skill1max = player.skill1;
							gameData.skill2max = player.skill2;
							gameData.skill3max = player.skill3;
							gameData.skill4max = player.skill4;
							gameData.skill5max = player.skill5;
							gameData.skill6max = player.skill6;
							gameData.skill7max = player.skill7;
							gameData.skill8max = player.skill8;
							gameData.bearmax = player.bearf;
							
							// Marks a pending save and opens the device selector only when the
							// Guide is hidden and no save is already pending.
							if (Guide.IsVisible == false && dataStatus != "save")
							{
								dataStatus = "save";
								
								// A device that has been disconnected is dropped, so the selector
								// opens again. A connected device is kept, and then only
								// dataStatus is set here.
								if (storageDevice != null && storageDevice.IsConnected == false)
								{
									storageDevice = null;
								}
								
								if (storageDevice == null)
								{
									if (player.index == 1)
									{
										result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null);
									}
									else if (player.index == 2)
									{
										result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Two, null, null);
									}
									else if (player.index == 3)
									{
										result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Three, null, null);
									}
									else if (player.index == 4)
									{
										result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Four, null, null);
									}
								}
							}
						}
					}
				}
				else if (player.startf == 1)
				{
					// Fade-out done: back to the start menu, with the story flag, the frame
					// counter and the score reset.
					if (player.alpha <= 0)
					{
						player.alpha = 0;
						player.startf = 0;
						player.storyf = 0;
						frame = 0;
						player.score = 0;
						
						player.mode = 0;
					}
					else
					{
						// The main alpha and alpha14 fade together by 5 per call. Each is clamped
						// at 0.
						player.alpha -= 5;
						
						if (player.alpha14 <= 0)
						{
							player.alpha14 = 0;
						}
						else
						{
							player.alpha14 -= 5;
						}
					}
				}
			}
			else if (player.mode == 1)
			{
				// Gameplay. The screen fades in only while no stage change is in progress.
				if (player.clearf == 0)
				{
					if (player.alpha >= 255)
					{
						player.alpha = 255;
					}
					else
					{
						player.alpha += 5;
					}
				}
				
				// clearf values 1, 2 and 3 are the three kinds of stage change: forward, back, and
				// return to a checkpoint. After 10 frames from clearframe, the screen darkens by
				// 10 per call.
				if (player.clearf == 1 || player.clearf == 2 || player.clearf == 3)
				{
					if (frame - player.clearframe > 10)
					{
						if (player.alpha <= 0)
						{
							player.alpha = 0;
						}
						else
						{
							player.alpha -= 10;
						}
						
						// The stage switch runs only while alpha2 is 0 or less. This method does
						// not change alpha2 in gameplay.
						if (player.alpha2 <= 0)
						{
							player.alpha2 = 0;
							
							// Going forward puts the player at the left edge (MinX), keeping the
							// old y.
							if (player.clearf == 1)
							{
								player.x = MinX;
								player.ox = MinX;
								player.y = player.oy;
								
								// In stages 3, 4, 7 and 10, when enemy[0] has enemyno 0 and state
								// 1, the music of the stage being left is restarted. Stage 3 also
								// needs battlef 1. The && terms group per stage, because && binds
								// tighter than ||.
								if (player.stage == 3 && enemy[0].enemyno == 0 && enemy[0].state == 1 && player.battlef == 1 || player.stage == 4 && enemy[0].enemyno == 0 && enemy[0].state == 1 || player.stage == 7 && enemy[0].enemyno == 0 && enemy[0].state == 1 || player.stage == 10 && enemy[0].enemyno == 0 && enemy[0].state == 1)
								{
									cue.Stop(AudioStopOptions.Immediate);
									if (player.stage >= 1 && player.stage <= 4)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage");
										}
									}
									else if (player.stage >= 5 && player.stage <= 7)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage2");
										}
									}
									else if (player.stage >= 8 && player.stage <= 11)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage3");
										}
									}
									else if (player.stage >= 12 && player.stage <= 16)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage4");
										}
									}
									else
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage5");
										}
									}
									cue.Play();
								}
								
								// Each stage number below is the new stage, after this increment.
								player.stage++;
								
								// Stages 14–17 get fixed entry spots. Reaching stage 18 or beyond
								// clamps to 18 and sets storyf 2, which sends play to mode 2 with
								// the opening music below. The ending follows from there.
								if (player.stage == 14)
								{
									player.y = MinY + 128;
									player.oy = MinY + 128;
								}
								else if (player.stage == 15 || player.stage == 16)
								{
									player.x = 160.0f;
									player.y = MinY;
									player.oy = MinY;
								}
								else if (player.stage == 17)
								{
									player.x = 54.0f;
									player.y = MinY;
									player.oy = MinY;
								}
								else if (player.stage >= 18)
								{
									player.stage = 18;
									player.storyf = 2;
									player.startf = 0;
								}
							}
							else if (player.clearf == 2)
							{
								// Going back puts the player at the right edge (MaxX).
								player.x = MaxX;
								player.ox = MaxX;
								player.y = player.oy;
								
								if (player.stage == 3 && enemy[0].enemyno == 0 && enemy[0].state == 1 && player.battlef == 1 || player.stage == 4 && enemy[0].enemyno == 0 && enemy[0].state == 1 || player.stage == 7 && enemy[0].enemyno == 0 && enemy[0].state == 1 || player.stage == 10 && enemy[0].enemyno == 0 && enemy[0].state == 1)
								{
									cue.Stop(AudioStopOptions.Immediate);
									if (player.stage >= 1 && player.stage <= 4)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage");
										}
									}
									else if (player.stage >= 5 && player.stage <= 7)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage2");
										}
									}
									else if (player.stage >= 8 && player.stage <= 11)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage3");
										}
									}
									else if (player.stage >= 12 && player.stage <= 16)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage4");
										}
									}
									else
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage5");
										}
									}
									cue.Play();
								}
								
								// These spot checks use the stage being left, before the
								// decrement. For example, leaving stage 14 lands in 13 at MaxX -
								// 96.
								if (player.stage == 7)
								{
									player.y = MinY;
									player.oy = MinY;
								}
								else if (player.stage == 14)
								{
									player.x = MaxX - 96;
									player.y = MinY;
									player.oy = MinY;
								}
								else if (player.stage == 15 || player.stage == 16 || player.stage == 17)
								{
									player.x = 64.0f;
									player.y = MinY;
									player.oy = MinY;
								}
								
								// Stage never drops below 1.
								player.stage--;
								if (player.stage <= 1)
								{
									player.stage = 1;
								}
							}
							else if (player.clearf == 3)
							{
								// Return to checkpoint, used by the pause menu's quit entry:
								// restores full hp and the start spot. The checkpoint comes from
								// the current stage, not highstage. For example, stage 9 gives 7,
								// and stage 2 gives 1.
								player.x = 96.0f;
								player.ox = 96.0f;
								player.y = 224.0f;
								player.oy = 224.0f;
								player.dir = 1;
								player.hp = player.mhp;
								
								if (player.stage <= 2)
								{
									player.stage = 1;
								}
								else if (player.stage <= 7)
								{
									player.stage = 3;
								}
								else if (player.stage <= 10)
								{
									player.stage = 7;
								}
								else
								{
									player.stage = 11;
								}
							}
							
							// In normal play, music restarts only when the new stage is not in the
							// listed pairs of direction and stage. For example, forward into 5
							// (not listed) starts "stage2", while forward into 4 keeps the music
							// playing. A checkpoint return (clearf 3) always restarts it.
							if (player.storyf == 0)
							{
								if (!(player.clearf == 1 && player.stage == 2 || player.clearf == 1 && player.stage == 3 || player.clearf == 1 && player.stage == 4 || player.clearf == 1 && player.stage == 6 || player.clearf == 1 && player.stage == 7 || player.clearf == 1 && player.stage == 9 || player.clearf == 1 && player.stage == 10 || player.clearf == 1 && player.stage == 11 || player.clearf == 1 && player.stage == 13 || player.clearf == 1 && player.stage == 14 || player.clearf == 1 && player.stage == 15 || player.clearf == 1 && player.stage == 16 || player.clearf == 2 && player.stage == 1 || player.clearf == 2 && player.stage == 2 || player.clearf == 2 && player.stage == 3 || player.clearf == 2 && player.stage == 5 || player.clearf == 2 && player.stage == 6 || player.clearf == 2 && player.stage == 8 || player.clearf == 2 && player.stage == 9 || player.clearf == 2 && player.stage == 10 || player.clearf == 2 && player.stage == 12 || player.clearf == 2 && player.stage == 13 || player.clearf == 2 && player.stage == 14 || player.clearf == 2 && player.stage == 15))
								{
									cue.Stop(AudioStopOptions.Immediate);
									
									if (player.stage >= 1 && player.stage <= 4)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage");
										}
									}
									else if (player.stage >= 5 && player.stage <= 7)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage2");
										}
									}
									else if (player.stage >= 8 && player.stage <= 11)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage3");
										}
									}
									else if (player.stage >= 12 && player.stage <= 16)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage4");
										}
									}
									else
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage5");
										}
									}
									cue.Play();
								}
							}
							else if (player.storyf == 2)
							{
								cue.Stop(AudioStopOptions.Immediate);
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("opening");
								}
								cue.Play();
								player.mode = 2;
							}
							else if (player.storyf == 11)
							{
								// storyf 11 also goes to the story screens with the opening music.
								// The story-screen confirm then silences it, and the fade-out
								// returns to the start menu.
								cue.Stop(AudioStopOptions.Immediate);
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("opening");
								}
								cue.Play();
								player.mode = 2;
							}
							else
							{
								cue.Stop(AudioStopOptions.Immediate);
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("story");
								}
								cue.Play();
								player.mode = 2;
							}
							// The map is rebuilt for the new stage after any of the branches
							// above.
							MapInit();
						}
					}
				}
				
				// Checkpoint return also fades the screen out by 5 per call. This adds to the 10
				// per call above once 10 frames have passed. Fully dark means the start menu, with
				// pause cleared.
				if (player.clearf == 3)
				{
					if (player.alpha <= 0)
					{
						player.alpha = 0;
					}
					else
					{
						player.alpha -= 5;
					}
					
					if (player.alpha <= 0)
					{
						player.startf = 0;
						player.mode = 0;
						player.pausef = 0;
						frame = 0;
					}
				}
				
				// Action input starts only after frame 50 of gameplay and is replaced by shop
				// input while a shop is open.
				if (frame > 50 && player.shopf == 0)
				{
					if (keyboardState.IsKeyDown(Keys.V) == false && gamePadStates[player.index].Buttons.B == ButtonState.Released)
					{
						player.Bkey = 0;
					}
					
					if (keyboardState.IsKeyDown(Keys.Z) == false && gamePadStates[player.index].Buttons.A == ButtonState.Released)
					{
						player.dashkey = 0;
					}
					
					// The changekey latch clears only when all attack inputs (X, C, and the X, Y
					// and both shoulder buttons) are released. This also resets both charge
					// counters, so a charge must be one continuous hold.
					if (keyboardState.IsKeyDown(Keys.X) == false && gamePadStates[player.index].Buttons.X == ButtonState.Released && gamePadStates[player.index].Buttons.RightShoulder == ButtonState.Released && keyboardState.IsKeyDown(Keys.C) == false && gamePadStates[player.index].Buttons.Y == ButtonState.Released && gamePadStates[player.index].Buttons.LeftShoulder == ButtonState.Released)
					{
						player.changekey = 0;
						
						player.healcount = 0;
						player.hadoucount = 0;
						
						// attackf 10 is the charged heal state, cleared on release. attackf 12 is
						// a finished charged shot, which fires on release.
						if (player.attackf == 10)
						{
							player.attackf = 0;
						}
						
						if (player.attackf == 12)
						{
							player.attackf = 20;
							player.attackframe = frame;
							
							// The shot takes the first free object slot (state 0). Setting i to 10
							// ends the loop after one spawn. With all 10 slots busy, nothing
							// spawns but attackf still becomes 20.
							for (int i = 0; i < 10; i++)
							{
								if (obj[i].state == 0)
								{
									obj[i].attackdir = 1;
									obj[i].dir = player.dir;
									obj[i].state = 1;
									obj[i].kind = 10;
									
									// The shot spawns 42 px ahead of x when facing dir 1, or 10 px
									// behind x when facing the other way, and 23 px below y.
									if (player.dir == 1)
									{
										obj[i].x = player.x + 42.0f;
									}
									else
									{
										obj[i].x = player.x - 10.0f;
									}
									
									obj[i].y = player.y + 23.0f;
									obj[i].oy = player.y;
									
									i = 10;
								}
							}
						}
					}
					
					// Z, X and C form one else-if chain, so in one call Z wins over X and X wins
					// over C. Z jumps only from the ground with no attack or damage running, sets
					// g to 6, and sets the latch so holding Z cannot jump again.
					if (keyboardState.IsKeyDown(Keys.Z) || gamePadStates[player.index].Buttons.A == ButtonState.Pressed)
					{
						if (player.pausef == 0 && player.dashkey == 0 && player.state == 1 && player.jumpf == 0 && player.damagef == 0 && player.attackf == 0)
						{
							player.dashkey = 1;
							player.jumpf = 1;
							player.g = 6;
						}
					}
					
					else if (keyboardState.IsKeyDown(Keys.X) || gamePadStates[player.index].Buttons.X == ButtonState.Pressed || gamePadStates[player.index].Buttons.RightShoulder == ButtonState.Pressed)
					{
						// X needs the changekey latch clear. The branches are chosen by the
						// held-item state itemf; each sets the latch and starts the swing for its
						// item.
						if (player.pausef == 0 && player.changekey == 0)
						{
							// itemf 1: crouches when an object is found with state 1, kind other
							// than 1, and itemf 1.
							if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 1 && player.shagamif == 0)
							{
								for (int i = 0; i < 10; i++)
								{
									if (obj[i].state == 1 && obj[i].kind != 1 && obj[i].itemf == 1)
									{
										player.changekey = 1;
									
										player.shagamif = 1;
										player.shagamiframe = frame;
									}
								}
							}
							else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 2 && frame - player.attackframe > 10 && player.shagamif == 0)
							{
								for (int i = 0; i < 10; i++)
								{
									if (obj[i].state == 1 && obj[i].kind == 2)
									{
										if (obj[i].itemf == 2)
										{
											player.changekey = 1;
											
											player.attackf = 1;
											player.attackframe = frame;
										}
									}
									else if (obj[i].state == 1 && obj[i].kind == 4)
									{
										if (obj[i].itemf == 2)
										{
											player.changekey = 1;
											
											player.attackf = 1;
											player.attackframe = frame + 5;
										}
									}
								}
								soundBank.GetCue("attack01").Play();
							}
							else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 4 && frame - player.attackframe > 40 && player.shagamif == 0)
							{
								player.changekey = 1;
										
								player.attackf = 14;
								player.attackframe = frame;
								
								for (int i = 0; i < 10; i++)
								{
									if (obj[i].state == 1 && obj[i].kind == 3)
									{
										if (obj[i].itemf == 4)
										{
											obj[i].itemf = 2;
										}
									}
									else if (obj[i].state == 1 && obj[i].kind == 5)
									{
										if (obj[i].itemf == 4)
										{
											obj[i].itemf = 2;
										}
									}
								}
								soundBank.GetCue("attack01").Play();
							}
							else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 5 && frame - player.attackframe > 30 && player.shagamif == 0)
							{
								player.changekey = 1;
										
								player.attackf = 16;
								player.attackframe = frame;
								
								for (int i = 0; i < 10; i++)
								{
									if (obj[i].state == 1 && obj[i].kind == 6)
									{
										if (obj[i].itemf == 5)
										{
											obj[i].itemf = 2;
										}
									}
								}
								soundBank.GetCue("attack01").Play();
							}
							else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf == 6 && frame - player.attackframe > 20 && player.shagamif == 0)
							{
								player.changekey = 1;
										
								player.attackf = 18;
								player.attackframe = frame;
								
								for (int i = 0; i < 10; i++)
								{
									if (obj[i].state == 1 && obj[i].kind == 9)
									{
										if (obj[i].itemf == 6)
										{
											obj[i].itemf = 2;
										}
									}
								}
								soundBank.GetCue("attack01").Play();
							}
							else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.shagamif == 0 && player.itemf != 2 && player.itemf != 4 && player.itemf != 5)
							{
								player.changekey = 1;
										
								player.attackf = 1;
								player.attackframe = frame;
								
								// With skill7 bought, Up while rising (g > 0) turns the attack
								// into attackf 11 and adds 2 to g.
								if (keyboardState.IsKeyDown(Keys.Up) || gamePadStates[player.index].DPad.Up == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y > 0)
								{
									if (player.skill7 == 1 && player.jumpf == 1 && player.g > 0)
									{
										player.g += 2;
										player.attackf = 11;
										player.attackframe = frame;
									}
								}
								
								// On the ground each X attack adds to combocount. From the third
								// on, attackf becomes 3. This method never resets combocount.
								if (player.jumpf == 0)
								{
									player.combocount++;
									
									if (player.combocount >= 3)
									{
										player.attackf = 3;
									}
								}
								soundBank.GetCue("attack01").Play();
							}
						}
					}
					else if (keyboardState.IsKeyDown(Keys.C) || gamePadStates[player.index].Buttons.Y == ButtonState.Pressed || gamePadStates[player.index].Buttons.LeftShoulder == ButtonState.Pressed)
					{
						if (player.pausef == 0 && player.changekey == 0)
						{
							// C throws the held item when itemf is 2, 4, 5 or 6, after a 20-frame
							// cooldown. Each of the four clauses repeats the full gate list
							// because && binds tighter than ||.
							if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.itemf == 2 && player.shagamif == 0 || player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.itemf == 4 && player.shagamif == 0 || player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.itemf == 5 && player.shagamif == 0 || player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.itemf == 6 && player.shagamif == 0)
							{
								for (int i = 0; i < 10; i++)
								{
									// Each kind is thrown with its own settings: forward speed (fr
									// when facing dir 1, fl otherwise), lift g, attack state and
									// height offset from oy. Kind 2 uses 7, 4, 13 and +44. Kind 3
									// uses 7, 3, 15 and +32. Kind 4 uses 10, 3, 13 and +40. Kind 5
									// uses 7, 4, 15 and +34. Kind 6 uses 8, 1, 17 and +46. Kind 9
									// uses 12, 1, 19 and +46.
									if (obj[i].state == 1 && obj[i].kind == 2)
									{
										if (obj[i].itemf == 2)
										{
											if (player.dir == 1)
											{
												obj[i].fr = 7.0f;
											}
											else
											{
												obj[i].fl = 7.0f;
											}
											
											player.changekey = 1;
											
											player.attackf = 13;
											player.attackframe = frame;
											soundBank.GetCue("attack01").Play();
											
											// job 1 and jumpf 1 set the object in flight. Clearing
											// itemf on both the object and the player releases the
											// hold.
											obj[i].dir = player.dir;
											obj[i].g = 4;
											obj[i].jumpf = 1;
											obj[i].job = 1;
											obj[i].itemf = 0;
											player.itemf = 0;
											obj[i].oy = player.oy + 44;
										}
									}
									else if (obj[i].state == 1 && obj[i].kind == 3)
									{
										if (obj[i].itemf == 4)
										{
											if (player.dir == 1)
											{
												obj[i].fr = 7.0f;
											}
											else
											{
												obj[i].fl = 7.0f;
											}
											
											player.changekey = 1;
											
											player.attackf = 15;
											player.attackframe = frame;
											soundBank.GetCue("attack01").Play();
											
											obj[i].dir = player.dir;
											obj[i].g = 3;
											obj[i].jumpf = 1;
											obj[i].job = 1;
											obj[i].itemf = 0;
											player.itemf = 0;
											obj[i].oy = player.oy + 32;
										}
									}
									else if (obj[i].state == 1 && obj[i].kind == 4)
									{
										if (obj[i].itemf == 2)
										{
											if (player.dir == 1)
											{
												obj[i].fr = 10.0f;
											}
											else
											{
												obj[i].fl = 10.0f;
											}
											
											player.changekey = 1;
											
											player.attackf = 13;
											player.attackframe = frame;
											soundBank.GetCue("attack01").Play();
											
											obj[i].dir = player.dir;
											obj[i].g = 3;
											obj[i].jumpf = 1;
											obj[i].job = 1;
											obj[i].itemf = 0;
											player.itemf = 0;
											obj[i].oy = player.oy + 40;
										}
									}
									else if (obj[i].state == 1 && obj[i].kind == 5)
									{
										if (obj[i].itemf == 4)
										{
											if (player.dir == 1)
											{
												obj[i].fr = 7.0f;
											}
											else
											{
												obj[i].fl = 7.0f;
											}
											
											player.changekey = 1;
											
											player.attackf = 15;
											player.attackframe = frame;
											soundBank.GetCue("attack01").Play();
											
											obj[i].dir = player.dir;
											obj[i].g = 4;
											obj[i].jumpf = 1;
											obj[i].job = 1;
											obj[i].itemf = 0;
											player.itemf = 0;
											obj[i].oy = player.oy + 34;
										}
									}
									else if (obj[i].state == 1 && obj[i].kind == 6)
									{
										if (obj[i].itemf == 5)
										{
											if (player.dir == 1)
											{
												obj[i].fr = 8.0f;
											}
											else
											{
												obj[i].fl = 8.0f;
											}
											
											player.changekey = 1;
											
											player.attackf = 17;
											player.attackframe = frame;
											soundBank.GetCue("attack01").Play();
											
											obj[i].dir = player.dir;
											obj[i].g = 1;
											obj[i].jumpf = 1;
											obj[i].job = 1;
											obj[i].itemf = 0;
											player.itemf = 0;
											obj[i].oy = player.oy + 46;
										}
									}
									else if (obj[i].state == 1 && obj[i].kind == 9)
									{
										if (obj[i].itemf == 6)
										{
											if (player.dir == 1)
											{
												obj[i].fr = 12.0f;
											}
											else
											{
												obj[i].fl = 12.0f;
											}
											
											player.changekey = 1;
											
											player.attackf = 19;
											player.attackframe = frame;
											soundBank.GetCue("attack01").Play();
											
											obj[i].dir = player.dir;
											obj[i].g = 1;
											obj[i].jumpf = 1;
											obj[i].job = 1;
											obj[i].itemf = 0;
											player.itemf = 0;
											obj[i].oy = player.oy + 46;
										}
									}
								}
							}
							else if (player.state == 1 && player.damagef == 0 && player.attackf == 0 && frame - player.attackframe > 20 && player.shagamif == 0 && player.itemf != 2 && player.itemf != 4)
							{
								player.changekey = 1;
								
								player.attackf = 2;
								player.attackframe = frame;
								
								// Skill variants, in priority order. On the ground, skill2 gives
								// 6. In the air: Down with skill1 while falling gives 5; Up with
								// skill3 while rising gives 7; with no direction, skill4 near the
								// jump peak (g between -1 and 1) gives 8; Forward with skill5
								// while rising gives 9. A held direction whose skill test fails
								// blocks the variants after it.
								if (player.skill2 == 1 && player.jumpf == 0)
								{
									player.attackf = 6;
									player.attackframe = frame;
								}
								else if (keyboardState.IsKeyDown(Keys.Down) || gamePadStates[player.index].DPad.Down == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y < 0)
								{
									if (player.skill1 == 1 && player.jumpf == 1 && player.g < 0)
									{
										player.attackf = 5;
										player.attackframe = frame;
									}
								}
								else if (keyboardState.IsKeyDown(Keys.Up) || gamePadStates[player.index].DPad.Up == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y > 0)
								{
									if (player.skill3 == 1 && player.jumpf == 1 && player.g > 0)
									{
										player.attackf = 7;
										player.attackframe = frame;
									}
								}
								else if (player.skill4 == 1 && player.jumpf == 1 && player.g <= 1 && player.g >= -1 && player.senpuf == 0)
								{
									// senpuf allows attack 8 only once while it stays set. This
									// method never clears it.
									player.senpuf = 1;
									
									player.attackf = 8;
									player.attackframe = frame;
								}
								else if (keyboardState.IsKeyDown(Keys.Right) && player.dir == 1 || (gamePadStates[player.index].DPad.Right == ButtonState.Pressed && player.dir == 1) || (gamePadStates[player.index].ThumbSticks.Left.X > 0 && player.dir == 1) || keyboardState.IsKeyDown(Keys.Left) && player.dir == 2 || (gamePadStates[player.index].DPad.Left == ButtonState.Pressed && player.dir == 2) || (gamePadStates[player.index].ThumbSticks.Left.X < 0 && player.dir == 2))
								{
									if (player.skill5 == 1 && player.jumpf == 1 && player.g > 0)
									{
										player.attackf = 9;
										player.attackframe = frame;
										// Attack 9 also pushes the player forward by 6, on fr or
										// fl depending on facing.
										if (player.dir == 1)
										{
											player.fr = 6.0f;
										}
										else
										{
											player.fl = 6.0f;
										}
									}
								}
								
								// The ground combo counter is shared with X attacks. For example,
								// with skill2, the first two C presses give 6 and the third gives
								// 4.
								if (player.jumpf == 0)
								{
									player.combocount++;
									
									if (player.combocount >= 3)
									{
										player.attackf = 4;
									}
								}
								soundBank.GetCue("attack01").Play();
							}
						}
					}
					
					// Holding C after its press was consumed (changekey 1) charges the heal,
					// counting only calls where attackf is back at 0. At 30 such calls, attackf
					// becomes 10. The count is not capped.
					if (keyboardState.IsKeyDown(Keys.C) || gamePadStates[player.index].Buttons.Y == ButtonState.Pressed || gamePadStates[player.index].Buttons.LeftShoulder == ButtonState.Pressed)
					{
						if (player.skill6 == 1 && player.pausef == 0 && player.changekey == 1 && player.jumpf == 0 && player.state == 1 && player.damagef == 0 && player.attackf == 0)
						{
							player.healcount++;
							if (player.healcount >= 30)
							{
								player.attackf = 10;
							}
						}
					}
					
					// Holding X with skill8 and no item above 1 charges the shot. The count is
					// capped at 30 and attackf 12 is kept, so releasing X fires it.
					if (keyboardState.IsKeyDown(Keys.X) || gamePadStates[player.index].Buttons.X == ButtonState.Pressed || gamePadStates[player.index].Buttons.RightShoulder == ButtonState.Pressed)
					{
						if (player.skill8 == 1 && player.pausef == 0 && player.changekey == 1 && player.jumpf == 0 && player.state == 1 && player.damagef == 0 && player.attackf == 0 && player.itemf <= 1)
						{
							player.hadoucount++;
							if (player.hadoucount >= 30)
							{
								player.hadoucount = 30;
								player.attackf = 12;
							}
						}
					}
					
					// Up and Down change v1 by 2 per call, only when on the ground, idle and with
					// floorf 0.
					if (keyboardState.IsKeyDown(Keys.Up) || gamePadStates[player.index].DPad.Up == ButtonState.Pressed || (gamePadStates[player.index].ThumbSticks.Left.Y > 0))
					{
						if (player.state == 1 && player.pausef == 0 && player.attackf == 0 && player.jumpf == 0 && player.damagef == 0 && player.shagamif == 0 && player.floorf == 0)
						{
							player.v1 += 2.0f;
							player.runf = 1;
						}
					}
					else if (keyboardState.IsKeyDown(Keys.Down) || gamePadStates[player.index].DPad.Down == ButtonState.Pressed || (gamePadStates[player.index].ThumbSticks.Left.Y < 0))
					{
						if (player.state == 1 && player.pausef == 0 && player.attackf == 0 && player.jumpf == 0 && player.damagef == 0 && player.shagamif == 0 && player.floorf == 0)
						{
							player.v1 -= 2.0f;
							player.runf = 1;
						}
					}
					
					if (keyboardState.IsKeyDown(Keys.Right) || gamePadStates[player.index].DPad.Right == ButtonState.Pressed || (gamePadStates[player.index].ThumbSticks.Left.X > 0))
					{
						// Two cases allow horizontal moves: on the ground with no attack running,
						// or in the air whatever the attack, except attack 9. In the air the speed
						// drops from 3 to 2, except during attack 8.
						if (player.state == 1 && player.pausef == 0 && player.attackf == 0 && player.damagef == 0 && player.shagamif == 0 && player.attackf != 9 || player.state == 1 && player.pausef == 0 && player.jumpf == 1 && player.damagef == 0 && player.shagamif == 0 && player.attackf != 9)
						{
							player.v2 = 3.0f;
							
							if (player.jumpf == 1)
							{
								if (player.attackf == 8)
								{
									player.v2 = 3.0f;
								}
								else
								{
									player.v2 = 2.0f;
								}
							}
							player.runf = 1;
							
							// Facing changes only when no attack is running, so mid-air attacks
							// keep their direction.
							if (player.attackf == 0)
							{
								player.dir = 1;
							}
						}
					}
					else if (keyboardState.IsKeyDown(Keys.Left) || gamePadStates[player.index].DPad.Left == ButtonState.Pressed || (gamePadStates[player.index].ThumbSticks.Left.X < 0))
					{
						if (player.state == 1 && player.pausef == 0 && player.attackf == 0 && player.damagef == 0 && player.shagamif == 0 && player.attackf != 9 || player.state == 1 && player.pausef == 0 && player.jumpf == 1 && player.damagef == 0 && player.shagamif == 0 && player.attackf != 9)
						{
							player.v2 = -3.0f;
							
							if (player.jumpf == 1)
							{
								if (player.attackf == 8)
								{
									player.v2 = -3.0f;
								}
								else
								{
									player.v2 = -2.0f;
								}
							}
							player.runf = 1;
							
							if (player.attackf == 0)
							{
								player.dir = 2;
							}
						}
					}
					else if (keyboardState.IsKeyDown(Keys.Right) == false && gamePadStates[player.index].DPad.Right == ButtonState.Released && gamePadStates[player.index].ThumbSticks.Left.X <= 0 && keyboardState.IsKeyDown(Keys.Left) == false && gamePadStates[player.index].DPad.Left == ButtonState.Released && gamePadStates[player.index].ThumbSticks.Left.X >= 0 && keyboardState.IsKeyDown(Keys.Up) == false && gamePadStates[player.index].DPad.Up == ButtonState.Released && gamePadStates[player.index].ThumbSticks.Left.Y <= 0 && keyboardState.IsKeyDown(Keys.Down) == false && gamePadStates[player.index].DPad.Down == ButtonState.Released && gamePadStates[player.index].ThumbSticks.Left.Y >= 0)
					{
						if (player.state == 1 && player.pausef == 0)
						{
							player.runf = 0;
						}
					}
					
					if (keyboardState.IsKeyDown(Keys.Enter) == false && gamePadStates[player.index].Buttons.Start == ButtonState.Released)
					{
						player.pausekey = 0;
					}
					
					// Enter or Start pauses only when no stage change is running, alpha1 is 0 and
					// savedf is 0. The pausekey latch stops the same press from also confirming a
					// menu entry.
					if (keyboardState.IsKeyDown(Keys.Enter) || gamePadStates[player.index].Buttons.Start == ButtonState.Pressed)
					{
						if (player.pausef == 0 && player.pausekey == 0 && player.clearf == 0 && player.alpha1 == 0 && player.savedf == 0)
						{
							player.pausekey = 1;
							player.pausef = 1;
							player.pauseno = 1;
							// keyframe is reset because the pause cursor measures its delay
							// against pauseframe instead of frame.
							player.keyframe = 0;
							cue.Pause();
							soundBank.GetCue("pause").Play();
						}
					}
					
					if (keyboardState.IsKeyDown(Keys.Enter) || gamePadStates[player.index].Buttons.Start == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Z) || gamePadStates[player.index].Buttons.A == ButtonState.Pressed)
					{
						// A menu entry is picked only on a fresh press: both the pausekey and
						// dashkey latches must have cleared since the press that opened the menu.
						if (player.pausef == 1 && player.pausekey == 0 && player.dashkey == 0 && player.clearf == 0 && player.alpha1 == 0)
						{
							if (player.pauseno == 1)
							{
								player.pausekey = 1;
								player.dashkey = 1;
								player.pausef = 0;
								player.pauseno = 0;
								player.pauseframe = 0;
								player.keyframe = 0;
								cue.Resume();
							}
							else if (player.pauseno == 2)
							{
								player.pausekey = 1;
								player.dashkey = 1;
								player.pausef = 0;
								player.pauseno = 0;
								player.pauseframe = 0;
								player.keyframe = 0;
								cue.Resume();
								
								if (player.highstage <= player.stage)
								{
									player.highstage = player.stage;
								}
								
								gameData.langmax = player.lang;
								gameData.highstagemax = player.highstage;
								gameData.goldmax = player.gold;
								gameData.mhpmax = player.mhp;
								gameData.apmax = player.ap;
								gameData.dpmax = player.dp;
								gameData.skill1max = player.skill1;
								gameData.skill2max = player.skill2;
								gameData.skill3max = player.skill3;
								gameData.skill4max = player.skill4;
								gameData.skill5max = player.skill5;
								gameData.skill6max = player.skill6;
								gameData.skill7max = player.skill7;
								gameData.skill8max = player.skill8;
								gameData.bearmax = player.bearf;
								
								if (Guide.IsVisible == false && dataStatus != "save")
								{
									dataStatus = "save";
									
									if (storageDevice != null && storageDevice.IsConnected == false)
									{
										storageDevice = null;
									}
									
									if (storageDevice == null)
									{
										if (player.index == 1)
										{
											result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null);
										}
										else if (player.index == 2)
										{
											result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Two, null, null);
										}
										else if (player.index == 3)
										{
											result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Three, null, null);
										}
										else if (player.index == 4)
										{
											result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Four, null, null);
										}
									}
								}
							}
							else if (player.pauseno == 3)
							{
								player.damagef = 0;
								player.pausekey = 1;
								player.dashkey = 1;
								player.clearf = 3;
								player.clearframe = frame;
								player.pauseframe = 0;
								player.keyframe = 0;
								
								cue.Stop(AudioStopOptions.Immediate);
								soundBank.GetCue("end").Play();
								
								if (player.highstage <= player.stage)
								{
									player.highstage = player.stage;
								}
								
								gameData.langmax = player.lang;
								gameData.highstagemax = player.highstage;
								gameData.goldmax = player.gold;
								gameData.mhpmax = player.mhp;
								gameData.apmax = player.ap;
								gameData.dpmax = player.dp;
								gameData.skill1max = player.skill1;
								gameData.skill2max = player.skill2;
								gameData.skill3max = player.skill3;
								gameData.skill4max = player.skill4;
								gameData.skill5max = player.skill5;
								gameData.skill6max = player.skill6;
								gameData.skill7max = player.skill7;
								gameData.skill8max = player.skill8;
								gameData.bearmax = player.bearf;
								
								if (Guide.IsVisible == false && dataStatus != "save")
								{
									dataStatus = "save";
									
									if (storageDevice != null && storageDevice.IsConnected == false)
									{
										storageDevice = null;
									}
									
									if (storageDevice == null)
									{
										if (player.index == 1)
										{
											result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null);
										}
										else if (player.index == 2)
										{
											result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Two, null, null);
										}
										else if (player.index == 3)
										{
											result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Three, null, null);
										}
										else if (player.index == 4)
										{
											result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.Four, null, null);
										}
									}
								}
							}
						}
					}
					
					// Pause cursor: pauseno stays in 1..3, with a 15-step repeat gap and no moves
					// until pauseframe passes 20. pauseframe is not advanced by this method.
					if (player.pausef == 1 && player.pauseframe - player.keyframe >= 15)
					{
						if (keyboardState.IsKeyDown(Keys.Up) || gamePadStates[player.index].DPad.Up == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y > 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)
						{
							if (player.pauseno != 1 && player.pauseframe > 20)
							{
								player.pauseno--;
								player.keyframe = player.pauseframe;
								soundBank.GetCue("cursor").Play();
							}
						}
						else if (keyboardState.IsKeyDown(Keys.Down) || gamePadStates[player.index].DPad.Down == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y < 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)
						{
							if (player.pauseno != 3 && player.pauseframe > 20)
							{
								player.pauseno++;
								player.keyframe = player.pauseframe;
								soundBank.GetCue("cursor").Play();
							}
						}
					}
					
					// An open Guide overlay pauses the game like a Start press. guidef records
					// that the Guide caused the pause, so only such pauses resume on their own
					// when the overlay closes.
					if (Guide.IsVisible == true && player.pausef == 0 && player.pausekey == 0 && player.clearf == 0 && player.alpha1 == 0 && player.savedf == 0)
					{
						player.guidef = 1;
						player.pausekey = 1;
						player.pausef = 1;
						player.pauseno = 1;
						player.keyframe = 0;
						cue.Pause();
						soundBank.GetCue("pause").Play();
					}
					else if (Guide.IsVisible == false && player.pausef == 1 && player.pausekey == 0 && player.clearf == 0 && player.alpha1 == 0 && player.guidef == 1)
					{
						player.guidef = 0;
						player.pausekey = 1;
						player.pausef = 0;
						player.pauseno = 0;
						player.pauseframe = 0;
						cue.Resume();
					}
				}
				else if (player.shopf != 0 && frame - player.keyframe >= 15)
				{
					if (keyboardState.IsKeyDown(Keys.V) == false && gamePadStates[player.index].Buttons.B == ButtonState.Released)
					{
						player.Bkey = 0;
					}
					
					if (keyboardState.IsKeyDown(Keys.V) || gamePadStates[player.index].Buttons.B == ButtonState.Pressed)
					{
						// B leaves the shop, after 50 frames from the last shop action, and
						// restarts the stage music.
						if (player.Bkey == 0 && frame - player.shopframe > 50)
						{
							player.shopf = 0;
							player.shopframe = frame;
							player.Bkey = 1;
							
							cue.Stop(AudioStopOptions.Immediate);
							
							if (player.stage >= 1 && player.stage <= 4)
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage");
								}
							}
							else if (player.stage >= 5 && player.stage <= 7)
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage2");
								}
							}
							else if (player.stage >= 8 && player.stage <= 11)
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage3");
								}
							}
							else if (player.stage >= 12 && player.stage <= 16)
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage4");
								}
							}
							else
							{
								if (cue.IsPrepared == false)
								{
									cue = soundBank.GetCue("stage5");
								}
							}
							cue.Play();
						}
					}
					
					if (keyboardState.IsKeyDown(Keys.Up) || gamePadStates[player.index].DPad.Up == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y > 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)
					{
						// Up stops at entry 1 in every shop. Down stops at entry 5 in shops 1, 3
						// and 4, and at entry 8 in shops 2 and 5.
						if (player.shopmenuno != 1 && frame - player.shopframe > 50)
						{
							player.shopmenuno--;
							player.keyframe = frame;
							soundBank.GetCue("cursor").Play();
						}
					}
					else if (keyboardState.IsKeyDown(Keys.Down) || gamePadStates[player.index].DPad.Down == ButtonState.Pressed || gamePadStates[player.index].ThumbSticks.Left.Y < 0 && gamePadStates[player.index].ThumbSticks.Left.X == 0)
					{
						if (player.shopf == 1 && player.shopmenuno != 5 && frame - player.shopframe > 50 || player.shopf == 4 && player.shopmenuno != 5 && frame - player.shopframe > 50)
						{
							player.shopmenuno += 1;
							player.keyframe = frame;
							soundBank.GetCue("cursor").Play();
						}
						else if (player.shopf == 2 && player.shopmenuno != 8 && frame - player.shopframe > 50 || player.shopf == 5 && player.shopmenuno != 8 && frame - player.shopframe > 50)
						{
							player.shopmenuno += 1;
							player.keyframe = frame;
							soundBank.GetCue("cursor").Play();
						}
						else if (player.shopf == 3 && player.shopmenuno != 5 && frame - player.shopframe > 50)
						{
							player.shopmenuno += 1;
							player.keyframe = frame;
							soundBank.GetCue("cursor").Play();
						}
					}
					
					if (keyboardState.IsKeyDown(Keys.Z) == false && gamePadStates[player.index].Buttons.A == ButtonState.Released)
					{
						player.dashkey = 0;
					}
					
					if (keyboardState.IsKeyDown(Keys.Z) || gamePadStates[player.index].Buttons.A == ButtonState.Pressed)
					{
						// Each purchase re-stamps shopframe, so the next purchase, cursor move or
						// exit waits another 50 frames.
						if (player.dashkey == 0 && frame - player.shopframe > 50)
						{
							player.dashkey = 1;
							
							if (player.shopf == 1)
							{
								//power
								if (player.shopmenuno == 1)
								{
									// Shop 1 sells skills 1–4 for 300, 300, 400 and 500 gold. Each
									// can be bought once, and only with enough gold. The last
									// entry leaves the shop.
									if (player.gold >= 300 && player.skill1 == 0)
									{
										player.gold -= 300;
										player.skill1 = 1;
										player.shopframe = frame;
										soundBank.GetCue("levelup").Play();
									}
								}
								else if (player.shopmenuno == 2)
								{
									if (player.gold >= 300 && player.skill2 == 0)
									{
										player.gold -= 300;
										player.skill2 = 1;
										player.shopframe = frame;
										soundBank.GetCue("levelup").Play();
									}
								}
								else if (player.shopmenuno == 3)
								{
									if (player.gold >= 400 && player.skill3 == 0)
									{
										player.gold -= 400;
										player.skill3 = 1;
										player.shopframe = frame;
										soundBank.GetCue("levelup").Play();
									}
								}
								else if (player.shopmenuno == 4)
								{
									if (player.gold >= 500 && player.skill4 == 0)
									{
										player.gold -= 500;
										player.skill4 = 1;
										player.shopframe = frame;
										soundBank.GetCue("levelup").Play();
									}
								}
								else if (player.shopmenuno == 5)
								{
									player.shopf = 0;
									player.shopframe = frame;
									
									cue.Stop(AudioStopOptions.Immediate);
					
									if (player.stage >= 1 && player.stage <= 4)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage");
										}
									}
									else if (player.stage >= 5 && player.stage <= 7)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage2");
										}
									}
									else if (player.stage >= 8 && player.stage <= 11)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage3");
										}
									}
									else if (player.stage >= 12 && player.stage <= 16)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage4");
										}
									}
									else
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage5");
										}
									}
									cue.Play();
								}
							}
							
							// This shop is checked with a separate if, not else-if. Leaving shop 1
							// sets shopf to 0, so it cannot fall through into here.
							if (player.shopf == 4)
							{
								//power2
								if (player.shopmenuno == 1)
								{
									// Shop 4 sells skills 5–8 for 500, 600, 500 and 700 gold.
									if (player.gold >= 500 && player.skill5 == 0)
									{
										player.gold -= 500;
										player.skill5 = 1;
										player.shopframe = frame;
										soundBank.GetCue("levelup").Play();
									}
								}
								else if (player.shopmenuno == 2)
								{
									if (player.gold >= 600 && player.skill6 == 0)
									{
										player.gold -= 600;
										player.skill6 = 1;
										player.shopframe = frame;
										soundBank.GetCue("levelup").Play();
									}
								}
								else if (player.shopmenuno == 3)
								{
									if (player.gold >= 500 && player.skill7 == 0)
									{
										player.gold -= 500;
										player.skill7 = 1;
										player.shopframe = frame;
										soundBank.GetCue("levelup").Play();
									}
								}
								else if (player.shopmenuno == 4)
								{
									if (player.gold >= 700 && player.skill8 == 0)
									{
										player.gold -= 700;
										player.skill8 = 1;
										player.shopframe = frame;
										soundBank.GetCue("levelup").Play();
									}
								}
								else if (player.shopmenuno == 5)
								{
									player.shopf = 0;
									player.shopframe = frame;
									
									cue.Stop(AudioStopOptions.Immediate);
					
									if (player.stage >= 1 && player.stage <= 4)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage");
										}
									}
									else if (player.stage >= 5 && player.stage <= 7)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage2");
										}
									}
									else if (player.stage >= 8 && player.stage <= 11)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage3");
										}
									}
									else if (player.stage >= 12 && player.stage <= 16)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage4");
										}
									}
									else
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage5");
										}
									}
									cue.Play();
								}
							}
							
							if (player.shopf == 2)
							{
								//item
								if (player.shopmenuno == 1)
								{
									// The first entry is a free full heal.
									player.hp = player.mhp;
									player.shopframe = frame;
									soundBank.GetCue("levelup").Play();
								}
								else if (player.shopmenuno == 2)
								{
									// Stat gains are capped by the best stage reached. For +2 ap,
									// the buy needs ap below 12 up to highstage 4, below 24 up to
									// 7, below 36 up to 10, and below 50 after that. For example,
									// with highstage 3, ap 11 buys once to 13, and then ap 13 is
									// refused.
									if (player.gold >= 100 && player.ap < 50 && (player.highstage > 4 || player.ap < 12) && (player.highstage > 7 || player.ap < 24) && (player.highstage > 10 || player.ap < 36))
									{
										player.gold -= 100;
										player.ap += 2;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 3)
								{
									// The +3 version uses limits 2 lower (10, 22, 34). For
									// example, with highstage 3, ap 9 becomes 12 and ap 10 is
									// refused.
									if (player.gold >= 150 && player.ap < 50 && (player.highstage > 4 || player.ap < 10) && (player.highstage > 7 || player.ap < 22) && (player.highstage > 10 || player.ap < 34))
									{
										player.gold -= 150;
										player.ap += 3;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 4)
								{
									if (player.gold >= 100 && player.dp < 50 && (player.highstage > 4 || player.dp < 12) && (player.highstage > 7 || player.dp < 24) && (player.highstage > 10 || player.dp < 36))
									{
										player.gold -= 100;
										player.dp += 2;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 5)
								{
									if (player.gold >= 150 && player.dp < 50 && (player.highstage > 4 || player.dp < 10) && (player.highstage > 7 || player.dp < 22) && (player.highstage > 10 || player.dp < 34))
									{
										player.gold -= 150;
										player.dp += 3;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 6)
								{
									// The max-hp gains use the same tiers, with limits 100, 150,
									// 200 and 300 for +5, and 95, 145 and 195 for +10. For
									// example, mhp 95 at highstage 4 can take +5 but not +10.
									if (player.gold >= 100 && player.mhp < 300 && (player.highstage > 4 || player.mhp < 100) && (player.highstage > 7 || player.mhp < 150) && (player.highstage > 10 || player.mhp < 200))
									{
										player.gold -= 100;
										player.mhp += 5;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 7)
								{
									if (player.gold >= 200 && player.mhp < 300 && (player.highstage > 4 || player.mhp < 95) && (player.highstage > 7 || player.mhp < 145) && (player.highstage > 10 || player.mhp < 195))
									{
										player.gold -= 200;
										player.mhp += 10;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 8)
								{
									player.shopf = 0;
									player.shopframe = frame;
									
									cue.Stop(AudioStopOptions.Immediate);
					
									if (player.stage >= 1 && player.stage <= 4)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage");
										}
									}
									else if (player.stage >= 5 && player.stage <= 7)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage2");
										}
									}
									else if (player.stage >= 8 && player.stage <= 11)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage3");
										}
									}
									else if (player.stage >= 12 && player.stage <= 16)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage4");
										}
									}
									else
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage5");
										}
									}
									cue.Play();
								}
							}
							
							if (player.shopf == 5)
							{
								//item2
								if (player.shopmenuno == 1)
								{
									// Shop 5 has no stage tiers. It checks only the 50 and 300
									// limits, and it gives larger hp gains: +10 for 200 gold and
									// +20 for 400.
									player.hp = player.mhp;
									player.shopframe = frame;
									soundBank.GetCue("eat").Play();
								}
								else if (player.shopmenuno == 2)
								{
									if (player.gold >= 100 && player.ap < 50)
									{
										player.gold -= 100;
										player.ap += 2;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 3)
								{
									if (player.gold >= 150 && player.ap < 50)
									{
										player.gold -= 150;
										player.ap += 3;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 4)
								{
									if (player.gold >= 100 && player.dp < 50)
									{
										player.gold -= 100;
										player.dp += 2;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 5)
								{
									if (player.gold >= 150 && player.dp < 50)
									{
										player.gold -= 150;
										player.dp += 3;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 6)
								{
									if (player.gold >= 200 && player.mhp < 300)
									{
										player.gold -= 200;
										player.mhp += 10;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 7)
								{
									if (player.gold >= 400 && player.mhp < 300)
									{
										player.gold -= 400;
										player.mhp += 20;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 8)
								{
									player.shopf = 0;
									player.shopframe = frame;
									
									cue.Stop(AudioStopOptions.Immediate);
					
									if (player.stage >= 1 && player.stage <= 4)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage");
										}
									}
									else if (player.stage >= 5 && player.stage <= 7)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage2");
										}
									}
									else if (player.stage >= 8 && player.stage <= 11)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage3");
										}
									}
									else if (player.stage >= 12 && player.stage <= 16)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage4");
										}
									}
									else
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage5");
										}
									}
									cue.Play();
								}
							}
							else if (player.shopf == 3)
							{
								//item3
								if (player.shopmenuno == 1)
								{
									// Shop 3 is a shorter menu: heal, +2 ap, +2 dp and +5 max hp,
									// with the same tiered limits as shop 2.
									player.hp = player.mhp;
									player.shopframe = frame;
									soundBank.GetCue("levelup").Play();
								}
								else if (player.shopmenuno == 2)
								{
									if (player.gold >= 100 && player.ap < 50 && (player.highstage > 4 || player.ap < 12) && (player.highstage > 7 || player.ap < 24) && (player.highstage > 10 || player.ap < 36))
									{
										player.gold -= 100;
										player.ap += 2;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 3)
								{
									if (player.gold >= 100 && player.dp < 50 && (player.highstage > 4 || player.dp < 12) && (player.highstage > 7 || player.dp < 24) && (player.highstage > 10 || player.dp < 36))
									{
										player.gold -= 100;
										player.dp += 2;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 4)
								{
									if (player.gold >= 100 && player.mhp < 300 && (player.highstage > 4 || player.mhp < 100) && (player.highstage > 7 || player.mhp < 150) && (player.highstage > 10 || player.mhp < 200))
									{
										player.gold -= 100;
										player.mhp += 5;
										player.hp = player.mhp;
										player.shopframe = frame;
										soundBank.GetCue("eat").Play();
									}
								}
								else if (player.shopmenuno == 5)
								{
									player.shopf = 0;
									player.shopframe = frame;
									
									cue.Stop(AudioStopOptions.Immediate);
					
									if (player.stage >= 1 && player.stage <= 4)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage");
										}
									}
									else if (player.stage >= 5 && player.stage <= 7)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage2");
										}
									}
									else if (player.stage >= 8 && player.stage <= 11)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage3");
										}
									}
									else if (player.stage >= 12 && player.stage <= 16)
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage4");
										}
									}
									else
									{
										if (cue.IsPrepared == false)
										{
											cue = soundBank.GetCue("stage5");
										}
									}
									cue.Play();
								}
							}
							
							// The final clamps pull back any overshoot from a purchase. For
							// example, ap 49 plus 3 gives 52, which is stored as 50, and mhp 295
							// plus 20 gives 315, which is stored as 300.
							if (player.mhp >= 300)
							{
								player.mhp = 300;
							}
							
							if (player.ap >= 50)
							{
								player.ap = 50;
							}
							
							if (player.dp >= 50)
							{
								player.dp = 50;
							}
						}
					}
				}
			}
			
			// The local variable hides the field of the same name, so "this." is needed to store
			// the snapshot.
			this.keyboardState = keyboardState;
		}
    }
}
