/*
 * Plays a started game, checking berries, rain, lives, scoring, saved high scores and the pause
 * menu. Each test builds its own GameHarness, and Start takes it from the main menu to a
 * GameplayScreen by keyboard. From there the tests bypass the frame loop: they hand pad presses
 * straight to the screen, call its Update with chosen amounts of time through Advance, and read
 * its private fields by reflection. Rain is steered by swapping the static AntMissionGame.Random
 * between two fixed sources, one that starts no drops and one that starts them over column 3. Once
 * a game ends, WaitFor runs real frames until the main menu is back.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AntMission.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// RandomBetween always lands on the same value: 0 starts no rain; 0.5 starts every drop
        /// it can, in column 3.
        /// </summary>
        class FixedRandom : Random
        {
            readonly double value;
            public FixedRandom(double value) { this.value = value; }
            /// <summary>
            /// Every NextDouble call returns the value given to the constructor, whatever came
            /// before.
            /// </summary>
            public override double NextDouble() { return value; }
        }

        /// <summary>
        /// Static and without state, so one instance serves every test; AntMissionGame.Random is
        /// static too, and the assembly attribute in the harness keeps tests from running side by
        /// side over it.
        /// </summary>
        static readonly Random NoRain = new FixedRandom(0);
        static readonly Random RainInColumnThree = new FixedRandom(0.5);

        /// <summary>
        /// Play Game (sign-in, then the game type screen), the entry of that game type, and the
        /// loading screen, by keyboard from the main menu.
        /// </summary>
        static GameplayScreen Start(GameHarness game, int gameType)
        {
            // Set before any key is pressed, so the first gameplay updates start no rain whatever
            // the harness's fresh Random would have drawn.
            AntMissionGame.Random = NoRain;
            // Nobody is signed in after the harness starts, so the first Enter on Play Game only
            // signs a local profile in; the second opens the game type screen.
            game.Press(Keys.Enter);
            game.Press(Keys.Enter);
            game.WaitFor<GameTypeScreen>();
            // In a trial the game type screen lists only Standard Play, so gameType 2 needs a
            // harness made with trial set to false.
            if (gameType == 2)
                game.Press(Keys.Down);
            game.Press(Keys.Enter);
            // The test does not wait for the screen to be fully on, because from here it steps the
            // screen itself and counts time only through what Advance passes.
            GameplayScreen gameplay = game.WaitFor<GameplayScreen>(fullyOn: false);
            // After this single 16 ms update the ant already holds a berry and nine are left, as
            // the first test checks.
            game.Advance(gameplay, 16);
            return gameplay;
        }

        static void Move(GameHarness game, GameplayScreen gameplay, Buttons button, int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                // Pad sets only the current pad state, so every call reads as a fresh press; 250
                // ms of game time follows each press before the next one.
                GameHarness.Pad(gameplay, button);
                game.Advance(gameplay, 250);
            }
        }

        static void CarryBerry(GameHarness game, GameplayScreen gameplay)
        {
            // Five steps right take a held berry across, and the score rises on the fifth; five
            // steps left bring the ant back, where it picks up the next berry.
            Move(game, gameplay, Buttons.DPadRight, 5);
            Move(game, gameplay, Buttons.DPadLeft, 5);
        }

        /// <summary>
        /// Walks to column 3 and waits there for the rain; returns the lives left after each of
        /// the drop's first three steps.
        /// </summary>
        static int[] DieInColumnThree(GameHarness game, GameplayScreen gameplay)
        {
            // The ant now stands in column 3, still holding a berry.
            Move(game, gameplay, Buttons.DPadRight, 3);
            AntMissionGame.Random = RainInColumnThree;
            // A zero-length update with the 0.5 source starts rain over the ant without moving any
            // drop.
            game.Advance(gameplay, 0);
            int[] lives = new int[3];
            for (int step = 0; step < 3; step++)
            {
                // Each 1500 ms update moves the drop one step; with a life to spare the expected
                // lives are 3, 3, 2, so the hit lands on the third step.
                game.Advance(gameplay, 1500);
                lives[step] = GameHarness.Field<int>(gameplay, "currentLives");
            }
            // Rain is turned off again before the death message runs out, so no new drop is
            // waiting when the ant walks out.
            AntMissionGame.Random = NoRain;
            // The death message, after which the ant is back at the berries.
            game.Advance(gameplay, 4000);
            return lives;
        }

        static void WinAllTenLevels(GameHarness game, GameplayScreen gameplay)
        {
            // Ten carries clear a level, as the first test traces; 4000 ms of game time then pass
            // before the next level's carries begin.
            for (int level = 1; level <= 10; level++)
            {
                for (int berry = 1; berry <= 10; berry++)
                    CarryBerry(game, gameplay);
                game.Advance(gameplay, 4000);
            }
        }

        static T Field<T>(GameplayScreen gameplay, string name)
        {
            return GameHarness.Field<T>(gameplay, name);
        }

        [Fact]
        public void TheAntCarriesBerriesAcrossAndTenClearALevel()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen gameplay = Start(game, 1);
                Assert.True(Field<bool>(gameplay, "gotFood"));
                Assert.Equal(9, Field<int>(gameplay, "foodLeft"));

                // Trace: the berry counts only on the fifth step right, scoring 10, and afterwards
                // the ant holds nothing.
                Move(game, gameplay, Buttons.DPadRight, 4);
                Assert.Equal(0, Field<int>(gameplay, "currentScore"));
                Move(game, gameplay, Buttons.DPadRight, 1);
                Assert.Equal(10, Field<int>(gameplay, "currentScore"));
                Assert.False(Field<bool>(gameplay, "gotFood"));

                // Back for the second berry; carries 2 to 9 follow, and the last five steps right
                // deliver the tenth berry, clearing level 1.
                Move(game, gameplay, Buttons.DPadLeft, 5);
                for (int berry = 2; berry <= 9; berry++)
                    CarryBerry(game, gameplay);
                Move(game, gameplay, Buttons.DPadRight, 5);

                Assert.Equal(2, Field<int>(gameplay, "currentLevel"));
                // Ten berries at 10 points each plus 100 for the cleared level; the new level
                // starts with ten berries, the ant count back at 0 and rainDelay at 1400.
                Assert.Equal(10 * 10 + 100, Field<int>(gameplay, "currentScore"));
                Assert.Equal(1400f, Field<float>(gameplay, "rainDelay"));
                Assert.Equal(10, Field<int>(gameplay, "foodLeft"));
                Assert.Equal(0, Field<int>(gameplay, "currentAnt"));
            }
        }

        [Fact]
        public void RainKillsOnItsThirdStepAndTheDeathWithNoLivesLeftEndsTheGame()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen gameplay = Start(game, 1);

                // The first death costs a life and 20 points, and the ant count goes back to 0.
                Assert.Equal(new[] { 3, 3, 2 }, DieInColumnThree(game, gameplay));
                Assert.Equal(-20, Field<int>(gameplay, "currentScore"));
                Assert.Equal(0, Field<int>(gameplay, "currentAnt"));

                // Two more deaths bring lives to 0 without ending the game; the ant with no lives
                // left still plays.
                DieInColumnThree(game, gameplay);
                DieInColumnThree(game, gameplay);
                Assert.Equal(0, Field<int>(gameplay, "currentLives"));
                Assert.False(Field<bool>(gameplay, "showGameLost"));

                // The fourth death, with no lives left, reads 0 at every step and sets gameOver;
                // at 20 points a death the score is -80.
                Assert.Equal(new[] { 0, 0, 0 }, DieInColumnThree(game, gameplay));
                Assert.Equal(-80, Field<int>(gameplay, "currentScore"));
                Assert.True(Field<bool>(gameplay, "gameOver"));

                // Real frames from here: the end of the game takes the gameplay screen off and
                // brings back the main menu.
                game.WaitFor<MainMenuScreen>();
                Assert.DoesNotContain(game.Screens.GetScreens(), s => s is GameplayScreen);
            }
        }

        [Fact]
        public void FreePlayNeverLosesALife()
        {
            // The harness is the full version, because a trial does not offer the second game
            // type.
            using (GameHarness game = new GameHarness(trial: false))
            {
                GameplayScreen gameplay = Start(game, 2);
                Assert.Equal(2, Field<int>(gameplay, "gameType"));

                // The same death as in Standard Play still loses 20 points, but lives stay at 3.
                Assert.Equal(new[] { 3, 3, 3 }, DieInColumnThree(game, gameplay));
                Assert.Equal(-20, Field<int>(gameplay, "currentScore"));
            }
        }

        [Fact]
        public void WinningTheFullVersionWritesTheScoreIntoTheTableInRankOrder()
        {
            using (GameHarness game = new GameHarness(trial: false))
            {
                GameplayScreen gameplay = Start(game, 1);

                // The storage selection seeded the table; the leader now ties the score to come.
                string table = Path.Combine(game.StorageFolder, "AntMission", "AntMissionData", "AntMissionData");
                // The path follows StorageDevice.ForThisGame. The harness points XDG_DATA_HOME at
                // its own folder, which .NET uses for local application data on Unix. After that
                // come the assembly's folder, then the container and the file, both named
                // AntMissionData.
                XmlSerializer serializer = new XmlSerializer(typeof(MainMenuScreen.HighScoreData));
                MainMenuScreen.HighScoreData data;
                using (FileStream stream = File.OpenRead(table))
                    data = (MainMenuScreen.HighScoreData)serializer.Deserialize(stream);
                // Raising the leader to 3000 makes the score of the coming win an exact tie for
                // first place.
                data.Score[0] = 3000;
                using (FileStream stream = File.Create(table))
                    serializer.Serialize(stream, data);

                WinAllTenLevels(game, gameplay);

                // This is 100 berries at 10 points, ten level bonuses of 100, and a further 1000
                // for the win.
                Assert.Equal(100 * 10 + 10 * 100 + 1000, Field<int>(gameplay, "currentScore"));
                Assert.True(Field<bool>(gameplay, "newHighScore"));

                using (FileStream stream = File.OpenRead(table))
                    data = (MainMenuScreen.HighScoreData)serializer.Deserialize(stream);
                string player = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                // On a tie the new score ranks below the equal leader, each lower entry moves down
                // one place, and the former tenth entry falls off; the name written is the
                // signed-in profile's gamertag.
                Assert.Equal(new[] { "Tobin", player, "Wren", "Pike", "Juno", "Oskar", "Nell", "Fitz", "Maple", "Quill" }, data.PlayerName);
                Assert.Equal(new[] { 3000, 3000, 2500, 2250, 2000, 1500, 1250, 1000, 750, 500 }, data.Score);

                // After 5000 ms more of game time, real frames bring back the main menu.
                game.Advance(gameplay, 5000);
                game.WaitFor<MainMenuScreen>();
            }
        }

        /// <summary>
        /// The storage folder gone stands for a disconnected device; the table's file gone makes
        /// the save throw. Either way the score is not kept, and the game still ends.
        /// </summary>
        [Theory]
        [InlineData("AntMission")]
        [InlineData("AntMission/AntMissionData/AntMissionData")]
        public void WinningWithTheSavedScoresGoneStillReturnsToTheMainMenu(string removed)
        {
            using (GameHarness game = new GameHarness(trial: false))
            {
                GameplayScreen gameplay = Start(game, 1);
                // A folder is removed along with everything in it; the second case names a file,
                // so it takes the else branch.
                string path = Path.Combine(game.StorageFolder, removed);
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                else
                    File.Delete(path);

                WinAllTenLevels(game, gameplay);
                // The win is still reached with nowhere to save the score.
                Assert.True(Field<bool>(gameplay, "gameWon"));

                game.Advance(gameplay, 5000);
                game.WaitFor<MainMenuScreen>();
            }
        }

        [Fact]
        public void PauseMenuStepsTheVolumeOpensHowToPlayAndQuitsToTheMainMenu()
        {
            using (GameHarness game = new GameHarness())
            {
                Start(game, 1);
                // This is the component that the pause menu changes, found through
                // Game.Components.
                Settings settings = game.Game.Components.OfType<Settings>().Single();

                // Escape goes to the focused gameplay screen, which pushes the pause menu over
                // itself.
                game.Press(Keys.Escape);
                PauseMenuScreen pause = Assert.IsType<PauseMenuScreen>(game.Focused);

                // The third entry is How-To-Play.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.IsType<HowToScreen>(game.Focused);
                game.Press(Keys.Escape);
                game.WaitGone<HowToScreen>();

                // The pause menu keeps its selection after How-To-Play closes, so two more Downs
                // land on entry 4, the volume.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                float[] volumes = new float[6];
                for (int i = 0; i < volumes.Length; i++)
                {
                    // VolumeLevel starts at 1, so the first press wraps it to 0 (Off) and each
                    // later press adds 0.2 until it reaches Max.
                    game.Press(Keys.Enter);
                    volumes[i] = settings.VolumeLevel;
                    if (i == 0)
                        Assert.Equal("Sfx Volume: Off", GameHarness.EntryTexts(pause)[4]);
                }
                Assert.Equal(new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f }, volumes);
                Assert.Equal("Sfx Volume: Max", GameHarness.EntryTexts(pause)[4]);

                // Entry 5 asks to quit, and accepting the message box leaves the game for the main
                // menu.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.IsType<MessageBoxScreen>(game.Focused);
                game.Press(Keys.Enter);
                game.WaitFor<MainMenuScreen>();
                Assert.DoesNotContain(game.Screens.GetScreens(), s => s is GameplayScreen);
            }
        }

        [Fact]
        public void BackSwitchesTheLookInTheFullVersion()
        {
            using (GameHarness game = new GameHarness(trial: false))
            {
                GameplayScreen gameplay = Start(game, 1);

                // In the full version Back switches the look at once; currentMode is read as an
                // object because only its name is checked.
                GameHarness.Pad(gameplay, Buttons.Back);
                Assert.Equal("LCD", GameHarness.Field<object>(gameplay, "currentMode").ToString());
                // A frame in the LCD look, clock and all.
                game.Frames(1);
                GameHarness.Pad(gameplay, Buttons.Back);
                Assert.Equal("Regular", GameHarness.Field<object>(gameplay, "currentMode").ToString());
                // No buy prompt came up in the full version.
                Assert.False(Field<bool>(gameplay, "showBuyNow"));
            }
        }

        [Fact]
        public void BackInATrialOpensTheBuyPromptWhichGoesToTheMarketplace()
        {
            using (GameHarness game = new GameHarness())
            {
                GameplayScreen gameplay = Start(game, 1);

                // In a trial Back raises the buy prompt and leaves the look as it was; A then
                // dismisses the prompt.
                GameHarness.Pad(gameplay, Buttons.Back);
                Assert.True(Field<bool>(gameplay, "showBuyNow"));
                Assert.Equal("Regular", GameHarness.Field<object>(gameplay, "currentMode").ToString());
                GameHarness.Pad(gameplay, Buttons.A);
                Assert.False(Field<bool>(gameplay, "showBuyNow"));

                // A local profile may not buy: the prompt asks for a LIVE sign-in, then offers the game.
                GameHarness.Pad(gameplay, Buttons.Back);
                // Back inside the open prompt, with only a local profile, signs player one in to
                // LIVE; a sign-in made online also carries AllowPurchaseContent.
                GameHarness.Pad(gameplay, Buttons.Back);
                Assert.True(Gamer.SignedInGamers[PlayerIndex.One].IsSignedInToLive);
                // Pressing Back once more now shows the offer, which Guide.ShowMarketplace writes
                // to standard output.
                Assert.Contains("Marketplace", GameHarness.Output(() => GameHarness.Pad(gameplay, Buttons.Back)));
                // Showing the marketplace does not end the trial.
                Assert.True(Guide.IsTrialMode);
            }
        }
    }
}
