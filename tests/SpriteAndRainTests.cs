/*
 * Tests that an animated sprite steps and wraps its frames by elapsed time, and that a rain drop
 * falls one fixed step per delay and kills an ant only in its own column.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace AntMission.Tests
{
    public class SpriteAndRainTests
    {
        /// <summary>
        /// Only elapsed time is set, because the updates under test read the per-frame delta.
        /// </summary>
        static GameTime Elapsed(double milliseconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds));
        }

        [Theory]
        [InlineData(true, 0)]
        [InlineData(false, 2)]
        public void FramesAdvanceByFrameTimeThenLoopOrStayOnTheLast(bool isLooping, int frameAfterTheLast)
        {
            AnimatedSprite sprite = new AnimatedSprite(null, 1, 3, 1f, 0.1f, isLooping);

            // The first 250 ms covers two full 100 ms frames, which puts the sprite on frame 2.
            sprite.Update(Elapsed(250));
            Assert.Equal(2, GameHarness.Field<int>(sprite, "currentFrame"));

            // 100 ms more passes the last frame: a looping sprite wraps to 0, and any other stays
            // on 2.
            sprite.Update(Elapsed(100));
            Assert.Equal(frameAfterTheLast, GameHarness.Field<int>(sprite, "currentFrame"));
        }

        [Fact]
        public void ADropFallsAStepADelayAndKillsOnlyTheAntInItsColumn()
        {
            RainDrop drop = new RainDrop();
            drop.Load(null, null, null, null, null, null, null);
            drop.Drop(2);
            Assert.Equal(new Vector2(485, 50), drop.Current_Pos);

            drop.Update(Elapsed(1499), 1500, 3);
            Assert.Equal(new Vector2(485, 50), drop.Current_Pos);
            drop.Update(Elapsed(1), 1500, 3);
            // The drop moves only once 1500 ms has added up, and then by 150.
            Assert.Equal(new Vector2(485, 200), drop.Current_Pos);
            drop.Update(Elapsed(1500), 1500, 3);
            drop.Update(Elapsed(1500), 1500, 3);
            Assert.Equal(new Vector2(485, 500), drop.Current_Pos);
            Assert.False(drop.Ant_Killed);

            // The last argument is the ant's column, and here it matches the drop's column, so the
            // kill happens on the third step.
            drop.Drop(2);
            for (int step = 0; step < 3; step++)
                drop.Update(Elapsed(1500), 1500, 2);
            Assert.True(drop.Ant_Killed);
            Assert.False(drop.Visible);

            // The update after the kill stops the drop and clears its kill flag.
            drop.Update(Elapsed(1500), 1500, 2);
            Assert.False(drop.Dropping);
            Assert.False(drop.Ant_Killed);
        }
    }
}
