/*
 * Runs a fridge door puzzle of five magnets that the player drags between five fixed slots until
 * each sits on its own home slot; two of the magnets must first be brought from the inventory.
 * Each MagnetObject keeps TargetIndex (home slot) and Index (current slot), and m_magnets is
 * indexed by current slot, so every move updates both. The order is saved in
 * Player.Data["fridge_data"] after each change and restored, or freshly shuffled, on construction.
 * Once the puzzle is solved the doors fade away through a chain of timed actions; the lighter then
 * melts the ice and the king can be taken, with "fridge_*" flags recording each stage.
 */
using System;
using System.Collections.Generic;
using RunMobile.UI;
using System.Text;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class Fridge : BaseMiniGame
    {
        /// <summary>
        /// Only compared with zero in MagnetObject.MoveTo, where any non-zero value means an
        /// animated move of fixed duration.
        /// </summary>
        private static readonly int s_dropReturnSpeed = 3;
        /// <summary>
        /// Centres of the five slots in the fridge's local coordinates, 350 apart on one row; slot
        /// i is the home of the magnet with TargetIndex i.
        /// </summary>
        private static readonly Vector2[] s_positions = new Vector2[5] { 
            new Vector2(277, 457),
            new Vector2(627, 457),
            new Vector2(977, 457),
            new Vector2(1327, 457),
            new Vector2(1677, 457)
        };
        /// <summary>
        /// Drop radius around each slot centre; two circles of radius 151 span 302, less than the
        /// 350 spacing, so a point lies in at most one slot.
        /// </summary>
        private static readonly float s_radius = 151f;

        private WindowObject m_door_1;
        private WindowObject m_door_2;
        private WindowObject m_king;
        private WindowObject m_animation;
        private WindowObject m_indicator;
        private WindowObject m_ice;
        private WindowObject m_lighter;
        private WindowObject m_flame;

        /// <summary>
        /// Indexed by current slot, not by target, and null once the fridge is open because the
        /// constructor then creates no magnets.
        /// </summary>
        private MagnetObject[] m_magnets;
        private MagnetObject m_drag;

        public Fridge(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("frige_back", startPosition), player, "help_golf", 1, null)
        {
            // Parts are created only for stages not yet passed: the king until the fridge is won,
            // the ice, lighter and flame until the ice is melted, and the doors and magnets until
            // the fridge is open.
            if (!player.Data.ContainsKey("fridge_win"))
            {
                m_king = new WindowObject(this, controller.CreateSprite("fridge_king", new Vector2(850, 347)));
                m_king.Visible = player.Data.ContainsKey("fridge_open");
                AddChild(m_king);

                if (!player.Data.ContainsKey("fridge_melt"))
                {
                    m_ice = new WindowObject(this, controller.CreateSprite("frige_ice", new Vector2(636, 315)));
                    m_ice.Visible = player.Data.ContainsKey("fridge_open");
                    AddChild(m_ice);

                    m_lighter = new WindowObject(this, controller.CreateSprite("frige_lighter", new Vector2(790, 486)));
                    m_lighter.Visible = false;
                    AddChild(m_lighter);

                    m_flame = new WindowObject(this, controller.CreateSprite("fridge_flame", new Vector2(926, 587)));
                    m_flame.Visible = false;
                    AddChild(m_flame);
                }
            }

            if (!player.Data.ContainsKey("fridge_open"))
            {
                m_door_1 = new WindowObject(this, controller.CreateSprite("frige_back_magnets_1", new Vector2(40, 13)));
                AddChild(m_door_1);

                m_door_2 = new WindowObject(this, controller.CreateSprite("frige_back_magnets_2", new Vector2(34, 208)));
                AddChild(m_door_2);


                // savedArray[i] is the slot of the magnet with target i; for example, {2,0,1,4,3}
                // puts target 0 in slot 2 and target 1 in slot 0.
                var savedArray = LoadGame();
                m_magnets = new MagnetObject[s_positions.Length];
                for (int i = 0; i < s_positions.Length; i++)
                {
                    int index = savedArray[i];
                    m_magnets[index] = new MagnetObject(this, controller.CreateSprite("frige_magnet_" + (i+1), s_positions[index]), i, index);
                    m_magnets[index].Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                    AddChild(m_magnets[index]);

                    // Targets 2 and 4 are the magnets brought from the inventory, hidden until
                    // their put flags are set.
                    if (i == 2)
                    {
                        m_magnets[index].Visible = Player.Data.ContainsKey("fridge_magnet_03_put");
                    }
                    if (i == 4)
                    {
                        m_magnets[index].Visible = Player.Data.ContainsKey("fridge_magnet_05_put");
                    }
                }

                // Saved at once, so a freshly shuffled order is the one loaded next time.
                SaveGame();

                m_indicator = new WindowObject(this, controller.CreateSprite("frige_anim_0", new Vector2(978, 843)));
                m_indicator.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                m_indicator.Visible = Player.Data.ContainsKey("fridge_magnet_03_put") && Player.Data.ContainsKey("fridge_magnet_05_put");
                AddChild(m_indicator);
            }
            else
            {
                // An already opened fridge starts its "refrigerator" sound; Remove stops it when
                // the scene closes.
                GameSound.PlaySound("refrigerator");
            }

        }

        protected override bool IsSkipButtonVisible()
        {
            return false;
        }

        protected override bool IsResetButtonVisible()
        {
            return false;
        }

        /// <summary>
        /// Help shows only while the fridge is closed and both inventory magnets are on the door.
        /// </summary>
        protected override bool IsHelpButtonVisible()
        {
            if (Player.Data.ContainsKey("fridge_open"))
            {
                return false;
            }
            if (!Player.Data.ContainsKey("fridge_magnet_03_put") || !Player.Data.ContainsKey("fridge_magnet_05_put"))
            {
                return false;
            }
            return true;
        }

        protected override void OnLevelReset()
        {
            // Dropping the saved order makes LoadGame draw a new shuffle; each magnet then jumps
            // to its new slot at speed 0, and the order is saved.
            Player.Data.Remove("fridge_data");
            var savedArray = LoadGame();
            for (int i = 0; i < s_positions.Length; i++)
            {
                foreach (var magnet in m_magnets)
                {
                    if (magnet.TargetIndex == i)
                    {
                        magnet.Index = savedArray[i];
                        magnet.MoveTo(savedArray[i], 0, null);
                    }
                }
            }
            SaveGame();
        }

        private int[] LoadGame()
        {
            if (Player.Data.ContainsKey("fridge_data"))
            {
                try
                {
                    // Expects "a;b;c;d;e;" with one slot per target, in target order, as SaveGame
                    // writes; a wrong count or a parse error falls through to a new shuffle.
                    var split = Player.Data["fridge_data"].ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (split.Length == s_positions.Length)
                    {
                        var result = new int[split.Length];
                        for (int i = 0; i < split.Length; i++)
                        {
                            result[i] = Int32.Parse(split[i]);
                        }
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Error loading fridge_data: " + ex);
                }
            }

            // Builds a random permutation by inserting 0..4 one by one, each at a random position
            // in the list built so far.
            var list = new List<int>();
            for (int i = 0; i < s_positions.Length; i++)
            {
                var insertIndex = MathHelper.GetRandomInt(0, i + 1);
                list.Insert(insertIndex, i);
            }

            return list.ToArray();
        }

        private void SaveGame()
        {
            var buffer = new StringBuilder();
            // Walks the targets in order and writes each one's current slot, the layout LoadGame
            // reads back.
            for (int i = 0; i < s_positions.Length; i++)
            {
                foreach (var magnet in m_magnets)
                {
                    if (magnet.TargetIndex == i)
                    {
                        buffer.Append(magnet.Index);
                        buffer.Append(';');
                    }
                }
            }
            Player.Data["fridge_data"] = buffer.ToString();
        }

        public override void Remove()
        {
            GameSound.StopSound("refrigerator");
            base.Remove();
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (base.Touch(x, y, press, unpress, pointer))
                return true;

            if (Player.Data.ContainsKey("fridge_win"))
            {
                return false;
            }

            // Until both inventory magnets are placed, only a release while holding a missing one
            // does anything, and dragging is not possible yet.
            if (!Player.Data.ContainsKey("fridge_magnet_03_put") || !Player.Data.ContainsKey("fridge_magnet_05_put"))
            {
                if ((unpress) && (Player.CurrentItem == "item_magnet_05") && (!Player.Data.ContainsKey("fridge_magnet_05_put")))
                {
                    PutMagnet(x, y, 4, "fridge_magnet_05_put", "item_magnet_05");
                    return true;
                }
                else if ((unpress) && (Player.CurrentItem == "item_magnet_03") && (!Player.Data.ContainsKey("fridge_magnet_03_put")))
                {
                    PutMagnet(x, y, 2, "fridge_magnet_03_put", "item_magnet_03");
                    return true;
                }
                return false;
            }

            if (Player.Data.ContainsKey("fridge_open"))
            {
                if (Player.Data.ContainsKey("fridge_melt"))
                {
                    if (unpress && m_king.Sprite.HitTest(x, y))
                    {
                        CompleteGame(x, y);
                        return true;
                    }
                }
                else
                {
                    // With the lighter held, any release that reaches here starts the melt; the
                    // touch position is not tested.
                    if (Player.CurrentItem == "item_lighter")
                    {
                        if (unpress)
                        {
                            StartMelt();
                            return true;
                        }
                    }
                }
                return false;
            }

            if (Player.CurrentItem != null)
                return false;

            // Magnet positions and slot centres are local to the fridge, so the touch is moved
            // into that space by removing the window offset and scale.
            float localX = x - Position.X;
            localX /= Scale;
            float localY = y - Position.Y;
            localY /= Scale;
            bool overCell = false;
            int cell = -1;
            if (m_drag != null)
            {
                cell = GetCell(localX, localY);
                overCell = cell != -1;
            }

            if (unpress && m_drag != null)
            {
                // Swap with the magnet in the target cell; dragging from slot 1 onto slot 3 sends
                // slot 3's magnet to slot 1, and m_drag.Index must still read 1 while that
                // magnet's Index and the array are updated.
                if (overCell && cell != m_drag.Index)
                {
                    m_magnets[cell].MoveTo(m_drag.Index, s_dropReturnSpeed);
                    m_drag.MoveTo(cell, s_dropReturnSpeed);
                    m_magnets[cell].Index = m_drag.Index;
                    m_magnets[m_drag.Index] = m_magnets[cell];
                    m_magnets[cell] = m_drag;
                    AddChild(m_magnets[cell]);
                    AddChild(m_magnets[m_drag.Index]);
                    m_drag.Index = cell;
                    GameSound.PlaySound("set_magnet");
                    CheckCompleted();
                }
                else
                {
                    // Dropped outside every slot or back on its own slot, the magnet glides back
                    // to its slot.
                    m_drag.MoveTo(m_drag.Index, s_dropReturnSpeed);
                    GameSound.PlaySound("error");
                }
                m_drag = null;
                return true;
            }
            else if (m_drag != null)
            {
                // While held, the magnet follows the touch in local coordinates.
                m_drag.Position = new Vector2(localX, localY);
                return true;
            }
            else if (press)
            {
                // Grabs the first magnet hit; the press is consumed even if none is hit.
                foreach (var magnet in m_magnets)
                {
                    if (magnet.Sprite.HitTest(x, y))
                    {
                        m_drag = magnet;
                        AddChild(m_drag);
                        break;
                    }
                }
                return true;
            }
            return false;
        }

        private void StartMelt()
        {
            Controlling = false;

            Player.RemoveItem("item_lighter");
            Player.Data["fridge_melt"] = true;

            m_lighter.Visible = true;
            m_flame.Visible = true;
            m_ice.Sprite.Fade(7500);

            // Lighter and flame sweep in three chained moves of 2000, 2500 and 2500, 7000 in all,
            // matching the 7000 delay before MeltFinished; the ice fade is set to 7500 but the ice
            // is hidden at 7000.
            m_lighter.Move(new Vector2(580, 428), 2000, ContinueMove);
            m_flame.Move(new Vector2(716, 529), 2000);

            GameSound.PlaySound("lighter_01");
            GameSound.PlaySound("drops");

            Controller.AddAction(new SimpleAction(MeltFinished, 7000));
        }

        private void ContinueMove()
        {
            m_lighter.Move(new Vector2(880, 408), 2500, ContinueContinueMove);
            m_flame.Move(new Vector2(1016, 509), 2500);
        }

        private void ContinueContinueMove()
        {
            m_lighter.Move(new Vector2(780, 508), 2500);
            m_flame.Move(new Vector2(916, 609), 2500);
            m_flame.Sprite.Fade(2500);
        }

        private void MeltFinished()
        {
            // Ends the melt: ice and flame are hidden, the lighter fades, and input returns so the
            // king can be taken.
            m_lighter.Sprite.Fade(AppearDuration);
            m_flame.Visible = false;
            m_ice.Visible = false;
            Controlling = true;
        }

        private int GetCell(float x, float y)
        {
            Vector2 vector = new Vector2(x, y);
            for (int i = 0; i < s_positions.Length; i++)
            {
                // Returns the first slot within the radius; the spacing allows only one.
                if (vector.Distance(s_positions[i]) < s_radius)
                    return i;
            }
            return -1;
        }

        private void PutMagnet(float x, float y, int id, string dataKey, string item)
        {
            for (int i = 0; i < m_magnets.Length; i++)
            {
                var magnet = m_magnets[i];
                // Finds the hidden magnet under the touch; only targets 2 and 4 start hidden.
                if (!magnet.Visible && magnet.Sprite.HitTest(x, y))
                {
                    // If the tapped slot holds the other missing magnet, the two trade slots
                    // instantly so the placed magnet appears where the player tapped.
                    if (magnet.TargetIndex != id)
                    {
                        for (int j = 0; j < m_magnets.Length; j++)
                        {
                            if (i != j && m_magnets[j].TargetIndex == id)
                            {
                                var swap = m_magnets[j];
                                
                                m_magnets[j] = magnet;
                                magnet.Index = j;
                                magnet.MoveTo(j, 0);
                                
                                m_magnets[i] = swap;
                                swap.Index = i;
                                swap.MoveTo(i, 0);

                                magnet = swap;
                                break;
                            }
                        }
                    }

                    // After a swap, magnet is the one whose target matches id.
                    Player.Data[dataKey] = true;
                    magnet.Visible = true;
                    Player.RemoveItem(item);
                    CheckCompleted();
                    GameSound.PlaySound("set");
                    UpdateHelpVisibility();
                    break;
                }
            }
        }

        private void CheckCompleted()
        {
            // Saves first, so every swap and placement is stored even when the puzzle is not yet
            // solved.
            SaveGame();

            if (!m_indicator.Visible && Player.Data.ContainsKey("fridge_magnet_03_put") && Player.Data.ContainsKey("fridge_magnet_05_put"))
            {
                m_indicator.Visible = true;
                m_indicator.Sprite.FadeIn(AppearDuration);
            }


            // Solved when every slot holds a visible magnet whose target is that slot.
            for (int i = 0; i < m_magnets.Length; i++)
            {
                if (!m_magnets[i].Visible || m_magnets[i].TargetIndex != i)
                    return;
            }
            OpenGame();
        }

        private void OpenGame()
        {
            // Input stays off through the timed chain OpenGame → StopAnimation after 1200 →
            // DoOpenGame after 1000 → FridgeOpened after 1100, which turns it back on.
            Controlling = false;
            Player.Data["fridge_open"] = true;		
            UpdateHelpVisibility();

            GameSound.PlaySound("open_refrigerator");
            GameSound.PlaySound("refrigerator");

            m_indicator.Sprite.Fade(100);
            m_animation = new WindowObject(this, Controller.CreateSprite("fridge_anim", new Vector2(978, 842)));
            m_animation.Sprite.FadeIn(100);
            AddChild(m_animation);
            Controller.AddAction(new SimpleAction(StopAnimation, 1200));
        }

        private void StopAnimation()
        {
            m_indicator.Visible = false;
            m_animation.Sprite.Pause();
            m_animation.Sprite.Fade(500);
            Controller.AddAction(new SimpleAction(DoOpenGame, 1000));
        }

        private void DoOpenGame()
        {
            for (int i = 0; i < m_magnets.Length; i++)
            {
                m_magnets[i].Sprite.Fade(1000);
            }
            m_door_1.Sprite.Fade(1000);
            m_door_2.Sprite.Fade(1000);
            m_animation.Visible = false;
            // King and ice appear while the doors and magnets fade over 1000; FridgeOpened then
            // hides the faded parts.
            m_king.Visible = true;
            m_ice.Visible = true;
            Controller.AddAction(new SimpleAction(FridgeOpened, 1100));
        }

        private void FridgeOpened()
        {
            for (int i = 0; i < m_magnets.Length; i++)
            {
                m_magnets[i].Visible = false;
            }
            m_door_1.Visible = false;
            m_door_2.Visible = false;

            Controlling = true;
        }

        private void CompleteGame(float x, float y)
        {
            Controlling = true;
            Player.Data["fridge_win"] = true;

            m_king.Visible = false;
            // The king goes to the player's inventory at the touch point; the "fridge_win" flag
            // makes Touch ignore the fridge from then on.
            Player.AddItem("item_king", x, y);
        }

        /// <summary>
        /// Magnet with a fixed home slot TargetIndex and a current slot Index; callers keep Index
        /// equal to its position in m_magnets.
        /// </summary>
        private class MagnetObject : WindowObject
        {
            private readonly int m_targetIndex;
            private int m_index;

            public MagnetObject(WindowObject parent, SpriteBase sprite, int targetIndex, int index)
                : base(parent, sprite)
            {
                m_targetIndex = targetIndex;
                m_index = index;
            }

            public int TargetIndex
            {
                get
                {
                    return m_targetIndex;
                }
            }

            public int Index
            {
                get
                {
                    return m_index;
                }
                set
                {
                    m_index = value;
                }
            }

            public void MoveTo(int cell, int speed, Action callback = null)
            {
                // Any non-zero speed gives a Move of fixed duration 100 to the slot centre; zero
                // places the magnet there instantly.
                Vector2 to = s_positions[cell];
                if (speed != 0)
                {
                    Move(to, 100, callback);
                }
                else
                {
                    Position = to;
                }
            }       
        }
    }
}
