// Stand-in for Microsoft.Xna.Framework.GamerServices (XNA 3.1), which MonoGame does not have.
// It stands for the Xbox LIVE sign-in, marketplace and messaging services: a sign-in is granted at
// once to a profile named after this computer's user, the marketplace and messages are written to
// standard output, and the game always stays a trial. Only the members the game calls are here.

using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Where notifications would show; there are none here.
    /// </summary>
    public enum NotificationPosition
    {
        TopCenter,
    }

    public static class Guide
    {
        /// <summary>
        /// True: there is no marketplace to buy the game from. Only a test's own call sets it.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// No guide dialog stays open: every call below finishes at once.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        public static NotificationPosition NotificationPosition { get; set; }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignedInGamers.SignIn(PlayerIndex.One, new SignedInGamer(Environment.UserName, onlineOnly));
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: the offer to buy the full game was shown to " + player + ".");
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            SignedInGamer sender = Gamer.SignedInGamers[player];
            Console.WriteLine("Message from " + (sender == null ? player.ToString() : sender.Gamertag) + ": " + text);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            StorageSelection result = new StorageSelection(StorageDevice.ForThisGame(), state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((StorageSelection)result).Device;
        }

        /// <summary>
        /// The finished selection: the one device there is, and the caller's state.
        /// </summary>
        class StorageSelection : IAsyncResult
        {
            public readonly StorageDevice Device;
            readonly object state;

            public StorageSelection(StorageDevice device, object state)
            {
                Device = device;
                this.state = state;
            }

            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public string Gamertag { get; private set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, bool isSignedInToLive)
            : base(gamertag)
        {
            IsSignedInToLive = isSignedInToLive;
            Privileges = new GamerPrivileges(isSignedInToLive);
        }

        public bool IsSignedInToLive { get; private set; }

        public GamerPrivileges Privileges { get; private set; }
    }

    public class GamerPrivileges
    {
        internal GamerPrivileges(bool allowPurchaseContent)
        {
            AllowPurchaseContent = allowPurchaseContent;
        }

        public bool AllowPurchaseContent { get; private set; }
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        /// <summary>
        /// The profile signed in on that controller, or null when there is none.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        internal void SignIn(PlayerIndex index, SignedInGamer gamer)
        {
            gamers[(int)index] = gamer;
        }
    }
}
