#region Using Statements
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

#endregion

namespace AntMission
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    public class MainMenuScreen : MenuScreen
    {
        #region Fields
        ContentManager content;
        SignedInGamer gamer;
        /// <summary>
        /// Static, so a chosen device outlives this screen and is still known when the pause menu
        /// builds a new MainMenuScreen.
        /// </summary>
        static StorageDevice sDevice;
        /// <summary>
        /// Used both as the storage container name and as the file name inside that container.
        /// </summary>
        public readonly string HighScoresFilename;

        // Menu Entries

        MenuEntry highScoreMenuEntry;

        // Purchase State

        string purchaseState;

        // Audio Fields
        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base(" ")
        {

             HighScoresFilename = "AntMissionData";
            
          

            MenuEntry playGameMenuEntry = new MenuEntry("Play Game");
            MenuEntry tellFriendMenuEntry = new MenuEntry("Tell-A-Friend");
            MenuEntry howToMenuEntry = new MenuEntry("How-To-Play");
            // The label is left empty here; SetMenuText fills it according to trial mode.
            highScoreMenuEntry = new MenuEntry(string.Empty);
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");


            // Must run after highScoreMenuEntry exists, because it writes that entry's text.
            SetMenuText();


            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            tellFriendMenuEntry.Selected += TellFriendMenuEntrySelected;
            howToMenuEntry.Selected += HowToSelected;
            highScoreMenuEntry.Selected += HighScoreMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            // Exit shares the cancel path, which this class overrides to ask for confirmation
            // first.
            exitMenuEntry.Selected += OnCancel;


            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(tellFriendMenuEntry);
            MenuEntries.Add(howToMenuEntry);
            // The order of the adds is the on-screen order and the selection index.
            MenuEntries.Add(highScoreMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            TransitionOnTime = TimeSpan.FromSeconds(0.25);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

        }


        private void SetMenuText()
        {
            // This runs every frame from Update, so after a purchase the entry changes from
            // Purchase to High Scores without a restart.
            if (Guide.IsTrialMode || Guide.SimulateTrialMode)
                purchaseState = "Purchase";
            else
                purchaseState = "High Scores";

            highScoreMenuEntry.Text = purchaseState;
            
        }



        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            // load content from the content manager
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // Audio Initialization
            audioEngine = new AudioEngine(@"Content\Audio\AntMissionAudio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");


            base.LoadContent();
        }


        public override void UnloadContent()
        {
            audioEngine.Dispose();
            waveBank.Dispose();
            soundBank.Dispose();

            base.UnloadContent();
        }
        #endregion


        #region Update
        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            SetMenuText();
        }
        #endregion

        

        #region Menu Controls
        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Returns null when no profile is signed in on that controller.
            gamer = Gamer.SignedInGamers[e.PlayerIndex];

            // Play game if a gamer is signed in
            // Else sign a gamer on - ( When the new gamer is selected this menu entry will be relaunched with a signed in gamer )

            if (gamer == null)
            {
                // This means no gamer is signed so get one

                if (!Guide.IsVisible)
                {
                    // Opens a one-pane sign-in that does not require a Live profile.
                    Guide.ShowSignIn(1,false);
                }
            }
            else
            {
                // This means there is a gamer signed in so refresh any game details

                if (!Guide.IsVisible && gamer != null)
                {
                    // Check the trial mode before choosing the game type - can only be in Standard Play Mode

                    if (Guide.IsTrialMode || Guide.SimulateTrialMode)
                    {

                        // Trial play skips the storage selector; sDevice is passed as it stands
                        // and may be null.
                        ScreenManager.AddScreen(new GameTypeScreen(gamer.Gamertag, sDevice), e.PlayerIndex);

                    }
                    else if ((!Guide.IsVisible && sDevice == null) || !sDevice.IsConnected) //check the device is correct BEFORE adding the screen
                    {

                        // The selector is asynchronous: sDevice is set only when GetSDevice runs,
                        // not during this call.
                        try
                        {

                            //storage stuff

                            MyStorageState storageState = new MyStorageState();

                            Guide.BeginShowStorageDeviceSelector(GetSDevice, storageState);


                        }
                        catch { }


                    }


                    // Reached in full mode once a device is known; the select cue plays before the
                    // screen is added.
                    if (!Guide.IsVisible && sDevice != null)
                    {

                        // Plays the select cue

                        try
                        {
                            soundBank.PlayCue("select");
                        }
                        catch { }

                        ScreenManager.AddScreen(new GameTypeScreen(gamer.Gamertag, sDevice), e.PlayerIndex);
                    
                    }

                }
            }

        }


        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                // Any exception from building the credits screen is swallowed, leaving the main
                // menu in place.
                ScreenManager.AddScreen(new CreditsMenuScreen(), e.PlayerIndex);
            }
            catch { }
        }


        /// <summary>
        /// Event handler for when the How-To-Play menu entry is selected.
        /// </summary>
        void HowToSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HowToScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the Tell A Friend menu entry is selected.
        /// </summary>
        void TellFriendMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            try
            {
            gamer = Gamer.SignedInGamers[e.PlayerIndex];

            // Tell-A-Friend needs a Live profile, so sign-in is requested with online-only set.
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


        /// <summary>
        /// Event handler for when the High Scores menu entry is selected. Checks if purchase is needed, launches High Score screen if not.
        /// </summary>

        void HighScoreMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            try
            {
                gamer = Gamer.SignedInGamers[e.PlayerIndex];

                if (gamer == null)
                {

                    // Unlike Play Game, this is not guarded by Guide.IsVisible; any exception
                    // raised while the guide is open falls to the outer catch.
                    Guide.ShowSignIn(1, false);

                }
                else
                {

                    if (!Guide.IsVisible && gamer != null)
                    {
                        // Check the trial mode is off before jumping to the High Score screen


                        if (Guide.IsTrialMode || Guide.SimulateTrialMode)
                        {
                            // The marketplace opens only for profiles allowed to buy content;
                            // others are asked to sign in to Live.
                            if (gamer.Privileges.AllowPurchaseContent)
                            {
                                Guide.ShowMarketplace(e.PlayerIndex);
                            }
                            else
                            {
                                Guide.ShowSignIn(1, true);
                            }
                        }
                        else
                        {


                            // This is the same storage check as Play Game: the scores screen needs
                            // a device, which GetSDevice supplies later.
                            if ((!Guide.IsVisible && sDevice == null) || !sDevice.IsConnected)
                            {

                                try
                                {

                                    //storage stuff

                                    MyStorageState storageState = new MyStorageState();

                                    Guide.BeginShowStorageDeviceSelector(GetSDevice, storageState);


                                }
                                catch { }


                            }

                            if (!Guide.IsVisible && sDevice != null)
                            {
                                ScreenManager.AddScreen(new ScoreScreen(sDevice), e.PlayerIndex);
                            }

                        }

                    }

                }

            }
            catch { }

        }


        

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Overridden so that B or Exit asks before quitting instead of closing the screen.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to exit?");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }
        #endregion


        #region Storage Device

        //End State of my Storage Device

        private void GetSDevice(IAsyncResult result)
        {
            // The result is null when the player cancels the selector, hence the check below.
            sDevice = Guide.EndShowStorageDeviceSelector(result);  //this is the storage device that gets returned


            try
            {
                if (sDevice != null && sDevice.IsConnected)
                {
                    // Default scores are seeded only on a connected device; failures are swallowed
                    // and no file is written.
                    InitializeHighScores();
                }

            }
            catch
            { }
        }

        //INITIALIZE HIGH SCORES

        public void InitializeHighScores()
        {
            //Open up the saved settings and create a file if it doesn't exist


            StorageContainer container = sDevice.OpenContainer(HighScoresFilename);
            try
            {
                // Get the path of the save game

                string fullPath = Path.Combine(container.Path, HighScoresFilename);

                // Seeds only when the file is missing, so existing scores are never overwritten.
                if (!File.Exists(fullPath))
                {
                    // Create some dummy high scores for first load

                    HighScoreData data = new HighScoreData(10);

                    // Ten seed entries in rank order, from 2990 down to 250.
                    data.PlayerName[0] = "Tobin";
                    data.Score[0] = 2990;

                    data.PlayerName[1] = "Wren";
                    data.Score[1] = 2500;

                    data.PlayerName[2] = "Pike";
                    data.Score[2] = 2250;

                    data.PlayerName[3] = "Juno";
                    data.Score[3] = 2000;

                    data.PlayerName[4] = "Oskar";
                    data.Score[4] = 1500;

                    data.PlayerName[5] = "Nell";
                    data.Score[5] = 1250;

                    data.PlayerName[6] = "Fitz";
                    data.Score[6] = 1000;

                    data.PlayerName[7] = "Maple";
                    data.Score[7] = 750;

                    data.PlayerName[8] = "Quill";
                    data.Score[8] = 500;

                    data.PlayerName[9] = "Briar";
                    data.Score[9] = 250;

                    // Save the data into the storage container

                    SaveHighScores(container, data, HighScoresFilename);
                }
            }
            finally
            {
                // Disposing the container commits its writes to the device.
                container.Dispose();
            }


        }


        /// <summary>
        /// Defines a structure for holding a sDevice state as it is passed through the
        /// Begin/End device selector methods.
        /// </summary>

        public class MyStorageState
        {
            /// <summary>
            /// The selector callback receives this object as its state.
            /// </summary>
            public StorageDevice sDevice;
            
        }


        /// <summary>
        /// Represents high score data to be stored in a storage container
        /// </summary>
        [Serializable()]
        public struct HighScoreData
        {
            /// <summary>
            /// Parallel arrays: PlayerName[i] belongs to Score[i], and Count equals their length.
            /// </summary>
            public string[] PlayerName;
            public int[] Score;
            public int Count;

            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];

                Count = count;
            }
        }

        /// <summary>
        /// Saves the high score data as XML to the specified
        /// container with the given filename
        /// </summary>
        public static void SaveHighScores(StorageContainer container, HighScoreData data, string filename)
            
        {
           
            // Create the path to the save game
            string fullpath = Path.Combine(container.Path, filename);
            
            FileStream highScores = File.Open(fullpath, FileMode.OpenOrCreate);
            
            try
            {
               
                // Convert the object to XML data and put it in the stream

                XmlSerializer xml = new XmlSerializer(typeof(HighScoreData));
                // XmlSerializer writes the public fields, so all three are written.
                xml.Serialize(highScores, data);

            }
            finally
            {
                // Closing in finally releases the file even if serialization throws.
                highScores.Close();
            }

        }
        #endregion
    }
}
