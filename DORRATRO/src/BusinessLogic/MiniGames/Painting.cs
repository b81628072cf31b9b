/*
 * Runs a picture puzzle on a 7 by 6 grid where whole columns slide sideways and whole rows slide
 * up and down until every piece is back at its source cell. Progress lives in Player.Data under
 * three keys: painting_data holds the current X,Y of each piece, painting_open marks a solved
 * board that now shows a glowing figure, and painting_win marks that the figure was taken. The
 * constructor builds the pieces only while the board is unsolved, then restores the saved layout
 * or shuffles a new one. Touch drives dragging, snaps pieces to cells through
 * PaintingObject.MoveTo and calls CheckCompleted on release, which saves and tests for a solution.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
    /// <summary>
    /// Keeps one PaintingObject per grid cell in m_cells, indexed by the piece's source cell (row *
    /// width + col). That array order never changes while pieces move; only each piece's X and Y
    /// do.
    /// </summary>
    public class Painting : BaseMiniGame
    {
        /// <summary>
        /// Width and height must match the frames of the painting_picture sprite; LoadGame expects
        /// one saved entry per piece.
        /// </summary>
        int m_gameWidth = 7;
        int m_gameHeight = 6;

        /// <summary>
        /// Board origin and extent in the minigame's local coordinates; with the 7 by 6 grid each
        /// cell is 1204 / 7 = 172 wide and 936 / 6 = 156 high.
        /// </summary>
        static readonly Vector2 s_boardStart = new Vector2(115, 92);
        static readonly Vector2 s_boardSize = new Vector2(1204, 936);
        /// <summary>
        /// Divisor for animation time in MoveTo: a one-column slide of 172 units gives a duration
        /// of 172 / 2 = 86.
        /// </summary>
        static readonly int s_putSpeed = 2;
        /// <summary>
        /// Number of shuffle rounds; each round may swap one pair of columns and one pair of rows.
        /// </summary>
        static readonly int s_shuffleCount = 20;

        WindowObject m_back;
        WindowObject m_figureGlow;
        WindowObject m_figureNone;
        /// <summary>
        /// Pieces in source-cell order; stays null when the constructor finds painting_open or
        /// painting_win.
        /// </summary>
        PaintingObject[] m_cells;
        int m_cellWidth;
        int m_cellHeight;
        /// <summary>
        /// Top-left position of every cell, indexed by row * width + col; PaintingObject.MoveTo
        /// reads it through its parent.
        /// </summary>
        Vector2[] m_positions;

        /// <summary>
        /// Offset from the touch point to the held piece's top-left corner, fixed at press so the
        /// piece keeps its grip point while following the finger.
        /// </summary>
        Vector2 m_dragShift;
        /// <summary>
        /// The piece pressed on; stays set until release or until its centre leaves the board.
        /// </summary>
        PaintingObject m_drag;
        /// <summary>
        /// At most one of m_dragRow and m_dragColumn is filled, once movement past 10 units picks
        /// an axis; both null means the axis is still undecided.
        /// </summary>
        PaintingObject[] m_dragRow;
        PaintingObject[] m_dragColumn;
        /// <summary>
        /// Set when a hold ends with no axis chosen or off the board; the next release that arrives
        /// with nothing held is swallowed and clears it.
        /// </summary>
        bool m_dragCancelled;

        public Painting(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("painging_back", startPosition), player, "help_painting", 5, "skip_painting")
        {
            m_figureNone = new WindowObject(this, controller.CreateSprite("painting_figure_none", new Vector2(283, 734)));
            // Without painting_win the puzzle or its reward is still pending, so the glow figure
            // is created; after the win only the plain figure is shown.
            if (!Player.Data.ContainsKey("painting_win"))
            {
                m_figureGlow = new WindowObject(this, controller.CreateSprite("painting_figure_glow", new Vector2(283, 734)));
                m_figureGlow.Visible = false;
                AddChild(m_figureGlow);
                // Solved but reward not yet taken: the board is not built at all, and the figure
                // just blinks.
                if (Player.Data.ContainsKey("painting_open"))
                {
                    m_figureGlow.Visible = true;
                    m_figureGlow.Sprite.Blink(2000);
                }
                else
                {
                    m_back = new WindowObject(this, controller.CreateSprite("painting_empty", s_boardStart));
                    m_back.Scale = 4;
                    AddChild(m_back);

                    m_cells = new PaintingObject[m_gameHeight * m_gameWidth];
                    m_positions = new Vector2[m_gameHeight * m_gameWidth];
                    // The same integer cell sizes (172 by 156) are used for layout here and for
                    // hit testing in GetCell, so the two agree.
                    m_cellWidth = (int)(s_boardSize.X / m_gameWidth);
                    m_cellHeight = (int)(s_boardSize.Y / m_gameHeight);
                    for (int row = 0; row < m_gameHeight; row++)
                    {
                        for (int col = 0; col < m_gameWidth; col++)
                        {
                            // Row-major index, e.g. row 1, col 2 gives 1 * 7 + 2 = 9; the piece
                            // shows the frame equal to its source cell, and its source and current
                            // coordinates both start at (col, row).
                            var cell = row * m_gameWidth + col;
                            m_positions[cell] = s_boardStart + new Vector2(m_cellWidth * col, m_cellHeight * row);
                            var paintingObj = new PaintingObject(this, controller.CreateSprite("painting_picture", m_positions[cell]), col, row, col, row);
                            paintingObj.Sprite.Frame = cell;
                            AddChild(paintingObj);
                            m_cells[cell] = paintingObj;
                        }
                    }
                    // A missing or unreadable save shuffles a fresh board (which also saves it);
                    // otherwise the saved coordinates are applied piece by piece in source order.
                    var saveData = LoadGame();
                    if (saveData == null)
                        OnLevelReset();
                    else
                    {
                        for (int ii = 0; ii < m_cells.Length; ii++)
                        {
                            m_cells[ii].X = saveData[ii].First;
                            m_cells[ii].Y = saveData[ii].Second;
                        }
                        // Places each piece instantly (speed 0) at the cell named by its restored
                        // X and Y.
                        foreach (var obj in m_cells)
                            obj.MoveTo(obj.X + obj.Y * m_gameWidth, 0, null);
                    }
                    
                }
                // The plain figure stays hidden until CompleteGame; it is still added as a child
                // below in every state.
                m_figureNone.Visible = false;
            }
            AddChild(m_figureNone);
        }

        /// <summary>
        /// Parses painting_data, written by SaveGame as "X,Y;" per piece in source order, into one
        /// pair per piece. Returns null when the key is absent, the entry count differs from the
        /// piece count, or any number fails to parse; the error is logged instead of thrown.
        /// </summary>
        private Pair<int, int>[] LoadGame()
        {
            if (Player.Data.ContainsKey("painting_data"))
            {
                try
                {
                    var originals = Player.Data["painting_data"].ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // One entry per piece (7 * 6). A save from a different grid size is ignored.
                    if (originals.Length == m_cells.Length)
                    {
                        var result = new Pair<int, int>[originals.Length];
                        for (int ii = 0; ii < originals.Length; ii++)
                        {
                            result[ii] = new Pair<int, int>(int.Parse(originals[ii].Split(',')[0]), int.Parse(originals[ii].Split(',')[1]));
                        }
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Error loading painting_data: " + ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Serialises the current X,Y of every piece in m_cells order, e.g. a solved board starts
        /// "0,0;1,0;2,0;". Runs after every shuffle and, through CheckCompleted, after every
        /// finished drag on the board.
        /// </summary>
        private void SaveGame()
        {
            var data = new StringBuilder();
            foreach (var obj in m_cells)
            {
                data.Append(obj.X);
                data.Append(',');
                data.Append(obj.Y);
                data.Append(';');
            }
            Player.Data["painting_data"] = data.ToString();
        }

        /// <summary>
        /// Help and reset stay available only until the puzzle is solved.
        /// </summary>
        protected override bool IsHelpButtonVisible()
        {
            return !Player.Data.ContainsKey("painting_open");
        }

        protected override bool IsResetButtonVisible()
        {
            return !Player.Data.ContainsKey("painting_open");
        }

        /// <summary>
        /// Drops the save, then shuffles by swapping whole columns and whole rows. Since all pieces
        /// of a column move together, the result is a permutation of columns and rows, the same
        /// kind of arrangement the player's own moves produce.
        /// </summary>
        protected override void OnLevelReset()
        {
            Player.Data.Remove("painting_data");

            for (int ii = 0; ii < s_shuffleCount; ii++)
            {
                var position1X = MathHelper.GetRandomInt(0, m_gameWidth);
                var position2X = MathHelper.GetRandomInt(0, m_gameWidth);
                // Equal picks make the round a no-op for that axis; otherwise the pieces of the
                // two columns trade places, e.g. picks 1 and 4 move all X=1 pieces to X=4 and all
                // X=4 pieces to X=1. The else keeps a just-moved piece from being swapped straight
                // back.
                if (position1X != position2X)
                {
                    foreach (var obj in m_cells)
                    {
                        if (obj.X == position1X)
                            obj.X = position2X;
                        else if (obj.X == position2X)
                            obj.X = position1X;
                    }
                }

                var position1Y = MathHelper.GetRandomInt(0, m_gameHeight);
                var position2Y = MathHelper.GetRandomInt(0, m_gameHeight);
                if (position1Y != position2Y)
                {
                    foreach (var obj in m_cells)
                    {
                        if (obj.Y == position1Y)
                            obj.Y = position2Y;
                        else if (obj.Y == position2Y)
                            obj.Y = position1Y;
                    }
                }
            }

            // X and Y were changed only as numbers above; this places each sprite at its new cell
            // at once before the layout is saved.
            foreach (var obj in m_cells)
                obj.MoveTo(obj.X + obj.Y * m_gameWidth, 0, null);

            SaveGame();
        }

        /// <summary>
        /// Snaps every piece to its source cell instantly, which also resets X and Y inside MoveTo,
        /// then lets CheckCompleted save and reveal the figure.
        /// </summary>
        protected override void OnLevelSkip()
        {
            foreach (var obj in m_cells)
                obj.MoveTo(obj.SourceX + obj.SourceY * m_gameWidth, 0, null);

            CheckCompleted();
        }

        /// <summary>
        /// Handles the board while unsolved and the figure tap once solved. Any touch on an
        /// unsolved board is consumed (returns true), even outside the grid; holding an item or
        /// having won lets the touch fall through.
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            var res = base.Touch(x, y, press, unpress, pointer);
            if (res)
                return true;

            if (Player.Data.ContainsKey("painting_win"))
                return false;

            if (Player.CurrentItem != null)
                return false;

            if (!Player.Data.ContainsKey("painting_open"))
            {
                // drag of puzzle
                var localX = (x - Position.X) / Scale;
                var localY = (y - Position.Y) / Scale;

                // While a piece is held, hit testing uses the piece's centre, not the finger:
                // local + m_dragShift is where its top-left would be, plus half a cell. E.g.
                // grabbing 30 units right of its left edge gives shift.X = -30, so the centre is
                // tracked at finger + 56 (-30 + 86).
                var cell = m_drag != null ? GetCell(localX + m_dragShift.X + m_cellWidth / 2, localY + m_dragShift.Y + m_cellHeight / 2) : GetCell(localX, localY);
                // A release, or the held piece's centre leaving the board, ends the hold.
                if (unpress || (m_drag != null && cell == -1))
                {
                    if (m_drag != null)
                    {
                        // The moved strip snaps to the slots its X and Y were updated to during
                        // the drag, which may differ from where it started.
                        if (m_dragColumn != null)
                        {
                            for (int ii = 0; ii < m_dragColumn.Length; ii++)
                                m_dragColumn[ii].MoveTo(m_dragColumn[ii].X + m_dragColumn[ii].Y * m_gameWidth, s_putSpeed, null);
                            GameSound.PlaySound("puzzle_move_01");
                        }
                        else if (m_dragRow != null)
                        {
                            for (int ii = 0; ii < m_dragRow.Length; ii++)
                                m_dragRow[ii].MoveTo(m_dragRow[ii].X + m_dragRow[ii].Y * m_gameWidth, s_putSpeed, null);
                            GameSound.PlaySound("puzzle_move_01");
                        }
                        else
                            m_dragCancelled = true;

                        // Leaving the board skips the completion check but keeps any column or row
                        // shifts already made; the finger's later release is then swallowed
                        // through m_dragCancelled.
                        if (cell == -1)
                            m_dragCancelled = true;
                        else
                            CheckCompleted();

                        m_drag = null;
                        m_dragRow = null;
                        m_dragColumn = null;
                        return true;
                    }

                    // Reached on a release with nothing held, such as the finger-up after an
                    // off-board cancel; a pending flag consumes that one release.
                    if (m_dragCancelled)
                    {
                        m_dragCancelled = false;
                        return true;
                    }
                }

                if (m_drag != null)
                {
                    // The axis is chosen once per hold. dragOffset is the finger's travel reversed
                    // (zero at press), and travel under 10 units keeps the hold undecided so small
                    // jitter picks nothing.
                    if (m_dragColumn == null && m_dragRow == null)
                    {
                        var dragOffset = m_drag.Position - new Vector2(localX, localY) - m_dragShift;
                        if (dragOffset.Length() < 10)
                            return true;

                        // Mostly horizontal travel drags the whole column holding the piece
                        // sideways; otherwise its whole row moves vertically. Each array fills to
                        // height or width entries as long as the pieces occupy each cell once.
                        if (Math.Abs(dragOffset.X) > Math.Abs(dragOffset.Y))
                        {
                            m_dragColumn = new PaintingObject[m_gameHeight];
                            var dragIndex = 0;
                            foreach (var obj in m_cells)
                            {
                                if (obj.X == m_drag.X)
                                {
                                    m_dragColumn[dragIndex] = obj;
                                    AddChild(obj);
                                    dragIndex++;
                                }
                            }
                        }
                        else
                        {
                            m_dragRow = new PaintingObject[m_gameWidth];
                            var dragIndex = 0;
                            foreach (var obj in m_cells)
                            {
                                if (obj.Y == m_drag.Y)
                                {
                                    m_dragRow[dragIndex] = obj;
                                    AddChild(obj);
                                    dragIndex++;
                                }
                            }
                        }
                    }

                    if (m_dragColumn != null)
                    {
                        // The column under the piece centre.
                        var targetColumn = cell % m_gameWidth;
                        // Every piece in the column follows the finger horizontally and keeps its
                        // own Y, so the column slides as one strip.
                        for (int ii = 0; ii < m_dragColumn.Length; ii++)
                            m_dragColumn[ii].Position = new Vector2(localX + m_dragShift.X, m_dragColumn[ii].Position.Y);
                        // The column advances at most one step per touch event: a far target is
                        // clamped to the neighbour, whose pieces slide into the held column's old
                        // slot. E.g. holding column 2 with the centre over column 4: column 3
                        // animates to 2, the held column's X becomes 3, and the next event steps
                        // it to 4.
                        if (m_drag.X != targetColumn)
                        {
                            if (m_drag.X < targetColumn)
                            {
                                targetColumn = m_drag.X + 1;
                                for (var ii = m_drag.X + 1; ii <= targetColumn; ii++)
                                    foreach (var obj in m_cells)
                                        if (obj.X == ii)
                                            obj.MoveTo(obj.X - 1 + obj.Y * m_gameWidth, s_putSpeed, null);
                            }
                            else if (m_drag.X > targetColumn)
                            {
                                targetColumn = m_drag.X - 1;
                                for (var ii = targetColumn; ii <= m_drag.X - 1; ii++)
                                    foreach (var obj in m_cells)
                                        if (obj.X == ii)
                                            obj.MoveTo(obj.X + 1 + obj.Y * m_gameWidth, s_putSpeed, null);
                            }
                            // Only X changes here; the strip keeps following the finger until
                            // release snaps it to this column.
                            for (int ii = 0; ii < m_dragColumn.Length; ii++)
                                m_dragColumn[ii].X = targetColumn;
                        }
                    }
                    else if (m_dragRow != null)
                    {
                        // The row under the piece centre.
                        var targetRow = cell / m_gameWidth;
                        // Row counterpart of the column drag: pieces follow the finger vertically,
                        // and the row moves one row per event toward the centre's row, pushing the
                        // neighbouring row into its old place.
                        for (int ii = 0; ii < m_dragRow.Length; ii++)
                            m_dragRow[ii].Position = new Vector2(m_dragRow[ii].Position.X, localY + m_dragShift.Y);

                        if (m_drag.Y != targetRow)
                        {
                            if (m_drag.Y < targetRow)
                            {
                                targetRow = m_drag.Y + 1;
                                for (int ii = m_drag.Y + 1; ii <= targetRow; ii++)
                                    foreach (var obj in m_cells)
                                        if (obj.Y == ii)
                                            obj.MoveTo(obj.X + (obj.Y - 1) * m_gameWidth, s_putSpeed, null);
                            }
                            else if (m_drag.Y > targetRow)
                            {
                                targetRow = m_drag.Y - 1;
                                for (int ii = targetRow; ii <= m_drag.Y - 1; ii++)
                                    foreach (var obj in m_cells)
                                        if (obj.Y == ii)
                                            obj.MoveTo(obj.X + (obj.Y + 1) * m_gameWidth, s_putSpeed, null);
                            }
                            for (int ii = 0; ii < m_dragRow.Length; ii++)
                                m_dragRow[ii].Y = targetRow;
                        }
                    }
                }
                else if (press && cell != -1)
                {
                    // Press starts a hold on the piece now sitting in the touched cell, found by
                    // its X and Y and not by array index, since m_cells keeps source order while
                    // pieces move.
                    foreach (var obj in m_cells)
                    {
                        if (obj.X + obj.Y * m_gameWidth == cell)
                        {
                            m_drag = obj;
                            m_dragShift = m_drag.Position - new Vector2(localX, localY);
                            AddChild(m_drag);
                            break;
                        }
                    }
                }
                return true;
            }

            if (unpress && Player.Data.ContainsKey("painting_open"))
            {
                if (m_figureGlow.Sprite.HitTest(x, y))
                {
                    CompleteGame(x, y);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a board-local point to a row-major cell index, or -1 outside the grid. E.g. (115 +
        /// 2 * 172 + 10, 92 + 156 + 5) gives cx 2, cy 1, cell 9.
        /// </summary>
        private int GetCell(float x, float y)
        {
            // Checked before the cast because truncation toward zero would turn a point just left
            // of or above the board into column or row 0.
            if (x < s_boardStart.X || y < s_boardStart.Y)
                return -1;

            int cx = (int)((x - s_boardStart.X) / m_cellWidth);
            int cy = (int)((y - s_boardStart.Y) / m_cellHeight);
            if (cx >= m_gameWidth || cy >= m_gameHeight)
                return -1;

            return cx + cy * m_gameWidth;
        }

        /// <summary>
        /// Saves first, so every finished drag is persisted even when unsolved. Solved means every
        /// piece's X and Y equal its source; then painting_open is set, the glow fades in, and its
        /// blinking starts after 100 through a queued action.
        /// </summary>
        private void CheckCompleted()
        {
            SaveGame();

            foreach (var obj in m_cells)
                if (obj.X != obj.SourceX || obj.Y != obj.SourceY)
                    return;

            Player.Data["painting_open"] = true;
            m_figureGlow.Visible = true;
            m_figureGlow.Sprite.FadeIn(100);
            AddChild(m_figureGlow);
            Controller.AddAction(new SimpleAction(GlowFigure, 100));
        }

        private void GlowFigure()
        {
            m_figureGlow.Sprite.Blink(2000);
        }

        /// <summary>
        /// Taking the figure: marks the win, swaps the glow for the plain figure, refreshes help
        /// visibility and gives item_hanoi_figure to the player at the tap point.
        /// </summary>
        private void CompleteGame(float x, float y)
        {
            Player.Data["painting_win"] = true;
            m_figureGlow.Visible = false;
            m_figureGlow.Remove();
            m_figureNone.Visible = true;
            AddChild(m_figureNone);
            UpdateHelpVisibility();
            Player.AddItem("item_hanoi_figure", x, y);
        }

        /// <summary>
        /// Grid piece with a fixed source cell, where it belongs, and a current cell X, Y that the
        /// puzzle logic changes.
        /// </summary>
        class PaintingObject : WindowObject
        {
            readonly int m_sourceX;
            readonly int m_sourceY;

            int m_x;
            int m_y;

            public PaintingObject(WindowObject parent, SpriteBase sprite, int sourcex, int sourcey, int x, int y)
                : base(parent, sprite)
            {
                m_sourceX = sourcex;
                m_sourceY = sourcey;
                m_x = x;
                m_y = y;
            }

            public int X
            {
                get { return m_x; }
                set { m_x = value; }
            }

            public int Y
            {
                get { return m_y; }
                set { m_y = value; }
            }

            public int SourceX
            {
                get { return m_sourceX; }
            }

            public int SourceY
            {
                get { return m_sourceY; }
            }

            /// <summary>
            /// Moves to a row-major cell index taken from the parent's m_positions: speed 0 jumps,
            /// otherwise it animates over distance / speed. X and Y become the target cell at once,
            /// before any animation ends, so game logic sees the destination.
            /// </summary>
            public void MoveTo(int cell, int speed, Action callback)
            {
                var pos = ((Painting)Parent).m_positions[cell];
                if (speed != 0)
                    Move(pos, (int)(pos.Distance(Position) / speed), callback);
                else
                    Position = pos;
                // E.g. cell 9 on the 7-wide grid gives X = 9 % 7 = 2 and Y = 9 / 7 = 1.
                X = cell % ((Painting)Parent).m_gameWidth;
                Y = cell / ((Painting)Parent).m_gameWidth;
            }
        }
    }
}
