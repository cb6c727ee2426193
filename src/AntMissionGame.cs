#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace AntMission
{
    /// <summary>
    /// The game: a 1280x720 window whose screens are run by the ScreenManager, starting with the
    /// main menu over the background. Settings holds the sound volume that the screens share.
    /// </summary>
    public class AntMissionGame : Game
    {
        #region Fields

        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        /// <summary>
        /// Shared by every caller of RandomBetween.
        /// </summary>
        internal static Random Random = new Random();

        #endregion

        #region Initialization

        public AntMissionGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            Components.Add(new Settings(this));

            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new MainMenuScreen(), null);
        }

        #endregion

        #region Draw

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            // The screens draw through the ScreenManager component.
            base.Draw(gameTime);
        }

        #endregion

        /// <summary>
        /// A float from min up to, but not including, max.
        /// </summary>
        public static float RandomBetween(float min, float max)
        {
            return min + (float)Random.NextDouble() * (max - min);
        }

        static void Main()
        {
            using (AntMissionGame game = new AntMissionGame())
            {
                game.Run();
            }
        }
    }
}
