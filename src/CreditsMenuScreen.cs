namespace AntMission
{
    /// <summary>
    /// The credits, with a Back entry that closes them, as cancel does.
    /// </summary>
    class CreditsMenuScreen : MenuScreen
    {
        public CreditsMenuScreen()
            : base("Credits")
        {
            MenuEntry backMenuEntry = new MenuEntry("Back");
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
        }
    }
}
