/*
 * Loads every texture the game draws and, once per frame, reads input, advances the frame
 * counters, updates audio and hands off to UpdateSprite. LoadContent fills the Tex_ fields of this
 * partial class from the content pipeline, grouped by screen, and captures the viewport. Update
 * polls all four gamepads into gamePadStates, makes the last pad that pressed a key the active
 * one, and asks for a sign-in if needed. It then advances frame and the player's animation
 * counters unless paused, turns those counters into 4-step and 3-step animation indices, and hides
 * the save notice after a delay. These counters and pad states are shared through fields, so
 * UpdateSprite, called afterwards, sees this frame's values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace dragonflame
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        //コンテンツロード
        protected override void LoadContent()
        {
            // The sprite batch is tied to the graphics device, so it is created here once the
            // device exists, before any Draw call uses it.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            /// ■ タイトル・操作説明・ポーズ
            Tex_Title = Content.Load<Texture2D>("title");
            // Each asset name is relative to the content root and has no file extension; a missing
            // asset makes Content.Load throw, which stops loading at that line.
            Tex_Titlet = Content.Load<Texture2D>("titlet");
            Tex_operation = Content.Load<Texture2D>("operation");
            Tex_operatione = Content.Load<Texture2D>("operatione");
            Tex_operation2 = Content.Load<Texture2D>("operation2");
            Tex_trialend = Content.Load<Texture2D>("trialend");
            Tex_trialende = Content.Load<Texture2D>("trialende");
            Tex_pause = Content.Load<Texture2D>("pause");
            Tex_pausee = Content.Load<Texture2D>("pausee");
            Tex_language = Content.Load<Texture2D>("language");

            /// ■ ブロック・キャラクター
            Tex_block = Content.Load<Texture2D>("block");
            Tex_object = Content.Load<Texture2D>("object");
            Tex_item = Content.Load<Texture2D>("item");
            Tex_damage = Content.Load<Texture2D>("damage");
            Tex_chara = Content.Load<Texture2D>("chara");
            Tex_chara2 = Content.Load<Texture2D>("chara2");
            Tex_chara3 = Content.Load<Texture2D>("chara3");
            Tex_chara4 = Content.Load<Texture2D>("chara4");
            Tex_chara5 = Content.Load<Texture2D>("chara5");
            Tex_chara6 = Content.Load<Texture2D>("chara6");
            Tex_chara7 = Content.Load<Texture2D>("chara7");
            Tex_chara8 = Content.Load<Texture2D>("chara8");
            Tex_upper = Content.Load<Texture2D>("upper");

            /// ■ メッセージ(日本語)
            Tex_message00 = Content.Load<Texture2D>("message00");
            // The Japanese and English message groups load the same numbers and the same
            // f-suffixed variants, so the two lists stay in step.
            Tex_message01 = Content.Load<Texture2D>("message01");
            Tex_message02 = Content.Load<Texture2D>("message02");
            Tex_message03 = Content.Load<Texture2D>("message03");
            Tex_message03f = Content.Load<Texture2D>("message03f");
            Tex_message04 = Content.Load<Texture2D>("message04");
            Tex_message04f = Content.Load<Texture2D>("message04f");
            Tex_message05 = Content.Load<Texture2D>("message05");
            Tex_message06 = Content.Load<Texture2D>("message06");
            Tex_message07 = Content.Load<Texture2D>("message07");
            Tex_message07f = Content.Load<Texture2D>("message07f");
            Tex_message08 = Content.Load<Texture2D>("message08");
            Tex_message09 = Content.Load<Texture2D>("message09");
            Tex_message10 = Content.Load<Texture2D>("message10");
            Tex_message10f = Content.Load<Texture2D>("message10f");
            Tex_message12 = Content.Load<Texture2D>("message12");
            Tex_message13 = Content.Load<Texture2D>("message13");
            Tex_message13f = Content.Load<Texture2D>("message13f");
            Tex_message14 = Content.Load<Texture2D>("message14");
            Tex_message14f = Content.Load<Texture2D>("message14f");
            Tex_message15 = Content.Load<Texture2D>("message15");
            Tex_message15f = Content.Load<Texture2D>("message15f");
            Tex_message16 = Content.Load<Texture2D>("message16");
            Tex_message16f = Content.Load<Texture2D>("message16f");
            Tex_message17 = Content.Load<Texture2D>("message17");
            Tex_message17f = Content.Load<Texture2D>("message17f");
            Tex_messagechara = Content.Load<Texture2D>("messagechara");

            /// ■ メッセージ(英語)
            Tex_messagee00 = Content.Load<Texture2D>("messagee00");
            Tex_messagee01 = Content.Load<Texture2D>("messagee01");
            Tex_messagee02 = Content.Load<Texture2D>("messagee02");
            Tex_messagee03 = Content.Load<Texture2D>("messagee03");
            Tex_messagee03f = Content.Load<Texture2D>("messagee03f");
            Tex_messagee04 = Content.Load<Texture2D>("messagee04");
            Tex_messagee04f = Content.Load<Texture2D>("messagee04f");
            Tex_messagee05 = Content.Load<Texture2D>("messagee05");
            Tex_messagee06 = Content.Load<Texture2D>("messagee06");
            Tex_messagee07 = Content.Load<Texture2D>("messagee07");
            Tex_messagee07f = Content.Load<Texture2D>("messagee07f");
            Tex_messagee08 = Content.Load<Texture2D>("messagee08");
            Tex_messagee09 = Content.Load<Texture2D>("messagee09");
            Tex_messagee10 = Content.Load<Texture2D>("messagee10");
            Tex_messagee10f = Content.Load<Texture2D>("messagee10f");
            Tex_messagee12 = Content.Load<Texture2D>("messagee12");
            Tex_messagee13 = Content.Load<Texture2D>("messagee13");
            Tex_messagee13f = Content.Load<Texture2D>("messagee13f");
            Tex_messagee14 = Content.Load<Texture2D>("messagee14");
            Tex_messagee14f = Content.Load<Texture2D>("messagee14f");
            Tex_messagee15 = Content.Load<Texture2D>("messagee15");
            Tex_messagee15f = Content.Load<Texture2D>("messagee15f");
            Tex_messagee16 = Content.Load<Texture2D>("messagee16");
            Tex_messagee16f = Content.Load<Texture2D>("messagee16f");
            Tex_messagee17 = Content.Load<Texture2D>("messagee17");
            Tex_messagee17f = Content.Load<Texture2D>("messagee17f");
            Tex_messagecharae = Content.Load<Texture2D>("messagecharae");

            /// ■ ストーリー・エンディング
            Tex_story1 = Content.Load<Texture2D>("story1");
            Tex_story2 = Content.Load<Texture2D>("story2");
            Tex_story1e = Content.Load<Texture2D>("story1e");
            Tex_story2e = Content.Load<Texture2D>("story2e");
            Tex_ending01 = Content.Load<Texture2D>("ending01");
            Tex_ending02 = Content.Load<Texture2D>("ending02");
            Tex_ending03 = Content.Load<Texture2D>("ending03");
            Tex_ending04 = Content.Load<Texture2D>("ending04");
            Tex_ending05 = Content.Load<Texture2D>("ending05");
            Tex_ending06 = Content.Load<Texture2D>("ending06");
            Tex_ending07 = Content.Load<Texture2D>("ending07");
            Tex_ending08 = Content.Load<Texture2D>("ending08");
            Tex_ending09 = Content.Load<Texture2D>("ending09");
            Tex_ending10 = Content.Load<Texture2D>("ending10");
            Tex_name = Content.Load<Texture2D>("name");
            Tex_max = Content.Load<Texture2D>("max");
            Tex_cast = Content.Load<Texture2D>("cast");
            Tex_lyrics = Content.Load<Texture2D>("lyrics");
            Tex_theend = Content.Load<Texture2D>("theend");

            /// ■ フィールド
            Tex_field0 = Content.Load<Texture2D>("field0");
            // Field textures are loaded eagerly with the rest, so all of them stay in memory for
            // the whole game.
            Tex_field01 = Content.Load<Texture2D>("field01");
            Tex_field02 = Content.Load<Texture2D>("field02");
            Tex_field03 = Content.Load<Texture2D>("field03");
            Tex_field04 = Content.Load<Texture2D>("field04");
            Tex_field05 = Content.Load<Texture2D>("field05");
            Tex_field06 = Content.Load<Texture2D>("field06");
            Tex_field07 = Content.Load<Texture2D>("field07");
            Tex_field08 = Content.Load<Texture2D>("field08");
            Tex_field09 = Content.Load<Texture2D>("field09");
            Tex_field10 = Content.Load<Texture2D>("field10");
            Tex_field11 = Content.Load<Texture2D>("field11");
            Tex_field12 = Content.Load<Texture2D>("field12");
            Tex_field13 = Content.Load<Texture2D>("field13");
            Tex_field14 = Content.Load<Texture2D>("field14");
            Tex_field15 = Content.Load<Texture2D>("field15");
            Tex_field16 = Content.Load<Texture2D>("field16");
            Tex_field17 = Content.Load<Texture2D>("field17");

            /// ■ ショップ
            Tex_shop01 = Content.Load<Texture2D>("shop01");
            Tex_shop01e = Content.Load<Texture2D>("shop01e");
            Tex_shop0101 = Content.Load<Texture2D>("shop0101");
            Tex_shop02 = Content.Load<Texture2D>("shop02");
            Tex_shop02e = Content.Load<Texture2D>("shop02e");
            Tex_shop0201 = Content.Load<Texture2D>("shop0201");
            Tex_shop0202 = Content.Load<Texture2D>("shop0202");
            Tex_shop03 = Content.Load<Texture2D>("shop03");
            Tex_shop03e = Content.Load<Texture2D>("shop03e");
            Tex_shop0301 = Content.Load<Texture2D>("shop0301");
            Tex_shop0302 = Content.Load<Texture2D>("shop0302");
            Tex_shop04 = Content.Load<Texture2D>("shop04");
            Tex_shop04e = Content.Load<Texture2D>("shop04e");
            Tex_shop0401 = Content.Load<Texture2D>("shop0401");
            Tex_shop05 = Content.Load<Texture2D>("shop05");
            Tex_shop05e = Content.Load<Texture2D>("shop05e");
            Tex_shop0501 = Content.Load<Texture2D>("shop0501");
            Tex_shopso = Content.Load<Texture2D>("shopso");

            /// ■ メニュー・ステータス
            Tex_skill1 = Content.Load<Texture2D>("skill1");
            Tex_skill1e = Content.Load<Texture2D>("skill1e");
            Tex_menu1 = Content.Load<Texture2D>("menu1");
            Tex_menu1e = Content.Load<Texture2D>("menu1e");
            Tex_wall0 = Content.Load<Texture2D>("wall0");
            Tex_wall1 = Content.Load<Texture2D>("wall1");
            Tex_effect = Content.Load<Texture2D>("effect");
            Tex_status = Content.Load<Texture2D>("status");
            Tex_statuse = Content.Load<Texture2D>("statuse");
            Tex_stock = Content.Load<Texture2D>("stock");
            Tex_hpgauge = Content.Load<Texture2D>("hpgauge");
            Tex_hpgauge2 = Content.Load<Texture2D>("hpgauge2");
            Tex_hp = Content.Load<Texture2D>("hp");

            /// ■ ステージ表示
            Tex_stageclear = Content.Load<Texture2D>("stageclear");
            Tex_stagestart = Content.Load<Texture2D>("stagestart");
            Tex_stagegameover = Content.Load<Texture2D>("stagegameover");
            Tex_stagecontinue = Content.Load<Texture2D>("stagecontinue");
            Tex_stageyesno = Content.Load<Texture2D>("stageyesno");
            Tex_pressstart = Content.Load<Texture2D>("pressstart");
            Tex_save = Content.Load<Texture2D>("save");
            Tex_savee = Content.Load<Texture2D>("savee");
            Tex_stage = Content.Load<Texture2D>("stage");
            Tex_stagee = Content.Load<Texture2D>("stagee");
            Tex_score = Content.Load<Texture2D>("score");
            Tex_exp = Content.Load<Texture2D>("exp");

            // The viewport is copied once, after loading, from the device the game was started
            // with.
            viewport = graphics.GraphicsDevice.Viewport;
        }

        /// <summary>
        /// Textures here come from Content, whose manager owns them, so nothing is released by
        /// hand.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        //毎フレームの更新
        protected override void Update(GameTime gameTime)
        {
            // Maps the 1-based loop counter used below to XNA's PlayerIndex values: i = 1 reads
            // padIndices[0], which is PlayerIndex.One.
            PlayerIndex[] padIndices = { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };

            /// ■ ゲームパッドの状態を取得
            for (int i = 1; i <= 4; i++)
            {
                // States are stored in slots 1 to 4 of gamePadStates, matching the 1-based
                // player.index, so other code can read the pad chosen below without polling again.
                gamePadStates[i] = GamePad.GetState(padIndices[i - 1]);
            }

            /// ■ 操作されたパッドを使用中のプレイヤーにする
            for (int i = 1; i <= 4; i++)
            {
                GamePadState state = gamePadStates[i];
                // Only the left stick is checked; its X and Y each range from -1 to 1.
                Vector2 stick = state.ThumbSticks.Left;

                // Left and right do not count as a press. The stick counts only when held exactly
                // vertical: stick (0, 0.8) counts, but (0.1, 0.8) does not, because X must equal
                // 0.
                bool pressed = state.DPad.Up == ButtonState.Pressed
                    || (stick.Y > 0f && stick.X == 0f)
                    || state.DPad.Down == ButtonState.Pressed
                    || (stick.Y < 0f && stick.X == 0f)
                    || state.Buttons.A == ButtonState.Pressed
                    || state.Buttons.Start == ButtonState.Pressed;

                if (pressed)
                {
                    // Pads are checked in order 1 to 4, so if several are pressed in one frame the
                    // highest-numbered one becomes active.
                    player.index = i;
                    // This runs on every frame that a pressed pad has no signed-in gamer, so the
                    // pane is asked for only while the guide is not already showing it.
                    if (Gamer.SignedInGamers[padIndices[i - 1]] == null && Guide.IsVisible == false)
                    {
                        // Opens one sign-in pane and allows local profiles as well as online ones.
                        Guide.ShowSignIn(1, false);
                    }
                }
            }

            /// ■ フレームカウント
            if (player.pausef == 0)
            {
                // frame is the global clock that the save notice timer reads, so that timer also
                // stops while paused.
                frame++;
                // Both animation counters stop during a pause, so characters freeze on their
                // current step.
                player.animeframe++;
                player.animeframe2++;
            }
            else
            {
                // pauseframe counts only paused frames, which leaves frame untouched.
                player.pauseframe++;
            }

            /// ■ アニメーション(4コマ)
            if (player.animeframe <= 8)
            {
                // The counter is incremented before this check, so after a reset it runs 1 to 32:
                // 1-8 gives step 0, 9-16 step 1, 17-24 step 2 and 25-32 step 3, eight frames each.
                player.animef = 0;
            }
            else if (player.animeframe <= 16)
            {
                player.animef = 1;
            }
            else if (player.animeframe <= 24)
            {
                player.animef = 2;
            }
            else if (player.animeframe <= 32)
            {
                player.animef = 3;
            }
            // The reset runs after the index is chosen, so frame 32 still shows step 3. Using >=
            // also brings the counter back if it ever goes past 32; in that case animef keeps its
            // previous value for that frame.
            if (player.animeframe >= 32)
            {
                player.animeframe = 0;
            }

            /// ■ アニメーション(3コマ)
            if (player.animeframe2 <= 6)
            {
                // Same scheme with a shorter cycle: values 1-6 give step 0, 7-12 step 1 and 13-18
                // step 2, an 18-frame loop of six frames per step.
                player.animef2 = 0;
            }
            else if (player.animeframe2 <= 12)
            {
                player.animef2 = 1;
            }
            else if (player.animeframe2 <= 18)
            {
                player.animef2 = 2;
            }
            if (player.animeframe2 >= 18)
            {
                // Resetting at 18 after the index is chosen keeps step 2 for frame 18 and starts
                // step 0 again at 1 on the next unpaused frame.
                player.animeframe2 = 0;
            }

            /// ■ セーブ表示を消す
            if (player.savedf == 1 && frame - player.savedframe > 40)
            {
                // The notice is cleared on the first frame when frame is more than 40 past
                // savedframe. For example, with savedframe = 100 it hides when frame reaches 141;
                // paused frames do not count toward this.
                player.savedf = 0;
            }

            // The XACT audio engine must be updated every frame for its cues and sounds to keep
            // playing and change state.
            audioEngine.Update();
            // UpdateSprite runs after the pad states, active pad and animation indices are set, so
            // it reads this frame's values.
            UpdateSprite(gameTime);
            // Calling the base class last lets registered game components update after the game's
            // own logic.
            base.Update(gameTime);
        }
    }
}
