using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AntMission
{
    /// <summary>
    /// Frames run row by row across the sheet; frame 7 with 3 columns sits at row 2, column 1.
    /// </summary>
    public class AnimatedSprite
    {
        private int currentFrame;

        private int totalFrames;

        public Texture2D Texture { get; set; } // Looks WRONG but this is the way to auto-generate instance variables in C#

        public int Rows { get; set; } // Looks WRONG but this is the way to auto-generate instance variables in C#

        public int Columns { get; set; } // Looks WRONG but this is the way to auto-generate instance variables in C#

        public float Scale { get; set; } // Looks WRONG but this is the way to auto-generate instance variables in C#

        private float time;

        public float FrameTime { get; set; } // Looks WRONG but this is the way to auto-generate instance variables in C#

        public bool IsLooping { get; set; } // Looks WRONG but this is the way to auto-generate instance variables in C#

        public AnimatedSprite(Texture2D texture, int rows, int columns, float scale, float frameTime, bool isLooping)
        {
            this.Texture = texture;
            this.Rows = rows;
            this.Columns = columns;
            this.Scale = scale;
            this.FrameTime = frameTime;
            this.IsLooping = isLooping;
            currentFrame = 0;
            time = 0;
            // Fixed here, so later changes to Rows or Columns do not update it; it must be above
            // zero for the modulo in Update.
            totalFrames = Rows * Columns;
        }

        public void Update(GameTime gameTime)
        {
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Repeats so one long update can advance several frames; FrameTime must be above zero
            // or this loop never ends.
            while (time > FrameTime)

            {
                // Subtracting keeps the leftover; with FrameTime 0.1 and 0.25 seconds built up,
                // two frames advance and 0.05 carries over.
                time -= FrameTime;
                if (IsLooping)
                {
                    // Advance the frame index; looping back to 0 after the last frame
                    currentFrame = (currentFrame + 1) % totalFrames;
                }
                else
                {
                    // Advance the frame index; clamping currentFrame to the last frame if necessary
                    currentFrame = Math.Min(currentFrame + 1, totalFrames - 1);
                }
                
            }
        }
        /// <summary>
        /// With a zero origin, location is the frame's top-left corner and scaling grows it
        /// rightward and down.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch,
                  Vector2 location,
                  SpriteEffects spriteEffect)
        {
            // Calculate the dimensions of each source frame
            int frameWidth = Texture.Width / Columns;
            // Integer division drops leftover pixels: a 100-pixel-wide sheet with 3 columns gives
            // 33-pixel frames.
            int frameHeight = Texture.Height / Rows;

            // Calculate which row and column we should read our source from
            // Note: currentFrame / Columns calculates the integer division (the floor) result
            int currentRow = currentFrame / Columns;

            // Note: currentFrame % Columns calculates the remainder of the currentFrame / Columns division
            int currentColumn = currentFrame % Columns;

            // Create the source rectangle
            Rectangle sourceRectangle = new Rectangle(
                frameWidth * currentColumn,
                frameHeight * currentRow,
                frameWidth,
                frameHeight);

            // Draw our current frame
            spriteBatch.Draw(
                Texture,
                // position
                location,
                // source rectangle
                sourceRectangle,
                // color tint
                Color.White,
                // rotation
                0f,
                // origin
                new Vector2(0, 0),
                // scale
                Scale,
                // spriteEffect
                spriteEffect,
                // layer depth
                1.0f);

        }
    }

}
