/*
 * Shows a fixed help text as a popup: the screens beneath stay drawn, Draw darkens them and
 * centres the text, and select or cancel closes it with a short fade.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace AntMission
{
    /// <summary>
    /// A popup that tells how to play, drawn in the menu font over the darkened screen beneath
    /// it. Select or cancel closes it.
    /// </summary>
    class HowToScreen : GameScreen
    {
        #region Fields

        const string message =
            "How To Play\n\n" +
            "Carry the berries from the pile on the left\n" +
            "to the right. Ten berries clear a level;\n" +
            "clear ten levels to win.\n\n" +
            "Rain falls in the four middle columns:\n" +
            "an ant caught in a splash dies.\n\n" +
            "Move: D-Pad, shoulder buttons, X and B,\n" +
            "or either stick.\n" +
            "Start pauses the game. In the full version\n" +
            "Back switches between the 3D and LCD looks.";

        #endregion

        #region Initialization

        public HowToScreen()
        {
            // Being a popup keeps coveredByOtherScreen false for the screens beneath, so
            // ScreenManager goes on drawing them instead of hiding them.
            IsPopup = true;

            // Non-zero off time makes ExitScreen fade the popup out rather than remove it at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // With a null ControllingPlayer any of the four players can close it; playerIndex is
            // not used.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) ||
                input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // TransitionAlpha climbs from 0 to 255 as the popup comes on, so the darkening and the
            // text fade in together.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // For example, a 600x400 text in the 1280x720 viewport starts at (340, 160).
            Vector2 textPosition = (viewportSize - font.MeasureString(message)) / 2;

            spriteBatch.Begin();
            spriteBatch.DrawString(font, message, textPosition, new Color(255, 255, 255, (int)TransitionAlpha));
            spriteBatch.End();
        }

        #endregion
    }
}
