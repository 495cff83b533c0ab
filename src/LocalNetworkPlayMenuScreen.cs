using System;

namespace DalvaVo
{
    /// <summary>
    /// The menu of local multiplayer games. The bubble game offers none, so its one entry goes
    /// back to the main menu, which left when this menu opened.
    /// </summary>
    public class LocalNetworkPlayMenuScreen : MenuScreen
    {
        public LocalNetworkPlayMenuScreen()
        {
            MenuEntries.Add("Back");
        }

        protected override void OnSelectEntry(int entryIndex)
        {
            OnCancel();
        }

        protected override void OnCancel()
        {
            if (IsExiting)
                return;
            ExitScreen();
            ScreenManager.AddScreen(new BubbleMainMenuScreen());
        }
    }

    /// <summary>
    /// The menu of LIVE games: like the local one, it only goes back to the main menu.
    /// </summary>
    public class LiveNetworkPlayMenuScreen : LocalNetworkPlayMenuScreen
    {
    }
}
