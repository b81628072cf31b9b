/*
 * Runs a chess puzzle on a 5×4 board. The board state lives in m_cells as one figure code per
 * cell, indexed column + row * 5. Pieces are ChessObject children whose sprite names come from the
 * small and big tables by that same code. Progress is kept in Player.Data. Until "chess_king_put"
 * is set, the pieces stay hidden and the only accepted input is dropping "item_king", which starts
 * a timed reveal through delayed actions. After that the player drags the movable pieces, and
 * ValidCell checks each drop. When the white king reaches cell 17 the black king walks off, and
 * CompleteGame records "chess_win", hides the pieces and slides the board halves apart. Later
 * visits open straight into that finished state.
 */
namespace DORRATRO.BusinessLogic.MiniGames
{
    using System;
    using RunMobile.Utility;
    using RunMobile.UI;

    public class Chess : BaseMiniGame
    {
        /// <summary>
        /// Edge length of one board cell, in the mini-game's local units.
        /// </summary>
        private static readonly float s_cellSize = 243.0f;

        /// <summary>
        /// Indexed by figure code, where index 0 is the empty cell. The big set below is used for
        /// the piece being dragged.
        /// </summary>
        private static readonly string[] s_chessSmall = {
              string.Empty, "pb",    "rb",    "knb", "bb",    "qb",  "kb",  "pw",   "rw",   "knw",   "bw",    "qw",   "kw"
        };

        private static readonly string[] s_chessBig = {
              string.Empty, "pb_big", "rb_big", "knb_big", "bb_big", "qb_big", "kb_big", "pw_big", "rw_big", "knw_big", "bw_big", "qw_big", "kw_big"
        };

        /// <summary>
        /// Starting layout for the 20 cells, row by row, as indices into the sprite tables; 0 means
        /// empty.
        /// </summary>
        private static readonly int[] s_startGame = new[]
        {
              0, 3, 5, 2, 3,
              0, 1, 7, 7, 11,
              6, 2, 7, 10, 12,
              0, 0, 0, 10, 8 
        };

        private static readonly Vector2[] s_positions = new Vector2[20];

        /// <summary>
        /// Precomputes each cell's centre relative to m_boardStart, shifted by small fixed offsets.
        /// Cell 7 (column 2, row 1) gives (2.5 × 243 − 1, 1.5 × 243 − 16) = (606.5, 348.5).
        /// </summary>
        static Chess()
        {
            for (int i = 0; i < s_positions.Length; i++)
            {
                int x = i % 5;
                int y = i / 5;
                s_positions[i] = new Vector2((x + 0.5f) * s_cellSize - 1.0f, (y + 0.5f) * s_cellSize - 16.0f);
            }
        }

        public Chess(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("chess_back", startPosition), player, "help_chess", 6, "skip_chess")
        {
            m_boardStart = new Vector2(196.0f, 48.0f);
            // A finished game shows only the desk frames. In that state m_cells, the cell panels
            // and the pieces are never created, so the paths that use them check "chess_win"
            // first.
            if (Player.Data.ContainsKey("chess_win"))
            {
                AddChild(new WindowObject(this, controller.CreateSprite("desk_top", m_boardStart + new Vector2(s_cellSize, 1.0f))));
                AddChild(new WindowObject(this, controller.CreateSprite("desk_bottom", m_boardStart + new Vector2(s_cellSize, s_cellSize * 3.0f))));
            }
            else
            {
                m_topCells = new WindowObject(this, controller.CreateSprite("top_cells", m_boardStart + new Vector2(s_cellSize, s_cellSize * 2.0f + 1.0f)));
                // The top cell panel is rotated −90°. It and the bottom panel are the two halves
                // slid apart when the game is won.
                m_topCells.Rotation = -90.0f;
                AddChild(m_topCells);
                m_bottomCells = new WindowObject(this, controller.CreateSprite("bottom_cells", m_boardStart + new Vector2(s_cellSize, s_cellSize * 2.0f)));
                AddChild(m_bottomCells);
                AddChild(new WindowObject(this, controller.CreateSprite("desk_top", m_boardStart + new Vector2(s_cellSize, 1.0f))));
                AddChild(new WindowObject(this, controller.CreateSprite("desk_bottom", m_boardStart + new Vector2(s_cellSize, s_cellSize * 3.0f))));
                m_cells = new int[s_positions.Length];
                PutFigures();
            }
        }

        /// <summary>
        /// Hidden once the game is won, which is the state in which m_cells is never allocated.
        /// </summary>
        protected override bool IsResetButtonVisible()
        {
            return !Player.Data.ContainsKey("chess_win");
        }

