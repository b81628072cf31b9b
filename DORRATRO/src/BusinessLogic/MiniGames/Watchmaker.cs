/*
 * Runs a drag-and-drop jigsaw of 6 by 9 pieces whose progress lives in Player.Data. Stages follow
 * the keys "watchmaker_unlocked", "watchmaker_open" and "watchmaker_win". The board stays taped
 * until the razor item is used. Pieces then snap only into their own slot, and solving shows the
 * painting. A later tap opens the box, and tapping the box hands out the arrow. Piece positions go
 * to the "watchmaker_data" string through SaveGame and come back through LoadGame in the
 * constructor. Timed steps chain SimpleActions and switch Controlling off until the chain ends.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using RunMobile.Utility;
using RunMobile.UI;

#endregion

namespace DORRATRO.BusinessLogic.MiniGames
{
	public class Watchmaker : BaseMiniGame
	{
		/// <summary>
		/// A piece that keeps its solved grid column and row and whether it currently sits in that
		/// slot.
		/// </summary>
		private class PuzzleObject : WindowObject
		{
			private readonly int m_sourceX;
			private readonly int m_sourceY;
			/// <summary>
			/// Set while the piece is snapped into its own slot. CheckCompleted needs every piece
			/// set, and SaveGame stores the slot position for it.
			/// </summary>
			private bool m_put;

			public PuzzleObject(
				WindowObject parent,
				SpriteBase sprite,
				int sourcex,
				int sourcey) : base(parent, sprite)
			{
				m_sourceX = sourcex;
				m_sourceY = sourcey;
			}

			public int SourceX { get { return m_sourceX; } }
			public int SourceY { get { return m_sourceY; } }

			public bool Put
			{
				get { return m_put; }
				set { m_put = value; }
			}

			/// <summary>
			/// The duration is distance divided by speed, so 300 units at speed 3 gives 100. A
			/// speed of 0 places the piece at once instead of dividing by zero.
			/// </summary>
			public void MoveTo(Vector2 target, int speed, Action callback)
			{
				if (speed != 0)
					Move(target, (int)(target.Distance(Position) / speed), callback);
				else
					Position = target;
			}
		}

		/// <summary>
		/// Board and zone points are in the scene's unscaled coordinates, the same space as piece
		/// positions.
		/// </summary>
		private static readonly Vector2 s_boardStart;
		private static readonly int s_returnSpeed;
		private static readonly int s_putSpeed;

		/// <summary>
		/// Unplaced pieces are scattered at random inside one of these two areas, to the left and
		/// right of the board.
		/// </summary>
		private static readonly Vector2 s_zone1Start;
		private static readonly Vector2 s_zone1Size;
		private static readonly Vector2 s_zone2Start;
		private static readonly Vector2 s_zone2Size;

		private static readonly int s_gameWidth;
		private static readonly int s_gameHeight;
		private static readonly int s_cellWidth;
		private static readonly int s_cellHeight;

		private static Vector2[] s_positions;

		private PuzzleObject[] m_cells;

		private Vector2 m_dragShift;
		private Vector2 m_dragOrigin;
		private PuzzleObject m_drag;

		private WindowObject m_painting;
		private WindowObject m_boxOpen;
		private WindowObject m_arrow;
		private WindowObject m_scotchCut;
		private WindowObject m_scotch1;
		private WindowObject m_razor;
		private WindowObject m_scotch2;

		/// <summary>
		/// Precomputes every slot point as board start plus cell size times column and row. For
		/// example, i = 8 is x = 2, y = 1, giving (926, 244).
		/// </summary>
		static Watchmaker()
		{
			s_boardStart = new Vector2(722, 142);
			s_returnSpeed = 3;
			s_putSpeed = 2;

			s_zone1Start = new Vector2(105, 260);
			s_zone1Size = new Vector2(380, 780);
			s_zone2Start = new Vector2(1461, 260);
			s_zone2Size = new Vector2(380, 780);

			s_gameWidth = 6;
			s_gameHeight = 9;
			s_cellWidth = 102;
			s_cellHeight = 102;
			s_positions = new Vector2[s_gameWidth * s_gameHeight];
			for (int y = 0; y < s_gameHeight; y++)
			{
				for (int x = 0; x < s_gameWidth; x++)
				{
					s_positions[y * s_gameWidth + x] = s_boardStart + new Vector2(s_cellWidth * x, s_cellHeight * y);
				}
			}
		}

		/// <summary>
		/// Builds the scene for the stored stage. The painting and open box are always created
		/// hidden so later steps can reveal them. Pieces and tape exist only before the puzzle is
		/// solved, so m_cells stays null otherwise.
		/// </summary>
		public Watchmaker(
			GameController controller,
			PlayerBase player,
			Vector2 startPosition) : base(controller, controller.CreateSprite("watchmaker_back", startPosition), player, "help_watchmaker", 1, "skip_watchmaker")
		{
			m_painting = new WindowObject(this, controller.CreateSprite("watchmaker_painting", new Vector2(631, 1057)));
			m_painting.Rotation = -90.0f;
			m_painting.Visible = false;
			AddChild(m_painting);
			m_boxOpen = new WindowObject(this, controller.CreateSprite("watchmaker_open", new Vector2(922, 682)));
			m_boxOpen.Visible = false;
			AddChild(m_boxOpen);

			// If we've won the game, show the box open and paper and that's it
			if (!Player.Data.ContainsKey("watchmaker_win"))
			{
				m_arrow = new WindowObject(this, controller.CreateSprite("watchmaker_arrow", new Vector2(923, 782)));
				m_arrow.Visible = false;
				AddChild(m_arrow);

				// Solved but box still closed: only the painting shows, and no pieces are built.
				if (Player.Data.ContainsKey("watchmaker_open"))
				{
					m_painting.Visible = true;
				}
				else
				{
					m_cells = new PuzzleObject[s_positions.Length];
					var storedPositions = LoadGame();
					for (int y = 0; y < s_gameHeight; y++)
					{
						for (int x = 0; x < s_gameWidth; x++)
						{
							int i = y * s_gameWidth + x;
							// Position the actual object. This should be random if not stored, or a loaded position (remember that this could be done during a previous session).
							float xPosition;
							float yPosition;
							bool put = false;
							if (storedPositions == null)
							{
								// Picks either zone with even chance, then a uniform point within
								// it.
								bool first = MathHelper.GetChance(.5f);
								xPosition = (first ? s_zone1Start.X : s_zone2Start.X) +
									MathHelper.GetRandomFloat(0, first ? s_zone1Size.X : s_zone2Size.X);
								yPosition = (first ? s_zone1Start.Y : s_zone2Start.Y) +
									MathHelper.GetRandomFloat(0, first ? s_zone1Size.Y : s_zone2Size.Y);
							}
							else
							{
								// A stored entry is x, y and the placed flag; placed pieces were
								// saved at their slot point.
								var tup = storedPositions[i];
								xPosition = tup.First;
								yPosition = tup.Second;
								put = tup.Third;
							}
							PuzzleObject c = new PuzzleObject(
								this,
								controller.CreateSprite("puzzle_" + (i < 9 ? "0" : string.Empty) + (i + 1), new Vector2(xPosition, yPosition)),
								x,
								y);
							// The touch test below treats Position as the piece's centre, matching
							// this centred pivot.
							c.Sprite.PivotShift = new Vector2(.5f, .5f);
							c.Put = put;
							AddChild(c);
							m_cells[i] = c;
						}
					}
					// A fresh random layout is saved at once, so reopening the scene shows the
					// same scatter.
					if (storedPositions == null)
						SaveGame();

					// Add the scotch tape
					if (!Player.Data.ContainsKey("watchmaker_unlocked"))
					{
						m_scotch1 = new WindowObject(this, controller.CreateSprite("watchmaker_scotch_1", new Vector2(528, 301)));
						AddChild(m_scotch1);
						m_razor = new WindowObject(this, controller.CreateSprite("watchmaker_razor", new Vector2(897, 367)));
						m_razor.Visible = false;
						AddChild(m_razor);
						m_scotch2 = new WindowObject(this, controller.CreateSprite("watchmaker_scotch_2", new Vector2(975, 399)));
						AddChild(m_scotch2);
					}
				}
			}
			else
			{
				m_painting.Visible = true;
				m_boxOpen.Visible = true;
			}
		}

		/// <summary>
		/// Parses "x,y,flag;" entries in slot order, for example "926,244,1;". Returns null when
		/// the key is missing, when the count is not 54, or when parsing throws, which is logged.
		/// </summary>
		private RunMobile.Utility.Tuple<int, int, bool>[] LoadGame()
		{
			if (Player.Data.ContainsKey("watchmaker_data"))
			{
				try
				{
					// RemoveEmptyEntries drops the empty piece after the trailing ';' that
					// SaveGame writes.
					string[] split = Player.Data["watchmaker_data"].ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					if (split.Length == s_positions.Length)
					{
						RunMobile.Utility.Tuple<int, int, bool>[] positions = new RunMobile.Utility.Tuple<int, int, bool>[split.Length];
						for (int i = 0; i < split.Length; i++)
						{
							string[] coords = split[i].Split(new char[] { ',' });
							positions[i] = new RunMobile.Utility.Tuple<int, int, bool>(int.Parse(coords[0]), int.Parse(coords[1]), int.Parse(coords[2]) == 1);
						}
						return positions;
					}
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("Error loading watchmaker_data: " + ex.ToString());
				}
			}
			return null;
		}

		/// <summary>
		/// Writes entries in m_cells order, which is slot order, so LoadGame's index matches.
		/// Placed pieces store their slot point rather than Position, so a piece still sliding in
		/// is saved at its final spot. Coordinates are truncated to int.
		/// </summary>
		private void SaveGame()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var o in m_cells)
			{
				if (o.Put)
				{
					sb.Append((int)s_positions[o.SourceX + (o.SourceY * s_gameWidth)].X);
					sb.Append(',');
					sb.Append((int)s_positions[o.SourceX + (o.SourceY * s_gameWidth)].Y);
					sb.Append(',');
					sb.Append(1);
				}
				else
				{
					sb.Append((int)o.Position.X);
					sb.Append(',');
					sb.Append((int)o.Position.Y);
					sb.Append(',');
					sb.Append(0);
				}
				sb.Append(';');
			}
			Player.Data["watchmaker_data"] = sb.ToString();
		}

		/// <summary>
		/// Skip is offered only after the tape is cut and before the puzzle is solved.
		/// </summary>
		protected override bool IsSkipButtonVisible()
		{
			if (!Player.Data.ContainsKey("watchmaker_unlocked"))
				return false;
			if (Player.Data.ContainsKey("watchmaker_open"))
				return false;
			return true;
		}

		protected override bool IsHelpButtonVisible()
		{
			if (Player.Data.ContainsKey("watchmaker_open"))
				return false;
			return true;
		}

		/// <summary>
		/// Marks every piece placed without moving it. CheckCompleted then saves slot points and
		/// reveals the painting, and ResumeCompleted hides the pieces.
		/// </summary>
		protected override void OnLevelSkip()
		{
			foreach (var o in m_cells)
				o.Put = true;
			CheckCompleted();
		}

		/// <summary>
		/// Checks in order: the base class, won (ignore), still taped (only a razor release
		/// counts), any held item (ignore), puzzle dragging, then the solved-stage taps.
		/// </summary>
		public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
		{
			if (base.Touch(x, y, press, unpress, pointer))
				return true;

			if (Player.Data.ContainsKey("watchmaker_win"))
				return false;
			if (!Player.Data.ContainsKey("watchmaker_unlocked"))
			{
				if (Player.CurrentItem != "item_razor")
					return false;
				// The unlock fires on release, yet the touch still reports unhandled.
				if (unpress)
					UnlockPuzzle();
				return false;
			}
			if (Player.CurrentItem != null)
				return false;

			if (!Player.Data.ContainsKey("watchmaker_open"))
			{
				// Converts screen coordinates into the scene's unscaled space, where piece
				// positions live.
				float nx = (x - Position.X)/ Scale,
					ny = (y - Position.Y) / Scale;
				if (m_drag != null)
				{
					// Keeping the grab offset stops the piece from jumping to the finger.
					m_drag.Position = new Vector2(nx + m_dragShift.X, ny + m_dragShift.Y);

					// Handle movement events.
					int dest = GetCell(m_drag.Position.X + s_cellWidth / 2, m_drag.Position.Y + s_cellHeight / 2);
					if (unpress && m_drag != null)
					{
						// -2 drops the piece where it is and saves its place. -1, or a slot that is
						// not the piece's own, sends it back to where the drag started. Its own
						// slot snaps the piece.
						if (dest == -2)
						{
							SaveGame();
						}
						else if (dest != m_drag.SourceX + (m_drag.SourceY * s_gameWidth))
						{
							m_drag.MoveTo(m_dragOrigin, s_returnSpeed, null);
							GameSound.PlaySound("error");
						}
						else
						{
							m_drag.MoveTo(s_positions[dest], s_putSpeed, null);
							m_drag.Put = true;
							GameSound.PlaySound("set");
							// Besides checking for completion, this also saves the layout.
							CheckCompleted();
						}
						m_drag = null;
					}

					return true;
				}
				else
				{
					if (press)
					{
						// Find an object to drag.
						foreach (var w in Children)
						{
							if (w is PuzzleObject)
							{
								if (nx >= w.Position.X - s_cellWidth / 2 &&
									nx < w.Position.X + s_cellWidth / 2 &&
									ny >= w.Position.Y - s_cellHeight / 2 &&
									ny < w.Position.Y + s_cellHeight / 2)
								{
									m_drag = (PuzzleObject)w;
								}
							}
						}

						// Alternatively, find an object to drag by checking hit tests.
						if (m_drag == null)
						{
							// The fallback uses sprite hit tests with raw screen coordinates.
							foreach (var c in m_cells)
							{
								if (c.Sprite.HitTest(x, y))
								{
									m_drag = c;
									break;
								}
							}
						}

						if (m_drag != null)
						{
							// Clearing Put lets a placed piece be lifted out of its slot again.
							m_drag.Put = false;
							m_dragOrigin = m_drag.Position;
							// The shift is piece minus touch, so a piece at (500, 400) grabbed at
							// (480, 410) keeps (20, -10).
							m_dragShift = m_drag.Position - new Vector2(nx, ny);
							AddChild(m_drag);
						}

						return true;
					}
				}

				return false;
			}
			else
			{
				// Once solved, the first release anywhere opens the box; after that, a release on
				// the box gives the arrow.
				if (unpress)
				{
					if (m_boxOpen.Visible)
					{
						if (m_boxOpen.Sprite.HitTest(x, y))
							CompleteGame(x, y);
					}
					else
						OpenBox();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns a slot index, -2 to drop the piece where it is, or -1 to send it back. A point
		/// off the board yields -2 inside a margin of one cell at the top-left and half a cell at
		/// the right.
		/// </summary>
		private int GetCell(float x, float y)
		{
			if (x >= s_boardStart.X && y >= s_boardStart.Y)
			{
				int lx = (int)((x - s_boardStart.X) / s_cellWidth);
				int ly = (int)((y - s_boardStart.Y) / s_cellHeight);

				if (lx < s_gameWidth && ly < s_gameHeight)
				{
					int index = lx + (ly * s_gameWidth);

					// If an unused outside piece, move instead!
					if (lx != 0 && ly != 0 && lx != s_gameWidth - 1 && ly != s_gameHeight - 1) // 1,1 - 4,7
					{
						// For interior slot 20 (column 2, row 3), the neighbours are 19, 21, 14
						// and 26. If none is placed, the drop is free instead of a slot attempt.
						if (!m_cells[index - 1].Put && !m_cells[index + 1].Put && !m_cells[index - s_gameWidth].Put && !m_cells[index + s_gameWidth].Put)
						{
							return -2;
						}
					}
					return index;
				}
			}
			if (x > s_cellWidth && y > s_cellHeight)
			{
				if (x < Sprite.Size.X - s_cellWidth / 2 && y < Sprite.Size.Y)
					return -2;
			}
			return -1;
		}

		/// <summary>
		/// Starts the unlock chain with input off. After 750 the razor slides over 550 and the cut
		/// appears 125 in. The slide's end pauses the cut, and 500 later everything fades and input
		/// returns.
		/// </summary>
		private void UnlockPuzzle()
		{
			Controlling = false;
			// Saved before the animation, so a reload mid-chain already skips the tape.
			Player.Data["watchmaker_unlocked"] = true;
			Player.RemoveItem("item_razor");
			m_razor.Visible = true;
			Controller.AddAction(new SimpleAction(DoUnlockPuzzle, 750));
		}

		private void DoUnlockPuzzle()
		{
			m_razor.Move(new Vector2(897, 605), 550, RemoveScotch);
			Controller.AddAction(new SimpleAction(ShowCut, 125));
			GameSound.PlaySound("razor_01");
		}

		private void ShowCut()
		{
			m_scotchCut = new WindowObject(this, Controller.CreateSprite("watchmaker_cut", new Vector2(955, 457)));
			AddChild(m_scotchCut);
		}

		private void RemoveScotch()
		{
			m_scotchCut.Sprite.Pause();
			Controller.AddAction(new SimpleAction(DoRemoveScotch, 500));
		}

		private void DoRemoveScotch()
		{
			m_scotchCut.Sprite.Fade(1000);
			m_razor.Sprite.Fade(1000);
			m_scotch1.Sprite.Fade(1000);
			m_scotch2.Sprite.Fade(1000);
			Controlling = true;
		}

		/// <summary>
		/// Saves on every call, then stops at the first unplaced piece.
		/// </summary>
		private void CheckCompleted()
		{
			SaveGame();
			foreach (var c in m_cells)
			{
				if (!c.Put)
					return;
			}
			// On the last piece, the stage is stored, help is hidden and input paused. After 500,
			// ResumeCompleted hides the pieces and restores input.
			Player.Data["watchmaker_open"] = true;
			UpdateHelpVisibility();
			Controlling = false;
			m_painting.Visible = true;
			m_painting.Sprite.FadeIn(500);
			AddChild(m_painting);

			Controller.AddAction(new SimpleAction(ResumeCompleted, 500));
		}

		private void ResumeCompleted()
		{
			foreach (var c in m_cells)
				c.Visible = false;
			Controlling = true;
		}

		/// <summary>
		/// Fades in the open box and the arrow together, using the base class's appear duration.
		/// </summary>
		private void OpenBox()
		{
			m_boxOpen.Visible = true;
			m_boxOpen.Sprite.FadeIn(AppearDuration);
			AddChild(m_boxOpen);
			
			m_arrow.Visible = true;
			m_arrow.Sprite.FadeIn(AppearDuration);
			AddChild(m_arrow);

			GameSound.PlaySound("open_box_02");
		}

		/// <summary>
		/// Stores the win, takes the arrow out of the scene and gives the player the arrow item at
		/// the touch point.
		/// </summary>
		private void CompleteGame(float x, float y)
		{
			Player.Data["watchmaker_win"] = true;
			m_arrow.Visible = false;
			m_arrow.Remove();
			m_arrow.Visible = true;
			Player.AddItem("item_arrow", x, y);
		}
	}
}
