/*
 * Resets the player's per-stage fields and the enemy, effect1, effect2, exp, block and obj pools.
 * It then activates the enemies and the optional obj[0] that the current player.stage calls for,
 * and ends by calling StatusInit. Separately, SaveGameData and LoadGameData move the GameData held
 * in the gameData field to and from an XML file inside an XNA storage container, using
 * XmlSerializer. The save and load methods share player.nosavef: loading with no file present
 * fills in defaults and sets it to 1, and saving then opens the file with OpenOrCreate instead of
 * Truncate. MapInit reads player.stage and player.highstage, so both must be set before it runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace dragonflame
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Rebuilds stage state in three phases: zero the player's transient fields, clear every
        /// pool slot, then spawn the layout for player.stage. The stage branches rely on the clear
        /// phase, because they only assign the fields they need and expect everything else to
        /// already be 0.
        /// </summary>
        public void MapInit()
        {
            // Only per-stage and transient player fields are reset here. This method leaves stage,
            // highstage, gold, mhp, ap, dp and the skill fields untouched, which is why the stage
            // switch below can still read player.stage and player.highstage and copy player.ap and
            // player.dp.
            frame = 0;
            player.animeframe = 0;
            player.animef = 0;
            player.animeframe2 = 0;
            player.animef2 = 0;
            player.cx = 0;
            player.cy = 0;
            // state is set to 1 and m to 5, not 0 like the surrounding fields.
            player.state = 1;
            player.stock = 0;
            player.m = 5;
            player.v1 = 0;
            player.v2 = 0;
            player.attackf = 0;
            player.attackframe = 0;
            player.transf = 0;
            player.transframe = 0;
            player.damagef = 0;
            player.damageframe = 0;
            player.damagecount = 0;
            player.combocount = 0;
            player.healcount = 0;        //回復カウンター
            player.hadoucount = 0;        //波動カウンター
            player.clearf = 0;                //ステージクリアフラグ
            player.clearframe = 0;            //ステージクリアフレーム
            player.continuef = 0;            //コンティニューフレーム
            player.runf = 0;                //再稼働フラグ
            player.shagamif = 0;                //しゃがみフラグ
            player.shagamiframe = 0;                //しゃがみフレーム
            player.shopf = 0;
            player.shopmenuno = 0;
            player.shopframe = 0;
            player.battlef = 0;                //バトルフラグ
            player.stageenemy = 0;                //ステージの敵数
            player.stageenemyd = 0;                //ステージの討伐済み敵数
            player.floorf = 0;                //床処理フラグ
            player.floorframe = 0;            //床処理フレーム
            player.senpuf = 0;                //扇風機処理フラグ
            player.enemyf = 0;                //敵と接触しているフラグ
            player.doorf = 0;                //青扉処理フラグ
            player.itemf = 0;
            player.messagef = 0;            //メッセージ処理フラグ
            player.layerf = 0;                //フィールド層
            player.pauseno = 0;                //ポーズ番号
            player.pauseframe = 0;                //ポーズフレーム
            player.savedf = 0;
            player.savedframe = 0;
            player.dashkey = 0;
            player.pausekey = 0;
            player.changekey = 0;
            player.keyframe = 0;
            player.Bkey = 0;
            player.alpha = 0;
            player.alpha1 = 0;
            player.alpha2 = 0;
            player.alpha3 = 0;
            player.alpha4 = 0;
            player.alpha5 = 0;
            player.alpha6 = 0;
            player.alpha7 = 0;
            player.alpha8 = 0;
            player.alpha9 = 0;
            player.alpha10 = 0;
            player.alpha11 = 0;
            player.alpha12 = 0;
            player.alpha13 = 0;
            player.alpha14 = 0;

            // The clear loop assumes enemy has at least 50 entries, otherwise it throws
            // IndexOutOfRangeException. x, y, hp, ap and dp are not cleared here, so an inactive
            // slot keeps the previous stage's values. Every spawning branch below sets position
            // and stats for each slot it activates.
            for (int i = 0; i < 50; i++)
            {
                enemy[i].state = 0;
                enemy[i].count = 0;
                enemy[i].kind = 0;
                enemy[i].stock = 0;
                enemy[i].dir = 0;
                enemy[i].attackdir = 0;
                enemy[i].job = 0;                //敵の動き
                enemy[i].g = 0;
                enemy[i].v1 = 0;
                enemy[i].v2 = 0;
                enemy[i].fr = 0;                    //接触フラグ（右接触）
                enemy[i].fl = 0;  
                enemy[i].attackf = 0;
                enemy[i].attackframe = 0;
                enemy[i].pdamagef = 0;
                enemy[i].damagef = 0;            //ダメージフラグ
                enemy[i].damageframe = 0;        //ダメージフレーム数
                enemy[i].damagecount = 0;        //ダメージカウント
                enemy[i].combocount = 0;        //コンボカウント
                enemy[i].transf = 0;                //変身フラグ
                enemy[i].transframe = 0;            //変身フレーム
                enemy[i].itemf = 0;
                enemy[i].jumpf = 0;                //ジャンプフラグ
                enemy[i].runf = 0;                //再稼働フラグ
                enemy[i].shagamif = 0;                //しゃがみフラグ
                enemy[i].shagamiframe = 0;                //しゃがみフレーム
                enemy[i].enemyno = 0;
                enemy[i].layerf = 0;
                enemy[i].paturnf = 0;
                enemy[i].dirframe = 0;
            }
            // effect1 is cleared over 130 slots, and only state, g, job and damageframe are reset.
            // Any other field keeps its old value until the slot is reused.
            for (int i = 0; i < 130; i++)
            {
                effect1[i].state = 0;
                effect1[i].g = 0;
                effect1[i].job = 0;
                effect1[i].damageframe = 0;
            }
            // effect2 needs at least 50 entries, and only its state and damageframe are reset.
            for (int i = 0; i < 50; i++)
            {
                effect2[i].state = 0;
                effect2[i].damageframe = 0;
            }
            // exp and block each need at least 100 entries. exp only has its state reset.
            for (int i = 0; i < 100; i++)
            {
                exp[i].state = 0;
            }
            for (int i = 0; i < 100; i++)
            {
                block[i].state = 0;
                block[i].attackframe = 0;
                block[i].g = 0;
            }
            for (int i = 0; i < 10; i++)
            {
                // obj needs at least 10 entries. kind, dir, x and y are not cleared, so a stage
                // that leaves obj[0] at state 0 keeps the old values in an inactive slot.
                obj[i].state = 0;
                obj[i].g = 0;
                obj[i].fr = 0;        //接触フラグ（右接触）
                obj[i].fl = 0;  
                obj[i].itemf = 0;
                obj[i].job = 0;                //敵の動き
                // enemyno is reset to 100 here, not 0 as in the enemy pool. Every enemyno assigned
                // to an enemy below lies between 0 and 11.
                obj[i].enemyno = 100;
                obj[i].jumpf = 0;
                obj[i].layerf = 0;
                obj[i].damagef = 0;            //ダメージフラグ
                obj[i].damageframe = 0;        //ダメージフレーム数
            }
            // Each branch activates a prefix of the enemy pool, starting at slot 0, by setting
            // state to 1, and sets both stageenemy and stageenemyd to the number of slots it
            // activated. Stage 11, stage 3 when highstage is below 5, and any stage value outside
            // 1 to 17 activate nothing and leave both counters at 0 from the reset above.
            if (player.stage == 1)
            {
                for (int i = 0; i < 3; i++)        //生徒
                {
                    enemy[i].kind = 1;
                    enemy[i].enemyno = i + 1;
                    // count starts staggered by slot, for example 0, 10 and 20 for the three
                    // enemies here, so the enemies do not all start on the same count value.
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 30;
                    enemy[i].ap = 6;
                    enemy[i].dp = 1;
                }
                // The stage 1 loop does not assign dir, so each enemy gets it here: enemy 0 gets 1
                // and enemies 1 and 2 get 2.
                enemy[0].x = 352;
                enemy[0].y = 368;
                enemy[0].dir = 1;
                enemy[1].x = 432;
                enemy[1].y = 352;
                enemy[1].dir = 2;
                enemy[2].x = 448;
                enemy[2].y = 384;
                enemy[2].dir = 2;
                player.stageenemy = 3;
                player.stageenemyd = 3;
            }
            else if (player.stage == 2)
            {
                for (int i = 0; i < 4; i++)        //生徒
                {
                    enemy[i].kind = 1;
                    enemy[i].dir = 2;
                    // enemyno runs i + 4, giving 4, 5, 6 and 7 for this stage, after stage 1 used
                    // 1 to 3.
                    enemy[i].enemyno = i + 4;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 30;
                    enemy[i].ap = 7;
                    enemy[i].dp = 1;
                }
                enemy[0].x = 352;
                enemy[0].y = 352;
                enemy[0].dir = 1;
                // Only enemy 0 gets shagamif 1. The other three keep the 0 set by the clear loop.
                enemy[0].shagamif = 1;
                enemy[1].x = 480;
                enemy[1].y = 352;
                enemy[1].dir = 2;
                enemy[2].x = 384;
                enemy[2].y = 320;
                enemy[2].dir = 1;
                // enemy[3] is given a position but no dir, so it keeps the 2 assigned in the loop.
                enemy[3].x = 448;
                enemy[3].y = 384;
                player.stageenemy = 4;
                player.stageenemyd = 4;
                // obj[0] is activated with a stage-specific kind (2 here; 3, 4, 5, 6 and 9 on
                // later stages). Its enemyno stays at the 100 set by the clear loop.
                obj[0].state = 1;        //テーブル
                obj[0].kind = 2;
                obj[0].dir = 1;
                obj[0].x = 128;
                obj[0].y = 256;
            }
            else if (player.stage == 3)
            {
                // Stage 3 spawns its single enemy only once highstage has reached 5. For example,
                // with highstage 4 nothing is activated and stageenemy stays 0.
                if (player.highstage >= 5)
                {
                    // A one-iteration loop that fills slot 0 only. The enemy takes hp 1200 and the
                    // player's current ap and dp rather than fixed values, so its strength follows
                    // the player's stats at the moment MapInit runs.
                    for (int i = 0; i < 1; i++)        //教師
                    {
                        enemy[i].kind = 1;
                        enemy[i].dir = 2;
                        enemy[i].enemyno = 0;
                        enemy[i].count = i * 10;
                        enemy[i].state = 1;
                        enemy[i].hp = 1200;
                        enemy[i].ap = player.ap;
                        enemy[i].dp = player.dp;
                        enemy[i].shagamif = 5;
                    }
                    enemy[0].x = 320;
                    enemy[0].y = 192;
                    player.stageenemy = 1;
                    player.stageenemyd = 1;
                }
            }
            else if (player.stage == 4)
            {
                for (int i = 0; i < 4; i++)        //生徒
                {
                    enemy[i].kind = 1;
                    enemy[i].dir = 2;
                    // enemyno runs i + 8, giving 8 to 11.
                    enemy[i].enemyno = i + 8;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 40;
                    enemy[i].ap = 8;
                    enemy[i].dp = 3;
                }
                enemy[0].x = 320;
                enemy[0].y = 320;
                enemy[0].dir = 1;
                enemy[1].x = 416;
                enemy[1].y = 288;
                enemy[2].x = 448;
                enemy[2].y = 352;
                enemy[3].x = 384;
                enemy[3].y = 384;
                player.stageenemy = 4;
                player.stageenemyd = 4;
                obj[0].state = 1;        //テーブル
                obj[0].kind = 3;
                obj[0].dir = 1;
                obj[0].x = 192;
                obj[0].y = 226;
            }
            else if (player.stage == 5)
            {
                for (int i = 0; i < 3; i++)        //生徒
                {
                    enemy[i].kind = 2;
                    enemy[i].dir = 2;
                    // The loop assigns enemyno 1 to 3, but each of the three is overwritten after
                    // the loop with 5, 8 and 9.
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 50;
                    enemy[i].ap = 10;
                    enemy[i].dp = 4;
                }
                enemy[0].x = 320;
                enemy[0].y = 224;
                enemy[0].dir = 1;
                enemy[0].enemyno = 5;
                enemy[1].x = 416;
                enemy[1].y = 224;
                enemy[1].enemyno = 8;
                enemy[2].x = 384;
                enemy[2].y = 256;
                enemy[2].enemyno = 9;
                player.stageenemy = 3;
                player.stageenemyd = 3;
                obj[0].state = 1;        //テーブル
                obj[0].kind = 4;
                obj[0].dir = 1;
                obj[0].x = 128;
                obj[0].y = 256;
            }
            else if(player.stage == 6)
            {
                for (int i = 0; i < 4; i++)        //生徒
                {
                    enemy[i].kind = 2;
                    enemy[i].dir = 2;
                    // The loop's enemyno values 1 to 4 are overwritten below with 4, 7, 10 and 11.
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 55;
                    enemy[i].ap = 12;
                    enemy[i].dp = 5;
                }
                enemy[0].x = 384;
                enemy[0].y = 224;
                enemy[0].dir = 1;
                enemy[0].enemyno = 4;
                enemy[1].x = 512;
                enemy[1].y = 224;
                enemy[1].enemyno = 7;
                enemy[2].x = 448;
                enemy[2].y = 256;
                enemy[2].enemyno = 10;
                enemy[3].x = 480;
                enemy[3].y = 320;
                enemy[3].enemyno = 11;
                player.stageenemy = 4;
                player.stageenemyd = 4;
                obj[0].state = 1;        //テーブル
                obj[0].kind = 5;
                obj[0].dir = 1;
                obj[0].x = 160;
                obj[0].y = 288;
            }
            else if (player.stage == 7)
            {
                for (int i = 0; i < 4; i++)        //生徒
                {
                    // For stage 7, enemies 0 to 2 end with the same enemyno the loop gave them (1,
                    // 2, 3). Only enemy 3 changes, from 4 to 6.
                    enemy[i].kind = 2;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 60;
                    enemy[i].ap = 16;
                    enemy[i].dp = 6;
                }
                enemy[0].x = 448;
                enemy[0].y = 320;
                enemy[0].dir = 1;
                enemy[0].enemyno = 1;
                enemy[1].x = 480;
                enemy[1].y = 288;
                enemy[1].enemyno = 2;
                enemy[2].x = 512;
                enemy[2].y = 320;
                enemy[2].enemyno = 3;
                enemy[3].x = 480;
                enemy[3].y = 352;
                enemy[3].enemyno = 6;
                player.stageenemy = 4;
                player.stageenemyd = 4;
            }
            else if (player.stage == 8)
            {
                for (int i = 0; i < 4; i++)        //生徒
                {
                    // Stage 8 gives all four enemies shagamif 1 and the same y of 196, spread
                    // along x from 320 to 512 in steps of 64.
                    enemy[i].kind = 3;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 70;
                    enemy[i].ap = 15;
                    enemy[i].dp = 9;
                    enemy[i].shagamif = 1;
                }
                enemy[0].x = 320;
                enemy[0].y = 196;
                enemy[0].enemyno = 2;
                enemy[1].x = 384;
                enemy[1].y = 196;
                enemy[1].enemyno = 3;
                enemy[2].x = 448;
                enemy[2].y = 196;
                enemy[2].enemyno = 4;
                enemy[3].x = 512;
                enemy[3].y = 196;
                enemy[3].enemyno = 5;
                player.stageenemy = 4;
                player.stageenemyd = 4;
                obj[0].state = 1;        //テーブル
                obj[0].kind = 6;
                obj[0].dir = 1;
                obj[0].x = 160;
                obj[0].y = 256;
            }
            else if (player.stage == 9)
            {
                // The loop sets shagamif 3 for every enemy, and enemy 2 is then overridden to 1
                // below.
                for (int i = 0; i < 3; i++)        //生徒
                {
                    enemy[i].kind = 3;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 80;
                    enemy[i].ap = 17;
                    enemy[i].dp = 10;
                    enemy[i].shagamif = 3;
                }
                enemy[0].x = 224;
                enemy[0].y = 196;
                enemy[0].enemyno = 6;
                enemy[1].x = 352;
                enemy[1].y = 196;
                enemy[1].enemyno = 7;
                enemy[2].x = 448;
                enemy[2].y = 196;
                enemy[2].enemyno = 8;
                enemy[2].shagamif = 1;
                player.stageenemy = 3;
                player.stageenemyd = 3;
            }
            else if (player.stage == 10)
            {
                // The loop sets shagamif 2 for all four enemies. Afterwards enemy 2 is overridden
                // to 1 and enemy 3 to 4, while enemies 0 and 1 keep 2.
                for (int i = 0; i < 4; i++)        //生徒
                {
                    enemy[i].kind = 3;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 85;
                    enemy[i].ap = 18;
                    enemy[i].dp = 10;
                    enemy[i].shagamif = 2;
                }
                enemy[0].x = 256;
                enemy[0].y = 196;
                enemy[0].enemyno = 1;
                enemy[1].x = 256;
                enemy[1].y = 382;
                enemy[1].enemyno = 10;
                enemy[2].x = 448;
                enemy[2].y = 196;
                enemy[2].enemyno = 11;
                enemy[2].shagamif = 1;
                enemy[3].x = 512;
                enemy[3].y = 196;
                enemy[3].enemyno = 9;
                enemy[3].shagamif = 4;
                player.stageenemy = 4;
                player.stageenemyd = 4;
            }
            else if (player.stage == 11)
            {
                
            }
            else if (player.stage == 12)
            {
                // Stage 12 uses kind 4 with hp 100, ap 24 and dp 20. Enemies 0 and 1 face dir 1
                // and enemies 2 and 3 keep the loop's dir 2.
                for (int i = 0; i < 4; i++)        //生徒
                {
                    enemy[i].kind = 4;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                    enemy[i].hp = 100;
                    enemy[i].ap = 24;
                    enemy[i].dp = 20;
                }
                enemy[0].x = 320;
                enemy[0].y = 256;
                enemy[0].enemyno = 1;
                enemy[0].dir = 1;
                enemy[1].x = 320;
                enemy[1].y = 288;
                enemy[1].enemyno = 2;
                enemy[1].dir = 1;
                enemy[2].x = 384;
                enemy[2].y = 256;
                enemy[2].enemyno = 3;
                enemy[3].x = 384;
                enemy[3].y = 288;
                enemy[3].enemyno = 5;
                player.stageenemy = 4;
                player.stageenemyd = 4;
                obj[0].state = 1;        //テーブル
                obj[0].kind = 9;
                obj[0].dir = 1;
                obj[0].x = 160;
                obj[0].y = 256;
            }
            else if (player.stage == 13)
            {
                // The two conditions are complementary, so exactly one branch runs. For example,
                // with highstage 13 all four enemies spawn, and with highstage 14 only enemy 0
                // does.
                if (player.highstage <= player.stage)
                {
                    for (int i = 0; i < 4; i++)        //生徒
                    {
                        enemy[i].kind = 4;
                        enemy[i].dir = 1;
                        enemy[i].enemyno = i + 1;
                        enemy[i].count = i * 10;
                        enemy[i].state = 1;
                        enemy[i].hp = 120;
                        enemy[i].ap = 26;
                        enemy[i].dp = 22;
                    }
                    // After the loop, enemy 0 is overridden from the shared 120 hp, 26 ap and 22
                    // dp to 350, 30 and 26, and its dir is changed from 1 to 2.
                    enemy[0].x = 448;
                    enemy[0].y = 256;
                    enemy[0].enemyno = 7;
                    enemy[0].hp = 350;
                    enemy[0].ap = 30;
                    enemy[0].dp = 26;
                    enemy[0].dir = 2;
                    enemy[1].x = 256;
                    enemy[1].y = 224;
                    enemy[1].enemyno = 2;
                    enemy[1].shagamif = 1;
                    enemy[2].x = 544;
                    enemy[2].y = 320;
                    enemy[2].enemyno = 3;
                    enemy[2].shagamif = 2;
                    enemy[3].x = 384;
                    enemy[3].y = 352;
                    enemy[3].enemyno = 4;
                    enemy[3].shagamif = 3;
                    player.stageenemy = 4;
                    player.stageenemyd = 4;
                }
                else if (player.stage < player.highstage)
                {
                    // Here the loop sets only kind, dir, enemyno, count and state. hp, ap and dp
                    // come solely from the explicit assignments after it, and enemyno 1 is
                    // overwritten with 7, matching enemy 0 in the four-enemy branch.
                    for (int i = 0; i < 1; i++)        //生徒
                    {
                        enemy[i].kind = 4;
                        enemy[i].dir = 1;
                        enemy[i].enemyno = i + 1;
                        enemy[i].count = i * 10;
                        enemy[i].state = 1;
                    }
                    enemy[0].x = 448;
                    enemy[0].y = 256;
                    enemy[0].enemyno = 7;
                    enemy[0].hp = 350;
                    enemy[0].ap = 30;
                    enemy[0].dp = 26;
                    enemy[0].dir = 2;
                    player.stageenemy = 1;
                    player.stageenemyd = 1;
                }
            }
            else if (player.stage == 14)
            {
                // Stages 14 to 17 share this pattern: the loop sets common fields, and each
                // enemy's hp, ap, dp and final enemyno are assigned one by one afterwards.
                for (int i = 0; i < 1; i++)        //生徒
                {
                    enemy[i].kind = 4;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                }
                enemy[0].x = 448;
                enemy[0].y = 256;
                enemy[0].enemyno = 8;
                enemy[0].hp = 360;
                enemy[0].ap = 33;
                enemy[0].dp = 28;
                player.stageenemy = 1;
                player.stageenemyd = 1;
            }
            else if (player.stage == 15)
            {
                // Stage 15 activates two slots, each with its own stats: 350, 32 and 26 for slot
                // 0, and 370, 34 and 30 for slot 1.
                for (int i = 0; i < 2; i++)        //生徒
                {
                    enemy[i].kind = 4;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                }
                enemy[0].x = 448;
                enemy[0].y = 256;
                enemy[0].enemyno = 9;
                enemy[0].hp = 350;
                enemy[0].ap = 32;
                enemy[0].dp = 26;
                enemy[1].x = 480;
                enemy[1].y = 320;
                enemy[1].enemyno = 10;
                enemy[1].hp = 370;
                enemy[1].ap = 34;
                enemy[1].dp = 30;
                player.stageenemy = 2;
                player.stageenemyd = 2;
            }
            else if (player.stage == 16)
            {
                for (int i = 0; i < 1; i++)        //生徒
                {
                    enemy[i].kind = 4;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                }
                enemy[0].x = 448;
                enemy[0].y = 256;
                enemy[0].enemyno = 11;
                enemy[0].hp = 380;
                enemy[0].ap = 36;
                enemy[0].dp = 32;
                player.stageenemy = 1;
                player.stageenemyd = 1;
            }
            else if (player.stage == 17)        //最終決戦
            {
                for (int i = 0; i < 1; i++)        //生徒
                {
                    enemy[i].kind = 4;
                    enemy[i].dir = 2;
                    enemy[i].enemyno = i + 1;
                    enemy[i].count = i * 10;
                    enemy[i].state = 1;
                }
                enemy[0].x = 448;
                enemy[0].y = 256;
                // enemyno 0 is also used for stage 3's single enemy. hp 600 is the highest fixed
                // hp in the stage list.
                enemy[0].enemyno = 0;
                enemy[0].hp = 600;
                enemy[0].ap = 42;
                enemy[0].dp = 35;
                player.stageenemy = 1;
                player.stageenemyd = 1;
            }

            // Called last, after the player fields, every pool and the stage layout have been set.
            StatusInit();
        }

        /// <summary>
        /// Writes the whole gameData object to the save file as XML. player fields are not written
        /// directly; only what is already in gameData is saved.
        /// </summary>
        void SaveGameData(StorageDevice device)
        {

            // Both save and load build the same container name and file name, so a change to
            // either string must be made in both methods.
            StorageContainer container = device.OpenContainer("龍炎高校伝説Savedata");
            string filename = Path.Combine(container.Path, "DragonframeSavedata.xml");
            FileStream stream;
            // player.nosavef is set to 1 by LoadGameData when no save file existed, which selects
            // the branch that can create the file.
            if (player.nosavef == 1)
            {
                // FileMode.OpenOrCreate creates the file if it does not exist, so this path works
                // for a first save.
                stream = File.Open(filename, FileMode.OpenOrCreate);
            }
            else
            {
                // FileMode.Truncate requires the file to exist, otherwise File.Open throws
                // FileNotFoundException. It sets the file length to zero before the serializer
                // writes, so no bytes from an earlier save remain after the new XML.
                stream = File.Open(filename, FileMode.Truncate, FileAccess.Write);
                
            }
            // XmlSerializer writes the public fields and properties of GameData. Any GameData
            // member it cannot serialize makes this constructor or the call below throw.
            XmlSerializer serializer = new XmlSerializer(typeof(GameData));
            serializer.Serialize(stream, this.gameData);

            // The stream is closed before the container is disposed, the reverse of the order in
            // which they were opened.
            stream.Close();
            container.Dispose();
        }

        /// <summary>
        /// Fills gameData from the save file if one exists. If it does not, both gameData and the
        /// player's persistent fields are set to matching defaults.
        /// </summary>
        void LoadGameData(StorageDevice device)
        {
            StorageContainer container = device.OpenContainer("龍炎高校伝説Savedata");
            string filename = Path.Combine(container.Path, "DragonframeSavedata.xml");
            // A missing file is treated as a new game rather than an error.
            if (!File.Exists(filename))
            {
                // Defaults mirror the player values set below: highstage 1, mhp 50, ap 6, dp 6 and
                // no gold or skills. langmax and bearmax exist only on gameData and are zeroed
                // here.
                gameData.langmax = 0;
                gameData.highstagemax = 1;
                gameData.goldmax = 0;
                gameData.mhpmax = 50;
                gameData.apmax = 6;
                gameData.dpmax = 6;
                gameData.skill1max = 0;
                gameData.skill2max = 0;
                gameData.skill3max = 0;
                gameData.skill4max = 0;
                gameData.skill5max = 0;
                gameData.skill6max = 0;
                gameData.skill7max = 0;
                gameData.skill8max = 0;
                gameData.bearmax = 0;
                
                player.highstage = 1;
                player.gold = 0;
                player.mhp = 50;
                player.ap = 6;
                player.dp = 6;
                player.skill1 = 0;
                player.skill2 = 0;
                player.skill3 = 0;
                player.skill4 = 0;
                player.skill5 = 0;
                player.skill6 = 0;
                player.skill7 = 0;
                player.skill8 = 0;
                // Setting nosavef to 1 is what makes the next SaveGameData call use OpenOrCreate
                // instead of Truncate.
                player.nosavef = 1;

                
                // The container is disposed on this branch too, since no stream was opened.
                container.Dispose();
            }
            else
            {
                // The file is known to exist from the check above, and it is opened read-only.
                FileStream stream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Read);

                XmlSerializer serializer = new XmlSerializer(typeof(GameData));
                // Only gameData is replaced; player fields such as highstage and gold stay
                // unchanged here and must be copied from gameData elsewhere. nosavef is not set on
                // this branch. A malformed file still throws, but the stream and container are
                // closed first.
                try
                {
                    // The cast assumes the XML root was written as GameData by SaveGameData. A
                    // file of a different shape makes Deserialize throw InvalidOperationException.
                    this.gameData = (GameData)serializer.Deserialize(stream);
                }
                finally
                {
                    stream.Close();
                    container.Dispose();
                }
            }
        }
    }
}
