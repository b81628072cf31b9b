/*
 * A Tower of Hanoi style puzzle on three cells, with its progress kept in Player.Data under string
 * keys. The constructor builds the board from the saved "hanoi_data" positions, and SaveGame
 * writes them back after each change. Touch turns presses, drags and releases into moves that
 * CanMove and ValidCell allow, and it also places the extra figure that comes from the inventory.
 * CheckCompleted sets "hanoi_open" once all figures reach cell 0, then runs a timed chain of
 * actions (RotateFigures, HideLock, HideBoard, HideMisc) that removes the board. After that, a tap
 * on the tape or eye calls CompleteGame, which sets "hanoi_win" and hands out the insulating tape
 * item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RunMobile;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /***
     * The hanoi tower minigame
     */
    public class HanoiTower : BaseMiniGame
    {
        /// <summary>
        /// A draggable figure. Figure is its fixed size rank, and a higher rank must sit above a
        /// lower one. Index is the cell it stands on now.
        /// </summary>
        class HanoiObject : WindowObject
        {
            /// <summary>
            /// Rank used by CanMove and ValidCell; figures never change rank.
            /// </summary>
            private readonly int m_figure;
            /// <summary>
            /// Current cell (0 to 2), matching an entry of s_positions; SaveGame stores it.
            /// </summary>
            private int m_index;
            /// <summary>
            /// Cleared only for figure 0, so the base figure can never be picked up.
            /// </summary>
            private bool m_movable;
            
            private int m_cell;

            public HanoiObject(WindowObject parent, SpriteBase sprite, int figure, int index, bool movable) : base(parent, sprite)
            {
                m_figure = figure;
                m_index = index;
                m_movable = movable;
            }

            public int Figure
            {
                get { return m_figure; }
            }

            public int Index
            {
                get { return m_index; }
                set { m_index = value; }
            }

            public bool Movable
            {
                get { return m_movable; }
            }

            /// <summary>
            /// Moves the figure to the centre of the given cell, either animated or at once;
            /// callers must update Index themselves.
            /// </summary>
            public void MoveTo(int cell, int speed, Action callback)
            {
                Vector2 to = s_positions[cell];

                // A speed of 0 means an instant jump, used for resets and skips. Otherwise the
                // duration is distance divided by speed, so cell 0 to cell 2 (871 apart) at speed
                // 3 takes (int)290.3 = 290.
                if (speed != 0)
                {
                    Move(to, (int)(to.Distance(Position) / speed), callback);
                }
                else
                {
                    Position = to;
                }
            }
        }

        /// <summary>
        /// Centres of the three cells in the window's local coordinates. Cell 0 is the target cell.
        /// </summary>
        private static readonly Vector2[] s_positions = new[]
        {
            new Vector2(737, 702),
            new Vector2(1181, 300),
            new Vector2(1608, 702)
        };

        /// <summary>
        /// Any two centres are at least about 586 apart, more than twice this radius, so GetCell
        /// can match at most one cell.
        /// </summary>
        private static readonly float s_cellRadius = 258;
        /// <summary>
        /// Speed used when a rejected drop slides back to its own cell.
        /// </summary>
        private static readonly int s_dropReturnSpeed = 3;
        /// <summary>
        /// Speed used when an accepted drop slides onto the new cell.
        /// </summary>
        private static readonly int s_putSpeed = 3;

        /// <summary>
        /// Figure being dragged now, or null. It is set on press and cleared on release.
        /// </summary>
        private HanoiObject m_drag;

        /// <summary>
        /// Created only while the puzzle is still locked, so it stays null once "hanoi_open" is
        /// set.
        /// </summary>
        private List<HanoiObject> m_figures;
        
        private WindowObject m_backField;

        private WindowObject m_lockCap;
        private WindowObject m_lock;
        private WindowObject m_fingerCap;
        private WindowObject m_chain;
        private WindowObject m_chainCap;

        private WindowObject m_figureGlow;

        private WindowObject m_insulationTape;

        private WindowObject m_eye;

        /// <summary>
        /// Objects are created only for stages not yet reached. The tape and eye exist until
        /// "hanoi_win" is set, and the board, chain, lock and figures exist until "hanoi_open" is
        /// set.
        /// </summary>
        public HanoiTower(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("hanoi_back", startPosition), player, "help_hanoi_tower", 1, "skip_hanoi")
        {
            if (!Player.Data.ContainsKey("hanoi_win"))
            {
                m_insulationTape = new WindowObject(this,
                    controller.CreateSprite("hanoi_tape", new Vector2(433, 161)));

                AddChild(m_insulationTape);

                m_eye = new WindowObject(this,
                    controller.CreateSprite("hanoi_eye", new Vector2(624, 325)));

                AddChild(m_eye);
            }
            
            if (!Player.Data.ContainsKey("hanoi_open"))
            {
                m_backField = new WindowObject(this, controller.CreateSprite("hanoi_back_game", new Vector2(32, 9)));

                AddChild(m_backField);

                m_chain = new WindowObject(this, controller.CreateSprite("hanoi_chain", new Vector2(875, 952)));

                AddChild(m_chain);

                m_chainCap = new WindowObject(this,
                    controller.CreateSprite("hanoi_chain_cap", new Vector2(639, 931)));

                AddChild(m_chainCap);

                m_lockCap = new WindowObject(this,
                    controller.CreateSprite("hanoi_lock_cap", new Vector2(1048, 982)));

                AddChild(m_lockCap);

                m_lock = new WindowObject(this, controller.CreateSprite("hanoi_lock_closed", new Vector2(1041, 626)));

                AddChild(m_lock);

                // The returned array always has five entries, so indexing up to positions[4] is in
                // range.
                int[] positions = LoadGame();

                m_figures = new List<HanoiObject>();
                // Figure 0 is created with movable false, so it stays where it was loaded.
                m_figures.Add(new HanoiObject(this,
                    controller.CreateSprite("hanoi_figure_0", s_positions[positions[0]]), 0, positions[0], false));
                m_figures.Add(new HanoiObject(this,
                    controller.CreateSprite("hanoi_figure_1", s_positions[positions[1]]), 1, positions[1], true));
                m_figures.Add(new HanoiObject(this,
                    controller.CreateSprite("hanoi_figure_2", s_positions[positions[2]]), 2, positions[2], true));
                m_figures.Add(new HanoiObject(this,
                    controller.CreateSprite("hanoi_figure_3", s_positions[positions[3]]), 3, positions[3], true));

                // The fifth figure exists only after the player has placed it from the inventory.
                if (Player.Data.ContainsKey("hanoi_figure_put"))
                {
                    m_figures.Add(new HanoiObject(this,
                        controller.CreateSprite("hanoi_figure_4", s_positions[positions[4]]), 4, positions[4], true));
                }

                // Saving at once turns any fallback or partly invalid data into a consistent
                // five-entry record.
                SaveGame();

                foreach (HanoiObject f in m_figures)
                {
                    f.Sprite.PivotShift = new Vector2(0.5f, 0.5f);

                    AddChild(f);
                }

                // The glow starts hidden on cell 0, where every figure sits when the puzzle is
                // solved.
                m_figureGlow = new WindowObject(this, controller.CreateSprite("hanoi_figure_4_glow", s_positions[0]));
                m_figureGlow.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                m_figureGlow.Visible = false;

                AddChild(m_figureGlow);

                m_fingerCap = new WindowObject(this,
                    controller.CreateSprite("hanoi_finger", new Vector2(470, 745)));

                AddChild(m_fingerCap);
            }
        }

        /// <summary>
        /// Reads "hanoi_data" as five ';'-separated cell indexes. A missing key, a wrong count or a
        /// parse error all fall back to the default layout.
        /// </summary>
        private int[] LoadGame()
        {
            if (Player.Data.ContainsKey("hanoi_data"))
            {
                try
                {
                    // RemoveEmptyEntries drops the trailing empty part left by SaveGame's final
                    // ';'.
                    string[] splittedData = Player.Data["hanoi_data"].ToString().Split(new[] { ';' },
                        StringSplitOptions.RemoveEmptyEntries);

                    // Any count other than five counts as corrupt, so a bad record resets the
                    // board.
                    if (splittedData.Length == 5)
                    {
                        int[] result = new int[splittedData.Length];

                        for (int i = 0; i < splittedData.Length; i++)
                        {
                            result[i] = int.Parse(splittedData[i]);
                        }

                        return result;
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Error loading hanoi_data: " + ex);
                }
            }

            // Default layout: figure 0 on cell 0, and figures 1 to 4 on cell 2.
            return new[] { 0, 2, 2, 2, 2 };
        }

        /// <summary>
        /// Writes each figure's Index followed by ';', in list order, so the entries line up with
        /// figure ranks 0 to 4 for LoadGame.
        /// </summary>
        private void SaveGame()
        {
            StringBuilder data = new StringBuilder();

            foreach (HanoiObject f in m_figures)
            {
                data.Append(f.Index);
                data.Append(';');
            }

            // With only four figures, a '0' is padded on so LoadGame still sees five entries. For
            // example, cells 0,2,2,1 are saved as "0;2;2;1;0".
            if (m_figures.Count == 4)
            {
                data.Append('0');
            }

            Player.Data["hanoi_data"] = data.ToString();
        }

        /// <summary>
        /// Help is offered only after the fifth figure is placed and before the puzzle opens.
        /// </summary>
        protected override bool IsHelpButtonVisible()
        {
            if (Player.Data.ContainsKey("hanoi_open"))
            {
                return false;
            }

            if (!Player.Data.ContainsKey("hanoi_figure_put"))
            {
                return false;
            }

            return true;
        }

        protected override bool IsResetButtonVisible()
        {
            return !Player.Data.ContainsKey("hanoi_open");
        }

        /// <summary>
        /// Removing the saved data first makes LoadGame return the default layout, which is then
        /// applied instantly to each existing figure.
        /// </summary>
        protected override void OnLevelReset()
        {
            Player.Data.Remove("hanoi_data");

            int[] positions = LoadGame();

            for (int i = 0; i < m_figures.Count; i++)
            {
                HanoiObject f = m_figures[i];

                f.MoveTo(positions[i], 0, null);
                f.Index = positions[i];
                AddChild(f);
            }

            SaveGame();
        }

        /// <summary>
        /// Jumps every figure onto cell 0. CheckCompleted then saves, and it opens the puzzle only
        /// if the fifth figure has already been placed.
        /// </summary>
        protected override void OnLevelSkip()
        {
            foreach (HanoiObject f in m_figures)
            {
                f.MoveTo(0, 0, null);
                f.Index = 0;
                AddChild(f);
            }

            CheckCompleted();
        }

        /// <summary>
        /// Handles touches in order: the base window, the won state, placing an inventory figure,
        /// taps after opening, then drop, drag and pick up.
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            // Anything the base window handles takes priority over the puzzle.
            bool result = base.Touch(x, y, press, unpress, pointer);

            if (result)
            {
                return true;
            }

            if (Player.Data.ContainsKey("hanoi_win"))
            {
                return false;
            }

            // Turns screen coordinates into the window's local space so they can be compared with
            // s_positions. Hit tests below still use the raw screen x and y.
            float tx = (x - Position.X) / Scale;
            float ty = (y - Position.Y) / Scale;

            bool valid = false;
            int evalCell = -1;

            // The target cell and its validity are worked out here, before the branches, so both
            // the release and the drag branches can use them.
            if (m_drag != null)
            {
                evalCell = GetCell(tx, ty);
                valid = ValidCell(evalCell, m_drag.Index, m_drag.Figure);
            }

            // While any item is selected, normal dragging is ignored, and only the Hanoi figure
            // item can be placed, when it is released over a cell.
            if (!string.IsNullOrEmpty(Player.CurrentItem))
            {
                if (unpress)
                {
                    if (Player.CurrentItem == "item_hanoi_figure")
                    {
                        evalCell = GetCell(tx, ty);

                        // Passing -1 as the source cell means the new figure comes from outside
                        // any cell. Rank 4 is refused only by a higher rank, so it can go on any
                        // cell.
                        if (evalCell != -1 && ValidCell(evalCell, -1, 4))
                        {
                            HanoiObject figure = new HanoiObject(this,
                                Controller.CreateSprite("hanoi_figure_4", s_positions[evalCell]), 4, evalCell, true);
                            figure.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                            AddChild(figure);

                            m_figures.Add(figure);

                            Player.RemoveItem("item_hanoi_figure");

                            Player.Data["hanoi_figure_put"] = true;

                            GameSound.PlaySound("set");

                            UpdateHelpVisibility();

                            CheckCompleted();

                            return true;
                        }
                    }
                }

                return false;
            }

            // Once opened, the figures are gone, and only a release with no item selected over the
            // tape or eye does anything.
            if (Player.Data.ContainsKey("hanoi_open"))
            {
                if (Player.CurrentItem != null)
                {
                    return false;
                }

                if (unpress && (m_insulationTape.Sprite.HitTest(x, y) || m_eye.Sprite.HitTest(x, y)))
                {
                    CompleteGame(x, y);

                    return true;
                }

                return false;
            }

            // On release, a move to a different allowed cell is accepted and checked for
            // completion. Any other drop clears the tint and slides back.
            if (unpress && m_drag != null)
            {
                // Dropping on the figure's own cell passes ValidCell, but it is excluded here, so
                // it takes the return path.
                if (valid && evalCell != m_drag.Index)
                {
                    m_drag.MoveTo(evalCell, s_putSpeed, null);
                    m_drag.Index = evalCell;

                    GameSound.PlaySound("set");

                    CheckCompleted();
                }
                else
                {
                    m_drag.Sprite.ColorTint(-1);
                    m_drag.MoveTo(m_drag.Index, s_dropReturnSpeed, null);

                    GameSound.PlaySound("error");
                }

                m_drag = null;

                return true;
            }

            // Between press and release, the figure follows the finger. It is tinted while over a
            // cell that would refuse it, and untinted otherwise, including when off any cell.
            if (m_drag != null)
            {
                m_drag.Position = new Vector2(tx, ty);
            
                if (evalCell != -1 && !valid)
                {
                    m_drag.Sprite.ColorTint(0x1FFF9090);
                }
                else
                {
                    m_drag.Sprite.ColorTint(-1);
                }

                return true;
            }

            // Picks the first figure in list order that is movable, under the finger and on top of
            // its cell. The press counts as handled even if nothing is picked.
            if (press)
            {
                foreach (HanoiObject f in m_figures)
                {
                    if (f.Movable && f.Sprite.HitTest(x, y) && CanMove(f))
                    {
                        m_drag = f;
                        AddChild(m_drag);
                        break;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Records the win, fades the eye, hides the tape, and adds the tape item at the touch
        /// point.
        /// </summary>
        private void CompleteGame(float x, float y)
        {
            Player.Data["hanoi_win"] = true;

            m_eye.Sprite.Fade(100);
            m_insulationTape.Visible = false;

            Player.AddItem("item_insulating_tape", x, y);
       }

        /// <summary>
        /// Saves first, so every accepted move, placement and skip is kept even when the puzzle is
        /// not solved.
        /// </summary>
        private void CheckCompleted()
        {
            SaveGame();

            if (!Player.Data.ContainsKey("hanoi_figure_put"))
            {
                return;
            }

            foreach (HanoiObject f in m_figures)
            {
                if (f.Index != 0)
                {
                    return;
                }
            }

            // Input stays off from here until HideMisc runs at the end of the timed chain.
            Controlling = false;

            Player.Data["hanoi_open"] = true;

            UpdateHelpVisibility();

            AddChild(m_figureGlow);

            m_figureGlow.Visible = true;
            m_figureGlow.Sprite.Blink(2000);

            // After the 2000 ms glow blink, the figures rotate. The chain move then calls
            // HideLock, which calls HideBoard 2000 ms later and HideMisc 1100 ms after that.
            Controller.AddAction(new SimpleAction(RotateFigures, 2000));
        }

        private void RotateFigures()
        {
            foreach (HanoiObject f in m_figures)
            {
                f.Rotate(90f, 2000, null);
            }
            
            m_figureGlow.Rotate(90f, 2000, null);

            GameSound.PlaySound("rotate_hanoi");
            GameSound.PlaySound("chain_lock");

            // HideLock is the completion callback of this 2000 ms chain move, so the lock fades
            // only after the chain has moved.
            m_chain.Move(new Vector2(640, 952), 2000, HideLock);
        }

        private void HideLock()
        {
            m_lock.Sprite.Fade(1000);

            Controller.AddAction(new SimpleAction(HideBoard, 2000));
        }

        /// <summary>
        /// Starts 1000 ms fades on every board part. HideMisc is scheduled at 1100 ms, so the fades
        /// finish before the objects are hidden.
        /// </summary>
        private void HideBoard()
        {
            m_lock.Visible = false;

            m_backField.Sprite.Fade(1000);
            m_lockCap.Sprite.Fade(1000);
            m_fingerCap.Sprite.Fade(1000);
            m_chain.Sprite.Fade(1000);
            m_chainCap.Sprite.Fade(1000);
            m_figureGlow.Sprite.Fade(1000);

            GameSound.PlaySound("open_box_01");

            foreach (HanoiObject f in m_figures)
            {
                f.Sprite.Fade(1000);
            }

            Controller.AddAction(new SimpleAction(HideMisc, 1100));
        }

        /// <summary>
        /// Hides the faded objects for good and gives input back to the player.
        /// </summary>
        private void HideMisc()
        {
            m_lockCap.Visible = false;
            m_backField.Visible = false;
            m_fingerCap.Visible = false;
            m_figureGlow.Visible = false;
            m_chain.Visible = false;
            m_chainCap.Visible = false;

            foreach (HanoiObject f in m_figures)
            {
                f.Visible = false;
            }

            Controlling = true;
        }

        /// <summary>
        /// A figure is on top, and so movable, only when no higher rank shares its cell.
        /// </summary>
        private bool CanMove(HanoiObject piece)
        {
            foreach (HanoiObject fig in m_figures)
            {
                if (fig.Index == piece.Index && fig.Figure > piece.Figure)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the index of the cell whose centre is within s_cellRadius of the local point, or
        /// -1 if there is none.
        /// </summary>
        private int GetCell(float x, float y)
        {
            for (int i = 0; i < s_positions.Length; i++)
            {
                if (s_positions[i].Distance(new Vector2(x, y)) <= s_cellRadius)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// A target cell is allowed when no higher rank already sits there. For example, rank 2 may
        /// go onto a cell holding ranks 0 and 1 but not one holding rank 3.
        /// </summary>
        private bool ValidCell(int cell, int fromCell, int figure)
        {
            if (cell == -1)
            {
                return false;
            }

            // The figure's own cell always counts as valid, so dropping back where it started is
            // never called a refused cell.
            if (cell == fromCell)
            {
                return true;
            }

            foreach (HanoiObject fig in m_figures)
            {
                if (fig.Index == cell && fig.Figure > figure)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