        /// <summary>
        /// Removes and hides every piece, including any dragged copy, and clears the board. It then
        /// rebuilds the start layout one tick later through the delayed queue; PutFigures also
        /// replaces the two king references.
        /// </summary>
        protected override void OnLevelReset()
        {
            foreach (WindowObject obj in Children)
            {
                if (obj is ChessObject)
                {
                    obj.Remove();
                    obj.Visible = false;
                }
            }
            for (int i = 0; i < m_cells.Length; i++)
            {
                m_cells[i] = 0;
            }
            Controller.AddAction(new SimpleAction(PutFigures, 1));
        }

        /// <summary>
        /// Writes the start layout into m_cells and creates a small-sprite piece for each non-empty
        /// cell, centred on its cell by a half-size pivot. Figures at or above Pawn_White are
        /// movable. The kings are kept for the reveal and the ending. Pieces are visible only once
        /// "chess_king_put" is set, so after a reset of a started game they appear at once.
        /// </summary>
        private void PutFigures()
        {
            for (int i = 0; i < s_startGame.Length; i++)
            {
                int figure = s_startGame[i];
                m_cells[i] = figure;
                if (figure != 0)
                {
                    var sprite = Controller.CreateSprite(s_chessSmall[figure], m_boardStart + s_positions[i]);
                    sprite.PivotShift = new Vector2(0.5f, 0.5f);
                    var chess = new ChessObject(this, sprite, figure, i, figure >= (int)ChessFigures.Pawn_White);
                    if (figure == (int)ChessFigures.King_Black)
                    {
                        m_blackKing = chess;
                    }
                    else if (figure == (int)ChessFigures.King_White)
                    {
                        m_whiteKing = chess;
                    }
                    chess.Visible = Player.Data.ContainsKey("chess_king_put");
                    AddChild(chess);
                }
            }
        }

