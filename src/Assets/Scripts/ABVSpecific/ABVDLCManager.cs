/*
 * Fetches online DLC through the base class, then hides the restore and go-online buttons when
 * SteamManager reports that it is initialized.
 */
using ddNet.Logic.ABV.Model;
using Promises;
using I2.Loc;

namespace Assets.Scripts.ABVSpecific
{
    class ABVDLCManager : DLCManagerBase<Game, Player, Statistics>
    {
		public override void GetOnlineDLC()
		{
			base.GetOnlineDLC();
			if(SteamManager.Initialized)
			{
				restoreButton.gameObject.SetActive(false);
				goOnlineButton.gameObject.SetActive(false);
			}
		}
    }
}
