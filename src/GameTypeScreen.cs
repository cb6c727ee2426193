#region Using Statements
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace AntMission
{
    /// <summary>
    /// Chooses the kind of game before it starts: Standard Play (gameType 1) spends a life on each
    /// death and records the score; Free Play (gameType 2) never loses lives and records nothing.
    /// A trial offers Standard Play only.
    /// </summary>
    class GameTypeScreen : MenuScreen
    {
        #region Fields

        string gamerTag;
        StorageDevice device;

        #endregion

        #region Initialization

        public GameTypeScreen(string gamerTag, StorageDevice device)
            : base("Game Type")
        {
            this.gamerTag = gamerTag;
            this.device = device;

            MenuEntry standardMenuEntry = new MenuEntry("Standard Play");
            standardMenuEntry.Selected += StandardMenuEntrySelected;
            MenuEntries.Add(standardMenuEntry);

            if (!Guide.IsTrialMode && !Guide.SimulateTrialMode)
            {
                MenuEntry freeMenuEntry = new MenuEntry("Free Play");
                freeMenuEntry.Selected += FreeMenuEntrySelected;
                MenuEntries.Add(freeMenuEntry);
            }
        }

        #endregion

        #region Menu Controls

        void StandardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(gamerTag, device, 1));
        }

        void FreeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(gamerTag, device, 2));
        }

        #endregion
    }
}
