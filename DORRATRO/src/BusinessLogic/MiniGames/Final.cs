/*
 * Runs the last suitcase puzzle screen: two puzzles on the lid, item pickups and a rope-cutting
 * ending, with progress kept as flags in Player.Data that the constructor reads to rebuild the
 * matching stage. The constructor creates the sprites and, for unsolved stages, scrambles the 4x4
 * block grid and the 3x3 coin grid with random legal moves. Touch routes each pointer event by
 * those flags and the held item: block dragging and pipe turning until the pipe puzzle is solved,
 * then the bulb that moves the cloud, then coin swapping. Taking the assembled scissors opens the
 * case, and a chain of timed SimpleActions plays the opening and cutting animations before setting
 * game_over.
 */
using System;
using System.Collections.Generic;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
	public class Final : BaseMiniGame
	{
		/// <summary>
		/// Builds the scene for the stage recorded in player.Data. The eyes, ropes and cutting
		/// scissors are created in every stage. Everything under the closed lid is created only
		/// while final_open is absent, so in the opened state those fields stay null, and Touch
		/// returns before it reaches them.
		/// </summary>
		public Final(GameController controller, PlayerBase player, Vector2 startPosition)
			: base(controller, controller.CreateSprite("suitcase_inside_back", startPosition), player, "help_final", 4, null)
		{
			// Left eye
			m_leftEye = new WindowObject(this, controller.CreateSprite("eye_1", new Vector2(1367, 522)));
			m_leftEye.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			AddChild(m_leftEye);

			// Right eye
			m_rightEye = new WindowObject(this, controller.CreateSprite("eye_2", new Vector2(1370, 614)));
			m_rightEye.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			AddChild(m_rightEye);

			// Scissors for cutting
			m_scissorsCutBottom = new WindowObject(this, controller.CreateSprite("scissor_bottom", new Vector2(341, 565)));
			m_scissorsCutBottom.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			// Hidden until CutRopes shows the three cutting parts together.
			m_scissorsCutBottom.Visible = false;
			AddChild(m_scissorsCutBottom);

			// Ropes
			m_ropeLeft = new WindowObject(this, controller.CreateSprite("rope_1", new Vector2(542, 475)));
			// The ropes show from the start only when the case was already opened; otherwise
			// HideTop reveals them.
			m_ropeLeft.Visible = player.Data.ContainsKey("final_open");
			AddChild(m_ropeLeft);

			m_ropeRight = new WindowObject(this, controller.CreateSprite("rope_2", new Vector2(750, 409)));
			m_ropeRight.Visible = player.Data.ContainsKey("final_open");
			AddChild(m_ropeRight);

			m_scissorsCutTop = new WindowObject(this, controller.CreateSprite("scissor_top", new Vector2(341, 565)));
			m_scissorsCutTop.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			m_scissorsCutTop.Visible = false;
			AddChild(m_scissorsCutTop);

			m_scissorsCutCenter = new WindowObject(this, controller.CreateSprite("scissor_center", new Vector2(341, 565)));
			m_scissorsCutCenter.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			m_scissorsCutCenter.Visible = true;
			AddChild(m_scissorsCutCenter);

			// Everything in this block belongs to the closed case and the two puzzles on its lid.
			if (!player.Data.ContainsKey("final_open"))
			{
				AddChild(new WindowObject(this, controller.CreateSprite("eyes_cap", new Vector2(1287, 443))));

				// Game top
				m_gameTop = new WindowObject(this, controller.CreateSprite("suitcase_top", new Vector2(70, 31)));
				AddChild(m_gameTop);

				// Game lock
				m_gameLockBottom = new WindowObject(this, controller.CreateSprite("final_lock_1", new Vector2(1706, 1034)));
				m_gameLockBottom.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_gameLockBottom.Rotation = -180;
				AddChild(m_gameLockBottom);

				m_gameLockTop = new WindowObject(this, controller.CreateSprite("final_lock_1", new Vector2(1706, 78)));
				m_gameLockTop.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				AddChild(m_gameLockTop);

				// Game lock caps
				m_gameLockBottomCap = new WindowObject(this, controller.CreateSprite("final_cap_0", new Vector2(1609, 934)));
				AddChild(m_gameLockBottomCap);

				m_gameLockTopCap = new WindowObject(this, controller.CreateSprite("final_cap_1", new Vector2(1609, 10)));
				AddChild(m_gameLockTopCap);

				// Top scissors
				m_scissorsItemTop = new WindowObject(this, controller.CreateSprite("scissor_top", new Vector2(1028, !player.Data.ContainsKey("final_coin_game_win") ? 840 : 933)));
				m_scissorsItemTop.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_scissorsItemTop.Rotation = 5;
				m_scissorsItemTop.Visible = !player.Data.ContainsKey("final_scissors_top_taken") && player.Data.ContainsKey("final_coin_game_win");
				AddChild(m_scissorsItemTop);

				// Scissors cap
				m_scissorCap = new WindowObject(this, controller.CreateSprite("final_cap_3", new Vector2(772, 739)));
				AddChild(m_scissorCap);

				// Bottom scissors
				m_scissorsItemBottom = new WindowObject(this, controller.CreateSprite("scissor_bottom", new Vector2(1101, 208)));
				m_scissorsItemBottom.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_scissorsItemBottom.Rotation = -10;
				// The bottom scissors appear once MoveCloud has run and stay until they are taken.
				m_scissorsItemBottom.Visible = !player.Data.ContainsKey("final_scissors_bottom_taken") && player.Data.ContainsKey("final_cloud_moved");
				AddChild(m_scissorsItemBottom);

				// Scissors make parts
				m_scissorsMakeCenter = new WindowObject(this, controller.CreateSprite("scissor_part", new Vector2(1725, 591)));
				m_scissorsMakeCenter.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_scissorsMakeCenter.Visible = true;
				AddChild(m_scissorsMakeCenter);

				m_scissorsMakeBottom = new WindowObject(this, controller.CreateSprite("scissor_bottom", new Vector2(1725, 591)));
				m_scissorsMakeBottom.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_scissorsMakeBottom.Rotation = -90;
				m_scissorsMakeBottom.Visible = player.Data.ContainsKey("final_scissors_put_bottom");
				AddChild(m_scissorsMakeBottom);

				m_scissorsMakeTop = new WindowObject(this, controller.CreateSprite("scissor_top", new Vector2(1725, 591)));
				m_scissorsMakeTop.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_scissorsMakeTop.Rotation = -90;
				m_scissorsMakeTop.Visible = player.Data.ContainsKey("final_scissors_put_top");
				AddChild(m_scissorsMakeTop);

				// Spray item
				m_sprayItem = new WindowObject(this, controller.CreateSprite("spray_bulb", new Vector2(1670, 943)));
				m_sprayItem.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_sprayItem.Rotation = -28;
				// The spray bulb item stays on the lid until TakeSpray records its flag.
				m_sprayItem.Visible = !player.Data.ContainsKey("final_spray_taken");
				AddChild(m_sprayItem);

				// Coin game
				m_coins = new TaggedObject[s_coinsField.Length];
				for (int i = 0; i < m_coins.Length; i++)
				{
					// Integer division gives the row. Example: cell 5 is column 2, row 1, so its
					// position is (873+322, 424+161) = (1195, 585).
					var coin = new TaggedObject(this, controller.CreateSprite("final_coins", s_coinGameStart
							+ new Vector2(i % s_coinGameSize, i / s_coinGameSize) * s_coinGameStep));
					coin.Tag = i;
					coin.Sprite.Frame = s_coinsField[i];
					m_coins[i] = coin;
					AddChild(coin);
				}

				// An unsolved coin puzzle is scrambled with 100 successful random neighbor swaps.
				// They run without animation but still flip frame bits, exactly as swaps in play
				// do.
				if (!player.Data.ContainsKey("final_coin_game_win"))
				{
					// Swaps
					int[] dx = new int[] { 0, -1, 0, 1 };
					int[] dy = new int[] { 1, 0, -1, 0 };
					for (int swaps = 0; swaps < 100;)
					{
						int cell = MathHelper.GetRandomInt(0, s_coinsField.Length);
						int dir = MathHelper.GetRandomInt(0, 4);
						if (CanSwapCoins(cell, cell + (dx[dir] + dy[dir] * s_coinGameSize)))
						{
							SwapCoins(cell, cell + (dx[dir] + dy[dir] * s_coinGameSize), false);
							swaps++;
						}
					}
				}

				// Game cover
				m_gameCover = new WindowObject(this, controller.CreateSprite("final_game2_cover", new Vector2(776, 330)));
				// The cover hides the coin puzzle until the cloud moves; MoveCloud slides it aside
				// and then hides it.
				m_gameCover.Visible = !player.Data.ContainsKey("final_cloud_moved");
				AddChild(m_gameCover);

				m_gameCoverCap = new WindowObject(this, controller.CreateSprite("final_cap_2", new Vector2(233, 316)));
				AddChild(m_gameCoverCap);

				// Cloud
				m_cloud = new WindowObject(this, controller.CreateSprite("cloud", new Vector2(!player.Data.ContainsKey("final_cloud_moved") ? 875 : 1102, 48)));
				AddChild(m_cloud);

				// Pipes
				m_pipes = new TaggedObject[s_pipePositions.Length];
				for (int i = 0; i < m_pipes.Length; i++)
				{
					m_pipes[i] = new TaggedObject(this, controller.CreateSprite(s_pipeTypes[i], new Vector2(696, s_pipePositions[i])));
					m_pipes[i].Sprite.PivotShift = new Vector2(0.5f, 0.5f);
					AddChild(m_pipes[i]);

					// While the pipe puzzle is unsolved, pipe 1 starts at its solved value and the
					// others get a random 0..3. Pipe 0 starts at 2 against a target of 1, so three
					// taps bring it back through 3 and 0. After a win every pipe uses its solved
					// value.
					int rotation = !player.Data.ContainsKey("final_pipe_game_win") && i != 1 ? i != 0 ? MathHelper.GetRandomInt(0, 4) : s_pipeRotations[0] + 1 : s_pipeRotations[i];
					m_pipes[i].Rotation = rotation * 90;
					m_pipes[i].Tag = rotation;
				}

				// Spray bulb and spray itself
				m_sprayBulb = new WindowObject(this, controller.CreateSprite("spray_bulb", new Vector2(408, 946)));
				m_sprayBulb.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				// The lid bulb shows only after the spray bulb item has been placed; PressBulb
				// shows the pressed sprite over it.
				m_sprayBulb.Visible = player.Data.ContainsKey("final_spray_bulb_put");
				AddChild(m_sprayBulb);

				m_sprayBulbPress = new WindowObject(this, controller.CreateSprite("spray_bulb_press", new Vector2(408, 946)));
				m_sprayBulbPress.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_sprayBulbPress.Visible = false;
				AddChild(m_sprayBulbPress);

				// Spray cap
				m_sprayCap = new WindowObject(this, controller.CreateSprite("final_spray_cap", new Vector2(513, 932)));
				AddChild(m_sprayCap);

				// Pipe game
				m_pipeGame = new PipeGameObject[s_pipeGameField.Length];
				for (int i = 0; i < s_pipeGameField.Length; i++)
				{
					if (s_pipeGameField[i] != -1)
					{
						int type = s_pipeGameField[i];
						var figure = new PipeGameObject(this, controller.CreateSprite(s_pipeGameSprites[type], s_pipeGameStart
								+ new Vector2(i % s_pipeGameSize, i / s_pipeGameSize) * s_pipeGameStep), type, i);
						figure.Index = i;
						Pair<int, int> size = s_pipeGameFigures[type];
						for (int row = 0; row < size.Second; row++)
						{
							for (int col = 0; col < size.First; col++)
							{
								int cell = ((i % s_pipeGameSize) + col) + ((i / s_pipeGameSize) + row) * s_pipeGameSize;
								m_pipeGame[cell] = figure;
							}
						}
						AddChild(figure);
					}
				}

				// An unsolved block puzzle is shuffled with random legal one-cell moves until the
				// 2x2 block covers cell 1, meaning its top-left is cell 0 or 1. That way it never
				// starts at cell 6, the cell CheckPipeGame requires.
				if (!player.Data.ContainsKey("final_pipe_game_win"))
				{
					int[] dx = new int[] { 0, -1, 0, 1 };
					int[] dy = new int[] { 1, 0, -1, 0 };
					while (m_pipeGame[1] == null || m_pipeGame[1].Type != 0)
					{
						int cell = MathHelper.GetRandomInt(0, m_pipeGame.Length);
						// Empty cells are skipped. A multi-cell figure can be picked through any
						// of its cells, because the move is based on its Index, the top-left cell.
						if (m_pipeGame[cell] == null)
						{
							continue;
						}
						int dir = MathHelper.GetRandomInt(0, 4);
						if (CanMove(m_pipeGame[cell], dx[dir], dy[dir]))
						{
							MoveFigure(m_pipeGame[cell], m_pipeGame[cell].Index + (dx[dir] + dy[dir] * s_pipeGameSize), false);
						}
					}
				}
			}
		}

		protected override bool IsResetButtonVisible()
		{
			return false;
		}

		protected override bool IsSkipButtonVisible()
		{
			return false;
		}

		/// <summary>
		/// Help stays available until both puzzles are solved; CheckCoinGame calls
		/// UpdateHelpVisibility when it records its win.
		/// </summary>
		protected override bool IsHelpButtonVisible()
		{
			if (Player.Data.ContainsKey("final_coin_game_win") && Player.Data.ContainsKey("final_pipe_game_win"))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Tests a one-cell move of a figure's top-left by (shiftX, shiftY). Diagonal or longer
		/// shifts fail, and the moved rectangle must stay inside the 4x4 grid. Each target cell
		/// must be empty or already owned by this figure, which lets a wide figure slide into cells
		/// it partly covers. A zero shift passes, so returning a figure to its own cell is legal.
		/// </summary>
		private bool CanMove(PipeGameObject figure, int shiftX, int shiftY)
		{
			if (shiftX != 0 && shiftY != 0)
			{
				return false;
			}
			if (Math.Abs(shiftX) > 1 || Math.Abs(shiftY) > 1)
			{
				return false;
			}
			int x = figure.Index % s_pipeGameSize;
			if (x + shiftX < 0)
			{
				return false;
			}
			int y = figure.Index / s_pipeGameSize;
			if (y + shiftY < 0)
			{
				return false;
			}
			Pair<int, int> size = s_pipeGameFigures[figure.Type];
			// Example: a 2-wide figure at column 2 moving right gives 2+1+2 = 5 > 4 and fails.
			if (x + shiftX + size.First > s_pipeGameSize)
			{
				return false;
			}
			if (y + shiftY + size.Second > s_pipeGameSize)
			{
				return false;
			}
			for (int i = 0; i < size.Second; i++)
			{
				for (int j = 0; j < size.First; j++)
				{
					int index = x + shiftX + j + (y + shiftY + i) * s_pipeGameSize;
					if (m_pipeGame[index] != null && m_pipeGame[index] != figure)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Moves a figure's top-left to toIndex without checking; callers test CanMove first. All
		/// old cells are cleared before the new ones are filled, so cells shared by the old and new
		/// rectangles stay owned by the figure. Filling first would let the clearing pass erase
		/// them.
		/// </summary>
		private void MoveFigure(PipeGameObject figure, int toIndex, bool animate)
		{
			Pair<int, int> size = s_pipeGameFigures[figure.Type];
			for (int i = 0; i < size.Second; i++)
			{
				for (int j = 0; j < size.First; j++)
				{
					int index = figure.Index + (j + i * s_pipeGameSize);
					m_pipeGame[index] = null;
				}
			}
			for (int i = 0; i < size.Second; i++)
			{
				for (int j = 0; j < size.First; j++)
				{
					int index = toIndex + (j + i * s_pipeGameSize);
					m_pipeGame[index] = figure;
				}
			}
			figure.Index = toIndex;
			var position = s_pipeGameStart + new Vector2(toIndex % s_pipeGameSize, toIndex / s_pipeGameSize) * s_pipeGameStep;
			if (animate)
			{
				figure.Move(position, 500, null);
			}
			else
			{
				figure.Position = position;
			}
		}

		/// <summary>
		/// Converts a figure's drawn position back to the nearest top-left cell, clamped so the
		/// whole figure stays in the grid. Example: a 1x1 figure at column 2.6 rounds to 3; 3+1
		/// &gt;= 4 resets it to 4-1 = 3, the same value. A column of -0.6 rounds to -1 and is
		/// lifted to 0.
		/// </summary>
		private int GetPipeCell(PipeGameObject figure)
		{
			var pos = (figure.Position - s_pipeGameStart) / s_pipeGameStep;
			var size = s_pipeGameFigures[figure.Type];
			int x = (int)Math.Round(pos.X);
			int y = (int)Math.Round(pos.Y);
			if (x < 0)
			{
				x = 0;
			}
			else if (x + size.First >= s_pipeGameSize)
			{
				x = s_pipeGameSize - size.First;
			}
			if (y < 0)
			{
				y = 0;
			}
			else if (y + size.Second >= s_pipeGameSize)
			{
				y = s_pipeGameSize - size.Second;
			}
			return x + y * s_pipeGameSize;
		}

		/// <summary>
		/// Handles one pointer event and returns true when it is consumed. Release is signalled by
		/// unpress, and other events drive dragging. The base handler goes first. The rest branches
		/// in this order: open case, pickups with empty hands, item placement, then whichever lid
		/// puzzle the flags leave active.
		/// </summary>
		public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
		{
			bool used = base.Touch(x, y, press, unpress, pointer);
			if (used)
			{
				return true;
			}

			// Once the case is open only the ropes are left: the assembled scissors cut them on
			// any release, and no hit test is done.
			if (Player.Data.ContainsKey("final_open"))
			{
				if (unpress && Player.CurrentItem == "item_scissor")
				{
					CutRopes();
					return true;
				}
				return false;
			}

			// With nothing held, a release picks up the first visible object it hits, tested in
			// this order. The assembled scissors count only when all three parts are visible.
			if (Player.CurrentItem == null)
			{
				if (unpress)
				{
					if (m_sprayItem.Visible && m_sprayItem.Sprite.HitTest(x, y))
					{
						TakeSpray(x, y);
						return true;
					}

					if (m_scissorsMakeCenter.Visible && m_scissorsMakeBottom.Visible && m_scissorsMakeTop.Visible && 
						(m_scissorsMakeBottom.Sprite.HitTest(x, y) || m_scissorsMakeTop.Sprite.HitTest(x, y)))
					{
						TakeScissors(x, y);
						return true;
					}

					if (m_scissorsItemTop.Visible && m_scissorsItemTop.Sprite.HitTest(x, y))
					{
						TakeScissorsTop(x, y);
						return true;
					}

					if (m_scissorsItemBottom.Visible && m_scissorsItemBottom.Sprite.HitTest(x, y))
					{
						TakeScissorsBottom(x, y);
						return true;
					}
				}
			}
			// A held scissor half or the spray bulb is placed by releasing over its slot. The flag
			// set here lets the constructor show it again on rebuild.
			if (Player.CurrentItem == "item_scissor_top")
			{
				if (unpress && m_scissorsMakeCenter.Sprite.HitTest(x, y))
				{
					m_scissorsMakeTop.Visible = true;
					Player.Data["final_scissors_put_top"] = true;
					Player.RemoveItem("item_scissor_top");
					GameSound.PlaySound("set");
					return true;
				}
			}

			if (Player.CurrentItem == "item_scissor_bottom")
			{
				if (unpress && m_scissorsMakeCenter.Sprite.HitTest(x, y))
				{
					m_scissorsMakeBottom.Visible = true;
					Player.Data["final_scissors_put_bottom"] = true;
					Player.RemoveItem("item_scissor_bottom");
					GameSound.PlaySound("set");
					return true;
				}
			}

			if (Player.CurrentItem == "item_spray_bulb")
			{
				if (unpress && m_sprayBulb.Sprite.HitTest(x, y))
				{
					m_sprayBulb.Visible = true;
					Player.Data["final_spray_bulb_put"] = true;
					Player.RemoveItem("item_spray_bulb");
					GameSound.PlaySound("set");
					return true;
				}
			}

			// Until the cloud moves, the lid runs the block-and-pipe puzzle, and once that is
			// solved only the bulb press remains. After the cloud has moved, the coin puzzle is
			// active until it is won.
			if (!Player.Data.ContainsKey("final_cloud_moved"))
			{
				if (!Player.Data.ContainsKey("final_pipe_game_win"))
				{
					if (unpress)
					{
						if (m_pipeGameDrag != null)
						{
							// The snapped cell is taken only as a legal one-cell move; any other
							// drop puts the figure back on its own cell.
							int cell = GetPipeCell(m_pipeGameDrag);
							bool legal = CanMove(m_pipeGameDrag, cell % s_pipeGameSize - m_pipeGameDrag.Index % s_pipeGameSize, cell / s_pipeGameSize - m_pipeGameDrag.Index / s_pipeGameSize);
							MoveFigure(m_pipeGameDrag, legal ? cell : m_pipeGameDrag.Index, false);
							m_pipeGameDrag = null;
							CheckPipeGame();
							// The move sound is throttled: it plays only when GameTime.Now has
							// passed m_nextSound, which is then set 500 ahead.
							if (m_nextSound < GameTime.Now)
							{
								GameSound.PlaySound("puzzle_move_02");
								m_nextSound = GameTime.Now + 500;
							}
							return true;
						}
						// A release that does not end a drag turns the tapped pipe. Pipe 1 is
						// excluded, so it keeps its solved starting rotation.
						for (int i = 0; i < m_pipes.Length; i++)
						{
							if (m_pipes[i].Sprite.HitTest(x, y) && i != 1)
							{
								RotatePipe(i);
								return true;
							}
						}
						// Before the pipe puzzle is solved, the bulb only plays a sound.
						if (m_sprayBulb.Visible && m_sprayBulbPress.Sprite.HitTest(x, y))
						{
							GameSound.PlaySound("blow");
							return true;
						}
					}

					// Pointer coordinates are converted to this window's unscaled local space, the
					// space that drag positions are set in below.
					float localX = (x - Position.X) / Scale;
					float localY = (y - Position.Y) / Scale;

					// The first event over a block starts the drag. It records the pointer and the
					// offset from pointer to figure position, so the figure keeps its place
					// relative to the pointer instead of jumping.
					if (m_pipeGameDrag == null)
					{
						for (int i = 0; i < m_pipeGame.Length; i++)
						{
							if (m_pipeGame[i] != null && m_pipeGame[i].Sprite.HitTest(x, y))
							{
								m_pipeGameDrag = m_pipeGame[i];
								m_pipeGameDragStart = new Vector2(localX, localY);
								m_pipeGameDragShift = m_pipeGame[i].Position - new Vector2(localX, localY);
								return true;
							}
						}
					}
					else
					{
						// Only the larger axis of the drag counts. Example: a drag of (40, -10)
						// from the start gives diffX 40 and diffY 0.
						float diffX = 0, diffY = 0;
						var pos = new Vector2(localX, localY) - m_pipeGameDragStart;
						if (Math.Abs(pos.X) > Math.Abs(pos.Y))
						{
							diffX = pos.X;
						}
						else
						{
							diffY = pos.Y;
						}

						if (CanMove(m_pipeGameDrag, Math.Sign(diffX), Math.Sign(diffY)))
						{
							bool changed = false;
							if (diffX != 0)
							{
								// Each full step of 122 moves the figure one cell and advances the
								// drag start by the same amount. Example: diffX 260 moves one cell
								// (138 left), then another (16 left), and the start shifts by 244.
								// The loop stops early at a blocked cell, and a solved puzzle ends
								// the drag at once.
								while (Math.Abs(diffX) > s_pipeGameStep && CanMove(m_pipeGameDrag, Math.Sign(diffX), 0))
								{
									MoveFigure(m_pipeGameDrag, m_pipeGameDrag.Index + Math.Sign(diffX), false);
									diffX -= s_pipeGameStep * Math.Sign(diffX);
									m_pipeGameDragStart.X += s_pipeGameStep * Math.Sign(diffX);
									changed = true;
									if (CheckPipeGame())
									{
										m_pipeGameDrag = null;
										return true;
									}
								}
							}
							else if (diffY != 0)
							{
								while (Math.Abs(diffY) > s_pipeGameStep && CanMove(m_pipeGameDrag, 0, Math.Sign(diffY)))
								{
									MoveFigure(m_pipeGameDrag, m_pipeGameDrag.Index + Math.Sign(diffY) * s_pipeGameSize, false);
									diffY -= s_pipeGameStep * Math.Sign(diffY);
									m_pipeGameDragStart.Y += s_pipeGameStep * Math.Sign(diffY);
									changed = true;
									if (CheckPipeGame())
									{
										m_pipeGameDrag = null;
										return true;
									}
								}
							}
							if (changed && m_nextSound < GameTime.Now)
							{
								GameSound.PlaySound("puzzle_move_02");
								m_nextSound = GameTime.Now + 500;
							}
							// If the figure can still go a cell further in the drag direction, it
							// follows the pointer along that axis only. A blocked figure stays
							// snapped to its cell.
							if (CanMove(m_pipeGameDrag, Math.Sign(diffX), Math.Sign(diffY)))
							{
								m_pipeGameDrag.Position = new Vector2(diffX != 0 ? localX + m_pipeGameDragShift.X : m_pipeGameDrag.Position.X,
									diffY != 0 ? localY + m_pipeGameDragShift.Y : m_pipeGameDrag.Position.Y);
							}
						}
						return true;
					}
				}
				else
				{
					// After the pipe puzzle is solved, releasing on the placed bulb starts
					// PressBulb, which moves the cloud.
					if (unpress && m_sprayBulb.Visible && m_sprayBulbPress.Sprite.HitTest(x, y))
					{
						PressBulb();
						return true;
					}
				}
			}
			else if (!Player.Data.ContainsKey("final_coin_game_win"))
			{
				float localX = (x - Position.X) / Scale;
				float localY = (y - Position.Y) / Scale;
				// cell is -1 when the pointer is off the coin grid.
				int cell = GetCoinCell(localX, localY);
				if (unpress && m_coinGameDrag != null)
				{
					// A release over a neighbor of the held coin's cell swaps the two. Any other
					// drop sends the coin back to its own cell at s_dropReturnSpeed.
					if (cell != -1 && cell != m_coinGameDrag.Tag && CanSwapCoins(m_coinGameDrag.Tag, cell))
					{
						SwapCoins(m_coinGameDrag.Tag, cell, true);
						GameSound.PlaySound("rotate_puzzles");
						CheckCoinGame();
					}
					else
					{
						MoveCoin(m_coinGameDrag, m_coinGameDrag.Tag, s_dropReturnSpeed);
					}
					m_coinGameDrag = null;
					// The neighbor markers made at pickup are removed on every release.
					foreach (var selection in m_coinsSelection)
					{
						selection.Remove();
					}
					m_coinsSelection.Clear();
					return true;
				}
				// Picking up a coin puts a ring_yes marker on each CanSwapCoins neighbor, so a
				// corner coin gets two and the center coin four. The markers are kept in
				// m_coinsSelection.
				if (m_coinGameDrag == null && cell != -1)
				{
					m_coinGameDrag = m_coins[cell];
					for (int i = 0; i < m_coins.Length; i++)
					{
						if (i != cell && CanSwapCoins(cell, i))
						{
							var sprite = new WindowObject(this, Controller.CreateSprite("ring_yes", m_coins[i].Position));
							sprite.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
							AddChild(sprite);
							m_coinsSelection.Add(sprite);
						}
					}
					AddChild(m_coinGameDrag);
					return true;
				}
				if (m_coinGameDrag != null)
				{
					// While held, the coin is placed directly at the pointer.
					m_coinGameDrag.Position = new Vector2(localX, localY);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Maps a local point to the nearest coin cell on each axis: adding 0.5 and truncating
		/// rounds to the nearest cell. The sign check comes first because the cast truncates toward
		/// zero, so -0.3 would otherwise become column 0. Example: x = 873 + 161*1.4 gives 1.9,
		/// column 1; 1.6 gives 2.1, column 2.
		/// </summary>
		private int GetCoinCell(float x, float y)
		{
			var pos = (new Vector2(x, y) - s_coinGameStart) / s_coinGameStep + new Vector2(0.5f, 0.5f);
			if (pos.X < 0 || pos.Y < 0)
			{
				return -1;
			}
			int cellX = (int)pos.X;
			int cellY = (int)pos.Y;
			if (cellX >= s_coinGameSize || cellY >= s_coinGameSize)
			{
				return -1;
			}
			return cellX + cellY * s_coinGameSize;
		}

		/// <summary>
		/// True only for two in-range cells one step apart horizontally or vertically (Manhattan
		/// distance 1). This also rejects a cell paired with itself and wrapped pairs such as 2 and
		/// 3.
		/// </summary>
		private bool CanSwapCoins(int fromCell, int toCell)
		{
			if (fromCell < 0 || fromCell >= s_coinsField.Length)
			{
				return false;
			}
			if (toCell < 0 || toCell >= s_coinsField.Length)
			{
				return false;
			}
			int fromX = fromCell % s_coinGameSize;
			int fromY = fromCell / s_coinGameSize;
			int toX = toCell % s_coinGameSize;
			int toY = toCell / s_coinGameSize;
			return Math.Abs(fromX - toX) + Math.Abs(fromY - toY) == 1;
		}

		/// <summary>
		/// Exchanges the coins in two cells and toggles frame bits on both: a horizontal swap flips
		/// bit 1 and a vertical swap flips bit 2. Solved frames 0, 4 and 8 have both bits clear. A
		/// coin therefore matches only after an even number of swaps on each axis. Example: frame 4
		/// swapped left then up becomes 5, then 7.
		/// </summary>
		private void SwapCoins(int fromCell, int toCell, bool animate)
		{
			var fromCoin = m_coins[fromCell];
			int fromX = fromCell % s_coinGameSize;
			int fromY = fromCell / s_coinGameSize;
			var toCoin = m_coins[toCell];
			int toX = toCell % s_coinGameSize;
			int toY = toCell / s_coinGameSize;
			if (fromX != toX)
			{
				fromCoin.Sprite.Frame ^= 1;
				toCoin.Sprite.Frame ^= 1;
			}
			if (fromY != toY)
			{
				fromCoin.Sprite.Frame ^= 2;
				toCoin.Sprite.Frame ^= 2;
			}
			MoveCoin(fromCoin, toCell, animate ? s_swapSpeed : 0);
			MoveCoin(toCoin, fromCell, animate ? s_swapSpeed : 0);
			// The array slots are exchanged after both moves; MoveCoin has already set each coin's
			// Tag to its new cell.
			m_coins[fromCell] = toCoin;
			m_coins[toCell] = fromCoin;
		}

		/// <summary>
		/// Places a coin at a cell, instantly when speed is 0, or animated with duration equal to
		/// distance divided by speed. Example: a 161-unit swap at speed 1 gets 161, and a return
		/// from 300 away at speed 3 gets 100. Tag is set to the cell, and the coin is passed to
		/// AddChild again.
		/// </summary>
		private void MoveCoin(TaggedObject coin, int cell, float speed)
		{
			var position = s_coinGameStart + new Vector2(cell % s_coinGameSize, cell / s_coinGameSize) * s_coinGameStep;
			if (speed == 0)
			{
				coin.Position = position;
			}
			else
			{
				coin.Move(position, (int)(position.Distance(coin.Position) / speed), null);
			}
			coin.Tag = cell;
			AddChild(coin);
		}

		/// <summary>
		/// The puzzle is solved when every cell's coin frame equals s_coinsField, so coins with
		/// equal frames are interchangeable. On a win it records the flag and blocks input. It then
		/// slides the top scissors from 840 to 933 and restores control when that move ends.
		/// </summary>
		private void CheckCoinGame()
		{
			for (int i = 0; i < m_coins.Length; i++)
			{
				if (m_coins[i].Sprite.Frame != s_coinsField[i])
				{
					return;
				}
			}

			Player.Data["final_coin_game_win"] = true;
			Controlling = false;
			UpdateHelpVisibility();
			GameSound.PlaySound("scissor_part01");
			m_scissorsItemTop.Visible = true;
			m_scissorsItemTop.Move(new Vector2(1028, 933), AppearDuration, () => Controlling = true);
		}

		/// <summary>
		/// Adds one quarter-turn modulo 4 (Tag 3 becomes 0) and animates to the new angle over
		/// AppearDuration.
		/// </summary>
		private void RotatePipe(int index)
		{
			Controlling = false;
			int rotation = (m_pipes[index].Tag + 1) % 4;
			m_pipes[index].Rotate(rotation * 90, AppearDuration);
			m_pipes[index].Tag = rotation;
			GameSound.PlaySound("safe_number");
			CheckPipeGame();
		}

		/// <summary>
		/// The puzzle is solved when the 2x2 block's top-left is cell 6 (column 2, row 1) and every
		/// pipe matches s_pipeRotations. Pipes 3 and 4 are compared modulo 2, so 0 and 2 both match
		/// their target of 0. Controlling is set true on entry, which ends the lock RotatePipe sets
		/// just before. A win only records the flag.
		/// </summary>
		private bool CheckPipeGame()
		{
			Controlling = true;
			if (m_pipeGame[6] == null || m_pipeGame[6].Type != 0 || m_pipeGame[6].Index != 6)
			{
				return false;
			}
			for (int i = 0; i < m_pipes.Length; i++)
			{
				int rotation = m_pipes[i].Tag;
				if (i >= 3)
				{
					rotation %= 2;
				}
				if (rotation != s_pipeRotations[i])
				{
					return false;
				}
			}

			Player.Data["final_pipe_game_win"] = true;
			return true;
		}

		/// <summary>
		/// Each pickup sets a taken flag so the constructor hides the item on rebuild. It then
		/// removes the object and hands the item to the player at the touch point.
		/// </summary>
		private void TakeSpray(float x, float y)
		{
			Player.Data["final_spray_taken"] = true;
			m_sprayItem.Visible = false;
			m_sprayItem.Remove();
			Player.AddItem("item_spray_bulb", x, y);
		}

		/// <summary>
		/// Removes all three assembled parts, gives item_scissor and at once starts opening the
		/// case.
		/// </summary>
		private void TakeScissors(float x, float y)
		{
			Player.Data["final_scissors_taken"] = true;
			m_scissorsMakeBottom.Visible = false;
			m_scissorsMakeBottom.Remove();
			m_scissorsMakeTop.Visible = false;
			m_scissorsMakeTop.Remove();
			m_scissorsMakeCenter.Visible = false;
			m_scissorsMakeCenter.Remove();
			Player.AddItem("item_scissor", x, y);

			OpenSuitcase();
		}

		/// <summary>
		/// Records final_open, blocks input and slides the locks apart over 1000. HideTop is
		/// scheduled 1500 later, after that move.
		/// </summary>
		private void OpenSuitcase()
		{
			Player.Data["final_open"] = true;
			Controlling = false;
			GameSound.PlaySound("unlock_01");
			m_gameLockTop.Move(new Vector2(1706, 109), 1000, null);
			m_gameLockBottom.Move(new Vector2(1706, 1000), 1000, null);
			Controller.AddAction(new SimpleAction(HideTop, 1500));
		}

		/// <summary>
		/// Shows the ropes and fades out every lid object over 1000. Block figures fade only from
		/// their top-left cell (Index == i), so each multi-cell figure fades once. FinishHide
		/// follows 1100 later.
		/// </summary>
		private void HideTop()
		{
			m_ropeLeft.Visible = true;
			m_ropeRight.Visible = true;
			m_gameTop.Sprite.Fade(1000);
			m_cloud.Sprite.Fade(1000);
			m_sprayBulb.Sprite.Fade(1000);
			m_sprayCap.Sprite.Fade(1000);
			m_gameCoverCap.Sprite.Fade(1000);
			m_gameLockTop.Sprite.Fade(1000);
			m_gameLockTopCap.Sprite.Fade(1000);
			m_gameLockBottomCap.Sprite.Fade(1000);
			m_gameLockBottom.Sprite.Fade(1000);
			m_scissorCap.Sprite.Fade(1000);
			for (int i = 0; i < m_pipes.Length; i++)
			{
				m_pipes[i].Sprite.Fade(1000);
			}
			for (int i = 0; i < m_pipeGame.Length; i++)
			{
				if (m_pipeGame[i] != null && m_pipeGame[i].Index == i)
				{
					m_pipeGame[i].Sprite.Fade(1000);
				}
			}
			for (int i = 0; i < m_coins.Length; i++)
			{
				m_coins[i].Sprite.Fade(1000);
			}
			Controller.AddAction(new SimpleAction(FinishHide, 1100));
		}

		/// <summary>
		/// Hides the faded lid objects and gives control back. From here Touch only reacts through
		/// its final_open branch.
		/// </summary>
		private void FinishHide()
		{
			m_gameTop.Visible = false;
			m_cloud.Visible = false;
			m_sprayBulb.Visible = false;
			m_sprayCap.Visible = false;
			m_gameCoverCap.Visible = false;
			m_gameLockTop.Visible = false;
			m_gameLockTopCap.Visible = false;
			m_gameLockBottomCap.Visible = false;
			m_gameLockBottom.Visible = false;
			m_scissorCap.Visible = false;
			for (int i = 0; i < m_pipes.Length; i++)
			{
				m_pipes[i].Visible = false;
			}
			for (int i = 0; i < m_pipeGame.Length; i++)
			{
				if (m_pipeGame[i] != null && m_pipeGame[i].Index == i)
				{
					m_pipeGame[i].Visible = false;
				}
			}
			for (int i = 0; i < m_coins.Length; i++)
			{
				m_coins[i].Visible = false;
			}
			Controlling = true;
		}

		/// <summary>
		/// Blocks input, fades in the pressed bulb and moves the cloud 400 later.
		/// </summary>
		private void PressBulb()
		{
			Controlling = false;
			GameSound.PlaySound("trumpet_01");
			m_sprayBulbPress.Visible = true;
			m_sprayBulbPress.Sprite.FadeIn(500);
			Controller.AddAction(new SimpleAction(MoveCloud, 400));
		}

		/// <summary>
		/// Records final_cloud_moved, which switches Touch to the coin puzzle; control returns when
		/// the cloud's 1000 move ends. The cover slides left and is hidden after its move, and the
		/// bottom scissors become visible.
		/// </summary>
		private void MoveCloud()
		{
			Player.Data["final_cloud_moved"] = true;
			m_cloud.Move(new Vector2(1102, 48), 1000, () => Controlling = true);
			m_gameCover.Move(new Vector2(255, 330), 1000, () => m_gameCover.Visible = false);
			m_scissorsItemBottom.Visible = true;
			m_sprayBulbPress.Sprite.Fade(400);
			GameSound.PlaySound("chain_lock");
		}

		private void TakeScissorsTop(float x, float y)
		{
			Player.Data["final_scissors_top_taken"] = true;
			m_scissorsItemTop.Visible = false;
			m_scissorsItemTop.Remove();
			Player.AddItem("item_scissor_top", x, y);
		}

		private void TakeScissorsBottom(float x, float y)
		{
			Player.Data["final_scissors_bottom_taken"] = true;
			m_scissorsItemBottom.Visible = false;
			m_scissorsItemBottom.Remove();
			Player.AddItem("item_scissor_bottom", x, y);
		}

		/// <summary>
		/// Starts the ending: uses up item_scissor, shows the three cutting parts and starts the
		/// first cut 750 later. Input stays blocked until GameOver.
		/// </summary>
		private void CutRopes()
		{
			Controlling = false;
			Player.RemoveItem("item_scissor");
			m_scissorsCutTop.Visible = true;
			m_scissorsCutBottom.Visible = true;
			m_scissorsCutCenter.Visible = true;
			Controller.AddAction(new SimpleAction(CutFirstRope, 750));
		}

		/// <summary>
		/// Rotates the blades apart while all three parts travel together to x 508 over 800. The
		/// center part's move completion triggers the cut.
		/// </summary>
		private void CutFirstRope()
		{
			m_scissorsCutTop.Rotate(-20, 800);
			m_scissorsCutBottom.Rotate(20, 800);
			m_scissorsCutTop.Move(new Vector2(508, 568), 800);
			m_scissorsCutBottom.Move(new Vector2(508, 568), 800);
			m_scissorsCutCenter.Move(new Vector2(508, 568), 800, DoCutFirstRope);
		}

		/// <summary>
		/// Closes the blades over 100 and fades the left rope once the bottom blade has closed. The
		/// second cut is scheduled 750 later.
		/// </summary>
		private void DoCutFirstRope()
		{
			GameSound.PlaySound("scissors");
			m_scissorsCutTop.Rotate(0, 100);
			m_scissorsCutBottom.Rotate(0, 100, () => m_ropeLeft.Sprite.Fade(100));
			Controller.AddAction(new SimpleAction(CutSecondRope, 750));
		}

		/// <summary>
		/// Repeats the first cut with the blades opened wider and a move to x 768 over 1000.
		/// </summary>
		private void CutSecondRope()
		{
			m_scissorsCutTop.Rotate(-25, 1000);
			m_scissorsCutBottom.Rotate(25, 1000);
			m_scissorsCutTop.Move(new Vector2(768, 568), 1000);
			m_scissorsCutBottom.Move(new Vector2(768, 568), 1000);
			m_scissorsCutCenter.Move(new Vector2(768, 568), 1000, DoCutSecondRope);
		}

		/// <summary>
		/// After closing on the right rope, schedules the scissor fade at 500 and the end of the
		/// game at 2000.
		/// </summary>
		private void DoCutSecondRope()
		{
			GameSound.PlaySound("scissors");
			m_scissorsCutTop.Rotate(0, 100);
			m_scissorsCutBottom.Rotate(0, 100, () => m_ropeRight.Sprite.Fade(100));
			Controller.AddAction(new SimpleAction(HideScissors, 500));
			Controller.AddAction(new SimpleAction(GameOver, 2000));
		}

		private void HideScissors()
		{
			m_scissorsCutBottom.Sprite.Fade(AppearDuration);
			m_scissorsCutTop.Sprite.Fade(AppearDuration);
			m_scissorsCutCenter.Sprite.Fade(AppearDuration);
		}

		/// <summary>
		/// Sets game_over, gives control back and removes this mini-game.
		/// </summary>
		private void GameOver()
		{
			Player.Data["game_over"] = true;
			Controlling = true;
			Remove();
		}

		/// <summary>
		/// A WindowObject with an integer Tag, used for the current cell of a coin and the
		/// quarter-turn count of a pipe.
		/// </summary>
		private class TaggedObject : WindowObject
		{
			public TaggedObject(WindowObject parent, SpriteBase sprite)
				: base(parent, sprite)
			{
			}

			public int Tag
			{
				get
				{
					return m_tag;
				}
				set
				{
					m_tag = value;
				}
			}

			private int m_tag;
		}

		/// <summary>
		/// A block in the sliding grid. Type indexes both s_pipeGameFigures and s_pipeGameSprites.
		/// Index is its current top-left cell, kept in step with m_pipeGame by MoveFigure, and
		/// SourceIndex keeps the cell it was created at.
		/// </summary>
		private class PipeGameObject : WindowObject
		{
			public PipeGameObject(WindowObject parent, SpriteBase sprite, int type, int sourceIndex)
				: base(parent, sprite)
			{
				m_sourceIndex = sourceIndex;
				m_type = type;
			}

			public int Type
			{
				get
				{
					return m_type;
				}
			}

			public int SourceIndex
			{
				get
				{
					return m_sourceIndex;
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

			private readonly int m_type;
			private readonly int m_sourceIndex;
			private int m_index;
		}

		private WindowObject m_sprayItem;

		private WindowObject m_sprayBulb;
		private WindowObject m_sprayBulbPress;
		private WindowObject m_sprayCap;

		private WindowObject m_scissorsItemTop;
		private WindowObject m_scissorsItemBottom;

		private WindowObject m_scissorsMakeTop;
		private WindowObject m_scissorsMakeBottom;
		private WindowObject m_scissorsMakeCenter;

		private WindowObject m_scissorsCutTop;
		private WindowObject m_scissorsCutBottom;
		private WindowObject m_scissorsCutCenter;

		private WindowObject m_leftEye;
		private WindowObject m_rightEye;

		private WindowObject m_cloud;

		private WindowObject m_gameCover;
		private WindowObject m_gameCoverCap;

		private WindowObject m_scissorCap;

		private WindowObject m_gameTop;
		private WindowObject m_gameLockTop;
		private WindowObject m_gameLockBottom;
		private WindowObject m_gameLockTopCap;
		private WindowObject m_gameLockBottomCap;

		private WindowObject m_ropeLeft;
		private WindowObject m_ropeRight;

		private TaggedObject[] m_pipes;
		/// <summary>
		/// The y positions of the five pipes, in pipe order.
		/// </summary>
		private readonly static float[] s_pipePositions = new float[] { 516, 659, 946, 371, 802 };
		/// <summary>
		/// Pipe sprites. CheckPipeGame compares the last two (final_tube1) modulo 2, so a half turn
		/// still matches.
		/// </summary>
		private readonly static string[] s_pipeTypes = new string[] { "final_tube2", "final_tube2", "final_tube2", "final_tube1", "final_tube1" };
		/// <summary>
		/// These are the solved quarter-turn counts for each pipe, in the same order as
		/// s_pipePositions.
		/// </summary>
		private readonly static int[] s_pipeRotations = new int[] { 1, 0, 1, 0, 0 };

		/// <summary>
		/// The block grid is 4x4 cells of 122 units from (124, 344); cell i is column i % 4, row i
		/// / 4.
		/// </summary>
		private readonly static int s_pipeGameSize = 4;
		private readonly static int s_pipeGameStep = 122;
		private readonly static Vector2 s_pipeGameStart = new Vector2(124, 344);
		private readonly static string[] s_pipeGameSprites = new string[] { "final_block1", "final_block2", "final_block3" };
		/// <summary>
		/// Block sizes as (columns, rows): type 0 is 2x2, type 1 is 2x1 and type 2 is 1x1.
		/// </summary>
		private readonly static Pair<int, int> [] s_pipeGameFigures = new Pair<int, int>[] { new Pair<int, int>(2, 2), new Pair<int, int>(2, 1), new Pair<int, int>(1, 1) };
		/// <summary>
		/// The starting layout by top-left cell, with -1 where no figure starts. Cells 1, 7, 10, 11
		/// and 14 are covered by the larger figures, which leaves cells 3 and 4 as the two empty
		/// cells.
		/// </summary>
		private readonly static int[] s_pipeGameField = new int[] { 1, -1, 2, -1, -1, 2, 0, -1, 2, 2, -1, -1, 2, 1, -1, 2 };
		/// <summary>
		/// Divisors for MoveCoin durations: a dropped coin returns three times faster per unit of
		/// distance than a swap animates.
		/// </summary>
		private readonly static int s_dropReturnSpeed = 3;
		private readonly static int s_swapSpeed = 1;

		/// <summary>
		/// The coin grid is 3x3 cells of 161 units from (873, 424).
		/// </summary>
		private readonly static int s_coinGameSize = 3;
		private readonly static int s_coinGameStep = 161;
		private readonly static Vector2 s_coinGameStart = new Vector2(873, 424);
		/// <summary>
		/// The solved coin frames, one value per row.
		/// </summary>
		private readonly static int[] s_coinsField = new int[] { 0, 0, 0, 4, 4, 4, 8, 8, 8 };
		private PipeGameObject[] m_pipeGame;
		/// <summary>
		/// The block being dragged or null. The drag start moves forward as the block steps, and
		/// the shift keeps the pointer-to-figure offset.
		/// </summary>
		private PipeGameObject m_pipeGameDrag;
		private Vector2 m_pipeGameDragStart;
		private Vector2 m_pipeGameDragShift;
		/// <summary>
		/// The coin being held or null, and the neighbor markers shown while it is held.
		/// </summary>
		private TaggedObject m_coinGameDrag;
		private List<WindowObject> m_coinsSelection = new List<WindowObject>();
		private TaggedObject[] m_coins;
		/// <summary>
		/// The GameTime.Now value before which the block move sound is not replayed.
		/// </summary>
		private long m_nextSound;
	}
}
