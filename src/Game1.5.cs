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
		}
    }
}
