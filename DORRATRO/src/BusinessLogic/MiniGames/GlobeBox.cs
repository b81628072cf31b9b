/*
 * Sets up the globe box close-up by passing BaseCloseUp its background, the "globebox" key, the
 * item "item_shoe_02" and a "globebox_shoe" sprite at (277, 148).
 */
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
	public class GlobeBox : BaseCloseUp
	{
		public GlobeBox(GameController controller, PlayerBase player, Vector2 startPosition)
			: base(controller, controller.CreateSprite("globebox_back", startPosition), player,
            "globebox", 
            "item_shoe_02",
            new Pair<string, Vector2>("globebox_shoe", new Vector2(277, 148))
		           ){
		}
	}
}
