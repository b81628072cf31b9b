/*
 * Sets up a truck close-up from the "back_truck" sprite, holding one puzzle part at a fixed
 * position.
 */
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class Truck : BaseCloseUp
    {
		public Truck(GameController controller, PlayerBase player, Vector2 startPosition) : base(controller, controller.CreateSprite("back_truck", startPosition), player, "truck", "item_puzzlepart", new[] { new Pair<string, Vector2>("puzzle_part", new Vector2(143, 186)) })
		{
		}
	}
}
