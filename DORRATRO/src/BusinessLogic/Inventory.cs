using System.Collections.Generic;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic
{
    /***
     * Bottom UI bar with the items found; an item is dragged from it onto the puzzle that takes it
     */
    public class Inventory : Window
    {
        private const float PanelSize = 180;
        private const int FlyDuration = 500;
        private const int ReturnDuration = 200;
        private const int SlideDuration = 300;

        private readonly PlayerBase m_player;
        private readonly int m_slots;
        private readonly Dictionary<string, WindowObject> m_icons = new Dictionary<string, WindowObject>();
        private readonly Dictionary<WindowObject, int> m_slotOf = new Dictionary<WindowObject, int>();

        private WindowObject m_drag;
        private Vector2 m_dragShift;
        private bool m_dropped;
        private bool m_pressed;
        private bool m_minimized;

        public Inventory(GameController controller, PlayerBase player, bool wide, bool wider)
            : base(controller, controller.CreateSprite("inventory_panel", new Vector2()), WindowFlags.Fixed)
        {
            m_player = player;
            // Eight slots on a 4:3 screen and one more for each wider step.
            m_slots = 8 + (wide ? 1 : 0) + (wider ? 1 : 0);

            // The bar's height in screen pixels, published as BottomPadding so pop-ups fit above it.
            Controller.BottomPadding = (int)(PanelSize * Controller.ScreenScale);
            Position = ShownPosition;

            foreach (var item in player.Items)
            {
                AddIcon(item, -1, -1);
            }
            player.OnItemAdded += AddIcon;
        }

        private Vector2 ShownPosition
        {
            get { return new Vector2(0, Controller.ScreenHeight - Controller.BottomPadding); }
        }

        private Vector2 HiddenPosition
        {
            get { return new Vector2(0, Controller.ScreenHeight); }
        }

        /// <summary>The bar belongs to the room: it is drawn and touched only while one is open.</summary>
        private bool InRoom
        {
            get { return Controller.Windows.List.Exists(w => w is Scene); }
        }

        private Vector2 SlotPosition(int index)
        {
            return new Vector2((index + 0.5f) * Sprite.Size.X / m_slots, PanelSize / 2);
        }

        private Vector2 ToLocal(float x, float y)
        {
            return new Vector2((x - Position.X) / Scale, (y - Position.Y) / Scale);
        }

        /// <summary>
        /// A found item flies from the screen point where it was found to its slot; -1, -1 puts it
        /// there at once.
        /// </summary>
        private void AddIcon(string item, float x, float y)
        {
            int slot = m_player.Items.IndexOf(item);
            var icon = new WindowObject(this, Controller.CreateSprite(item, SlotPosition(slot)));
            icon.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
            AddChild(icon);
            m_icons[item] = icon;
            m_slotOf[icon] = slot;

            if (x != -1 || y != -1)
            {
                icon.Position = ToLocal(x, y);
                icon.Move(SlotPosition(slot), FlyDuration);
                GameSound.PlaySound("item");
            }
        }

        public override bool Update()
        {
            // Icons of items that were used up or reset leave the bar.
            foreach (var pair in new List<KeyValuePair<string, WindowObject>>(m_icons))
            {
                if (!m_player.Items.Contains(pair.Key))
                {
                    pair.Value.Remove();
                    m_icons.Remove(pair.Key);
                    m_slotOf.Remove(pair.Value);
                    if (m_drag == pair.Value)
                    {
                        m_drag = null;
                    }
                }
            }

            // A dropped item that no window took goes back to its slot.
            if (m_dropped)
            {
                m_dropped = false;
                if (m_drag != null)
                {
                    m_player.CurrentItem = null;
                    m_slotOf[m_drag] = -1;
                }
                m_drag = null;
            }

            // The icons keep the order the items were found in.
            for (int i = 0; i < m_player.Items.Count; i++)
            {
                WindowObject icon;
                if (m_icons.TryGetValue(m_player.Items[i], out icon) && icon != m_drag && m_slotOf[icon] != i)
                {
                    m_slotOf[icon] = i;
                    icon.Move(SlotPosition(i), ReturnDuration);
                }
            }

            return base.Update();
        }

        /// <summary>
        /// A press on an item makes it the current item, and it follows the finger. Its release is
        /// not taken, so the window under the finger sees it while the item is still held.
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (!InRoom)
            {
                return false;
            }
            if (m_drag != null)
            {
                m_drag.Position = ToLocal(x, y) + m_dragShift;
                if (unpress)
                {
                    m_dropped = true;
                    return false;
                }
                return true;
            }

            if (press && Sprite.HitTest(x, y))
            {
                foreach (var pair in m_icons)
                {
                    if (pair.Value.Sprite.HitTest(x, y))
                    {
                        m_drag = pair.Value;
                        m_dragShift = m_drag.Position - ToLocal(x, y);
                        m_player.CurrentItem = pair.Key;
                        AddChild(m_drag);
                        return true;
                    }
                }
                m_pressed = true;
                return true;
            }

            // The rest of a touch that began on the bar stays with it.
            if (m_pressed)
            {
                m_pressed = !unpress;
                return true;
            }
            return false;
        }

        public override bool Draw(object canvas)
        {
            return !InRoom || base.Draw(canvas);
        }

        public void SwitchMinimized()
        {
            m_minimized = !m_minimized;
            Move(m_minimized ? HiddenPosition : ShownPosition, SlideDuration, null);
            GameSound.PlaySound(m_minimized ? "item_panel_close" : "item_panel_open");
        }

        public void Hide(int time)
        {
            Move(HiddenPosition, time, null);
        }

        public void Show(int time)
        {
            m_minimized = false;
            Move(ShownPosition, time, null);
        }
    }
}
