/*
 * Runs one play session of a lane game: an ant steps between six fixed stops, picks up a berry at
 * stop 0 and scores it at stop 5, while a pool of twelve rain drops falls and can flag the ant as
 * killed. Each active frame, Update runs a fixed chain of drop scheduling, rain movement, timers,
 * ant rules and berry display over a shared set of fields. HandleInput moves the ant, and Draw
 * renders the same state in either a Regular or an LCD look. Delivering all ten berries raises the
 * level and shortens the drop window; finishing level 10 wins, and losing every life in game type
 * 1 loses. A win or loss shows a message for five seconds, saves the score into an XML high-score
 * table on the storage device when one is usable, and returns to the main menu once the score
 * counts as settled. Trial mode adds a buy-now overlay and turns off both the look toggle and
 * score saving.
 */
using System;
using System.Threading;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AntMission
{
    public class GameplayScreen : GameScreen
    {
        #region High Score Data
        /// <summary>
        /// Parallel arrays: PlayerName[i] and Score[i] describe the same table entry, which
        /// SaveHighScore keeps in descending score order. XmlSerializer writes and reads the public
        /// fields by name, so renaming a field changes the file format.
        /// </summary>
        [Serializable]
        public struct HighScoreData
        {
            public string[] PlayerName;
            public int[] Score;
            public int Count;
            /// <summary>
            /// Allocates both arrays at the given length. Entries start as null names and zero
            /// scores until they are filled.
            /// </summary>
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                Count = count;
            }
        }
        /// <summary>
        /// Used both as the storage container name and as the file name inside that container.
        /// </summary>
        public readonly string HighScoresFilename = "AntMissionData";
        #endregion

        #region Instance Fields
        private const int maxLevel = 10;
        private ContentManager content;
        private SpriteFont gameFont;
        private SpriteFont timeFont;
        private SpriteFont messageFont;
        private SpriteBatch sBatch;
        private AudioEngine audioEngine;
        private SoundBank soundBank;
        private WaveBank waveBank;
        private AudioCategory soundCat;
        private Vector2 shadowOffset = Vector2.One;
        private bool ShowHUD = true;
        /// <summary>
        /// End-of-game state machine. UpdateAnt raises gameJustWon or gameJustLost, and Update
        /// turns each into showGameWon or showGameLost for the message phase. UpdateWinMessage or
        /// UpdateLossMessage then sets gameWon or gameOver after five seconds. While any of these
        /// flags is set, Update skips the gameplay chain.
        /// </summary>
        private bool gameJustWon = false;
        private bool gameJustLost = false;
        private bool showGameWon = false;
        private bool showGameLost = false;
        private bool savingScore = false;
        private bool reset = false;
        /// <summary>
        /// Set once the score is written, skipped or has failed. Together with gameWon or gameOver
        /// it makes Update load the main menu.
        /// </summary>
        private bool scoreSaved = false;
        /// <summary>
        /// While true, Update skips the gameplay chain and HandleInput refuses steps. It can only
        /// stay set in trial mode, since HandleInput clears it otherwise.
        /// </summary>
        private bool showBuyNow = false;
        #endregion

        #region Game Assets
        /// <summary>
        /// Shared frame for the level, death, win and game-over overlays, placed in the 1280 by 720
        /// space of fullScreen.
        /// </summary>
        private Rectangle messageRectangle = new Rectangle(325, 150, 650, 400);
        /// <summary>
        /// Backgrounds, the back-button strip, the trial ribbon and the buy-now overlay are all
        /// stretched to this fixed size.
        /// </summary>
        private Rectangle fullScreen = new Rectangle(0, 0, 1280, 720);
        private string playerName;
        private Settings volumeCont;
        /// <summary>
        /// Reassigned on every DrawHUD call. Both modes choose the same spot, with the shadow one
        /// pixel down and to the right.
        /// </summary>
        private Vector2 livesTextShadowPos;
        private Vector2 livesTextPos;
        /// <summary>
        /// Where DrawHUD writes the name of the look that a Back press switches to.
        /// </summary>
        private Vector2 switchPos = new Vector2(900, 250);
        private enum Mode
        {
            LCD,
            Regular
        }
        private Mode currentMode = Mode.Regular;
        /// <summary>
        /// Each member's ordinal equals the berry count it shows, from None = 0 to Ten = 10.
        /// UpdateBerries maps foodLeft onto it.
        /// </summary>
        private enum Berries
        {
            None,
            One,
            Two,
            Three,
            Four,
            Five,
            Six,
            Seven,
            Eight,
            Nine,
            Ten
        }
        private Berries currentBerries = Berries.Ten;
        private Texture2D backOne;
        private Texture2D backLCD;

        private Texture2D backButtonTex;

        private Texture2D rainDropTex,
                          rainSplashTex,
                          lcdRainDropTex,
                          lcdRainSplashTex;

        /// <summary>
        /// A fixed pool of drops reused for the whole game. totalRainDrops must not exceed the
        /// array length, since every loop indexes up to it.
        /// </summary>
        private RainDrop[] rainDrop = new RainDrop[12];
        private int totalRainDrops = 12;
        /// <summary>
        /// Starting length of the drop window in milliseconds; LoadContent copies it into
        /// rainDelay.
        /// </summary>
        private float startingRainDelay = 1500;

        private Texture2D oneBerry,
                          twoBerry,
                          threeBerry,
                          fourBerry,
                          fiveBerry,
                          sixBerry,
                          sevenBerry,
                          eightBerry,
                          nineBerry,
                          tenBerry;

        private Texture2D lcdOneBerry,
                          lcdTwoBerry,
                          lcdThreeBerry,
                          lcdFourBerry,
                          lcdFiveBerry,
                          lcdSixBerry,
                          lcdSevenBerry,
                          lcdEightBerry,
                          lcdNineBerry,
                          lcdTenBerry;

        private Texture2D levelMessage,
                          deathMessage,
                          winMessage,
                          gameOverMessage,
                          trialRibbon,
                          buyNowMessage;

        private AnimatedSprite redAnt, redAntFood;
        private Texture2D redAntTex, redAntFoodTex;
        private Texture2D lcdAntOneTex,
                          lcdAntTwoTex,
                          lcdAntThreeTex,
                          lcdAntFourTex,
                          lcdAntFoodOneTex,
                          lcdAntFoodTwoTex,
                          lcdAntFoodThreeTex,
                          lcdAntFoodFourTex,
                          lcdAntFoodReverseTex;

        private Texture2D deadAntFoodTex,
                          lcdDeadAntFoodTex,
                          deadAntFoodReversedTex,
                          deadAntReversedTex,
                          deadAntTex,
                          lcdDeadAntTex;


        /// <summary>
        /// Six ant stops. Index 0 is where berries are picked up and the last index, 5, is where
        /// they are scored.
        /// </summary>
        private Vector2[] antPositions = new Vector2[6];
        /// <summary>
        /// Corpse spots for stops 1 to 4 only, read as deadAntPositions[currentAnt - 1]. The kill
        /// check in UpdateAnt never fires at stops 0 and 5, so no spot is needed there.
        /// </summary>
        private Vector2[] deadAntPositions = new Vector2[4];

        /// <summary>
        /// True while the ant carries a berry; it is set at stop 0 and cleared at stop 5 in
        /// UpdateAnt. A death does not clear it, so a carried berry is still held after the ant
        /// restarts at stop 0.
        /// </summary>
        private bool gotFood = false;

        /// <summary>
        /// Berries not yet picked up this level. It drops by one on each pickup, so a berry being
        /// carried no longer counts.
        /// </summary>
        private int foodLeft = 10;
        /// <summary>
        /// Drops started in the current window. DropRain stops starting drops once this reaches 3,
        /// and UpdateJustDroppedTimer zeroes it when the window ends.
        /// </summary>
        private int justDropped = 0;
        /// <summary>
        /// Drop window length in milliseconds, also handed to each drop's Update. It shrinks by 100
        /// on each level-up while above 300. From the 1500 start, level 2 uses 1400 and level 10
        /// uses 600.
        /// </summary>
        private float rainDelay = 0;
        private float justDroppedTime = 0;
        /// <summary>
        /// Copied from rainDelay at the top of every active Update, so a level-up's shorter window
        /// takes effect on the next frame.
        /// </summary>
        private float justDroppedDelay = 0;
        /// <summary>
        /// Index into antPositions. HandleInput keeps it within 0 to 5, and the death timer sets it
        /// back to 0.
        /// </summary>
        private int currentAnt = 0;
        /// <summary>
        /// Only gameType 1 ever decrements this, so in any other game type the lost-game path is
        /// never reached.
        /// </summary>
        private int currentLives = 0;
        private int totalLives = 3;
        private bool justKilled = false;
        /// <summary>
        /// Scoring is 10 per berry delivered, minus 20 per death, plus 100 per level-up, plus 1000
        /// more on finishing level 10. A game with no deaths ends at 10 x (10 x 10 + 100) + 1000 =
        /// 3000.
        /// </summary>
        private int berryPoints = 10;
        private int deathPoints = 20;
        private int bonusPoints = 100;
        private int gameBonus = 1000;
        private int currentScore = 0;
        private int currentLevel = 1;

        private Texture2D antLife;
        private Texture2D lcdAntLife;
        
        /// <summary>
        /// Cooldown in milliseconds after a step. Held sticks repeat at this rate because, unlike
        /// the buttons, they are not edge-triggered.
        /// </summary>
        private float moveDelay = 250;

        /// <summary>
        /// Stick X values after the 0.5 dead zone in HandleInput; they are kept as fields but
        /// recomputed every frame.
        /// </summary>
        private float moveLeftRightLT = 0;
        private float moveLeftRightRT = 0;
        private bool justMoved = false;
        private bool justMovedLeft = false;
        private float moveTime;

        /// <summary>
        /// Also used by the death pause: UpdateLevelTimer and UpdateDeathTimer both count into
        /// leveledTime against this 4000 ms limit.
        /// </summary>
        private float leveledDelay = 4000;
        private float leveledTime;
        private bool justLeveled=false;

        private float winDelay = 5000;  //5 seconds
        private float winTime;

        private float lossDelay = 5000; //5 seconds
        private float lossTime;

        private bool gameWon = false;
        private bool gameOver = false;
        private bool newHighScore = false;
        /// <summary>
        /// Static like sDevice, so every GameplayScreen reads the values passed to the most
        /// recently constructed one; the static LoadHighScores depends on sDevice being set this
        /// way. Type 1 loses lives on death, and type 2 never writes a win to the table.
        /// </summary>
        private static int gameType;

        //Storage Info
        private static StorageDevice sDevice;
        #endregion


        /// <summary>
        /// Stores the gamer tag used as the high-score name, the storage device and the game type.
        /// The device may be null, in which case the save paths mark the score settled without
        /// writing. Also sets the screen's fade-in and fade-out lengths.
        /// </summary>
        public GameplayScreen(string GamerTag, StorageDevice stDevice, int gType)
        {
            sDevice = stDevice;
            playerName = GamerTag;
            gameType = gType;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            Guide.NotificationPosition = NotificationPosition.TopCenter;
        }

        #region Initialization
        /// <summary>
        /// Loads every font, texture and audio object up front, builds the rain pool and resets the
        /// run state. It must finish before the first Update or Draw, which use these fields
        /// without null checks.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created only once, so a repeated call reuses it.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            gameFont = content.Load<SpriteFont>("Fonts/gamefont");
            messageFont = content.Load<SpriteFont>("Fonts/messageFont");
            timeFont = content.Load<SpriteFont>("Fonts/timeFont");

            sBatch = ScreenManager.SpriteBatch;


            audioEngine = new AudioEngine(@"Content\Audio\AntMissionAudio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");

            // FindComponent uses First, so this throws if the game has no Settings component. Its
            // VolumeLevel sets the XACT category volume here and again on every Update.
            volumeCont = FindComponent<Settings>();

            soundCat = audioEngine.GetCategory("Default");
            soundCat.SetVolume(volumeCont.VolumeLevel);

            backOne = content.Load<Texture2D>("Levels/BackgroundOne");
            backLCD = content.Load<Texture2D>("Levels/BackgroundOneLCD");

            rainDropTex = content.Load<Texture2D>("Levels/AniRain128");

            lcdRainDropTex = content.Load<Texture2D>("Levels/LcdRainDropC");

            rainSplashTex = content.Load<Texture2D>("Levels/Rain128");

            lcdRainSplashTex = content.Load<Texture2D>("Levels/LcdRainSplash128");

            oneBerry = content.Load<Texture2D>("Levels/Berry_One");
            twoBerry = content.Load<Texture2D>("Levels/Berry_Two");
            threeBerry = content.Load<Texture2D>("Levels/Berry_Three");
            fourBerry = content.Load<Texture2D>("Levels/Berry_Four");
            fiveBerry = content.Load<Texture2D>("Levels/Berry_Five");
            sixBerry = content.Load<Texture2D>("Levels/Berry_Six");
            sevenBerry = content.Load<Texture2D>("Levels/Berry_Seven");
            eightBerry = content.Load<Texture2D>("Levels/Berry_Eight");
            nineBerry = content.Load<Texture2D>("Levels/Berry_Nine");
            tenBerry = content.Load<Texture2D>("Levels/Berry_Ten");

            lcdOneBerry = content.Load<Texture2D>("Levels/LCD_Berry_One");
            lcdTwoBerry = content.Load<Texture2D>("Levels/LCD_Berry_Two");
            lcdThreeBerry = content.Load<Texture2D>("Levels/LCD_Berry_Three");
            lcdFourBerry = content.Load<Texture2D>("Levels/LCD_Berry_Four");
            lcdFiveBerry = content.Load<Texture2D>("Levels/LCD_Berry_Five");
            lcdSixBerry = content.Load<Texture2D>("Levels/LCD_Berry_Six");
            lcdSevenBerry = content.Load<Texture2D>("Levels/LCD_Berry_Seven");
            lcdEightBerry = content.Load<Texture2D>("Levels/LCD_Berry_Eight");
            lcdNineBerry = content.Load<Texture2D>("Levels/LCD_Berry_Nine");
            lcdTenBerry = content.Load<Texture2D>("Levels/LCD_Berry_Ten");
            
            redAntTex = content.Load<Texture2D>("Player/BerryAnt");
            redAntFoodTex = content.Load<Texture2D>("Player/BerryAntFood");

            redAnt = new AnimatedSprite(redAntTex,1,10,.7f,.03f,true);
            redAntFood = new AnimatedSprite(redAntFoodTex, 1, 10, .7f, .03f, true);

            lcdAntOneTex = content.Load<Texture2D>("Player/LCD_Ant_One");
            lcdAntTwoTex = content.Load<Texture2D>("Player/LCD_Ant_Two");
            lcdAntThreeTex = content.Load<Texture2D>("Player/LCD_Ant_Three");
            lcdAntFourTex = content.Load<Texture2D>("Player/LCD_Ant_Four");
            lcdAntFoodOneTex = content.Load<Texture2D>("Player/LCD_Ant_Food_One");
            lcdAntFoodTwoTex = content.Load<Texture2D>("Player/LCD_Ant_Food_Two");
            lcdAntFoodThreeTex = content.Load<Texture2D>("Player/LCD_Ant_Food_Three");
            lcdAntFoodFourTex = content.Load<Texture2D>("Player/LCD_Ant_Food_Four");
            lcdAntFoodReverseTex = content.Load<Texture2D>("Player/LCD_Ant_Food_Reverse");

            deadAntFoodReversedTex = content.Load<Texture2D>("Player/DeadAntFood1Reversed");
            deadAntReversedTex = content.Load<Texture2D>("Player/DeadAntNoFoodReversed");
            
            deadAntFoodTex = content.Load<Texture2D>("Player/DeadAntFood1");
            lcdDeadAntFoodTex = content.Load<Texture2D>("Player/LcdDeadAntFood1");
            
            deadAntTex = content.Load<Texture2D>("Player/DeadAntNoFood");
            lcdDeadAntTex = content.Load<Texture2D>("Player/LcdDeadAnt");
            
            levelMessage = content.Load<Texture2D>("Menu/LevelMessage");
            deathMessage = content.Load<Texture2D>("Menu/DeathMessage");
            winMessage = content.Load<Texture2D>("Menu/WinMessage");

            gameOverMessage = content.Load<Texture2D>("Menu/GameOver");

            antLife = content.Load<Texture2D>("Menu/AntLife");
            lcdAntLife = content.Load<Texture2D>("Menu/LcdAntLife");


            trialRibbon = content.Load<Texture2D>("Menu/TrialRibbon");
            buyNowMessage = content.Load<Texture2D>("Menu/TrialBuyBackground");

            backButtonTex = content.Load<Texture2D>("Menu/backbutton");

            //Just some initialization for the ants
            antPositions[0] = new Vector2(200, 500);
            antPositions[1] = new Vector2(330, 500);
            antPositions[2] = new Vector2(455, 500);
            antPositions[3] = new Vector2(580, 500);
            antPositions[4] = new Vector2(705, 500);
            antPositions[5] = new Vector2(860, 500);

            // Corpse spots share the x values of stops 1 to 4 and sit 100 pixels lower.
            deadAntPositions[0] = new Vector2(330, 600);
            deadAntPositions[1] = new Vector2(455, 600);
            deadAntPositions[2] = new Vector2(580, 600);
            deadAntPositions[3] = new Vector2(705, 600);

            // Every drop receives the same textures, the same audio engine and the same banks. The
            // drops do not own the audio objects; UnloadContent disposes them here.
            for (int x = 0; x < totalRainDrops; x++)
            {
                rainDrop[x] = new RainDrop();
                rainDrop[x].Load(rainDropTex,
                                 rainSplashTex,
                                 lcdRainDropTex,
                                 lcdRainSplashTex,
                                 audioEngine,
                                 waveBank,
                                 soundBank);
            }

            // Run state for a new game: stop 0, score 0, level 1, full lives and the starting drop
            // window.
            currentAnt = 0;
            currentScore = 0;
            currentLevel = 1;
            currentLives = totalLives;
            rainDelay = startingRainDelay;


            // Trial mode holds the load thread for one extra second. The elapsed-time reset below
            // keeps that wait out of the first frame's game time.
            if ((Guide.IsTrialMode) || (Guide.SimulateTrialMode))
                Thread.Sleep(1000);

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Releases everything LoadContent created. The rain drops still reference the disposed
        /// audio objects, so none of them may be used afterwards.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
            audioEngine.Dispose();
            waveBank.Dispose();
            soundBank.Dispose();
        }
        #endregion

        #region Update and Draw


        /// <summary>
        /// Per-frame driver. The audio engine is pumped on every call, but the game advances only
        /// while this screen is active and no end, save or buy-now state is set.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            audioEngine.Update();

            if (IsActive)
            {
                justDroppedDelay = rainDelay;


                 // Order matters. Drops are started and moved before the ant is checked for kills,
                 // and berries are mapped after UpdateAnt changes foodLeft. The death timer runs
                 // last so it acts on a kill raised in this same frame.
                 if (!gameJustWon && !gameJustLost && !showGameLost && !showGameWon && !gameWon && !gameOver && !savingScore && !showBuyNow)
                 {
                     DropRain(gameTime);
                     UpdateRain(gameTime);
                     UpdateJustDroppedTimer(gameTime);
                     UpdateMovement(gameTime);
                     UpdateAnt(gameTime);
                     UpdateBerries();
                     UpdateLevelTimer(gameTime);
                     UpdateDeathTimer(gameTime);
                 }


                // gameJustWon stays true through the whole message phase, so showGameWon is raised
                // again each frame until UpdateWinMessage clears both.
                if (gameJustWon)
                    showGameWon = true;
                if (showGameWon)
                {
                    // In trial mode a win opens the buy-now overlay instead of saving.
                    if ((Guide.IsTrialMode) || (Guide.SimulateTrialMode))
                    {
                        showBuyNow = true;
                    }
                    else
                    {

                        // As on the loss path, with no storage device, or one that is
                        // disconnected, the win counts as saved at once so the screen can leave.
                        if (sDevice == null || !sDevice.IsConnected)
                            scoreSaved = true;

                        // savingScore is set before the save starts and is never cleared, so one
                        // game writes its score at most once; when the write throws, the catch
                        // counts the score as settled so the screen can still leave.
                        if ((!savingScore) && (!scoreSaved))
                        {
                            if (sDevice != null)
                            {
                                if (sDevice.IsConnected)
                                {
                                    // Game type 2 skips the high-score table on a win and only
                                    // marks the score settled.
                                    if (gameType == 2)
                                    {
                                        scoreSaved = true;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            savingScore = true;
                                            SaveHighScore(playerName, currentScore);
                                        }
                                        catch
                                        {
                                            scoreSaved = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    UpdateWinMessage(gameTime);
                }

                // Only gameType 1 takes lives, so only a type-1 game can reach this loss path and
                // save here.
                if (gameJustLost)
                    showGameLost = true;
                if (showGameLost)
                {
                    // Trial mode never saves a loss; the score is settled at once.
                    if ((Guide.IsTrialMode) || (Guide.SimulateTrialMode))
                    {
                        scoreSaved = true;
                    }
                    else
                    {
                        if (sDevice == null)
                        {
                            scoreSaved = true;
                        }
                        else if (!sDevice.IsConnected)
                        {
                            scoreSaved = true;
                        }


                        // The same guarded single save as on the win path, without the game-type
                        // check.
                        if ((!savingScore) && (!scoreSaved))
                        {
                            if (sDevice != null)
                            {
                                if (sDevice.IsConnected)
                                {

                                    try
                                    {
                                        savingScore = true;
                                        SaveHighScore(playerName, currentScore);
                                    }
                                    catch
                                    {
                                        scoreSaved = true;
                                    }
                                }
                            }
                        }
                    }
                    UpdateLossMessage(gameTime);
                }

                // SaveHighScore runs synchronously, so scoreSaved is normally true on the first
                // message frame. The screen still waits for gameWon or gameOver, set five seconds
                // later, before the main menu loads.
                if (scoreSaved)
                {
                    if ((gameOver) || (gameWon))
                        LoadingScreen.Load(ScreenManager, false, null, new MainMenuScreen());
                }

                // Volume follows the Settings component every frame. Any failure here is ignored
                // so it cannot stop the update.
                try
                {
                    soundCat.SetVolume(volumeCont.VolumeLevel);
                }
                catch
                {
                }
            }
            else
            {
                // Also applied while the screen is not active, so a volume change made in the
                // meantime is heard at once.
                try
                {
                    soundCat.SetVolume(volumeCont.VolumeLevel);
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Loads the stored table, inserts the score if it beats an entry, writes the table back
        /// and marks the score saved. Nothing in this method catches, so any failure surfaces in
        /// Update.
        /// </summary>
        private void SaveHighScore(string player, int score)
        {
            // LoadHighScores opens the file in FileMode.Open and expects a table to exist already;
            // a missing file throws, and Update's catch counts the score as settled.
            HighScoreData data = LoadHighScores(HighScoresFilename);

            // A second container on the same device, opened after LoadHighScores has disposed its
            // own. The finally below disposes it whether or not the write succeeds.
            StorageContainer container = sDevice.OpenContainer(HighScoresFilename);

            try
            {
                // search the table for a slot that our new score fits into 
                int slot = -1;
                // Finds the first entry the score strictly beats, so a tie ranks below the stored
                // score. With stored scores 500, 300, 100, a new 300 passes indices 0 and 1 and
                // lands in slot 2.
                for (int i = 0; i < data.Count; i++)
                {
                    // does our score fit in this slot? 
                    if (score > data.Score[i])
                    {
                        slot = i;
                        break;
                    }
                }

                // did our score make it onto the chart? 
                if (slot > -1)
                {
                    // Raises the banner for Draw. Entries from the slot downward then shift one
                    // place, starting at index 9, so the entry at index 9 falls off. With slot 2,
                    // index 8 moves to 9, and so on until index 2 moves to 3.
                    newHighScore = true;
                    // starting at the back of the chart move the scores down 
                    for (int i = 9; i > slot; i--)
                    {
                        data.PlayerName[i] = data.PlayerName[i - 1];
                        data.Score[i] = data.Score[i - 1];
                    }

                    // insert the new score
                    data.PlayerName[slot] = player;
                    data.Score[slot] = score;

                    // Save the data
                    SaveHighScores(container, data, HighScoresFilename);
                }

                // Reached whether or not the score made the chart, so a score that does not
                // qualify still lets the screen leave.
                scoreSaved = true;
            }
            finally
            {
                container.Dispose();
            }
        }


        /// <summary>
        /// Writes the whole table as XML over the existing file. FileMode.Truncate requires the
        /// file to exist and empties it before writing. The caller owns the container and disposes
        /// it.
        /// </summary>
        public static void SaveHighScores(StorageContainer container, HighScoreData data, string filename)
        {
            // Create a path to the file we want to write
            string filePath = Path.Combine(container.Path, filename);

            // Open the files
            FileStream stream = File.Open(filePath, FileMode.Truncate);

            try
            {
                // Create an xml serializer
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(HighScoreData));

                // Serialize the hiscore data into the file
                xmlSerializer.Serialize(stream, data);
            }
            finally
            {
                // Close the file
                stream.Close();
            }
        }


        /// <summary>
        /// Reads the table from the file of the same name inside a container of that name on the
        /// static sDevice. The stream is closed and the container disposed even if reading throws,
        /// and the exception still reaches the caller.
        /// </summary>
        public static HighScoreData LoadHighScores(string filename)
        {
            // Open a storage container
            StorageContainer container = sDevice.OpenContainer(filename);

            HighScoreData data;
            try
            {
                // Get the path of the save game
                string filePath = Path.Combine(container.Path, filename);

                // Open the file
                FileStream stream = File.Open(filePath, FileMode.Open,
                                                             FileAccess.Read);

                try
                {
                    // Read the data from the file
                    XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                    data = (HighScoreData)serializer.Deserialize(stream);
                }
                finally
                {
                    // Close the file
                    stream.Close();
                }
            }
            finally
            {
                // Dispose the container
                container.Dispose();
            }
            return data;
        }

        /// <summary>
        /// Maps foodLeft values 0 to 10 onto the Berries value that DrawBerries uses; any other
        /// value leaves currentBerries unchanged. It runs after UpdateAnt, so a pickup shows the
        /// lower count in the same frame.
        /// </summary>
        public void UpdateBerries()
        {
            if (foodLeft == 0)
            {
                currentBerries = Berries.None;  
            }
            else if (foodLeft == 1)
            {
                currentBerries = Berries.One;
            }
            else if (foodLeft == 2)
            {
                currentBerries = Berries.Two;
            }
            else if (foodLeft == 3)
            {
                currentBerries = Berries.Three;
            }
            else if (foodLeft == 4)
            {
                currentBerries = Berries.Four;
            }
            else if (foodLeft == 5)
            {
                currentBerries = Berries.Five;
            }
            else if (foodLeft == 6)
            {
                currentBerries = Berries.Six;
            }
            else if (foodLeft == 7)
            {
                currentBerries = Berries.Seven;
            }
            else if (foodLeft == 8)
            {
                currentBerries = Berries.Eight;
            }
            else if (foodLeft == 9)
            {
                currentBerries = Berries.Nine;
            }
            else if (foodLeft == 10)
            {
                currentBerries = Berries.Ten;
            }
        }
        /// <summary>
        /// Counts the five-second win message. Once winDelay is reached it ends the message phase
        /// and sets gameWon, which lets Update leave for the main menu once the score is settled.
        /// </summary>
        public void UpdateWinMessage(GameTime gameTime)
        {
            if (gameJustWon)
                winTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (winTime >= winDelay)
            {
                winTime = 0;
                showGameWon = false;
                gameJustWon = false;
                gameWon = true;
            }
        }
        /// <summary>
        /// Works like the win timer but for a loss: it counts while showGameLost is set and then
        /// sets gameOver.
        /// </summary>
        public void UpdateLossMessage(GameTime gameTime)
        {
            if (showGameLost)
                lossTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (lossTime >= lossDelay)
            {
                lossTime = 0;
                gameOver = true;
                showGameLost = false;
                gameJustLost = false;
            }
        }
        /// <summary>
        /// Closes the drop window. Time accumulates from the window's start, not from its first
        /// drop, and once it reaches justDroppedDelay the budget of three drops is restored. With
        /// rainDelay at 1500, at most three drops start in each 1.5-second span.
        /// </summary>
        public void UpdateJustDroppedTimer(GameTime gameTime)
        {
            if (justDropped <= 3)
                justDroppedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (justDroppedTime >= justDroppedDelay)
            {
                justDropped = 0;
                justDroppedTime = 0;
            }
        }
        /// <summary>
        /// Tries every idle drop each frame while the window budget allows. A drop starts only when
        /// its random roll, truncated to an int, is 5 or more. It then falls in the column given by
        /// a second truncated roll between 1 and 5.
        /// </summary>
        public void DropRain(GameTime gameTime)
        {
            for (int x = 0; x < totalRainDrops; x++)
            {
                if (!(rainDrop[x].Dropping))
                {
                    if (justDropped < 3)
                    {
                        int dropper = (int)AntMissionGame.RandomBetween(1, 10);
                        if (dropper >= 5)
                        {
                            if (dropper >= 5)
                            {
                                int column = (int)AntMissionGame.RandomBetween(1, 5);
                                rainDrop[x].Drop(column);
                                justDropped++;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keeps the level message up for leveledDelay, 4000 ms, after a level-up; HandleInput
        /// blocks steps while justLeveled is set.
        /// </summary>
        public void UpdateLevelTimer(GameTime gameTime)
        {
            if (justLeveled)
                leveledTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (leveledTime >= leveledDelay)
            {
                justLeveled = false;
                leveledTime = 0;
            }
        }
        /// <summary>
        /// Runs the four-second pause after a death. On its first frame it resets every falling
        /// drop once, guarded by reset, and when the pause ends the ant returns to stop 0. A
        /// level-up puts the ant at stop 0, where kills are not checked, and no step is possible
        /// during the level pause.
        /// </summary>
        public void UpdateDeathTimer(GameTime gameTime)
        {
            if (justKilled)
            {
                if (!reset)
                {
                    for (int x = 0; x < totalRainDrops; x++)
                    {
                        if (rainDrop[x].Dropping)
                        {
                            rainDrop[x].Reset();
                        }
                    }
                    reset = true;
                }
                leveledTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            }

            if (leveledTime >= leveledDelay)
            {
                justKilled = false;
                currentAnt = 0;
                leveledTime = 0;
                reset = false;
            }
        }

        /// <summary>
        /// Ends the step cooldown moveDelay milliseconds after a step, which lets HandleInput move
        /// the ant again.
        /// </summary>
        public void UpdateMovement(GameTime gameTime)
        {
            if (justMoved)
                moveTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (moveTime >= moveDelay)
            {
                justMoved = false;
                moveTime = 0;
            }

        }
        /// <summary>
        /// Advances the ant's animation, then applies the pickup, delivery, kill and level-up rules
        /// for the ant's current stop. A level-up resets falling drops here, while a kill leaves
        /// that to UpdateDeathTimer. Cues are chosen by mode, and any audio failure is ignored.
        /// </summary>
        public void UpdateAnt(GameTime gameTime)
        {
            // LCD mode draws static textures, so only the Regular sprites are animated.
            switch (currentMode)
            {
                case Mode.Regular:
                    {
                        if (!gotFood)
                        {
                            redAnt.Update(gameTime);
                        }
                        else if (gotFood)
                        {
                            redAntFood.Update(gameTime);
                        }
                        break;
                    }
            }

            //Update Position/Score
            if (!gotFood)
            {
                // At stop 0 an empty-handed ant takes a berry at once if any remain. The decrement
                // happens at pickup, not at delivery.
                if ((currentAnt == 0))
                {
                    if ((!gotFood) && (foodLeft > 0))
                    {
                        gotFood = true;
                        foodLeft--;
                    }
                }
            }
            else if (gotFood)
            {
                // Delivery happens as soon as a carrying ant reaches the last stop, so Draw never
                // shows a carrying ant there.
                if (currentAnt == antPositions.Length - 1)
                {
                    if (gotFood)
                    {
                        gotFood = false;
                        currentScore += berryPoints;
                    }
                }
            }
                


            //Check for killed ant
            if ((currentAnt > 0) && (currentAnt < antPositions.Length - 1))
            {
                // Kills count only at stops 1 to 4. The justKilled check lets only the first
                // flagged drop take a life and ignores further flags until the death pause ends.
                // The handled drop has its flags cleared.
                for (int x = 0; x < totalRainDrops; x++)
                {
                    if (rainDrop[x].Ant_Killed)
                    {
                        if (!justKilled)
                        {
                            rainDrop[x].Ant_Killed = false;
                            rainDrop[x].Dropping = false;
                            justKilled = true;

                            // With lives left, a death costs a life in gameType 1 only and 20
                            // points in every type; the score has no floor, so it can go negative.
                            // In type 1 with 3 lives, deaths one to three bring lives to 0, and
                            // the fourth death ends the game.
                            if (currentLives > 0)
                            {
                                if (gameType == 1)
                                {
                                    currentLives--;
                                }
                                currentScore -= deathPoints;

                                switch (currentMode)
                                {
                                    case Mode.Regular:
                                        {
                                            try
                                            {
                                                soundBank.PlayCue("3D_antdie");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        break;
                                    case Mode.LCD:
                                        {
                                            try
                                            {
                                                soundBank.PlayCue("antdie");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        break;
                                }
                            }
                            else if (currentLives == 0)
                            {
                                // The death at zero lives also costs 20 points and ends the game.
                                // justKilled stays set because the death timer no longer runs, and
                                // Draw relies on that to show the game-over overlay.
                                currentScore -= deathPoints;
                                switch (currentMode)
                                {
                                    case Mode.Regular:
                                        {
                                            try
                                            {
                                                soundBank.PlayCue("3D_antgameover");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        break;
                                    case Mode.LCD:
                                        {
                                            try
                                            {
                                                soundBank.PlayCue("antgameover");
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        break;
                                }
                                gameJustLost = true;
                            }
                        }
                    }
                }
            }

            //They got to the next level
            if ((!gotFood) && (currentBerries == Berries.None))
            {
                // Level-up once the last berry has been delivered: shorten the drop window, clear
                // falling drops, add 100 points and refill ten berries with the ant at stop 0.
                if (rainDelay > 300)
                {
                    rainDelay -= 100;
                }

                for (int x = 0; x < totalRainDrops; x++)
                {
                    if (rainDrop[x].Dropping)
                    {
                        rainDrop[x].Reset();
                    }
                }
                currentLevel++;
                
                currentScore += bonusPoints;
                

                // Both counters are refilled together so the berry display and the level-up test
                // agree before UpdateBerries next runs.
                currentBerries = Berries.Ten;
                foodLeft = 10;
                currentAnt = 0;

                // Level 11 means level 10 was just completed. Add the 1000 game bonus and start
                // the win sequence instead of the level message.
                if (currentLevel == 11)
                {
                    //Game won
                    currentScore += gameBonus;
                    switch (currentMode)
                    {
                        case Mode.Regular:
                            {
                                try
                                {
                                    soundBank.PlayCue("3D_antwin");
                                }
                                catch
                                {
                                }
                            }
                            break;
                        case Mode.LCD:
                            {
                                try
                                {
                                    soundBank.PlayCue("antwin");
                                }
                                catch
                                {
                                }
                            }
                            break;
                    }
                    gameJustWon = true;
                }
                else
                {
                    switch (currentMode)
                    {
                        case Mode.Regular:
                            {
                                try
                                {
                                    soundBank.PlayCue("3D_antlevel");
                                }
                                catch
                                {
                                }
                            }
                            break;
                        case Mode.LCD:
                            {
                                try
                                {
                                    soundBank.PlayCue("antlevel");
                                }
                                catch
                                {
                                }
                            }
                            break;
                    }
                    justLeveled = true;
                }
            }
        }
        /// <summary>
        /// Moves every drop, passing the current window length and the ant's stop.
        /// </summary>
        public void UpdateRain(GameTime gameTime)
        {
            if ((!gameOver) && (!gameJustLost) && (!gameJustWon))
            {
                for (int x = 0; x < totalRainDrops; x++)
                {
                    rainDrop[x].Update(gameTime, rainDelay, currentAnt);
                }
            }
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Reads the controlling player's current and previous pad states. Pausing comes first:
        /// pause input or an unplugged pad opens the pause menu with this screen's audio objects
        /// and Settings, and no other input is handled that frame.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];
            GamePadState gamePadStateOld = input.LastGamePadStates[playerIndex];

            Vector2 rTSPos = gamePadState.ThumbSticks.Right;
            Vector2 lTSPos = gamePadState.ThumbSticks.Left;

            bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[playerIndex];


            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(audioEngine, waveBank, soundBank, volumeCont),
                                            ControllingPlayer);
            }
            else
            {

                // Steps are refused during the level and death pauses, after the game is lost or
                // won, and while the buy-now overlay is up.
                if ((!justLeveled) && (!justKilled) && (!gameOver) && (!gameJustWon) && (!showBuyNow))
                {
                    moveLeftRightLT = lTSPos.X * 1;
                    moveLeftRightRT = rTSPos.X * 1;

                    // Stick dead zone: values smaller than 0.5 count as zero. A value of exactly
                    // 0.5 survives the zeroing but fails the strict tests below.
                    if (Math.Abs(moveLeftRightLT) < 0.5f)
                        moveLeftRightLT = 0;

                    if (Math.Abs(moveLeftRightRT) < 0.5f)
                        moveLeftRightRT = 0;

                    // A left step comes from a fresh D-pad left, left shoulder or X press, or from
                    // either stick held past -0.5, and only after the cooldown. The left test runs
                    // first and sets justMoved, so a right input in the same frame is ignored.
                    if (((gamePadState.DPad.Left == ButtonState.Pressed) && (gamePadStateOld.DPad.Left == ButtonState.Released) && (!justMoved)) ||
                            ((gamePadState.Buttons.LeftShoulder == ButtonState.Pressed) && (gamePadStateOld.Buttons.LeftShoulder == ButtonState.Released) && (!justMoved)) ||
                            ((gamePadState.Buttons.X == ButtonState.Pressed) && (gamePadStateOld.Buttons.X == ButtonState.Released) && (!justMoved)) ||
                            ((moveLeftRightLT < -0.5f) && (!justMoved)) ||
                            ((moveLeftRightRT < -0.5f) && (!justMoved)))
                    {
                        // Stop 0 is the left edge; a left input there does nothing and starts no
                        // cooldown.
                        if (currentAnt > 0)
                        {
                            currentAnt--;
                            justMoved = true;
                            justMovedLeft = true;
                            switch (currentMode)
                            {
                                case Mode.Regular:
                                    {
                                        try
                                        {
                                            soundBank.PlayCue("3d_antmove");
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case Mode.LCD:
                                    {
                                        try
                                        {
                                            soundBank.PlayCue("antmove");
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    // Mirror of the left step, using D-pad right, right shoulder and B; the last
                    // stop is the right edge.
                    if (((gamePadState.DPad.Right == ButtonState.Pressed) && (gamePadStateOld.DPad.Right == ButtonState.Released) && (!justMoved)) ||
                            ((gamePadState.Buttons.RightShoulder == ButtonState.Pressed) && (gamePadStateOld.Buttons.RightShoulder == ButtonState.Released) && (!justMoved)) ||
                            ((gamePadState.Buttons.B == ButtonState.Pressed) && (gamePadStateOld.Buttons.B == ButtonState.Released) && (!justMoved)) ||
                            ((moveLeftRightLT > 0.5f) && (!justMoved)) ||
                            ((moveLeftRightRT > 0.5f) && (!justMoved)))
                    {
                        if (currentAnt < antPositions.Length - 1)
                        {
                            currentAnt++;
                            justMoved = true;
                            justMovedLeft = false;

                            switch (currentMode)
                            {
                                case Mode.Regular:
                                    {
                                        try
                                        {
                                            soundBank.PlayCue("3d_antmove");
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                case Mode.LCD:
                                    {
                                        try
                                        {
                                            soundBank.PlayCue("antmove");
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Outside trial mode a fresh Back press flips between the Regular and LCD looks.
                // The game state is shared, so switching mid-play keeps position, score and
                // timers.
                if ((!Guide.SimulateTrialMode) && (!Guide.IsTrialMode))
                {
                    if ((gamePadState.Buttons.Back == ButtonState.Pressed) && (gamePadStateOld.Buttons.Back == ButtonState.Released))
                    {
                        if (currentMode == Mode.Regular)
                        {
                            currentMode = Mode.LCD;
                        }
                        else if (currentMode == Mode.LCD)
                        {
                            currentMode = Mode.Regular;
                        }
                    }
                }
                // In trial mode, X or Back first opens the buy-now overlay. Pressed again while it
                // is open, it goes to the marketplace if the gamer may purchase, or to the sign-in
                // screen otherwise. Movement is evaluated earlier in the frame, so X also counts
                // as a left step when steps are allowed.
                if ((Guide.IsTrialMode) || (Guide.SimulateTrialMode))
                {
                    if (((gamePadState.Buttons.X == ButtonState.Pressed) && (gamePadStateOld.Buttons.X == ButtonState.Released)) ||
                        ((gamePadState.Buttons.Back == ButtonState.Pressed) && (gamePadStateOld.Buttons.Back == ButtonState.Released)))
                    {
                        if (showBuyNow)
                        {
                            try
                            {
                                // Any exception from the gamer lookup or the Guide calls is
                                // ignored.
                                SignedInGamer signedInGamer = Gamer.SignedInGamers[ControllingPlayer.Value];
                                if (signedInGamer.Privileges.AllowPurchaseContent)
                                {
                                    // Show marketplace
                                    Guide.ShowMarketplace(ControllingPlayer.Value);
                                }
                                else
                                {
                                    // Show sign in screen
                                    Guide.ShowSignIn(1, true);
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            showBuyNow = true;
                        }
                    }
                }

                // A or B closes the overlay.
                if (showBuyNow)
                {
                    if (((gamePadState.Buttons.B == ButtonState.Pressed) && (gamePadStateOld.Buttons.B == ButtonState.Released)) ||
                        ((gamePadState.Buttons.A == ButtonState.Pressed) && (gamePadStateOld.Buttons.A == ButtonState.Released)))
                    {
                        showBuyNow = false;
                    }
                }

                // Outside trial mode the overlay can never stay open.
                if ((!Guide.IsTrialMode) && (!Guide.SimulateTrialMode))
                {
                    showBuyNow = false;
                }
            }
            gamePadStateOld = gamePadState;
        }
        #endregion


        #region Methods
        /// <summary>
        /// This gets called when the game wants to render the game screen. The screen object
        /// has the opportunity to display itself by drawing into the SpriteBatch that is
        /// passed to it.
        /// </summary>
        /// <param name="gameTime">The current time in the game</param>
        public override void Draw(GameTime gameTime)
        {
            // Draws the scene in one batch (background, berries, rain, ant), then the HUD and
            // overlays in a second batch so they land on top. Finally it fades the back buffer
            // while the screen transitions.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            sBatch.Begin();

            switch (currentMode)
            {
                case Mode.Regular:
                    {
                        sBatch.Draw(backOne, fullScreen, Color.White);
                    }
                    break;
                case Mode.LCD:
                    {
                        sBatch.Draw(backLCD, fullScreen, Color.White);
                    }
                    break;
            }

            DrawBerries();
            DrawRain();
            DrawAnt();


            sBatch.End();
            sBatch.Begin();
            if (ShowHUD)
            {
                DrawHUD();
            }

            if (justLeveled)
            {
                DrawLevelMessage();
            }
            if (justKilled)
            {
                DrawDeathMessage();
            }

            // Win overlay with the carrying-ant sprite, shown for the five-second message phase.
            if (showGameWon)
            {
                sBatch.Draw(winMessage, messageRectangle, Color.White);

                redAntFood.Draw(sBatch, new Vector2(550, 300), SpriteEffects.None);
            }

            // newHighScore is never cleared, so the banner stays until the screen leaves. The
            // black copy one pixel down and to the right is its shadow.
            if (newHighScore)
            {
                sBatch.DrawString(messageFont, "New High Score!", new Vector2(451, 101), Color.Black);
                sBatch.DrawString(messageFont, "New High Score!", new Vector2(450, 100), Color.Tomato);
            }
             
            if (showBuyNow)
            {
                sBatch.Draw(buyNowMessage, fullScreen, Color.White);
            }

            sBatch.End();
            // Fades by 255 - TransitionAlpha while the screen is still transitioning.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Draws the berry-pile texture for currentBerries in the current mode's look. Every count
        /// uses the same rectangle, and None draws nothing.
        /// </summary>
        public void DrawBerries()
        {
            switch (currentMode)
            {
                case Mode.Regular:
                    {
                    switch (currentBerries)
                    {
                        case Berries.None:
                            {
                                break;
                            }
                        case Berries.One:
                            {
                                sBatch.Draw(oneBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Two:
                            {
                                sBatch.Draw(twoBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Three:
                            {
                                sBatch.Draw(threeBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Four:
                            {
                                sBatch.Draw(fourBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Five:
                            {
                                sBatch.Draw(fiveBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Six:
                            {
                                sBatch.Draw(sixBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Seven:
                            {
                                sBatch.Draw(sevenBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Eight:
                            {
                                sBatch.Draw(eightBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Nine:
                            {
                                sBatch.Draw(nineBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Ten:
                            {
                                sBatch.Draw(tenBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                    }
                        break;
                    }
                case Mode.LCD:
                    {
                    switch (currentBerries)
                    {
                        case Berries.None:
                            {
                                break;
                            }
                        case Berries.One:
                            {
                                sBatch.Draw(lcdOneBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Two:
                            {
                                sBatch.Draw(lcdTwoBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Three:
                            {
                                sBatch.Draw(lcdThreeBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Four:
                            {
                                sBatch.Draw(lcdFourBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Five:
                            {
                                sBatch.Draw(lcdFiveBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Six:
                            {
                                sBatch.Draw(lcdSixBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Seven:
                            {
                                sBatch.Draw(lcdSevenBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Eight:
                            {
                                sBatch.Draw(lcdEightBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Nine:
                            {
                                sBatch.Draw(lcdNineBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                        case Berries.Ten:
                            {
                                sBatch.Draw(lcdTenBerry, new Rectangle(110, 500, 200, 100), Color.White);
                                break;
                            }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Draw reaches this through justKilled, which the final death leaves set, so during the
        /// lost-game message it draws the game-over overlay. Otherwise, until gameOver is set, it
        /// draws the death overlay in Regular mode only; LCD mode shows no death overlay.
        /// </summary>
        public void DrawDeathMessage()
        {
            if (showGameLost)
            {
                sBatch.Draw(gameOverMessage, messageRectangle, Color.White);
            }
            else if (!gameOver)
            {
                switch (currentMode)
                {
                    case Mode.Regular:
                        {
                            sBatch.Draw(deathMessage, messageRectangle, Color.White);
                        }
                        break;
                }
            }
        }
        public void DrawLevelMessage()
        {
            sBatch.Draw(levelMessage, messageRectangle, Color.White);
        }
        /// <summary>
        /// Chooses the ant image from the mode, carry state, death state, stop and last step
        /// direction. Dead images use deadAntPositions[currentAnt - 1]. That index is valid because
        /// a kill is only raised at stops 1 to 4, and the death timer zeroes currentAnt at the same
        /// moment it clears justKilled.
        /// </summary>
        public void DrawAnt()
        {
            switch (currentMode)
            {
                case Mode.Regular:
                    {
                        if (gotFood)
                        {
                            if (justKilled)
                            {
                                if (justMovedLeft)
                                {
                                    sBatch.Draw(deadAntFoodReversedTex,
                                        new Rectangle((int)deadAntPositions[currentAnt-1].X, (int)deadAntPositions[currentAnt-1].Y, deadAntFoodReversedTex.Width, deadAntFoodReversedTex.Height),
                                        Color.White);
                                }
                                else
                                {
                                    sBatch.Draw(deadAntFoodTex,
                                        new Rectangle((int)deadAntPositions[currentAnt-1].X, (int)deadAntPositions[currentAnt-1].Y, deadAntFoodTex.Width, deadAntFoodTex.Height),
                                        Color.White);
                                }
                            }
                            else
                            {
                                // At stop 0 the carrying ant is drawn flipped whatever the last
                                // step was; at the last stop it faces unflipped.
                                if (currentAnt==0)
                                {
                                    redAntFood.Draw(sBatch, antPositions[currentAnt], SpriteEffects.FlipHorizontally);
                                }
                                else if (currentAnt == antPositions.Length - 1)
                                {
                                    redAntFood.Draw(sBatch, antPositions[currentAnt], SpriteEffects.None);
                                }
                                else if (justMovedLeft)
                                {
                                    redAntFood.Draw(sBatch, antPositions[currentAnt], SpriteEffects.FlipHorizontally);
                                }
                                else
                                {
                                    redAntFood.Draw(sBatch, antPositions[currentAnt], SpriteEffects.None);
                                }
                            }
                        }
                        else if (!gotFood)
                        {
                            if (justKilled)
                            {
                                if (justMovedLeft)
                                {
                                    sBatch.Draw(deadAntReversedTex,
                                        new Rectangle((int)deadAntPositions[currentAnt - 1].X, (int)deadAntPositions[currentAnt - 1].Y, deadAntReversedTex.Width, deadAntReversedTex.Height),
                                        Color.White);
                                }
                                else
                                {
                                    sBatch.Draw(deadAntTex,
                                        new Rectangle((int)deadAntPositions[currentAnt-1].X, (int)deadAntPositions[currentAnt-1].Y, deadAntTex.Width, deadAntTex.Height),
                                        Color.White);
                                }
                            }
                            else
                            {
                                if (currentAnt == antPositions.Length - 1)
                                {
                                    redAnt.Draw(sBatch, antPositions[currentAnt], SpriteEffects.None);
                                }
                                else if (justMovedLeft)
                                {
                                    redAnt.Draw(sBatch, antPositions[currentAnt], SpriteEffects.FlipHorizontally);
                                }
                                else
                                {
                                    redAnt.Draw(sBatch, antPositions[currentAnt], SpriteEffects.None);
                                }
                            }
                        }
                        break;
                    }
                case Mode.LCD:
                    {if (gotFood)
                    {
                        if (justKilled)
                        {
                            sBatch.Draw(lcdDeadAntFoodTex,
                                new Rectangle((int)deadAntPositions[currentAnt-1].X, (int)deadAntPositions[currentAnt-1].Y, deadAntFoodTex.Width, deadAntFoodTex.Height),
                                Color.White);
                        }
                        else
                        {
                            // Each LCD stop has its own pre-drawn texture. With food, stop 5 has
                            // none because delivery there happens before any draw.
                            if (currentAnt == 0)
                            {
                                sBatch.Draw(lcdAntFoodReverseTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntFoodTwoTex.Width, lcdAntFoodTwoTex.Height),
                                    Color.White);
                            }
                            else if (currentAnt == 1)
                            {
                                sBatch.Draw(lcdAntFoodTwoTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntFoodTwoTex.Width, lcdAntFoodTwoTex.Height),
                                    Color.White);
                            }
                            else if (currentAnt == 2)
                            {
                                sBatch.Draw(lcdAntFoodThreeTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntFoodThreeTex.Width, lcdAntFoodThreeTex.Height),
                                    Color.White);
                            }
                            else if (currentAnt == 3)
                            {
                                sBatch.Draw(lcdAntFoodFourTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntFoodFourTex.Width, lcdAntFoodFourTex.Height),
                                    Color.White);
                            }
                            else if (currentAnt == 4)
                            {
                                sBatch.Draw(lcdAntFoodOneTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntFoodOneTex.Width, lcdAntFoodOneTex.Height),
                                    Color.White);
                            }
                        }
                    }
                    else if (!gotFood)
                    {
                        if (justKilled)
                        {
                            sBatch.Draw(lcdDeadAntTex,
                                new Rectangle((int)deadAntPositions[currentAnt-1].X, (int)deadAntPositions[currentAnt-1].Y, deadAntFoodTex.Width, deadAntFoodTex.Height),
                                Color.White);
                        }
                        else
                        {
                            // Without food, LCD mode draws nothing at stop 0, and stop 5 reuses
                            // the stop 1 texture.
                            if (currentAnt == 1)
                            {
                                sBatch.Draw(lcdAntOneTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntOneTex.Width, lcdAntOneTex.Height),
                                    Color.White);
                            }
                            else if (currentAnt == 2)
                            {
                                sBatch.Draw(lcdAntTwoTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntTwoTex.Width, lcdAntTwoTex.Height),
                                    Color.White);
                            }
                            else if (currentAnt == 3)
                            {
                                sBatch.Draw(lcdAntThreeTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntThreeTex.Width, lcdAntThreeTex.Height),
                                    Color.White);
                            }
                            else if (currentAnt == 4)
                            {
                                sBatch.Draw(lcdAntFourTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntFourTex.Width, lcdAntFourTex.Height),
                                    Color.White);
                            }
                            else if (currentAnt == 5)
                            {
                                sBatch.Draw(lcdAntOneTex,
                                    new Rectangle((int)antPositions[currentAnt].X, (int)antPositions[currentAnt].Y, lcdAntOneTex.Width, lcdAntOneTex.Height),
                                    Color.White);
                            }
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Each drop draws itself; Regular passes 1 and LCD passes 2 to the drop's Draw.
        /// </summary>
        public void DrawRain()
        {
            for (int x = 0; x < totalRainDrops; x++)
            {
                switch (currentMode)
                {
                    case Mode.Regular:
                        {
                            rainDrop[x].Draw(sBatch, 1);
                            break;
                        }
                    case Mode.LCD:
                        {
                            rainDrop[x].Draw(sBatch, 2);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Draws score, level and lives with a black one-pixel shadow, one icon per remaining life
        /// up to three, the back-button strip and the mode label. LCD mode adds a clock, and trial
        /// mode adds the ribbon.
        /// </summary>
        public void DrawHUD()
        {
            Color stringColor = Color.White;
            switch (currentMode)
            {
                case Mode.Regular:
                    {
                        stringColor = Color.CornflowerBlue;
                        livesTextShadowPos = new Vector2(901, 101);
                        livesTextPos = new Vector2(900, 100);
                        break;
                    }
                case Mode.LCD:
                    {
                        stringColor = Color.Black;
                        livesTextShadowPos = new Vector2(901, 101);
                        livesTextPos = new Vector2(900, 100);
                        break;
                    }
            }

            sBatch.DrawString(gameFont, "Score: " + currentScore, new Vector2(201, 101), Color.Black);
            sBatch.DrawString(gameFont, "Score: " + currentScore, new Vector2(200, 100), stringColor);

            sBatch.DrawString(gameFont, "Level: " + currentLevel, new Vector2(201, 151), Color.Black);
            sBatch.DrawString(gameFont, "Level: " + currentLevel, new Vector2(200, 150), stringColor);

            sBatch.DrawString(gameFont, "Lives: ", livesTextShadowPos, Color.Black);
            sBatch.DrawString(gameFont, "Lives: ", livesTextPos, stringColor);

            switch (currentMode)
            {
                case Mode.Regular:
                    {
                        // Zero lives, or any count above three, draws no icons.
                        if (currentLives == 1)
                        {
                            sBatch.Draw(antLife, new Rectangle(900, 151, 50, 80), Color.White);
                        }
                        else if (currentLives == 2)
                        {
                            sBatch.Draw(antLife, new Rectangle(900, 151, 50, 80), Color.White);
                            sBatch.Draw(antLife, new Rectangle(955, 151, 50, 80), Color.White);
                        }
                        else if (currentLives == 3)
                        {
                            sBatch.Draw(antLife, new Rectangle(900, 151, 50, 80), Color.White);
                            sBatch.Draw(antLife, new Rectangle(955, 151, 50, 80), Color.White);
                            sBatch.Draw(antLife, new Rectangle(1005, 151, 50, 80), Color.White);
                        }
                        
                        sBatch.Draw(backButtonTex, fullScreen, Color.White);

                        sBatch.DrawString(gameFont, "LCD", switchPos, Color.Black);

                        break; }
                case Mode.LCD:
                    {
                        if (currentLives == 1)
                        {
                            sBatch.Draw(lcdAntLife, new Rectangle(900, 151, 50, 80), Color.White);
                        }
                        else if (currentLives == 2)
                        {
                            sBatch.Draw(lcdAntLife, new Rectangle(900, 151, 50, 80), Color.White);
                            sBatch.Draw(lcdAntLife, new Rectangle(955, 151, 50, 80), Color.White);
                        }
                        else if (currentLives == 3)
                        {
                            sBatch.Draw(lcdAntLife, new Rectangle(900, 151, 50, 80), Color.White);
                            sBatch.Draw(lcdAntLife, new Rectangle(955, 151, 50, 80), Color.White);
                            sBatch.Draw(lcdAntLife, new Rectangle(1005, 151, 50, 80), Color.White);
                        }


                        // Clock in 12-hour form: hours above 12 lose 12, so 15:07 shows as 3:07,
                        // while hours 0 to 12 show as they are.
                        DateTime time = DateTime.Now.ToLocalTime();
                        int showHour = time.Hour;
                        int showMinute = time.Minute;


                        if (showHour > 12)
                        {
                            showHour -= 12;
                        }
                        // Minutes under 10 get a leading zero, so 9 minutes shows as :09.
                        if (showMinute < 10)
                        {
                            sBatch.DrawString(timeFont, showHour + ":0" + showMinute, new Vector2(200, 200), Color.Black);
                        }
                        else
                        {
                            sBatch.DrawString(timeFont, showHour + ":" + showMinute, new Vector2(200, 200), Color.Black);
                        }

                        sBatch.Draw(backButtonTex, fullScreen, Color.White);

                        sBatch.DrawString(gameFont, "2DX", switchPos, Color.Black);

                        break;
                    }
            }

            // The trial ribbon covers the full screen area on top of the HUD.
            if ((Guide.IsTrialMode) || (Guide.SimulateTrialMode))
            {
                sBatch.Draw(trialRibbon, fullScreen, Color.White);
            }
        }

        #endregion


        /// <summary>
        /// Returns the first game component of type T; LINQ First throws if there is none.
        /// </summary>
        private T FindComponent<T>()
        {
            return ScreenManager.Game.Components.OfType<T>().First();
        }


    }
}
