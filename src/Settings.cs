#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace AntMission
{
    /// <summary>
    /// Game-wide settings, kept in Game.Components so that every screen finds the same values.
    /// </summary>
    public class Settings : GameComponent
    {
        public Settings(Game game)
            : base(game)
        {
            VolumeLevel = 1f;
        }

        /// <summary>
        /// The sound effects volume, from 0 (off) to 1 (full). The menus and the game apply it
        /// to their audio category every frame.
        /// </summary>
        public float VolumeLevel { get; set; }
    }
}
