// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (a sign-in service), which MonoGame
// does not have. Only the members the game calls: there is no sign-in pane, no system guide and
// no storage device selector here, so a local profile is signed in on each connected pad and the
// one storage device is chosen at once.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game) : base(game)
		{
		}
	}

	public class Gamer
	{
		public static SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
	}

	public class SignedInGamer : Gamer
	{
	}

	public class SignedInGamerCollection
	{
		Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

		/// <summary>
		/// null where nobody is signed in on that pad.
		/// </summary>
		public SignedInGamer this[PlayerIndex index]
		{
			get
			{
				SignedInGamer gamer;
				gamers.TryGetValue(index, out gamer);
				return gamer;
			}
		}

		internal void SignIn(PlayerIndex index)
		{
			if (gamers.ContainsKey(index) == false)
			{
				gamers[index] = new SignedInGamer();
			}
		}
	}

	public static class Guide
	{
		/// <summary>
		/// There is no system guide here, so it is never shown.
		/// </summary>
		public static bool IsVisible
		{
			get { return false; }
		}

		/// <summary>
		/// Signs a local profile in on each connected pad that has none.
		/// </summary>
		public static void ShowSignIn(int paneCount, bool onlineOnly)
		{
			for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
			{
				if (GamePad.GetState(index).IsConnected)
				{
					Gamer.SignedInGamers.SignIn(index);
				}
			}
		}

		/// <summary>
		/// There is no selector: the one device is chosen, so the request is already completed.
		/// </summary>
		public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
		{
			return new SelectorResult(new StorageDevice(), state);
		}

		public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
		{
			return ((SelectorResult)result).Device;
		}

		class SelectorResult : IAsyncResult
		{
			public StorageDevice Device;
			object state;

			public SelectorResult(StorageDevice device, object state)
			{
				Device = device;
				this.state = state;
			}

			public object AsyncState
			{
				get { return state; }
			}

			public WaitHandle AsyncWaitHandle
			{
				get { return new ManualResetEvent(true); }
			}

			public bool CompletedSynchronously
			{
				get { return true; }
			}

			public bool IsCompleted
			{
				get { return true; }
			}
		}
	}
}
