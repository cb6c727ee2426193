/*
 * A popup pause menu drawn over the running game. It reuses the audio objects and Settings it is
 * given, and plays its own select cue through the passed sound bank. Every Update calls
 * SetMenuText, which rebuilds the purchase and volume labels from the trial state and the local
 * volume value. OnVolume steps that value and writes it back into Settings. Quitting asks for
 * confirmation and then loads a fresh main menu behind a background screen.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace AntMission
{
    /// <summary>
    /// The pause menu comes up over the top of the game
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {

        /// <summary>
        /// These two entries are kept as fields because SetMenuText rewrites their text every
        /// frame. They start empty until the first SetMenuText call.
        /// </summary>
        MenuEntry purchaseEntry;
        MenuEntry volumeEntry;

        String purchaseState;
        /// <summary>
        /// Working copy of the volume, taken from the settings once in the constructor; only
        /// OnVolume changes it afterwards.
        /// </summary>
        float volumeLevel;

        Settings gameSettings;


        // Audio Fields

        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;


        SignedInGamer gamer;

      
        #region Initialization   
        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen(AudioEngine audEngine, WaveBank wavBank, SoundBank sndBank, Settings gSettings)
            : base(" ")
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.            
            IsPopup = true;
            // These objects are stored, not created, and this class never disposes them.
            gameSettings = gSettings;
            audioEngine = audEngine;
            soundBank = sndBank;
            waveBank = wavBank;

            
            volumeLevel = gameSettings.VolumeLevel;

            
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry tellFriendMenuEntry = new MenuEntry("Tell-A-Friend");
            MenuEntry howToMenuEntry = new MenuEntry("How-To-Play");
            purchaseEntry = new MenuEntry(string.Empty);
            volumeEntry = new MenuEntry(string.Empty);
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");


            // Must run after purchaseEntry and volumeEntry are created, since it writes their
            // Text.
            SetMenuText();

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            tellFriendMenuEntry.Selected += OnTellAFriend;
            howToMenuEntry.Selected += OnHowTo;
            purchaseEntry.Selected += OnPurchase; 
            volumeEntry.Selected += OnVolume;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(tellFriendMenuEntry);
            MenuEntries.Add(howToMenuEntry);
            MenuEntries.Add(purchaseEntry);
            MenuEntries.Add(volumeEntry);
            MenuEntries.Add(quitGameMenuEntry);

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }


        /// <summary>
        /// In trial mode the purchase label reads "Purchase Game", otherwise "Thank You!". Volume 0
        /// shows "Off", 1 or more shows "Max", and anything between is printed as the number, for
        /// example 0.6.
        /// </summary>
        private void SetMenuText()
        {

            // Set the state of the purchase menu

            if (Guide.IsTrialMode || Guide.SimulateTrialMode)
                purchaseState = "Purchase Game";
            else
                purchaseState = "Thank You!";

            purchaseEntry.Text = purchaseState;

            // Set the volume menu state

            if (volumeLevel == 0f)
            {
                volumeEntry.Text = "Sfx Volume: Off";
            }
            else if (volumeLevel >= 1f)
            {
                volumeEntry.Text = "Sfx Volume: Max";
            }
            else
            {
                volumeEntry.Text = "Sfx Volume: " + volumeLevel;
            }

        }

        #endregion


        #region Update

        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// </summary>

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Rebuilding the labels each frame lets the purchase label change after a purchase
            // made from the marketplace. It also shows a volume change on the next frame.
            SetMenuText();

        }

        #endregion


        #region Menu Controls
        
        private void OnHowTo(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HowToScreen(), e.PlayerIndex);
        }

            /// <summary>
            /// Each press moves up one step and wraps: 0 → 0.2 → 0.4 → 0.6 → 0.8 → 1 → 0. The
            /// stored floats sit just above the double literals they are tested against; for
            /// example 0.8f is about 0.80000001, so it still meets "&gt;= .8" and goes to 1. A
            /// starting value strictly between 0 and 0.2 matches no branch and is left unchanged.
            /// </summary>
            private void OnVolume(object sender, PlayerIndexEventArgs e)
            {
                if (volumeLevel >= 1)
                {
                    volumeLevel = 0f;
                }
                else if (volumeLevel >= .8)
                {
                    volumeLevel = 1f;
                }
                else if (volumeLevel >= .6)
                {
                    volumeLevel = .8f;
                }
                else if (volumeLevel >= .4)
                {
                    volumeLevel = .6f;
                }
                else if (volumeLevel >= .2)
                {
                    volumeLevel = .4f;
                }
                else if (volumeLevel == 0f)
                {
                    volumeLevel = .2f;
                }

                // Writing into the shared Settings keeps the new level after this screen closes.
                // MenuScreen.Update reapplies the Settings component's VolumeLevel to its audio
                // category every frame.
                gameSettings.VolumeLevel = volumeLevel;

                // Plays the select cue

                try
                {
                    soundBank.PlayCue("select");
                }
                catch { }
            }


            private void OnTellAFriend(object sender, PlayerIndexEventArgs e)
            {

                try
                {
                    gamer = Gamer.SignedInGamers[e.PlayerIndex];

                    // Sending a message needs a Live sign-in, so without one the sign-in guide
                    // opens in its online-only form. The guide is only shown while it is not
                    // already visible, and any exception from these guide calls is swallowed.
                    if (gamer == null || !gamer.IsSignedInToLive)
                    {
                        // Sign in

                        if (!Guide.IsVisible)
                        {
                            Guide.ShowSignIn(1, true);
                        }
                    }
                    else
                    {
                        if (!Guide.IsVisible && gamer != null)
                        {
                            Guide.ShowComposeMessage(e.PlayerIndex, "Check out Ant Mission - It's a cool, retro Indie game!", null);
                        }
                    }
                }

                catch
                {
                }
            }


        // This event handler asks the user if they want to quit the game

        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit this game?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            // The confirmation box is owned by this screen's ControllingPlayer, not by the player
            // index from the event.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        // This event handler restarts the game when the user confirms

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Confirming does more than close the popup: it loads a new BackgroundScreen and
            // MainMenuScreen through LoadingScreen.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        
            private void OnPurchase(object sender, PlayerIndexEventArgs e)
            {
                try
                {
                    gamer = Gamer.SignedInGamers[e.PlayerIndex];
                    
                    // Buying also needs a Live sign-in; without one, the sign-in guide is shown
                    // instead.
                    if (gamer == null || !gamer.IsSignedInToLive)
                    {
                        
                        Guide.ShowSignIn(1, true);
                    }
                    else
                    {

                        if (!Guide.IsVisible && gamer != null)
                        {
                            // When the game is fully owned, this entry does nothing, matching its
                            // "Thank You!" label.
                            if (Guide.IsTrialMode || Guide.SimulateTrialMode)
                            {
                                Guide.ShowMarketplace(e.PlayerIndex); 
                            }
                        }
                    }
                }

                catch { }

            }

        #endregion

        #region Draw


        /// <summary>
        /// Draws the pause menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darken down any other screens that were drawn beneath the pause menu.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);


            // Draw the menu structure on top of it.
            base.Draw(gameTime);
        }
        #endregion
    }
}
