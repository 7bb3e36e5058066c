/*
 * Wraps the XNA Guide to check trial mode and purchase rights, and to open the marketplace for one
 * controller's player. A purchase is offered only when the game runs as a trial and that player's
 * signed-in profile allows purchasing content.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace _Core
{
    public class Purchase
    {
        #region Trial/purchase

        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            return IsTrialMode() && AllowPurchaseContent(player);
        }

        public static bool IsTrialMode()
        {
            return Guide.IsTrialMode;
        }

        public static bool AllowPurchaseContent(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];

            // No gamer signed in on this controller gives null, which counts as no purchase right.
            if (null == gamer)
                return false;
            else
                return gamer.Privileges.AllowPurchaseContent;
        }

        public static void ShowPurchaseScreen(PlayerIndex playerIndex)
        {
            if ((IsTrialMode()) && (AllowPurchaseContent(playerIndex)) && (!Guide.IsVisible))
            {
                // The guide can open between the IsVisible check and this call; the exception is
                // swallowed, so nothing is shown that time.
                try
                {
                    Guide.ShowMarketplace(playerIndex);
                }
                catch (GuideAlreadyVisibleException)
                {
                }
            }
        }

        #endregion
    }
}
