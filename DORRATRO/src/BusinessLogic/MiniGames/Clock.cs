/*
 * Runs a clock puzzle in which the player fits a gear and the hour hand from the inventory, then
 * sets the hands by tapping or dragging until the time reads hours 0 and minutes 40, which slides
 * a box aside to show a lighter. Progress lives in Player.Data under "clock_*" keys, so the
 * constructor rebuilds the scene from those keys and CheckWin writes the current time back. Touch
 * handles each event stage by stage: won, gear missing, hand missing, item held, box open, then
 * hand dragging. UpdateArrows is the one place that wraps m_minutes into 0–59 and m_hours into
 * 0–11 and turns both hands.
 */
using System;
using RunMobile.Utility;
using RunMobile.UI;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class Clock : BaseMiniGame
    {
        private WindowObject m_gear1;
        private WindowObject m_gear2;
        private WindowObject m_gear3;
        private WindowObject m_axle;
        private WindowObject m_arrow1;
        private WindowObject m_arrow2;
        private WindowObject m_box;
        private WindowObject m_lighter;

        /// <summary>
        /// Current time on the dial; a tap or drag step can push these out of range until the
        /// following UpdateArrows call wraps them.
        /// </summary>
        private int m_minutes;
        private int m_hours;

        /// <summary>
        /// Hand held between press and release, or null; m_dragged turns true on the first move
        /// event, so a release with no movement counts as a one-step tap.
        /// </summary>
        private WindowObject m_drag;
        private bool m_dragged;

        /// <summary>
        /// Earliest GameTime.Now at which the hand-turning sound may play again, so it plays at
        /// most once per 500 time units while dragging.
        /// </summary>
        private long m_nextSound;

        public Clock(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("clock_back", startPosition), player)
        {
            // Restore the saved time; both default to 0 when the keys are absent, and the casts
            // expect the int values CheckWin stores.
            m_hours = Player.Data.ContainsKey("clock_hours") ? (int) Player.Data["clock_hours"] : 0;
            m_minutes = Player.Data.ContainsKey("clock_minutes") ? (int) Player.Data["clock_minutes"] : 0;

            m_axle = new WindowObject(this, controller.CreateSprite("clock_axle", new Vector2(975, 821)));
            // The centred pivot lets the axle and gears spin in place when CheckWin rotates them.
            m_axle.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
            AddChild(m_axle);

            m_gear1 = new WindowObject(this, controller.CreateSprite("clock_gear_01", new Vector2(975, 821)));
            m_gear1.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
            m_gear1.Visible = Player.Data.ContainsKey("clock_gear_put");
            AddChild(m_gear1);

            m_gear2 = new WindowObject(this, controller.CreateSprite("clock_gear_02", new Vector2(814, 702)));
            m_gear2.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
            AddChild(m_gear2);

            m_gear3 = new WindowObject(this, controller.CreateSprite("clock_gear_03", new Vector2(1132, 694)));
            m_gear3.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
            AddChild(m_gear3);

            m_box = new WindowObject(this, controller.CreateSprite("clock_box", new Vector2(1093, 262)));
            AddChild(m_box);

            m_lighter = new WindowObject(this, controller.CreateSprite("clock_lighter", new Vector2(1262, 400)));
            m_lighter.Visible = false;
            AddChild(m_lighter);

            // An already opened clock shows the box at its open position with the lighter beside
            // it, unless the lighter was already taken.
            if (Player.Data.ContainsKey("clock_open"))
            {
                m_box.Position = new Vector2(1337, 262);
                m_lighter.Position = new Vector2(1506, 400);
                m_lighter.Visible = !Player.Data.ContainsKey("clock_win");
            }

            WindowObject cap = new WindowObject(this, controller.CreateSprite("clock_cap_1", new Vector2(679, 562)));
            AddChild(cap);

            WindowObject cap2 = new WindowObject(this, controller.CreateSprite("clock_cap_2", new Vector2(1151, 230)));
            AddChild(cap2);

            m_arrow1 = new WindowObject(this, controller.CreateSprite("clock_arrow_1", new Vector2(975, 559)));
            // Each hand gets its own pivot shift, and both are placed at (975, 559); Touch
            // measures drag angles from m_arrow1.ActualPosition.
            m_arrow1.Sprite.PivotShift = new Vector2(0.236f, 0.5f);
            m_arrow1.Visible = Player.Data.ContainsKey("clock_arrow_put");
            AddChild(m_arrow1);

            m_arrow2 = new WindowObject(this, controller.CreateSprite("clock_arrow_2", new Vector2(975, 559)));
            m_arrow2.Sprite.PivotShift = new Vector2(0.5f, 0.8135f);
            AddChild(m_arrow2);

            // The hour hand turns 30 degrees per hour plus half a degree per minute (integer
            // division), so 3:40 gives 90 + 20 = 110; the minute hand turns 6 degrees per minute.
            m_arrow1.Rotation = m_hours * 30 + m_minutes/2;
			m_arrow2.Rotation = m_minutes * 6;
        }   

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (base.Touch(x, y, press, unpress, pointer))
                return true;

            if (Player.Data.ContainsKey("clock_win"))
            {
                return false;
            }

            // A missed gear placement does not return, so the touch still reaches the hand checks
            // below.
            if (!Player.Data.ContainsKey("clock_gear_put"))
            {
                if (unpress && m_gear1.Sprite.HitTest(x, y) && Player.CurrentItem == "item_gear")
                {
                    PutGear();
                    return true;
                }
            }

            // Until the hour hand is fitted, nothing past this block runs: a release on the clock
            // while holding item_arrow fits it, and any other touch is ignored.
            if (!Player.Data.ContainsKey("clock_arrow_put"))
            {
                if (unpress && Sprite.HitTest(x, y) && Player.CurrentItem == "item_arrow")
                {
                    PutArrow();
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // Holding any inventory item stops the hands from being set.
            if (Player.CurrentItem != null)
                return false;

            if (Player.Data.ContainsKey("clock_open"))
            {
                if (unpress && m_lighter.Sprite.HitTest(x, y))
                {
                    CompleteGame(x, y);
                    return true;
                }
                return false;
            }
            else if (m_drag == null)
            {
                // A press starts a drag on whichever hand it hits, with the hour hand taking
                // priority where they overlap; the press is consumed even if it misses both.
                if (press)
                {
                    if (m_arrow1.Sprite.HitTest(x, y))
                        m_drag = m_arrow1;
                    else if (m_arrow2.Sprite.HitTest(x, y))
                        m_drag = m_arrow2;

                    if (m_drag != null)
                        m_dragged = false;
                    return true;
                }
                return false;
            }
            else if (unpress)
            {
                // A release with no move in between advances the held hand by one hour or one
                // minute; either way CheckWin then saves and tests the time.
                if (!m_dragged)
                {
                    if (m_drag == m_arrow1)
                        MoveArrow1();
                    if (m_drag == m_arrow2)
                        MoveArrow2();
                }

                m_drag = null;
                CheckWin();
                return true;
            }
            else if (m_drag != null)
            {
                m_dragged = true;

                Vector2 pos = m_arrow1.ActualPosition;
                // Angle of the vector from the touch to the dial centre, in the range -π..π.
                float angle = (float)Math.Atan2(pos.Y - y, m_arrow1.ActualPosition.X - x);

                if (m_drag == m_arrow2)
                {
                    // Turns the angle into a minute value; for example, an angle of π gives
                    // (int)(60 * (π/2) / (2π)) = 15.
                    var value = (int)( 60 * (angle - Math.PI/2)/(2 * Math.PI) );
                    // The raw value runs from -44 to 15; as 0 to 59, like m_minutes, one wrap
                    // is enough.
                    if (value < 0)
                        value += 60;
                    // Take the shortest way round the dial: going from 58 to a raw 2 gives a diff
                    // of -56, corrected to +4, so m_minutes reaches 62 for UpdateArrows to carry
                    // into the hours.
                    var diff = value - m_minutes;
                    if (diff > 30)
                        diff -= 60;
                    else if (diff < -30)
                        diff += 60;
                    m_minutes += diff;
                }
                else if (m_drag == m_arrow1)
                {
                    // The value falls in -12..0 because angle - π is never positive; the wrap
                    // below matches it to m_hours modulo 12, so m_hours 3 and value -9 give diff
                    // -12, corrected to 0.
                    var value = (int)( 12 * (angle - Math.PI)/(2 * Math.PI) );
                    var diff = value - m_hours;
                    if (diff > 6)
                        diff -= 12;
                    else if (diff < -6)
                        diff += 12;
                    m_hours += diff;
                }

                UpdateArrows();
                return true;
            }

            return false;
        }

        private void CompleteGame(float x, float y)
        {
            // Marks the clock won, so Touch ignores it from then on, and gives the lighter to the
            // player at the touch point.
            Controlling = true;
            Player.Data["clock_win"] = true;

            m_lighter.Visible = false;
            Player.AddItem("item_lighter", x, y);
        }

        private void CheckWin()
        {
            // The time is saved only once the hour hand is fitted.
            if (!Player.Data.ContainsKey("clock_arrow_put"))
                return;

            Player.Data["clock_hours"] = m_hours;
            Player.Data["clock_minutes"] = m_minutes;

            if (!Player.Data.ContainsKey("clock_gear_put"))
                return;

            // Opens only at hours 0 and minutes 40; m_hours + 3 != 3 is the same test as m_hours
            // != 0.
            if (m_hours + 3 != 3 || m_minutes != 40)
                return;

            // Input is blocked while the gears turn and the box slides; BoxOpen, called when the
            // box move ends, turns it back on.
            Controlling = false;
            m_drag = null;
            Player.Data["clock_open"] = true;

            m_lighter.Visible = true;

            GameSound.PlaySound("open_clock_01");
            m_gear1.Rotate(-180, 1000, null);
            m_axle.Rotate(-180, 1000, null);
            m_gear2.Rotate(180, 1000, null);
            m_gear3.Rotate(180, 1000, null);
            // These are the same open positions the constructor uses for an already opened clock.
            m_box.Move(new Vector2(1337, 262), 1000, BoxOpen);
            m_lighter.Move(new Vector2(1506, 400), 1000);
        }

        private void BoxOpen()
        {
            Controlling = true;
        }

        private void PutArrow()
        {
            Player.Data["clock_arrow_put"] = true;
            Player.RemoveItem("item_arrow");
            m_arrow1.Visible = true;
            GameSound.PlaySound("set");
        }

        private void PutGear()
        {
            Player.Data["clock_gear_put"] = true;
            Player.RemoveItem("item_gear");
            m_gear1.Visible = true;
            GameSound.PlaySound("set");
            // If the hands already show the winning time, fitting the gear opens the clock at
            // once.
            CheckWin();
        }

        private void MoveArrow1()
        {
            m_hours ++;
            UpdateArrows();
        }

        private void MoveArrow2()
        {
            m_minutes ++;
            UpdateArrows();
        }

        private void UpdateArrows()
        {
            // The hands are turned from the values before wrapping, so for one call the angle can
            // pass 360 or drop below 0; for example, 62 minutes gives 372 degrees.
            m_arrow1.Rotate(m_hours * 30 + m_minutes/2, 200);
			m_arrow2.Rotate(m_minutes * 6, 200);

            // One carry is enough: a tap adds 1 and a drag step at most 30, so m_minutes lies
            // within -30..89 here.
            if (m_minutes >= 60)
            {
				m_minutes -= 60;
                m_hours ++;
            }
            else if (m_minutes < 0)
            {
                m_minutes += 60;
                m_hours --;
            }

            if (m_hours < 0)
                m_hours += 12;

            // m_hours is at most 12 here, reached by a tap on 11, a drag or a minute carry, so
            // setting it to 0 equals subtracting 12.
            if (m_hours >= 12)
                m_hours = 0;

            if (m_nextSound < GameTime.Now)
            {
                GameSound.PlaySound("rotate_arrow");
                m_nextSound = GameTime.Now + 500;               
            }
        }
    }
}
