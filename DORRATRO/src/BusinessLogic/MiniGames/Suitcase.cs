using RunMobile.Utility;
using RunMobile.UI;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /// <summary>
    /// The locked suitcase. Its key lies in the chess box, so the lock turns only after
    /// "chess_win"; then the close-up gives way to Final.
    /// </summary>
    public class Suitcase : BaseMiniGame
    {
        private readonly Vector2 m_startPosition;
        private WindowObject m_lock;

        public Suitcase(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("suitcase_back", startPosition), player)
        {
            m_startPosition = startPosition;
            m_lock = new WindowObject(this, controller.CreateSprite("suitcase_lock", new Vector2(800, 400)));
            AddChild(m_lock);
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (base.Touch(x, y, press, unpress, pointer))
                return true;

            if (!unpress || Player.CurrentItem != null || !m_lock.Sprite.HitTest(x, y))
                return false;

            // The hotspot keeps opening this close-up until the next Scene, so an unlocked case
            // goes straight on to Final.
            if (Player.Data.ContainsKey("suitcase_open"))
            {
                OpenFinal();
            }
            else if (Player.Data.ContainsKey("chess_win"))
            {
                Controlling = false;
                Player.Data["suitcase_open"] = true;
                var key = new WindowObject(this, Controller.CreateSprite("suitcase_key", new Vector2(750, 400)));
                AddChild(key);
                GameSound.PlaySound("open_suitcase");
                // The key stops on its last frame, turned, before the case opens.
                Controller.AddAction(new SimpleAction(key.Sprite.Pause, 300));
                Controller.AddAction(new SimpleAction(OpenFinal, 1000));
            }
            else
            {
                GameSound.PlaySound("error");
            }
            return true;
        }

        private void OpenFinal()
        {
            Remove();
            Controller.Windows.Add(new Final((GameController)Controller, Player, m_startPosition));
        }
    }
}
