/*
 * Runs a generic close-up scene: unless "<name>_win" is already set, it places the given sprites,
 * and releasing on any of them with no item selected records the win, removes them and gives the
 * reward item at the touch point. Subclasses pass the background, the save key, the reward and the
 * sprite list.
 */
using System.Collections.Generic;
using System.Linq;
using RunMobile.Utility;
using RunMobile.UI;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class BaseCloseUp : BaseMiniGame
    {
        WindowObject[] m_objects;
        readonly string m_name;
        readonly string m_reward;

        public BaseCloseUp(GameController controller, SpriteBase backSprite, PlayerBase player, string name,
            string reward, params Pair<string, Vector2>[] objects)
            : base(controller, backSprite, player)
        {
            m_name = name;
            m_reward = reward;
            // An already-won close-up creates no objects; Touch returns before reaching m_objects
            // in that case.
            if (Player.Data.ContainsKey(m_name + "_win"))
                return;

			m_objects = new WindowObject[objects.Length];

			for (int i = 0; i < objects.Length; i++)
			{
				m_objects[i] = new WindowObject(this, controller.CreateSprite(objects[i].First, objects[i].Second));
				AddChild(m_objects[i]);
			}
        }

		public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
		{
			bool ret = base.Touch(x, y, press, unpress, pointer);
			if (ret)
				return true;

			if (Player.Data.ContainsKey(m_name + "_win"))
				return false;

			if (Player.CurrentItem != null)
				return false;

			// Only a release counts; the first hit object wins and the loop stops there.
			if (unpress)
			{
				for (int i = 0; i < m_objects.Length; i++)
				{
					if (m_objects[i].Sprite.HitTest(x, y))
					{
						CompleteGame(x, y);
						return true;
					}
				}
			}
			return false;
		}

        private void CompleteGame(float x, float y)
        {
            Player.Data[m_name + "_win"] = true;
			for (int i = 0; i < m_objects.Length; i++)
			{
				m_objects[i].Visible = false;
				m_objects[i].Remove();
			}
			m_objects = null;
            Player.AddItem(m_reward, x, y);
        }
    }
}
