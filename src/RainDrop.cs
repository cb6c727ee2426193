/*
 * Models one raindrop that falls down one of four screen columns in four fixed steps and reports
 * whether it landed on the ant's column. Drop chooses the column and starts the fall. Update is
 * called each frame: it adds up elapsed milliseconds and moves the drop one step each time the
 * delay passes. On reaching the third step it plays a cue and checks for a hit. Draw renders the
 * falling drop, or its splash, in one of two styles. Load must run first because it builds the
 * animated sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AntMission
{
    class RainDrop
    {
        public bool Visible = false; // default rain to be invisible
        /// <summary>
        /// Reset sets this and Drop clears it; while it is true, Update does nothing at all.
        /// </summary>
        public bool Just_Turned_Off;    // boolean to keep track of whether the Rain just turned off
        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;

        public void Load(Texture2D rainGraphic, Texture2D rainSplashGraphic, Texture2D lcdRainGraphic, Texture2D lcdRainSplashGraphic, AudioEngine audEngine, WaveBank wavBank, SoundBank sndBank)
        {
            RainGraphic = rainGraphic;
            RainSplashGraphic = rainSplashGraphic;
            audioEngine = audEngine;
            waveBank = wavBank;
            soundBank = sndBank;
            rainAnimated = new AnimatedSprite(RainGraphic, 1, 7, 1f, 0.15f, true);
            LcdRainGraphic = lcdRainGraphic;
            LcdRainSplashGraphic = lcdRainSplashGraphic;
        }

        public Vector2 Current_Pos;
        /// <summary>
        /// Stop positions for the current column, from top to bottom, filled in by Drop.
        /// </summary>
        Vector2[] columnPosition = new Vector2[4];
        public int Column_Position;
        public bool Ant_Killed = false;
        /// <summary>
        /// Draw stores this and Update reads it to choose the sound cue, so the cue follows the
        /// style that was drawn last.
        /// </summary>
        int RainType;

        public bool Dropping = false;
        float Rain_Time = 0;
        Texture2D RainGraphic;
        Texture2D RainSplashGraphic;
        Texture2D LcdRainGraphic;
        Texture2D LcdRainSplashGraphic;
        AnimatedSprite rainAnimated;

        public void Draw(SpriteBatch spriteBatch, int rainType)
        {
            RainType = rainType;
            if (Dropping)
            {
                if (RainType == 1)
                {
                    if (Visible == true)
                    {
                        rainAnimated.Draw(spriteBatch, Current_Pos, SpriteEffects.None);
                    }
                    else
                    {
                        // Visible turns false once the drop lands, so for its final delay period
                        // the splash is drawn 40 pixels below the bottom stop.
                        spriteBatch.Draw(RainSplashGraphic, new Vector2(Current_Pos.X, Current_Pos.Y + 40), Color.White);
                    }
                }
                else if (RainType == 2)
                {
                    if (Visible == true)
                    {
                        spriteBatch.Draw(LcdRainGraphic, Current_Pos, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(LcdRainSplashGraphic, new Vector2(Current_Pos.X, Current_Pos.Y + 40), Color.White);
                    }
                }
            }
        }

        public void Update(GameTime gameTime, float Rain_Delay, int currentAnt)
        {
            if (!Just_Turned_Off)
            {
                if (Dropping)
                {
                    // Time builds up only while dropping, and each step resets it to 0, so any
                    // milliseconds beyond Rain_Delay are discarded rather than carried into the
                    // next step.
                    Rain_Time += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    rainAnimated.Update(gameTime);
                }
                if (Rain_Time >= Rain_Delay)
                {
                    if (Dropping)
                    {
                        // With Rain_Delay 500, a drop passes stops 0, 1 and 2 at 500 ms intervals,
                        // lands on stop 3, then ends after one more 500 ms, four delays in all.
                        if (Current_Pos == columnPosition[0])
                        {
                            Current_Pos = columnPosition[1];
                            Rain_Time = 0;
                        }
                        else if (Current_Pos == columnPosition[1])
                        {
                            Current_Pos = columnPosition[2];
                            Rain_Time = 0;
                        }
                        else if (Current_Pos == columnPosition[2])
                        {
                            if(RainType == 1)
                            {
                                // A cue that fails to play is ignored, so the drop still lands and
                                // the hit is still checked.
                                try
                                {
                                    soundBank.PlayCue("3D_antrain");
                                }
                                catch { }
                            }
                            else if(RainType == 2)
                            {
                                try
                                {
                                    soundBank.PlayCue("antrain");
                                }
                                catch { }
                            }
                            Current_Pos = columnPosition[3];
                            Rain_Time = 0;
                            Visible = false;

                            // The hit test compares column numbers, so currentAnt must use the
                            // same 1 to 4 numbering as Drop.
                            if (Column_Position == currentAnt)
                            {
                                // This stays true for one delay period, until the final step or
                                // Reset clears it.
                                Ant_Killed = true;
                            }
                        }
                        else if (Current_Pos == columnPosition[3])
                        {
                            Dropping = false;
                            Visible = false;
                            Rain_Time = 0;
                            Ant_Killed = false;
                            Current_Pos = columnPosition[0];
                        }
                    }
                }

                // reset the rain
                if (!Dropping)
                {
                    // Reset sets Just_Turned_Off, so later Updates skip everything until the next
                    // Drop.
                    Reset();
                }
            }
        }

        public void Drop(int column)
        {
            Column_Position = column;
            Dropping = true;
            Visible = true;
            Just_Turned_Off = false;
            // Column n gets X = 360 + 125 × (n − 1), for example 610 for column 3, with Y stops at
            // 50, 200, 350 and 500. Any other column leaves the earlier stops and Current_Pos
            // unchanged.
            if (Column_Position == 1)
            {
                columnPosition[0] = new Vector2(360, 50);
                columnPosition[1] = new Vector2(360, 200);
                columnPosition[2] = new Vector2(360, 350);
                columnPosition[3] = new Vector2(360, 500);
                Current_Pos = columnPosition[0];
            }
            else if (Column_Position == 2)
            {
                columnPosition[0] = new Vector2(485, 50);
                columnPosition[1] = new Vector2(485, 200);
                columnPosition[2] = new Vector2(485, 350);
                columnPosition[3] = new Vector2(485, 500);
                Current_Pos = columnPosition[0];
            }
            else if (Column_Position == 3)
            {
                columnPosition[0] = new Vector2(610, 50);
                columnPosition[1] = new Vector2(610, 200);
                columnPosition[2] = new Vector2(610, 350);
                columnPosition[3] = new Vector2(610, 500);
                Current_Pos = columnPosition[0];
            }
            else if (Column_Position == 4)
            {
                columnPosition[0] = new Vector2(735, 50);
                columnPosition[1] = new Vector2(735, 200);
                columnPosition[2] = new Vector2(735, 350);
                columnPosition[3] = new Vector2(735, 500);
                Current_Pos = columnPosition[0];
            }
        }

        /// <summary>
        /// Returns the drop to its top stop, hidden and idle, and blocks Update until Drop is
        /// called again.
        /// </summary>
        public void Reset()
        {
            Visible = false;
            Just_Turned_Off = true;
            Ant_Killed = false;
            Dropping = false;
            Current_Pos = columnPosition[0];
            Rain_Time = 0;
        }
    }
}
