using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AntMission;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AntMission.Tests
{
    /// <summary>
    /// Runs the real game on the display, a frame at a time, with its saved games in a folder of
    /// its own. A press goes, as the ScreenManager sends it, to the topmost screen that is coming
    /// on or fully on.
    /// </summary>
    sealed class GameHarness : IDisposable
    {
        public readonly AntMissionGame Game;
        public readonly ScreenManager Screens;
        public readonly string StorageFolder;

        double totalMilliseconds;

        public GameHarness(bool trial = true)
        {
            StorageFolder = Path.Combine(Path.GetTempPath(), "antmission-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", StorageFolder);
            Guide.IsTrialMode = trial;
            Gamer.SignedInGamers.SignIn(PlayerIndex.One, null);
            AntMissionGame.Random = new Random();
            // A fresh start: no storage device chosen yet, as in a new run of the game.
            typeof(MainMenuScreen).GetField("sDevice", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

            Game = new AntMissionGame();
            Game.RunOneFrame();
            Screens = Game.Components.OfType<ScreenManager>().Single();
            Frames(20);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Runs frames until a screen of type T is up and, unless told otherwise, fully on.
        /// </summary>
        public T WaitFor<T>(bool fullyOn = true) where T : GameScreen
        {
            for (int i = 0; i < 200; i++)
            {
                T screen = Screens.GetScreens().OfType<T>().FirstOrDefault();
                if (screen != null && (!fullyOn || screen.ScreenState == ScreenState.Active))
                    return screen;
                Game.RunOneFrame();
            }
            throw new Exception(typeof(T).Name + " never came up; screens: " + string.Join(", ", Screens.GetScreens().Select(s => s.GetType().Name)));
        }

        /// <summary>
        /// Runs frames until no screen of type T is left.
        /// </summary>
        public void WaitGone<T>() where T : GameScreen
        {
            for (int i = 0; i < 200 && Screens.GetScreens().OfType<T>().Any(); i++)
                Game.RunOneFrame();
            Assert.DoesNotContain(Screens.GetScreens(), s => s is T);
        }

        public GameScreen Focused
        {
            get
            {
                return Screens.GetScreens().Reverse().First(s => s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// A key pressed on the keyboard that all players share, then one frame.
        /// </summary>
        public void Press(Keys key)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
                input.CurrentKeyboardStates[i] = new KeyboardState(key);
            Focused.HandleInput(input);
            Frames(1);
        }

        /// <summary>
        /// Buttons newly pressed on player one's pad, given straight to the screen.
        /// </summary>
        public static void Pad(GameScreen screen, params Buttons[] buttons)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
            screen.HandleInput(input);
        }

        /// <summary>
        /// One update of the screen, as the ScreenManager gives it, with the given time passing.
        /// </summary>
        public void Advance(GameScreen screen, double milliseconds)
        {
            totalMilliseconds += milliseconds;
            screen.Update(new GameTime(TimeSpan.FromMilliseconds(totalMilliseconds), TimeSpan.FromMilliseconds(milliseconds)), false, false);
        }

        /// <summary>
        /// What the action writes to standard output.
        /// </summary>
        public static string Output(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static List<string> EntryTexts(MenuScreen screen)
        {
            PropertyInfo entries = typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((IList<MenuEntry>)entries.GetValue(screen)).Select(e => e.Text).ToList();
        }

        public static T Field<T>(object owner, string name)
        {
            FieldInfo field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)field.GetValue(owner);
        }

        public void Dispose()
        {
            Game.Dispose();
            Guide.IsTrialMode = true;
            if (Directory.Exists(StorageFolder))
                Directory.Delete(StorageFolder, true);
        }
    }
}
