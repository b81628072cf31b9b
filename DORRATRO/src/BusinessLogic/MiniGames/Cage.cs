/*
 * Runs the cage close-up: the door sprite shows locked or closed depending on "cage_open", and
 * once open, releasing on the magnet with no item selected records "cage_win" and gives
 * "item_magnet".
 */
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class Cage : BaseMiniGame
	{
		WindowObject m_door;
		WindowObject m_magnet;

		public Cage(GameController controller, PlayerBase player, Vector2 startPosition)
			: base(controller, controller.CreateSprite("cage_back", startPosition), player)
		{
			if (player.Data.ContainsKey("cage_open"))
			{
				// The magnet sprite is built only for an open cage that has not been won.
				if (!Player.Data.ContainsKey("cage_win"))
				{
					m_magnet = new WindowObject(this, controller.CreateSprite("cage_magnet",
						new Vector2(736, 543)));
					AddChild(m_magnet);
				}
				m_door = new WindowObject(this, controller.CreateSprite("cage_door_closed", new Vector2(1214, 289)));
			}
			else
			{
				m_door = new WindowObject(this, controller.CreateSprite("cage_door_locked", new Vector2(668, 229)));
			}
			AddChild(m_door);
		}

		public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
		{
			bool ret = base.Touch(x, y, press, unpress, pointer);
			if (ret)
				return true;

			if (Player.Data.ContainsKey("cage_win"))
				return false;

			if (!Player.Data.ContainsKey("cage_open"))
				return false;

			// Reachable only with "cage_open" set and "cage_win" unset, which is when the
			// constructor created m_magnet.
			if (unpress && m_magnet.Sprite.HitTest(x, y) && Player.CurrentItem == null)
			{
				CompleteGame(x, y);
				return true;
			}
			return false;
		}

		private void CompleteGame(float x, float y)
		{
			Player.Data["cage_win"] = true;
			m_magnet.Visible = false;
			Player.AddItem("item_magnet", x, y);
		}
	}
}
