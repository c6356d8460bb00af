using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using dragonflame;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dragonflame.Tests
{
	/// <summary>
	/// Runs the real Game1 frame by frame with keys pressed as the SDL platform keeps them, on a
	/// fresh HOME so that saves go to a folder of the test's own.
	/// </summary>
	sealed class GameDriver : IDisposable
	{
		public Game1 Game;
		public string Home;
		public bool Exited;

		public GameDriver(GameData? save = null)
		{
			Home = Path.Combine(Path.GetTempPath(), "dragonflame-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Home);
			Environment.SetEnvironmentVariable("HOME", Home);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
			if (save != null)
			{
				WriteSave(save.Value);
			}
			Game = new Game1();
			Game.IsFixedTimeStep = false;
			Game.Exiting += (sender, args) => Exited = true;
			PressedKeys.Clear();
			Frames(1);
		}

		/// <summary>
		/// A save with a new game's stats, at the given progress and gold.
		/// </summary>
		public static GameData NewSave(int highstage, int gold)
		{
			GameData data = new GameData();
			data.highstagemax = highstage;
			data.goldmax = gold;
			data.mhpmax = 50;
			data.apmax = 6;
			data.dpmax = 6;
			return data;
		}

		static List<Keys> PressedKeys
		{
			get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		}

		public string SaveFile
		{
			get { return Path.Combine(Home, "Documents", "SavedGames", "龍炎高校伝説Savedata", "DragonframeSavedata.xml"); }
		}

		public void WriteSave(GameData data)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
			using (FileStream stream = File.Create(SaveFile))
			{
				new XmlSerializer(typeof(GameData)).Serialize(stream, data);
			}
		}

		public GameData ReadSave()
		{
			using (FileStream stream = File.OpenRead(SaveFile))
			{
				return (GameData)new XmlSerializer(typeof(GameData)).Deserialize(stream);
			}
		}

		public T Get<T>(string field)
		{
			return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
		}

		public void Call(string method)
		{
			typeof(Game1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Game, null);
		}

		public Character Player
		{
			get { return Get<Character>("player"); }
		}

		public Character[] Enemy
		{
			get { return Get<Character[]>("enemy"); }
		}

		public Character[] Obj
		{
			get { return Get<Character[]>("obj"); }
		}

		public int Frame
		{
			get { return Get<int>("frame"); }
		}

		public void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Game.RunOneFrame();
			}
		}

		public void Press(Keys key)
		{
			if (PressedKeys.Contains(key) == false)
			{
				PressedKeys.Add(key);
			}
		}

		public void Release(Keys key)
		{
			PressedKeys.Remove(key);
		}

		/// <summary>
		/// Holds the key for the given frames, then releases it for one frame.
		/// </summary>
		public void Tap(Keys key, int frames = 1)
		{
			Press(key);
			Frames(frames);
			Release(key);
			Frames(1);
		}

		/// <summary>
		/// From the title: fades in, loads with Z, starts with Z and waits out the fade.
		/// </summary>
		public void LoadAndStart()
		{
			Frames(55);
			Tap(Keys.Z);
			Tap(Keys.Z);
			Frames(55);
		}

		/// <summary>
		/// From the title to the first frame of stage play that takes input.
		/// </summary>
		public void PlayStage()
		{
			LoadAndStart();
			Frames(55);
			Tap(Keys.Z);
			Frames(110);
			Tap(Keys.Z);
			Frames(55);
			Frames(52 - Frame);
		}

		/// <summary>
		/// Holds Right until the next stage is set up, then waits for it to take input.
		/// </summary>
		public void WalkToNextStage()
		{
			int stage = Player.stage;
			Press(Keys.Right);
			for (int i = 0; i < 400 && Player.stage == stage; i++)
			{
				Frames(1);
			}
			Release(Keys.Right);
			Frames(52 - Frame);
		}

		public void Dispose()
		{
			PressedKeys.Clear();
			Game.Dispose();
			// Dispose shuts OpenAL down but leaves SoundEffect marked as initialized, so the next
			// game in this process could not start its audio.
			FieldInfo state = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
			state.SetValue(null, Enum.ToObject(state.FieldType, 0));
		}
	}
}
