/*
 * Runs a three-wheel combination lock whose whole state lives in Player.Data: one saved digit per
 * wheel plus the "safe_open" and "safe_win" keys. Because of this, the constructor rebuilds the
 * same scene on every visit. Touch lets the base class see the tap first. While the safe is
 * closed, a tap on a wheel advances that wheel and rechecks every digit against the combination,
 * and a full match swaps the closed door for the open one. Once the safe is open, only the razor
 * answers, and taking it records the win and gives the player the item.
 */
using RunMobile.Utility;
using RunMobile.UI;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /// <summary>
    /// Combination lock: each tap on a wheel turns it one digit. The digits are kept in
    /// Player.Data like the clock's hands; the right combination opens the door on the razor.
    /// </summary>
    public class Safe : BaseMiniGame
    {
        /// <summary>
        /// The number of wheels comes from this array's length, since both arrays below are sized
        /// from it. The wheels are placed 250 px apart from x 470, so three wheels sit at 470, 720
        /// and 970.
        /// </summary>
        private static readonly int[] s_combination = { 5, 2, 8 };

        private readonly int[] m_digits = new int[s_combination.Length];
        private readonly WindowObject[] m_numbers = new WindowObject[s_combination.Length];
        private WindowObject m_door;
        private WindowObject m_doorOpen;
        private WindowObject m_razor;

        public Safe(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("safe_back", startPosition), player)
        {
            // Only the presence of the key is tested, never its value.
            bool open = Player.Data.ContainsKey("safe_open");

            m_razor = new WindowObject(this, controller.CreateSprite("safe_razor", new Vector2(650, 640)));
            // The razor shows only while the safe is open and the razor has not been taken. After
            // the win the open door stays but the razor is hidden.
            m_razor.Visible = open && !Player.Data.ContainsKey("safe_win");
            AddChild(m_razor);

            m_doorOpen = new WindowObject(this, controller.CreateSprite("safe_door_open", new Vector2(100, 150)));
            m_doorOpen.Visible = open;
            AddChild(m_doorOpen);

            m_door = new WindowObject(this, controller.CreateSprite("safe_door", new Vector2(300, 150)));
            m_door.Visible = !open;
            AddChild(m_door);

            // The wheels sit on the closed door; the frame of the digit animation is the digit.
            for (int i = 0; i < m_numbers.Length; i++)
            {
                // A wheel with no saved key starts at 0. TurnNumber always stores an int, which is
                // what the cast expects.
                m_digits[i] = Player.Data.ContainsKey("safe_number_" + i) ? (int) Player.Data["safe_number_" + i] : 0;
                m_numbers[i] = new WindowObject(this, controller.CreateSprite("safe_numbers", new Vector2(470 + i * 250, 480)));
                m_numbers[i].Sprite.Frame = m_digits[i];
                m_numbers[i].Visible = !open;
                AddChild(m_numbers[i]);
            }
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (base.Touch(x, y, press, unpress, pointer))
                return true;

            // The tap is ignored after a win, while the player holds an item, or on anything but a
            // release. A press followed by a release therefore counts once, on the release.
            if (Player.Data.ContainsKey("safe_win") || Player.CurrentItem != null || !unpress)
                return false;

            if (Player.Data.ContainsKey("safe_open"))
            {
                if (m_razor.Sprite.HitTest(x, y))
                {
                    CompleteGame(x, y);
                    return true;
                }
                return false;
            }

            for (int i = 0; i < m_numbers.Length; i++)
            {
                if (m_numbers[i].Sprite.HitTest(x, y))
                {
                    TurnNumber(i);
                    return true;
                }
            }
            return false;
        }

        private void TurnNumber(int i)
        {
            // The digit wraps from 9 back to 0: (9 + 1) % 10 = 0.
            m_digits[i] = (m_digits[i] + 1) % 10;
            m_numbers[i].Sprite.Frame = m_digits[i];
            Player.Data["safe_number_" + i] = m_digits[i];
            GameSound.PlaySound("safe_number");

            // Every turn checks all wheels, so the safe opens on whichever turn completes 5-2-8.
            // With the wheels at 5, 2, 7, one tap on the last wheel makes 8 and opens it.
            for (int j = 0; j < m_digits.Length; j++)
            {
                if (m_digits[j] != s_combination[j])
                    return;
            }
            OpenSafe();
        }

        private void OpenSafe()
        {
            Player.Data["safe_open"] = true;
            m_door.Visible = false;
            for (int i = 0; i < m_numbers.Length; i++)
            {
                m_numbers[i].Visible = false;
            }
            m_doorOpen.Visible = true;
            m_razor.Visible = true;
            GameSound.PlaySound("safe_open");
        }

        private void CompleteGame(float x, float y)
        {
            // The win key is set before the item is given, and Touch tests this key first, so the
            // razor cannot be taken twice.
            Player.Data["safe_win"] = true;
            m_razor.Visible = false;
            Player.AddItem("item_razor", x, y);
        }
    }
}
