/*
 * Builds a close-up scene on BaseCloseUp: the background sprite sits at the start position, and
 * the base class gets fixed keys plus one named sprite at a fixed point.
 */
#region Using Directives

using RunMobile.Utility;

#endregion

namespace DORRATRO.BusinessLogic.MiniGames
{
	public class Scarecrow : BaseCloseUp
	{
		public Scarecrow(
			GameController controller,
			PlayerBase player,
			Vector2 startPosition) : base(
				controller,
				controller.CreateSprite("scarecrow_back", startPosition),
				player,
				"scarecrow",
				"item_magnet_05",
				new Pair<string, Vector2>[] { new Pair<string, Vector2> ("scarecrow_magnet", new Vector2(395, 365)) })
		{
		}
	}
}
