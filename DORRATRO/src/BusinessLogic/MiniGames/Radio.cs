/*
 * Runs a radio tuning puzzle with four indicator lines, each at one of nine horizontal slots, that
 * must reach the slots 2, 7, 4 and 1. A lamp item must be placed first (radio_lamp_put); then
 * choosing one of three buttons exposes two adjacent tracks, and each knob tap shifts the lines on
 * visible tracks one slot left or right where room allows. After each knob turn CheckCompleted
 * saves the slots to radio_data and, when all lines match, schedules OpenGame, which sets
 * radio_open and reveals a tape. Tapping the tape with empty hands sets radio_win and gives the
 * tape item.
 */
using System;
using System.Text;

using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /// <summary>
    /// Progress passes through Player.Data keys radio_lamp_put, radio_open and radio_win in that
    /// order, and each branch of Touch handles one of these stages.
    /// </summary>
    public class Radio : BaseMiniGame
    {
        /// <summary>
        /// Divisor for line animation time: one slot step of 124.4 units at speed 1 lasts 124.
        /// </summary>
        private static readonly int s_moveSpeed;
        static float s_startPosition;
        static float s_positionStep;
        /// <summary>
        /// X coordinate of each of the nine slots: 476 + 124.4 * i, from 476 at slot 0 to 1471.2 at
        /// slot 8.
        /// </summary>
        static float[] s_positions;

        WindowObject m_radioLid;
        WindowObject m_videoTape;
        WindowObject m_radioLamp;
        WindowObject m_lightGreen;
        
        WindowObject m_knobRight;
        WindowObject m_knobLeft;
        /// <summary>
        /// Three selector buttons; SwitchButtons hides the selected one.
        /// </summary>
        WindowObject[] m_buttons;
        /// <summary>
        /// One track overlay per line; a visible track marks its line as one the knobs move.
        /// </summary>
        WindowObject[] m_tracks;
        /// <summary>
        /// Movable indicators whose Index is the slot they occupy.
        /// </summary>
        RadioObject[] m_lines;
        /// <summary>
        /// Absolute knob angle, accumulated in steps of 30; both knobs are rotated to this same
        /// value.
        /// </summary>
        float m_knobRotation = 0;

        static Radio()
        {
            s_moveSpeed = 1;
            s_startPosition = 476;
            s_positionStep = 124.4f;
            s_positions = new float[9];
            for (int ii = 0; ii < s_positions.Length; ii++)
                s_positions[ii] = s_startPosition + s_positionStep * ii;
        }
        /// <summary>
        /// Selected button, -1 until the first button press; knobs do nothing while it is -1.
        /// </summary>
        int m_currentButton = -1;
        int[] m_targetPositions = new int[] { 2, 7, 4, 1 };

        public Radio(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("radio_back", startPosition), player, "help_radio", 1, "skip_radio")
        {
            m_radioLid = new WindowObject(this, controller.CreateSprite("radio_lid_open", new Vector2(66, 5)));
            AddChild(m_radioLid);
            m_radioLamp = new WindowObject(this, controller.CreateSprite("radio_lamp", new Vector2(1179, 220)));
            m_radioLamp.Visible = Player.Data.ContainsKey("radio_lamp_put");
            AddChild(m_radioLamp);
            m_videoTape = new WindowObject(this, controller.CreateSprite("radio_tape", new Vector2(402, 99)));
            AddChild(m_videoTape);
            m_lightGreen = new WindowObject(this, controller.CreateSprite("radio_light_green", new Vector2(1714, 941)));
            m_lightGreen.Visible = Player.Data.ContainsKey("radio_lamp_put");
            AddChild(m_lightGreen);

            m_knobLeft = new WindowObject(this, controller.CreateSprite("radio_knob_right", new Vector2(304, 766)));
            m_knobLeft.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
            AddChild(m_knobLeft);
            m_knobRight = new WindowObject(this, controller.CreateSprite("radio_knob_right", new Vector2(1651, 766)));
            m_knobRight.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
            AddChild(m_knobRight);
            
            m_buttons = new WindowObject[3];
            m_buttons[0] = new WindowObject(this, controller.CreateSprite("radio_button_1", new Vector2(755, 920)));
            m_buttons[1] = new WindowObject(this, controller.CreateSprite("radio_button_1", new Vector2(903, 920)));
            m_buttons[2] = new WindowObject(this, controller.CreateSprite("radio_button_1", new Vector2(1050, 920)));
            for (int ii = 0; ii < m_buttons.Length; ii++)
                AddChild(m_buttons[ii]);

            m_tracks = new WindowObject[4];
            m_tracks[0] = new WindowObject(this, controller.CreateSprite("radio_track", new Vector2(437, 628)));
            m_tracks[1] = new WindowObject(this, controller.CreateSprite("radio_track", new Vector2(437, 705)));
            m_tracks[2] = new WindowObject(this, controller.CreateSprite("radio_track", new Vector2(437, 778)));
            m_tracks[3] = new WindowObject(this, controller.CreateSprite("radio_track", new Vector2(437, 851)));
            for (int ii = 0; ii < m_tracks.Length; ii++)
            {
                // Tracks show from the start only once the radio is opened; before that they
                // appear only through SwitchButtons.
                m_tracks[ii].Visible = Player.Data.ContainsKey("radio_open");
                AddChild(m_tracks[ii]);
            }

            m_lines = new RadioObject[4];
            // Each line starts with index 0 but is moved at once to the saved or random slot
            // below.
            m_lines[0] = new RadioObject(this, controller.CreateSprite("radio_line", new Vector2(0, 642)), m_targetPositions[0], 0);
            m_lines[1] = new RadioObject(this, controller.CreateSprite("radio_line", new Vector2(0, 718)), m_targetPositions[1], 0);
            m_lines[2] = new RadioObject(this, controller.CreateSprite("radio_line", new Vector2(0, 791)), m_targetPositions[2], 0);
            m_lines[3] = new RadioObject(this, controller.CreateSprite("radio_line", new Vector2(0, 865)), m_targetPositions[3], 0);
            // LoadGame needs m_lines already assigned, since it checks the saved count against it;
            // the result is saved right away, so a fresh random layout persists.
            var data = LoadGame();
            for (int ii = 0; ii < m_lines.Length; ii++)
            {
                var index = data[ii];
                m_lines[ii].MoveTo(index, 0, null);
                m_lines[ii].Index = index;
                AddChild(m_lines[ii]);
            }
            SaveGame();

            // Lid and tape appear only after opening, and the tape stays hidden once it has been
            // taken.
            if (!Player.Data.ContainsKey("radio_open"))
            {
                m_radioLid.Visible = false;
                m_videoTape.Visible = false;
            }

            if (Player.Data.ContainsKey("radio_win"))
            {
                m_videoTape.Visible = false;
            }

            // The background sound starts only once the lamp is in; Remove stops it.
            if (Player.Data.ContainsKey("radio_lamp_put"))
                GameSound.PlaySound("radio_back");
        }

        /// <summary>
        /// Reads radio_data as slot numbers separated by ';' as SaveGame writes them, e.g.
        /// "2;7;4;1;" for a solved set. An absent key, a wrong count or a parse error (logged)
        /// falls back to four random slots drawn by MathHelper.GetRandomInt over the slot count.
        /// </summary>
        private int[] LoadGame()
        {
            if (Player.Data.ContainsKey("radio_data"))
            {
                try
                {
                    var originals = Player.Data["radio_data"].ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (originals.Length == m_lines.Length)
                    {
                        var result = new int[originals.Length];
                        for (int ii = 0; ii < originals.Length; ii++)
                            result[ii] = int.Parse(originals[ii]);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Error loading hanoi_data: " + ex);
                }
            }

            return new int[] { MathHelper.GetRandomInt(0, s_positions.Length), MathHelper.GetRandomInt(0, s_positions.Length), MathHelper.GetRandomInt(0, s_positions.Length), MathHelper.GetRandomInt(0, s_positions.Length) };
        }

        private void SaveGame()
        {
            var data = new StringBuilder();
            foreach (var obj in m_lines)
            {
                data.Append(obj.Index);
                data.Append(';');
            }
            Player.Data["radio_data"] = data.ToString();
        }

        /// <summary>
        /// Stops the background sound before the base removal.
        /// </summary>
        public override void Remove()
        {
            GameSound.StopSound("radio_back");
            base.Remove();
        }

        /// <summary>
        /// Help is offered only in the puzzle stage: after the lamp is in and before the radio
        /// opens.
        /// </summary>
        protected override bool IsHelpButtonVisible()
        {
            if (Player.Data.ContainsKey("radio_open")) return false;
            if (!Player.Data.ContainsKey("radio_lamp_put")) return false;
            return true;
        }

        protected override bool IsResetButtonVisible()
        {
            return !Player.Data.ContainsKey("radio_open");
        }

        /// <summary>
        /// Removing radio_data first forces LoadGame onto its random fallback; lines jump there
        /// instantly and the new layout is saved.
        /// </summary>
        protected override void OnLevelReset()
        {
            Player.Data.Remove("radio_data");
            var data = LoadGame();
            for (int ii = 0; ii < m_lines.Length; ii++)
            {
                var index = data[ii];
                m_lines[ii].MoveTo(index, 0, null);
                m_lines[ii].Index = index;
            }
            SaveGame();
        }

        /// <summary>
        /// Sets every line's Index to its target and lets CheckCompleted save and start the opening
        /// sequence; only the indices change here.
        /// </summary>
        protected override void OnLevelSkip()
        {
            for (int ii = 0; ii < m_lines.Length; ii++)
            {
                m_lines[ii].Index = m_lines[ii].TargetIndex;
            }
            CheckCompleted();
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            var res = base.Touch(x, y, press, unpress, pointer);
            if (res)
                return true;

            if (Player.Data.ContainsKey("radio_win"))
                return false;

            // Opened stage: only a release on the tape with empty hands counts, and it ends the
            // game.
            if (Player.Data.ContainsKey("radio_open"))
            {
                // open game
                if (unpress)
                {
                    if (m_videoTape.Sprite.HitTest(x, y))
                    {
                        if (Player.CurrentItem == null)
                        {
                            CompleteGame(x, y);
                            return true;
                        }
                    }
                }
            }
            else if(!Player.Data.ContainsKey("radio_lamp_put"))
            {
                // Lamp stage: the only accepted action is releasing while holding item_radiolamp.
                if (unpress)
                {
                    if (Player.CurrentItem == "item_radiolamp")
                    {
                        UseLamp();
                        return true;
                    }
                }
            }
            else
            {
                // select button
                if (Player.CurrentItem != null)
                    return false;

                // Knobs react only after a button has chosen which tracks are active; every turn
                // is followed by a completion check.
                if (m_currentButton != -1)
                {
                    if (unpress)
                    {
                        if (m_knobLeft.Sprite.HitTest(x, y))
                        {
                            RotateKnob(false);
                            CheckCompleted();
                            return true;
                        }
                        else if (m_knobRight.Sprite.HitTest(x, y))
                        {
                            RotateKnob(true);
                            CheckCompleted();
                            return true;
                        }
                    }
                }

                // Only unselected buttons are visible, so tapping the current button again does
                // nothing.
                for (int ii = 0; ii < m_buttons.Length; ii++)
                {
                    if (unpress)
                    {
                        if (m_buttons[ii].Visible)
                        {
                            if (m_buttons[ii].Sprite.HitTest(x, y))
                            {
                                SwitchButtons(ii);
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Both knobs turn together by 30 per tap. Lines on visible tracks move one slot, but a
        /// step that would leave slots 0 to 8 is skipped for that line alone, e.g. a line at 8
        /// stays on a right turn while its partner at 3 goes to 4.
        /// </summary>
        private void RotateKnob(bool right)
        {
            m_knobRotation += right ? 30 : -30;
            m_knobLeft.Rotate(m_knobRotation, AppearDuration, null);
            m_knobRight.Rotate(m_knobRotation, AppearDuration, null);
            if (m_currentButton != -1)
            {
                for (int ii = 0; ii < m_lines.Length; ii++)
                {
                    if (m_tracks[ii].Visible)
                    {
                        var newIndex = m_lines[ii].Index + (right ? 1 : -1);
                        if (newIndex >= 0 && newIndex < s_positions.Length)
                        {
                            m_lines[ii].MoveTo(newIndex, s_moveSpeed, null);
                            m_lines[ii].Index = newIndex;
                        }
                    }
                }
            }

            // Each button has its own pair of left and right sounds.
            switch (m_currentButton)
            {
                case 0:
                    GameSound.PlaySound(right ? "radio_04" : "radio_01");
                  break;
                case 1:
                    GameSound.PlaySound(right ? "radio_05" : "radio_02");
                    break;
                case 2:
                    GameSound.PlaySound(right ? "radio_06" : "radio_03");
                    break;
            }
        }

        /// <summary>
        /// Saves on every call, then returns unless every line sits on its target. On success all
        /// buttons and tracks are shown, input is disabled through Controlling, and OpenGame runs
        /// after 1100.
        /// </summary>
        private void CheckCompleted()
        {
            SaveGame();
            for (int ii = 0; ii < m_lines.Length; ii++)
                if (m_lines[ii].Index != m_lines[ii].TargetIndex)
                    return;

            for (int ii = 0; ii < m_buttons.Length; ii++)
            {
                m_buttons[ii].Visible = true;
            }

            for (int ii = 0; ii < m_tracks.Length; ii++)
            {
                m_tracks[ii].Visible = true;
            }

            Controlling = false;
            Controller.AddAction(new SimpleAction(OpenGame, 1100));
        }

        /// <summary>
        /// Marks the radio opened, fades in lid and tape, and re-enables input 500 later through
        /// GameOpened.
        /// </summary>
        private void OpenGame()
        {
            Player.Data["radio_open"] = true;
            UpdateHelpVisibility();
            m_radioLid.Visible = true;
            m_videoTape.Visible = true;
            m_radioLid.Sprite.FadeIn(AppearDuration);
            m_videoTape.Sprite.FadeIn(AppearDuration);
            GameSound.PlaySound("open_box_01");
            Controller.AddAction(new SimpleAction(GameOpened, 500));
        }

        private void GameOpened()
        {
            Controlling = true;
        }

        private void SwitchButtons(int index)
        {
            for (int ii = 0; ii < m_buttons.Length; ii++)
            {
                m_buttons[ii].Visible = ii != index;
            }

            for (int ii = 0; ii < m_tracks.Length; ii++)
            {
                m_tracks[ii].Visible = ii == index || ii == index + 1;
            }

            m_currentButton = index;
            GameSound.PlaySound("button");
        }

        /// <summary>
        /// Consumes the lamp item, shows the lamp and green light, starts the background sound and
        /// refreshes help visibility.
        /// </summary>
        private void UseLamp()
        {
            Player.Data["radio_lamp_put"] = true;
            m_radioLamp.Visible = true;
            Player.RemoveItem("item_radiolamp");
            m_lightGreen.Visible = true;
            GameSound.PlaySound("set");
            GameSound.PlaySound("radio_back");
            UpdateHelpVisibility();
        }

        /// <summary>
        /// Marks the win, removes the tape and gives item_videotape at the tap point.
        /// </summary>
        private void CompleteGame(float x, float y)
        {
            Player.Data["radio_win"] = true;
            m_videoTape.Visible = false;
            m_videoTape.Remove();
            Player.AddItem("item_videotape", x, y);
        }

        /// <summary>
        /// Indicator line with a fixed target slot and its current slot Index; callers set Index
        /// separately from MoveTo.
        /// </summary>
        class RadioObject : WindowObject
        {
            readonly int m_targetIndex;
            int m_index;

            public RadioObject(WindowObject parent, SpriteBase sprite, int targetIndex, int index)
                : base(parent, sprite)
            {
                m_targetIndex = targetIndex;
                m_index = index;
            }

            public int TargetIndex
            {
                get { return m_targetIndex; }
            }

            public int Index
            {
                get { return m_index; }
                set { m_index = value; }
            }

            /// <summary>
            /// Moves horizontally to the X of slot cell, keeping Y; speed 0 jumps, otherwise it
            /// animates over distance / speed. Index is not updated here.
            /// </summary>
            public void MoveTo(int cell, int speed, Action callback)
            {
                var pos = new Vector2(s_positions[cell], Position.Y);
                if (speed != 0)
                    Move(pos, (int)(pos.Distance(Position) / speed), callback);
                else
                    Position = pos;
            }
        }
    }
}
