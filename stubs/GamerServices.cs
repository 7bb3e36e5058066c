// Stand-in for Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in and Marketplace), which
// MonoGame does not carry. Not rebuilt: nobody is signed in, the game answers as an unpaid trial,
// and the Marketplace shows nothing. Only a test's own call may set IsTrialMode.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; set; } = true;
        public static bool SimulateTrialMode { get; set; }
        public static bool IsVisible { get { return false; } }
        public static void ShowMarketplace(PlayerIndex player) { }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public class SignedInGamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex player] { get { return null; } }
    }

    public class Gamer
    {
        public static readonly SignedInGamerCollection SignedInGamers = new SignedInGamerCollection();
    }

    public class GuideAlreadyVisibleException : Exception { }
}