        /// <summary>
        /// The help button shows only between placing the king and winning.
        /// </summary>
        protected override bool IsHelpButtonVisible()
        {
            if (Player.Data.ContainsKey("chess_win"))
            {
                return false;
            }
            if (!Player.Data.ContainsKey("chess_king_put"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Skipping goes straight to the win sequence and leaves out the king's walk.
        /// </summary>
        protected override void OnLevelSkip()
        {
            CompleteGame();
        }

        /// <summary>
        /// A board piece. Figure is fixed, and Index is its current cell, updated on each valid
        /// drop.
        /// </summary>
        private class ChessObject : WindowObject
        {
            private int m_index;

            private readonly int m_figure;

            private bool m_movable;

            public ChessObject(WindowObject parent, SpriteBase sprite, int figure, int index, bool movable) : base(parent, sprite)
            {
                m_figure = figure;
                m_index = index;
                m_movable = movable;
            }

            public int Figure { get { return m_figure; } }

            public int Index { get { return m_index; } set { m_index = value; } }

            public bool Movable { get { return m_movable; } }
        }

        private int[] m_cells;

        /// <summary>
        /// m_dragOld is the hidden original on the board, and m_drag is the enlarged copy that
        /// follows the finger; the two are set and cleared together.
        /// </summary>
        private ChessObject m_dragOld;

        private ChessObject m_drag;

        private WindowObject m_topCells;

        private WindowObject m_bottomCells;

        private Vector2 m_boardStart;

        private WindowObject m_blackKing;

        private WindowObject m_whiteKing;

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            // The base class gets the touch first; if it takes it, the board does nothing.
            bool result = base.Touch(x, y, press, unpress, pointer);
            if (result)
            {
                return true;
            }

            // A finished board ignores all touches.
            if (Player.Data.ContainsKey("chess_win"))
            {
                return false;
            }

            // Before the king is placed, only a release while holding "item_king" does anything.
            if (!Player.Data.ContainsKey("chess_king_put"))
            {
                if (Player.CurrentItem == "item_king")
                {
                    if (unpress)
                    {
                        PutKing();
                        return true;
                    }
                }
                return false;
            }

            // Holding any other item turns dragging off.
            if (Player.CurrentItem != null)
            {
                return false;
            }

            // Converts the screen point into board-local units, the same space as m_boardStart and
            // s_positions; the piece hit test further down still uses the screen point.
            float localX = (x - Position.X) / Scale;
            float localY = (y - Position.Y) / Scale;

            bool valid = false;
            int cell = -1;
            // Validity is computed only during a drag, against the cell the dragged piece started
            // from.
            if (m_drag != null)
            {
                cell = GetCell(localX, localY);
                valid = ValidCell(cell, m_drag.Index, m_drag.Figure);
            }

            if (unpress && m_drag != null)
            {
                // A valid drop on a new cell moves the code in m_cells and snaps the original
                // piece to that cell's centre. An invalid drop, or a drop on the same cell, leaves
                // the piece where it was. In every case the original reappears and the copy is
                // removed.
                if (valid && cell != m_drag.Index)
                {
                    m_cells[cell] = m_dragOld.Figure;
                    m_cells[m_dragOld.Index] = 0;

                    m_dragOld.Index = cell;
                    m_dragOld.Position = m_boardStart + s_positions[cell];
                }

                m_dragOld.Visible = true;
                m_dragOld = null;

                m_drag.Remove();
                m_drag = null;

                GameSound.PlaySound("chess");

                // Winning condition: the white king standing on cell 17 (column 2, row 3).
                if (m_cells[17] == (int)ChessFigures.King_White)
                {
                    StartKingMove();
                }
                return true;
            }

            if (m_drag != null)
            {
                // While the piece is held, the copy follows the finger and takes one tint over an
                // invalid cell and another over a valid one.
                m_drag.Position = new Vector2(localX, localY);
                if (!valid)
                {
                    m_drag.Sprite.ColorTint(0x4f800000);
                }
                else
                {
                    m_drag.Sprite.ColorTint(unchecked ((int)0xffffffff));
                }
                return true;
            }

            // A press starts a drag on the first movable piece under the point. The press counts
            // as handled even when no piece is hit.
            if (press)
            {
                foreach (WindowObject obj in Children)
                {
                    if (obj is ChessObject && ((ChessObject)obj).Movable && obj.Sprite.HitTest(x, y))
                    {
                        m_dragOld = (ChessObject)obj;
                        m_dragOld.Visible = false;
                        m_drag = new ChessObject(this, Controller.CreateSprite(s_chessBig[m_dragOld.Figure], new Vector2(localX, localY)), m_dragOld.Figure, m_dragOld.Index, true);
                        // A pivot of 0.78 puts the touch point at 78% of the copy's width and
                        // height, so most of the sprite sits above and to the left of the finger.
                        m_drag.Sprite.PivotShift = new Vector2(0.78f, 0.78f);
                        AddChild(m_drag);
                        break;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts the reveal chain: the white king now, the black king after 1000, the other black
        /// pieces after 2000, the white pieces 1000 after that, and control comes back
        /// AppearDuration later. Controlling stays false for the whole chain.
        /// </summary>
        private void PutKing()
        {
            Controlling = false;

            Player.Data["chess_king_put"] = true;
            UpdateHelpVisibility();

            Player.RemoveItem("item_king");

            m_whiteKing.Visible = true;
            m_whiteKing.Sprite.FadeIn(AppearDuration);

            GameSound.PlaySound("set");

            Controller.AddAction(new SimpleAction(AppearBlackKing, 1000));
            Controller.AddAction(new SimpleAction(AppearBlack, 2000));
        }

        private void AppearBlackKing()
        {
            m_blackKing.Visible = true;
            m_blackKing.Sprite.FadeIn(AppearDuration);
        }

        private void AppearBlack()
        {
            foreach (WindowObject obj in Children)
            {
                // Picks the hidden pieces with codes up to King_Black; the black king is already
                // visible by now, so it is skipped.
                if (obj is ChessObject && ((ChessObject)obj).Figure <= (int)ChessFigures.King_Black && !obj.Visible)
                {
                    obj.Visible = true;
                    obj.Sprite.FadeIn(AppearDuration);
                }
            }

            Controller.AddAction(new SimpleAction(AppearWhite, 1000));
        }

        private void AppearWhite()
        {
            foreach (WindowObject obj in Children)
            {
                // The white king was shown in PutKing, so only the other hidden white pieces are
                // picked here.
                if (obj is ChessObject && ((ChessObject)obj).Figure > (int)ChessFigures.King_Black && !obj.Visible)
                {
                    obj.Visible = true;
                    obj.Sprite.FadeIn(AppearDuration);
                }
            }

            Controller.AddAction(new SimpleAction(StartGame, AppearDuration));
        }

        private void StartGame()
        {
            Controlling = true;
        }

        /// <summary>
        /// The black king is walked to cell 15 and then to cell 16, 750 each, chained by Move
        /// callbacks; the win follows 1500 later.
        /// </summary>
        private void StartKingMove()
        {
            Controlling = false;
            m_blackKing.Move(m_boardStart + s_positions[15], 750, MiddleKingMove);
            GameSound.PlaySound("chess");
        }

        private void MiddleKingMove()
        {
            m_blackKing.Move(m_boardStart + s_positions[16], 750, EndKingMove);
            GameSound.PlaySound("chess");
        }

        private void EndKingMove()
        {
            Controller.AddAction(new SimpleAction(CompleteGame, 1500));
        }

        /// <summary>
        /// Also reached by skipping. It records the win first, then fades the pieces over 500
        /// before DoCompleteGame hides them.
        /// </summary>
        private void CompleteGame()
        {
            Player.Data["chess_win"] = true;
            UpdateHelpVisibility();
            foreach (WindowObject obj in Children)
            {
                if (obj is ChessObject)
                {
                    obj.Sprite.Fade(500);
                }
            }
            Controller.AddAction(new SimpleAction(DoCompleteGame, 500));
        }

        /// <summary>
        /// Slides the top cell panel up and the bottom panel down by one cell each; control comes
        /// back when the bottom slide ends.
        /// </summary>
        private void DoCompleteGame()
        {
            foreach (WindowObject obj in Children)
            {
                if (obj is ChessObject)
                {
                    obj.Visible = false;
                }
            }
            m_topCells.Move(m_topCells.Position - new Vector2(0.0f, s_cellSize), 1000, null);
            m_bottomCells.Move(m_bottomCells.Position + new Vector2(0.0f, s_cellSize), 1000, GameCompleted);
            GameSound.PlaySound("open_box_02");
        }

        private void GameCompleted()
        {
            Controlling = true;
        }

        /// <summary>
        /// Maps a board-local point to a cell index, or to −1 off the board. The negative check
        /// comes first because the int cast truncates toward zero: a point 100 units left of the
        /// board gives −0.41, which would become column 0. For example, (500, 300) gives column 304
        /// / 243 = 1 and row 252 / 243 = 1, so cell 6.
        /// </summary>
        private int GetCell(float x, float y)
        {
            if (x < m_boardStart.X || y < m_boardStart.Y)
            {
                return -1;
            }

            int column = (int)((x - m_boardStart.X) / s_cellSize);
            int row = (int)((y - m_boardStart.Y) / s_cellSize);

            if (column >= 5 || row >= 4)
            {
                return -1;
            }

            return column + row * 5;
        }

        /// <summary>
        /// Dropping back on the starting cell is always allowed. Any other target must be empty and
        /// must match the figure's move pattern. It also must not be column 0 or 1 of the bottom
        /// row, must not be cell 13 for the white king, and must have a clear path.
        /// </summary>
        private bool ValidCell(int cell, int prevCell, int figure)
        {
            if (cell == -1)
            {
                return false;
            }

            if (cell == prevCell)
            {
                return true;
            }

            if (m_cells[cell] != 0)
            {
                return false;
            }

            int x = cell % 5;
            int y = cell / 5;

            int prevX = prevCell % 5;
            int prevY = prevCell / 5;

            bool valid = true;

            switch (figure)
            {
                case (int)ChessFigures.Pawn_Black:
                case (int)ChessFigures.Pawn_White:
                    // Pawns only need to land one row up, that is, a row index one less.
                    valid = y == prevY - 1;
                    break;
                case (int)ChessFigures.Rook_Black:
                case (int)ChessFigures.Rook_White:
                    valid = (x == prevX && y != prevY) || (y == prevY && x != prevX);
                    break;
                case (int)ChessFigures.Knight_Black:
                case (int)ChessFigures.Knight_White:
                    valid = (Math.Abs(prevX - x) == 2 && Math.Abs(prevY - y) == 1) || (Math.Abs(prevX - x) == 1 && Math.Abs(prevY - y) == 2);
                    break;
                case (int)ChessFigures.Bishop_Black:
                case (int)ChessFigures.Bishop_White:
                    valid = Math.Abs(prevX - x) == Math.Abs(prevY - y);
                    break;
                case (int)ChessFigures.Queen_Black:
                case (int)ChessFigures.Queen_White:
                    valid = Math.Abs(prevX - x) == Math.Abs(prevY - y) || prevX == x || prevY == y;
                    break;
                case (int)ChessFigures.King_Black:
                case (int)ChessFigures.King_White:
                    valid = (Math.Abs(prevX - x) == 1 && prevY == y) || (Math.Abs(prevY - y) == 1 && prevX == x);
                    break;
            }

            // Cells 15 and 16 are closed to drops; only the black king reaches them, moved there
            // by StartKingMove.
            if ((x == 0 || x == 1) && y == 3)
            {
                return false;
            }

            // Cell 13 is closed to the white king.
            if (x == 3 && y == 2 && figure == (int)ChessFigures.King_White)
            {
                return false;
            }

            // Steps one cell at a time toward the target, one unit per axis by sign, and checks
            // each cell passed, including the target. A rook moving from cell 19 to cell 4 checks
            // 14, 9 and then 4.
            if (valid)
            {
                int incX = Math.Sign(x - prevX);
                int incY = Math.Sign(y - prevY);
                while (x != prevX || y != prevY)
                {
                    prevX += incX;
                    prevY += incY;
                    if (m_cells[prevX + prevY * 5] != 0)
                    {
                        return false;
                    }
                }
            }

            return valid;
        }
    }
}
