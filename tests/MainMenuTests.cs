/*
 * Checks the main menu from a fresh harness by keyboard presses sent to the focused screen. It
 * covers the screens and view size the game starts with, the list of entries in a trial, the
 * selection wrapping at both ends, and where Tell-A-Friend and Cancel lead. Sign-ins and messages
 * are read back from the signed-in profiles and from standard output.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AntMission.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void StartsOnTheMainMenuOverTheBackground()
        {
            using (GameHarness game = new GameHarness())
            {
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) },
                             game.Screens.GetScreens().Select(s => s.GetType()));
                // After the harness's first frames the viewport is 1280 by 720.
                Assert.Equal(1280, game.Game.GraphicsDevice.Viewport.Width);
                Assert.Equal(720, game.Game.GraphicsDevice.Viewport.Height);
                Assert.Equal(new[] { "Play Game", "Tell-A-Friend", "How-To-Play", "Purchase", "Credits", "Exit" },
                             GameHarness.EntryTexts(game.WaitFor<MainMenuScreen>()));
            }
        }

        [Fact]
        public void UpFromTheFirstEntryWrapsToExitAndDownWrapsBack()
        {
            using (GameHarness game = new GameHarness())
            {
                // From Play Game, Up wraps to the last entry, Exit, which asks for confirmation in
                // a message box.
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                Assert.IsType<MessageBoxScreen>(game.Focused);

                game.Press(Keys.Escape);
                game.WaitFor<MainMenuScreen>();
                // Escape closed the box without exiting; Down from Exit wraps to Play Game.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                // Play Game with nobody signed in asks for a sign-in.
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
            }
        }

        [Fact]
        public void TellAFriendSignsInToLiveThenSendsTheMessage()
        {
            using (GameHarness game = new GameHarness())
            {
                // Tell-A-Friend first asks for a LIVE sign-in, and the second Enter sends the
                // message.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.True(Gamer.SignedInGamers[PlayerIndex.One].IsSignedInToLive);

                Assert.Contains("Message from " + Gamer.SignedInGamers[PlayerIndex.One].Gamertag + ": Check out", GameHarness.Output(() => game.Press(Keys.Enter)));
            }
        }

        [Fact]
        public void CancelAsksToExitAndAcceptingEndsTheGame()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Press(Keys.Escape);
                Assert.IsType<MessageBoxScreen>(game.Focused);

                bool exiting = false;
                // Accepting the box asks the game to exit, which raises Exiting.
                game.Game.Exiting += (sender, e) => exiting = true;
                game.Press(Keys.Enter);
                Assert.True(exiting);
            }
        }
    }
}
