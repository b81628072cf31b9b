using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /// <summary>
    /// Close-up whose magnet gives the fridge's `item_magnet_03` when tapped.
    /// </summary>
    public class Medal : BaseCloseUp
    {
        public Medal(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("medal_back", startPosition), player, "medal", "item_magnet_03",
                new Pair<string, Vector2>("medal_magnet", new Vector2(400, 400)))
        {
        }
    }
}
