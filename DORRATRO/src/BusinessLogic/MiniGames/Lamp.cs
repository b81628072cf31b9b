using RunMobile.Utility;
using RunMobile.UI;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /// <summary>
    /// The lamp stand: releasing the shoe shelf's lamp on it fits the lamp. The room lights it
    /// and opens the cage once the close-up is gone.
    /// </summary>
    public class Lamp : BaseMiniGame
    {
        private WindowObject m_lamp;

        public Lamp(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("lamp_back", startPosition), player)
        {
            m_lamp = new WindowObject(this, controller.CreateSprite("lamp_lamp", new Vector2(350, 150)));
            m_lamp.Visible = Player.Data.ContainsKey("lamp_put");
            AddChild(m_lamp);
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (base.Touch(x, y, press, unpress, pointer))
                return true;

            if (Player.Data.ContainsKey("lamp_put"))
                return false;

            if (unpress && Sprite.HitTest(x, y) && Player.CurrentItem == "item_lamp")
            {
                PutLamp();
                return true;
            }
            return false;
        }

        private void PutLamp()
        {
            Player.Data["lamp_put"] = true;
            Player.RemoveItem("item_lamp");
            m_lamp.Visible = true;
            GameSound.PlaySound("set");
        }
    }
}
