/*
 * Caret close-up built on BaseCloseUp: tapping the single lamp sprite records "caret_win" and
 * gives "item_radiolamp".
 */
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class Caret : BaseCloseUp
    {
		public Caret(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("caret_back", startPosition), player, "caret", "item_radiolamp",
            new Pair<string, Vector2>("caret_lamp", new Vector2(175, 414)))
        {
        }
    }
}
