/*
 * Holds the core state of an XNA game class that is split across partial files: textures, XACT
 * audio objects, fixed-size pools of Character objects, the player record and the movement bounds.
 * The constructor asks for a 640x480 back buffer and registers the gamer services component.
 * Initialize then runs the base initialization, opens the audio engine and banks, fills every pool
 * with new Character instances, sets the player's new-game values and calls MapInit last.
 * StatusInit copies each active enemy's current hp into mhp, so it only gives a useful maximum
 * once those hp values are set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace dragonflame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        const float Rotation = 0.0f;
        const float Scale = 1.0f;
        const float Depth = 0.5f;
        const int Frames = 13;
        const int FramesPerSec = 26;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        KeyboardState keyboardState;
        /// <summary>
        /// Five GamePadState slots are allocated up front; GamePadState is a struct, so every slot
        /// holds a default state until something assigns it.
        /// </summary>
        GamePadState[] gamePadStates = new GamePadState[5];

        IAsyncResult result;

        Texture2D Tex_Title;
        Texture2D Tex_Titlet;
        Texture2D charatex;
        Texture2D charatex2;
        Texture2D messagetex;

        /////////////////////////////////////////////////////////////////////
        //テクスチャ定義
        /////////////////////////////////////////////////////////////////////
        // タイトル
        Texture2D messagetex2;
        Texture2D Tex_chara;
        Texture2D Tex_chara2;
        Texture2D Tex_chara3;
        Texture2D Tex_chara4;
        Texture2D Tex_chara5;
        Texture2D Tex_chara6;
        Texture2D Tex_chara7;
        Texture2D Tex_chara8;
        Texture2D Tex_upper;
        Texture2D Tex_operation;
        Texture2D Tex_operatione;
        Texture2D Tex_operation2;
        Texture2D Tex_trialend;
        Texture2D Tex_trialende;
        Texture2D Tex_pause;
        Texture2D Tex_pausee;
        Texture2D Tex_language;

        // ブロック・オブジェクト
        Texture2D Tex_block;
        Texture2D Tex_object;
        Texture2D Tex_item;
        Texture2D Tex_damage;

        // メッセージ
        Texture2D Tex_message00;
        Texture2D Tex_message01;
        Texture2D Tex_message02;
        Texture2D Tex_message03;
        Texture2D Tex_message03f;
        Texture2D Tex_message04;
        Texture2D Tex_message04f;
        Texture2D Tex_message05;
        Texture2D Tex_message06;
        Texture2D Tex_message07;
        Texture2D Tex_message07f;
        Texture2D Tex_message08;
        Texture2D Tex_message09;
        Texture2D Tex_message10;
        Texture2D Tex_message10f;
        Texture2D Tex_message12;
        Texture2D Tex_message13;
        Texture2D Tex_message13f;
        Texture2D Tex_message14;
        Texture2D Tex_message14f;
        Texture2D Tex_message15;
        Texture2D Tex_message15f;
        Texture2D Tex_message16;
        Texture2D Tex_message16f;
        Texture2D Tex_message17;
        Texture2D Tex_message17f;
        Texture2D Tex_messagechara;

        Texture2D Tex_messagee00;
        Texture2D Tex_messagee01;
        Texture2D Tex_messagee02;
        Texture2D Tex_messagee03;
        Texture2D Tex_messagee03f;
        Texture2D Tex_messagee04;
        Texture2D Tex_messagee04f;
        Texture2D Tex_messagee05;
        Texture2D Tex_messagee06;
        Texture2D Tex_messagee07;
        Texture2D Tex_messagee07f;
        Texture2D Tex_messagee08;
        Texture2D Tex_messagee09;
        Texture2D Tex_messagee10;
        Texture2D Tex_messagee10f;
        Texture2D Tex_messagee12;
        Texture2D Tex_messagee13;
        Texture2D Tex_messagee13f;
        Texture2D Tex_messagee14;
        Texture2D Tex_messagee14f;
        Texture2D Tex_messagee15;
        Texture2D Tex_messagee15f;
        Texture2D Tex_messagee16;
        Texture2D Tex_messagee16f;
        Texture2D Tex_messagee17;
        Texture2D Tex_messagee17f;
        Texture2D Tex_messagecharae;

        // 英語版
        Texture2D Tex_story1;
        Texture2D Tex_story2;
        Texture2D Tex_story1e;
        Texture2D Tex_story2e;
        Texture2D Tex_ending01;
        Texture2D Tex_ending02;
        Texture2D Tex_ending03;
        Texture2D Tex_ending04;
        Texture2D Tex_ending05;
        Texture2D Tex_ending06;
        Texture2D Tex_ending07;
        Texture2D Tex_ending08;
        Texture2D Tex_ending09;
        Texture2D Tex_ending10;
        Texture2D Tex_name;
        Texture2D Tex_max;
        Texture2D Tex_cast;
        Texture2D Tex_lyrics;
        Texture2D Tex_theend;

        // マップ
        Texture2D Tex_field0;
        Texture2D Tex_field01;
        Texture2D Tex_field02;
        Texture2D Tex_field03;
        Texture2D Tex_field04;
        Texture2D Tex_field05;
        Texture2D Tex_field06;
        Texture2D Tex_field07;
        Texture2D Tex_field08;
        Texture2D Tex_field09;
        Texture2D Tex_field10;
        Texture2D Tex_field11;
        Texture2D Tex_field12;
        Texture2D Tex_field13;
        Texture2D Tex_field14;
        Texture2D Tex_field15;
        Texture2D Tex_field16;
        Texture2D Tex_field17;
        Texture2D Tex_shop01;
        Texture2D Tex_shop01e;
        Texture2D Tex_shop0101;
        Texture2D Tex_shop02;
        Texture2D Tex_shop02e;
        Texture2D Tex_shop0201;
        Texture2D Tex_shop0202;
        Texture2D Tex_shop03;
        Texture2D Tex_shop03e;
        Texture2D Tex_shop0301;
        Texture2D Tex_shop0302;
        Texture2D Tex_shop04;
        Texture2D Tex_shop04e;
        Texture2D Tex_shop0401;
        Texture2D Tex_shop05;
        Texture2D Tex_shop05e;
        Texture2D Tex_shop0501;
        Texture2D Tex_shopso;
        Texture2D Tex_skill1;
        Texture2D Tex_skill1e;
        Texture2D Tex_menu1;
        Texture2D Tex_menu1e;
        Texture2D Tex_wall0;
        Texture2D Tex_wall1;

        // ステータス
        Texture2D Tex_effect;
        Texture2D Tex_status;
        Texture2D Tex_statuse;
        Texture2D Tex_stock;
        Texture2D Tex_hpgauge;
        Texture2D Tex_hpgauge2;
        Texture2D Tex_hp;
        Texture2D Tex_stageclear;
        Texture2D Tex_stagestart;
        Texture2D Tex_stagegameover;
        Texture2D Tex_stagecontinue;
        Texture2D Tex_stageyesno;
        Texture2D Tex_pressstart;
        Texture2D Tex_save;
        Texture2D Tex_savee;
        Texture2D Tex_stage;
        Texture2D Tex_stagee;
        Texture2D Tex_score;
        Texture2D Tex_exp;

        /////////////////////////////////////////////////////////////////////
        //音声ファイル定義
        /////////////////////////////////////////////////////////////////////
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        /// <summary>
        /// A cue taken from GetCue can be played only once in XACT, so playing this sound again
        /// needs a fresh GetCue call.
        /// </summary>
        Cue cue;

        //キャラ
        Character[] enemy;
        Character[] effect1;
        Character[] effect2;
        Character[] exp;
        Character[] name;
        Character[] block;
        Character[] obj;

        /////////////////////////////////////////////////////////////////////
        //
        //プレーヤー定義
        //
        /////////////////////////////////////////////////////////////////////

        Character player = new Character();

        int frame;

        //追加
        StorageDevice storageDevice;

        GameData gameData;

        string dataStatus = "";
        Viewport viewport;

        /////////////////////////////////////////////////////////////////////
        //
        //ゲーム2D用パラメータ定義
        //
        /////////////////////////////////////////////////////////////////////
        int MaxX = 561;
        int MinX = 13;
        int MaxY = 384;
        int MinY = 194;

        Random rand = new Random();

        Vector2 spriteSpeed = new Vector2(50.0f, 50.0f);
        /////////////////////////////////////////////////////////////////////

        public Game1()
        {
            // GraphicsDeviceManager must be created in the constructor so the Game can find it
            // when the graphics device is set up.
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Adding the component to Components means base.Initialize in Initialize also
            // initializes it, with any other registered components.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            //画面サイズ指定
            graphics.PreferredBackBufferWidth = 640;  // default 800
            graphics.PreferredBackBufferHeight = 480; // default 480

            //デバイスに適用
            graphics.ApplyChanges();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // In XNA, base.Initialize initializes the components and calls LoadContent, so content
            // loads before the pools and player values below are set; LoadContent code must not
            // rely on them yet.
            base.Initialize();

            keyboardState = Keyboard.GetState();

            // 音声ファイル設定
            audioEngine = new AudioEngine(@"Content\Audio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Sound Bank.xsb");
            // One Update pumps the audio engine after the banks are created and before a cue is
            // taken from the sound bank.
            audioEngine.Update();
            cue = soundBank.GetCue("stage");

            // The pool sizes are upper limits for the whole game: 50 enemies, 130 and 50 effects,
            // 100 exp entries, 30 names, 100 blocks and 10 objects. Any loop bound such as
            // player.stageenemy must stay within them.
            enemy = new Character[50];
            for (int a = 0; a < 50; a++)
            {
                enemy[a] = new Character();
            }

            effect1 = new Character[130];
            for (int a = 0; a < 130; a++)
            {
                effect1[a] = new Character();
            }

            effect2 = new Character[50];
            for (int a = 0; a < 50; a++)
            {
                effect2[a] = new Character();
            }

            exp = new Character[100];
            for (int a = 0; a < 100; a++)
            {
                exp[a] = new Character();
            }

            name = new Character[30];
            for (int a = 0; a < 30; a++)
            {
                name[a] = new Character();
            }

            block = new Character[100];
            for (int a = 0; a < 100; a++)
            {
                block[a] = new Character();
            }

            obj = new Character[10];
            for (int a = 0; a < 10; a++)
            {
                obj[a] = new Character();
            }

            //プレーヤー
            player.nosavef = 0;
            player.highscore = 0;
            player.highstage = 1;
            player.index = 1;     // 0=E 1=J
            player.loadf = 0;     // f=0:New f=1:Load
            player.lang = 0;      // 0:E 1J 
            player.guidef = 0;    // 0　1/ 1 2/ 2 3
            player.sef = 0;       // 0:BGM ON 1　00BGM　Off
            player.mode = 0;      // 0 title 1 game 2 gameover 3 ending
            player.stage = 1;     // Stage define

            player.job = 1;       // 0 Soldier 1 Priest 2 Mage

            player.level1 = 1;
            player.level2 = 1;
            player.score = 0;
            player.exp1 = 0;
            player.exp2 = 0;
            player.storyf = 1;    // 0 story0 1 story1 2 2
            player.cursorf = 1;   // CursolはF=1
            player.pausef = 0;
            player.messagef = 0;  // 0 ゲーム中 1 メッセージ
            player.doorf = 0;     // 0 closed 1 Open movie

            player.deadcount = 0;
            player.pauseframe = 0;

            player.savedf = 0;
            player.savedframe = 0;

            //初期位置
            player.x = 96;
            player.ox = 96;
            player.y = 224;
            player.oy = 224;
            player.dir = 1;

            // hp starts equal to mhp, so a new game begins at full health; ap and dp both start at
            // 6.
            player.mhp = 50;  // 最大HP = max_level2 + max_level1 * 7  
            player.hp = 50;  // その場の体力
            player.ap = 6;   // 攻撃度 =max_level2            
            player.dp = 6;   // 防御度 =max_level1            
            player.gold = 0;  // お金

            // スキル
            player.skill1 = 0;
            player.skill2 = 0;
            player.skill3 = 0;
            player.skill4 = 0;
            player.skill5 = 0;
            player.skill6 = 0;
            player.skill7 = 0;
            player.skill8 = 0;

            // ドランが逃げていくタイミング
            player.bearf = 0;
            player.jumpf = 0;

            // マップ
            MapInit();
        }

        /// <summary>
        /// The hp copied into mhp becomes each active enemy's maximum, so call this after the
        /// stage's enemy hp values are assigned and player.stageenemy holds the enemy count.
        /// </summary>
        public void StatusInit()
        {
            // Only the first player.stageenemy entries are touched. For example, if stageenemy is
            // 3 and enemy[0].hp is 20, enemy[0].mhp becomes 20 while enemies 3 to 49 keep their
            // old mhp. A count of zero or less changes nothing, and a count above 50 goes past the
            // pool and throws IndexOutOfRangeException.
            for (int a = 0; a < player.stageenemy; a++)
            {
                enemy[a].mhp = enemy[a].hp;
            }
        }
    }
}
