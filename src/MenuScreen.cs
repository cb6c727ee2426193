#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace AntMission
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;
        ContentManager content;

        // Rectangle for setting the position of background images

        Rectangle fullScreen = new Rectangle(0, 0, 1280, 720);
        Texture2D menuBackground;
        Texture2D antBackground;

        // Audio Fields

        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;
        AudioCategory soundCat;
        Settings volumeCont;

        #endregion

        #region Properties


        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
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

            // load graphic files for the menu screens
            menuBackground = content.Load<Texture2D>(@"Menu\am_menu_bck");
            antBackground = content.Load<Texture2D>(@"Menu\AntBackground");

            // Load component for volume settings
            volumeCont = FindComponent<Settings>();
            // The Default category takes the saved Settings volume at load, so menu cues start at
            // the player's chosen level.
            soundCat = audioEngine.GetCategory("Default");
            soundCat.SetVolume(volumeCont.VolumeLevel);

            base.LoadContent();
        }


        /// <summary>
        /// Unload the menu's graphics and the audio engine and banks it made.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
            audioEngine.Dispose();
            waveBank.Dispose();
            soundBank.Dispose();
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Wraps around, e.g. with six entries, moving up from 0 selects 5.
                selectedEntry--;

                // Plays the menu cue

                try
                {
                    // Cue failures are swallowed so that missing audio never blocks menu
                    // navigation.
                    soundBank.PlayCue("menutick");
                }
                catch { }

                // If moving off the top of the menu entries then move to the last one

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                // Wraps the other way: moving down from the last entry selects 0.
                selectedEntry++;

                // Plays the menu cue

                try
                {
                    soundBank.PlayCue("menutick");
                }
                catch { }

                // If moving off the bottom of the menu entries then move to the first one

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.
            PlayerIndex playerIndex;

            // Select is tested before cancel, so a frame that reports both only selects.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Dispatches on the current selectedEntry; HandleInput passes the same value as
            // entryIndex.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {

            // Plays the cancel cue

            try
            {
                soundBank.PlayCue("back");
            }
            catch { }

            // The cancel cue is started before the screen begins leaving.
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// Unlike HandleInput, this method is called regardless of whether the screen
        /// is active, hidden, or in the middle of a transition.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base update runs first so that IsActive and the transition state are current
            // before the entries use them.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only an active screen shows a selection; a covered or transitioning menu draws
                // every entry unselected.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }


            try
            {
                // This is reapplied every frame, so a volume change made in the pause menu is
                // heard at once; audio errors are ignored.
                soundCat.SetVolume(volumeCont.VolumeLevel);
            }
            catch { }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Set graphics stuff

            Rectangle viewport = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // The first entry sits 125 pixels above the centre of the title-safe area; later
            // entries stack downward by their heights.
            Vector2 position = new Vector2(viewport.Center.X, viewport.Center.Y - 125);


            // Work out where the menu stands compared to its size

            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Set position of menu depending on its state

            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;


            // Start drawing all menu components
            spriteBatch.Begin();

            // Both images fill 1280x720; the menu background is drawn second and covers the ant
            // image except where it is transparent.
            spriteBatch.Draw(antBackground, fullScreen, Color.White);
            spriteBatch.Draw(menuBackground, fullScreen, Color.White);

            // Draw the menu title
            Vector2 titlePosition = new Vector2(viewport.Center.X, viewport.Top + 60);
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            // The title fades with the screen by taking TransitionAlpha as its alpha.
            Color titleColor = new Color(192, 192, 192, (int)TransitionAlpha);
            float titleScale = 1.25f;

            // The title slides up by as much as 100 px while off screen.
            titlePosition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);


            // Draw each menu entry

            foreach (MenuEntry menuEntry in menuEntries)
            {
                // Entries are compared by reference, so only the object at selectedEntry is drawn
                // highlighted.
                bool isSelected = IsActive && (menuEntry == menuEntries[selectedEntry]);

                string text = menuEntry.Text;

                // Subtracting half the text width centres each entry on the viewport's centre
                // line.
                Vector2 origin = font.MeasureString(text) / 2;

                // Draw each menu item
                menuEntry.Draw(this, new Vector2(position.X - origin.X, position.Y), isSelected, gameTime);

                // How far down to draw the next menu item (x distance is fine)
                position.Y += menuEntry.GetHeight(this);
            }


            spriteBatch.End();
        }


        private T FindComponent<T>()
        {
            // First throws if no component of type T is registered, so LoadContent needs a
            // Settings component in Game.Components.
            return ScreenManager.Game.Components.OfType<T>().First();
        }
        #endregion
    }
}
