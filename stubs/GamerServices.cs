/*
 * Stand-in for Microsoft.Xna.Framework.GamerServices, the console's profile sign-in and
 * marketplace, which MonoGame lacks and which is not rebuilt here. A local profile, not a guest
 * and not signed in to Live, is signed in on each of the four pads; the guide is never shown,
 * the title counts as a trial (unpaid) and the marketplace buys nothing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// True (unpaid) unless a test sets it to false; nothing in the program sets it.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>
        /// The guide is never shown.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>
        /// Buys nothing.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Signs in the local profile on every pad that has none, without showing anything.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignInLocalProfiles();
        }
    }

    public abstract class Gamer
    {
        static readonly List<SignedInGamer> _signedIn = new List<SignedInGamer>();
        static readonly ReadOnlyCollection<SignedInGamer> _signedInView = _signedIn.AsReadOnly();

        static Gamer()
        {
            SignInLocalProfiles();
        }

        public static ReadOnlyCollection<SignedInGamer> SignedInGamers { get { return _signedInView; } }

        internal static void SignInLocalProfiles()
        {
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                bool found = false;
                foreach (SignedInGamer gamer in _signedIn)
                {
                    if (gamer.PlayerIndex == index) { found = true; }
                }
                if (!found) { _signedIn.Add(new SignedInGamer(index)); }
            }
        }
    }

    public class SignedInGamer : Gamer
    {
        readonly PlayerIndex _playerIndex;
        readonly GamerPrivileges _privileges = new GamerPrivileges();

        internal SignedInGamer(PlayerIndex playerIndex)
        {
            _playerIndex = playerIndex;
        }

        public bool IsGuest { get { return false; } }
        public bool IsSignedInToLive { get { return false; } }
        public PlayerIndex PlayerIndex { get { return _playerIndex; } }
        public GamerPrivileges Privileges { get { return _privileges; } }
    }

    public class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        /// <summary>
        /// A local profile may buy nothing.
        /// </summary>
        public bool AllowPurchaseContent { get { return false; } }
    }

    /// <summary>
    /// A plain game component that does nothing.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
