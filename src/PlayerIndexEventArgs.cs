#region Using Statements
using System;

using Microsoft.Xna.Framework;
#endregion

namespace AntMission
{
    /// <summary>
    /// Custom EventArgs which includes the PlayerIndex of the player
    /// who triggered the event.
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {

        private PlayerIndex playerIndex;


        /// <summary>
        /// Constructor.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }


        /// <summary>
        /// Set once in the constructor and exposed read-only, so every handler sees the player who
        /// triggered the event.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
