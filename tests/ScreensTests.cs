/*
 * Follows the main menu into the game, into How-To-Play and Credits and back, and to the high
 * score table, by keyboard through the harness. It also checks by reflection that a menu leaving
 * for good has disposed of the audio it loaded. That check is made at each class in its hierarchy
 * that declares its own audio fields.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AntMission.Tests
{
    public class ScreensTests
    {
        /// <summary>
        /// Whether the audio engine and banks that the screen made in the given class's
        /// LoadContent are all disposed.
        /// </summary>
        static bool AudioReleased(GameScreen screen, Type owner)
        {
            // GetField with NonPublic finds only fields declared on owner itself, so the audio of
            // MainMenuScreen and that of MenuScreen are checked separately.
            return new[] { "audioEngine", "waveBank", "soundBank" }.All(name =>
            {
                object audio = owner.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
                return (bool)audio.GetType().GetProperty("IsDisposed").GetValue(audio);
            });
        }

        [Fact]
        public void PlayGameInATrialSignsInThenChoosesStandardPlayAndStartsTheGame()
        {
            using (GameHarness game = new GameHarness())
            {
                MainMenuScreen mainMenu = game.WaitFor<MainMenuScreen>();
                game.Press(Keys.Enter);
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                // The first Enter only signed player one in, and the main menu stays on top.
                Assert.IsType<MainMenuScreen>(game.Focused);

                game.Press(Keys.Enter);
                GameTypeScreen gameType = game.WaitFor<GameTypeScreen>();
                // A trial offers only Standard Play.
                Assert.Equal(new[] { "Standard Play" }, GameHarness.EntryTexts(gameType));

                game.Press(Keys.Enter);
                GameplayScreen gameplay = game.WaitFor<GameplayScreen>();
                Assert.Equal(PlayerIndex.One, gameplay.ControllingPlayer);
                Assert.Equal(1, GameHarness.Field<int>(gameplay, "gameType"));
                // The gameplay screen replaces every other screen, the background included, and
                // the main menu's audio has been released.
                Assert.Equal(new[] { gameplay }, game.Screens.GetScreens());
                Assert.True(AudioReleased(mainMenu, typeof(MainMenuScreen)));
                Assert.True(AudioReleased(mainMenu, typeof(MenuScreen)));
            }
        }

        [Fact]
        public void HowToPlayAndCreditsOpenAndClose()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.IsType<HowToScreen>(game.Focused);
                game.Press(Keys.Escape);
                game.WaitGone<HowToScreen>();

                // The selection stays on How-To-Play, so two Downs reach Credits.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                CreditsMenuScreen credits = game.WaitFor<CreditsMenuScreen>();
                Assert.Equal(new[] { "Back" }, GameHarness.EntryTexts(credits));
                game.Press(Keys.Enter);
                game.WaitGone<CreditsMenuScreen>();
                Assert.IsType<MainMenuScreen>(game.Focused);
                Assert.True(AudioReleased(credits, typeof(MenuScreen)));
            }
        }

        [Fact]
        public void HighScoresInTheFullVersionShowTheTableTheStorageSelectionSeeded()
        {
            using (GameHarness game = new GameHarness(trial: false))
            {
                // Three Ups from Play Game wrap to Exit, then to Credits, then to entry 3, which
                // the full version names High Scores.
                game.Press(Keys.Up);
                game.Press(Keys.Up);
                game.Press(Keys.Up);
                Assert.Equal("High Scores", GameHarness.EntryTexts(game.WaitFor<MainMenuScreen>())[3]);
                // The first Enter signs player one in, and the second opens the table.
                game.Press(Keys.Enter);
                game.Press(Keys.Enter);

                var scores = GameHarness.EntryTexts(game.WaitFor<ScoreScreen>());
                Assert.Equal(10, scores.Count);
                // Each entry reads as rank, name and score, ten rows taken from the table that the
                // storage selection seeded.
                Assert.Equal("1. Tobin  2990", scores[0]);
                Assert.Equal("10. Briar  250", scores[9]);
            }
        }
    }
}
