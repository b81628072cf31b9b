/*
 * Runs a balance puzzle: six shoes sit in six shelf cells paired into three rows, and each row's
 * circle indicators rotate by a weight sum that is zero when the right shoes are in place. The
 * constructor builds the sprites, then either restores the layout saved in "shoe_shelf_data" or
 * shuffles a new one and saves it. Touch is gated by player data flags: two hidden shoes are
 * placed from the inventory, then shoes are dragged and swapped between cells, then the lamp is
 * taken once the puzzle opens. Arrangement changes go through UpdateWeights, which animates and
 * calls CheckCompleted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames {
	public class ShoeShelf : BaseMiniGame {
		/// <summary>
		/// Only compared with zero in ShoeObject.MoveTo, so any nonzero value gives the same
		/// animated move over 100.
		/// </summary>
		private static readonly int s_dropReturnSpeed = 3;
		private static readonly Vector2 s_shelfSize = new Vector2(550, 300);

		/// <summary>
		/// Top-left corners of the six drop cells, in the same cell order as s_positions; each
		/// spans s_shelfSize, so cell 0 covers x 85 to 635 and y 115 to 415.
		/// </summary>
		private static readonly Vector2[] s_shelves = new Vector2[] {
			new Vector2(85, 115), new Vector2(1315, 115),
			new Vector2(85, 415), new Vector2(1315, 415),
			new Vector2(85, 744.5f), new Vector2(1315, 744.5f)
		};

		/// <summary>
		/// Resting position of a shoe in each cell; a row pairs cells 2i and 2i+1.
		/// </summary>
		private static readonly Vector2[] s_positions = new Vector2[] {
			new Vector2(330, 300), new Vector2(1640, 300),
			new Vector2(320, 620), new Vector2(1660, 620),
			new Vector2(330, 920), new Vector2(1640, 920)
		};

		/// <summary>
		/// Weight of each shoe, indexed by shoe ID; differences between them drive the circle
		/// rotations.
		/// </summary>
		private static float[] s_weights = new float[] { 15, 30, 45, 60, 75, 90 };

		/// <summary>
		/// Indexed by cell, not by shoe ID; each shoe's Index must equal its slot here, which every
		/// swap keeps in step.
		/// </summary>
		private ShoeObject[] m_shoes;
		private WindowObject[][] m_circles;
		private WindowObject[] m_shelves;
		private WindowObject m_lamp;

		private ShoeObject m_drag;
		/// <summary>
		/// Per row, the offset that the target pair cancels: weight of the shoe that belongs in
		/// cell 2i minus the one that belongs in cell 2i+1.
		/// </summary>
		private float[] m_initialWeights;

		public ShoeShelf(GameController controller, PlayerBase player, Vector2 startPosition) : base(controller, controller.CreateSprite("shoe_shelf_back", startPosition), player, "help_shoe_shelf", 2, "skip_shoe_shelf") {
			// Lamp
			m_lamp = new WindowObject(this, controller.CreateSprite("shoe_shelf_lamp", new Vector2(858, 276)));
			m_lamp.Visible = !Player.Data.ContainsKey("shoe_shelf_win");
			AddChild(m_lamp);

			// Circles
			m_circles = new WindowObject[3][];
			m_circles[0] = new WindowObject[] {
				new WindowObject(this, controller.CreateSprite("shoe_shelf_circle_green_1", new Vector2(976, 581))),
				new WindowObject(this, controller.CreateSprite("shoe_shelf_circle_green_2", new Vector2(976, 581)))
			};

			m_circles[1] = new WindowObject[]{
				new WindowObject(this, controller.CreateSprite("shoe_shelf_circle_blue_1", new Vector2(976, 581))),
				new WindowObject(this, controller.CreateSprite("shoe_shelf_circle_blue_2", new Vector2(976, 581)))
			};

			m_circles[2] = new WindowObject[]{
				new WindowObject(this, controller.CreateSprite("shoe_shelf_circle_violet", new Vector2(976, 581)))
			};

			for (int i = 0; i < m_circles.Length; i++) {
				for (int j = 0; j < m_circles[i].Length; j++) {
					// Centres the pivot so the indicators rotate about their middle; all circles
					// of a row get the same rotation.
					m_circles[i][j].Sprite.PivotShift = new Vector2(0.5f, 0.5f);
					AddChild(m_circles[i][j]);
				}
			}

			// Shelves
			m_shelves = new WindowObject[6];

			m_shelves[0] = new WindowObject(this, controller.CreateSprite("shoe_shelf_green_1", new Vector2(89, 224)));
			m_shelves[1] = new WindowObject(this, controller.CreateSprite("shoe_shelf_green_2", new Vector2(1330, 224)));
			m_shelves[2] = new WindowObject(this, controller.CreateSprite("shoe_shelf_blue_1", new Vector2(89, 554)));
			m_shelves[3] = new WindowObject(this, controller.CreateSprite("shoe_shelf_blue_2", new Vector2(1422, 554)));
			m_shelves[4] = new WindowObject(this, controller.CreateSprite("shoe_shelf_violet_1", new Vector2(89, 871)));
			m_shelves[5] = new WindowObject(this, controller.CreateSprite("shoe_shelf_violet_2", new Vector2(1279, 871)));

			for (int i = 0; i < m_shelves.Length; i++) {
				AddChild(m_shelves[i]);
			}

			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_violet_1", new Vector2(79, 866))));
			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_violet_2", new Vector2(1276, 863))));

			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_blue_1", new Vector2(88, 541))));
			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_blue_2", new Vector2(493, 541))));
			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_blue_3", new Vector2(1420, 541))));
			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_blue_4", new Vector2(1834, 541))));

			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_green_1", new Vector2(88, 209))));
			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_green_2", new Vector2(511, 209))));
			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_green_3", new Vector2(1325, 209))));
			AddChild(new WindowObject(this, controller.CreateSprite("shoe_shelf_cap_green_4", new Vector2(1834, 209))));

			// Shoes
			m_shoes = new ShoeObject[s_positions.Length];

			// targetList maps a goal cell to the ID of the shoe that belongs there; indexList maps
			// a shoe ID to the cell it starts in.
			List<int> targetList = new List<int>();
			List<int> indexList = new List<int>();

			int[] loadedGame = LoadGame();

			if (loadedGame == null) {
				for (int i = 0; i < m_shoes.Length; i++) {
					// Inserting i at a chosen position builds an order of 0..5; once the puzzle is
					// open or won, position 0 is always used, giving the fixed order 5,4,3,2,1,0.
					int randomTargetIndex = !Player.Data.ContainsKey("shoe_shelf_open") ? MathHelper.GetRandomInt(0, i + 1) : 0;
					int randomIndex = !Player.Data.ContainsKey("shoe_shelf_win") ? MathHelper.GetRandomInt(0, i + 1) : 0;

					indexList.Insert(randomIndex, i);
					targetList.Insert(randomTargetIndex, i);
				}
			} else {
				int[] targetArray = new int[m_shoes.Length];
				int[] indexArray = new int[m_shoes.Length];

				for (int i = 0; i < m_shoes.Length; i++) {
					// Saved triples are ID, target cell, current cell, so these lines rebuild both
					// lists in the same shapes as the shuffled case.
					int id = loadedGame[i * 3];

					targetArray[loadedGame[i * 3 + 1]] = id;
					indexArray[id] = loadedGame[i * 3 + 2];
				}

				targetList.AddRange(targetArray);
				indexList.AddRange(indexArray);
			}

			for (int i = 0; i < m_shoes.Length; i++) {
				int index = indexList[i];
				// Shoe i's target cell is where its ID appears in targetList.
				int targetIndex = targetList.IndexOf(i);

				m_shoes[index] = new ShoeObject(this, controller.CreateSprite("shoe_" + (i + 1), s_positions[index]), i, targetIndex, index, s_weights[i]);
				m_shoes[index].Sprite.PivotShift = new Vector2(0.52f, 0.66f);
				AddChild(m_shoes[index]);

				// Shoe IDs 2 and 4 stay hidden until their inventory items have been placed.
				if (i == 2) {
					m_shoes[index].Visible = Player.Data.ContainsKey("shoe_shelf_03_put");
				}

				if (i == 4) {
					m_shoes[index].Visible = Player.Data.ContainsKey("shoe_shelf_05_put");
				}
			}

			if (loadedGame == null) {
				SaveGame();
			}

			m_initialWeights = new float[m_circles.Length];

			for (int i = 0; i < m_circles.Length; i++) {
				// Example: if cells 0 and 1 should hold shoes 1 and 3, the offset is 30 - 60 =
				// -30, and UpdateWeights gives -30 - 30 + 60 = 0 once they are in place.
				m_initialWeights[i] = s_weights[targetList[i * 2]] - s_weights[targetList[i * 2 + 1]];
			}

			UpdateWeights(false);
		}

		protected override bool IsResetButtonVisible() {
			return !Player.Data.ContainsKey("shoe_shelf_open");
		}

		/// <summary>
		/// Drops the saved layout, reshuffles targets and start cells, snaps the existing shoe
		/// objects into their new cells, then saves the new layout.
		/// </summary>
		protected override void OnLevelReset() {
			Player.Data.Remove("shoe_shelf_data");

			List<int> targetList = new List<int>();
			List<int> indexList = new List<int>();

			for (int i = 0; i < m_shoes.Length; i++) {
				int randomTargetIndex = MathHelper.GetRandomInt(0, i + 1);
				int randomIndex = MathHelper.GetRandomInt(0, i + 1);

				indexList.Insert(randomIndex, i);
				targetList.Insert(randomTargetIndex, i);
			}

			ShoeObject[] newList = new ShoeObject[m_shoes.Length];

			for (int i = 0; i < m_shoes.Length; i++) {
				int index = indexList[i];

				// Searches by ID because m_shoes is ordered by cell.
				foreach (ShoeObject shoe in m_shoes) {
					if (shoe.ID == i) {
						int targetIndex = targetList.IndexOf(i);

						shoe.MoveTo(index, 0, null);
						shoe.TargetIndex = targetIndex;
						shoe.Index = index;
						newList[index] = shoe;
						break;
					}
				}
			}

			m_shoes = newList;

			for (int i = 0; i < m_circles.Length; i++) {
				m_initialWeights[i] = s_weights[targetList[i * 2]] - s_weights[targetList[i * 2 + 1]];
			}

			UpdateWeights(false);
			SaveGame();
		}

		/// <summary>
		/// Returns null unless the saved string splits into exactly 18 integers, six triples; a
		/// parse error is logged and also yields null, so the constructor falls back to a fresh
		/// shuffle.
		/// </summary>
		private int[] LoadGame() {
			if (Player.Data.ContainsKey("shoe_shelf_data")) {
				try {
					string[] split = Player.Data["shoe_shelf_data"].ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

					if (split.Length == 18) {
						int[] ret = new int[split.Length];

						for (int i = 0; i < split.Length; i++) {
							ret[i] = int.Parse(split[i]);
						}

						return ret;
					}
				} catch (Exception e) {
					Console.Error.WriteLine("Error loading shoe_shelf_data: " + e);
				}
			}

			return null;
		}

		/// <summary>
		/// Writes one ID;TargetIndex;Index triple per cell in cell order, the format LoadGame reads
		/// back.
		/// </summary>
		private void SaveGame() {
			StringBuilder builder = new StringBuilder();

			for (int i = 0; i < m_shoes.Length; i++) {
				ShoeObject shoe = m_shoes[i];

				builder.Append(shoe.ID);
				builder.Append(';');

				builder.Append(shoe.TargetIndex);
				builder.Append(';');

				builder.Append(shoe.Index);
				builder.Append(';');
			}

			Player.Data["shoe_shelf_data"] = builder.ToString();
		}

		/// <summary>
		/// Help shows only after both hidden shoes are placed and before the puzzle opens.
		/// </summary>
		protected override bool IsHelpButtonVisible() {
			if (Player.Data.ContainsKey("shoe_shelf_open")) {
				return false;
			}

			if (!Player.Data.ContainsKey("shoe_shelf_03_put") || !Player.Data.ContainsKey("shoe_shelf_05_put")) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Snaps each shoe to its target cell; if any rotation changes, UpdateWeights calls
		/// CheckCompleted, which can then open the game.
		/// </summary>
		protected override void OnLevelSkip() {
			ShoeObject[] newList = new ShoeObject[m_shoes.Length];

			for (int i = 0; i < m_shoes.Length; i++) {
				m_shoes[i].MoveTo(m_shoes[i].TargetIndex, 0, null);
				m_shoes[i].Index = m_shoes[i].TargetIndex;
				newList[m_shoes[i].TargetIndex] = m_shoes[i];
			}

			m_shoes = newList;
			UpdateWeights(false);
		}

		/// <summary>
		/// Checks run in order: children, win flag, placing the two hidden shoes, an item in hand,
		/// the open state, and only then dragging.
		/// </summary>
		public override bool Touch(float x, float y, bool press, bool unpress, int pointer) {
			bool ret = base.Touch(x, y, press, unpress, pointer);

			if (ret) {
				return true;
			}

			if (Player.Data.ContainsKey("shoe_shelf_win")) {
				return false;
			}

			if (!Player.Data.ContainsKey("shoe_shelf_03_put") || !Player.Data.ContainsKey("shoe_shelf_05_put")) {
				// item_shoe_01 reveals shoe ID 4 and item_shoe_02 reveals ID 2.
				if (unpress && Player.CurrentItem == "item_shoe_01" && !Player.Data.ContainsKey("shoe_shelf_05_put")) {
					PutShoe(x, y, 4, "shoe_shelf_05_put", "item_shoe_01");
					return true;
				}

				if (unpress && Player.CurrentItem == "item_shoe_02" && !Player.Data.ContainsKey("shoe_shelf_03_put")) {
					PutShoe(x, y, 2, "shoe_shelf_03_put", "item_shoe_02");
					return true;
				}

				return false;
			}

			if (Player.CurrentItem != null) {
				return false;
			}

			if (Player.Data.ContainsKey("shoe_shelf_open")) {
				if (unpress && m_lamp.Sprite.HitTest(x, y)) {
					CompleteGame(x, y);
					return true;
				}

				return false;
			}

			// Converts screen coordinates into this window's unscaled space, where s_shelves and
			// shoe positions are expressed.
			float localX = (x - Position.X) / Scale;
			float localY = (y - Position.Y) / Scale;

			bool hasCell = false;
			int cell = -1;

			if (m_drag != null) {
				cell = GetCell(localX, localY);
				hasCell = cell != -1;
			}

			// On release over another cell the two shoes swap cells with an animation; otherwise
			// the dragged shoe returns to its own cell.
			if (unpress && m_drag != null) {
				if (hasCell && cell != m_drag.Index) {
					m_shoes[cell].MoveTo(m_drag.Index, s_dropReturnSpeed, () => {
						UpdateWeights(true);
					});

					m_drag.MoveTo(cell, s_dropReturnSpeed, () => {
						UpdateWeights(true);
					});

					GameSound.PlaySound("set");

					// Order matters: m_drag.Index still holds the old cell when the other shoe is
					// stored there, and is updated last.
					m_shoes[cell].Index = m_drag.Index;
					m_shoes[m_drag.Index] = m_shoes[cell];
					m_shoes[cell] = m_drag;
					m_drag.Index = cell;
				} else {
					m_drag.MoveTo(m_drag.Index, s_dropReturnSpeed, () => {
						UpdateWeights(true);
					});
				}

				// Cleared before the move callbacks run, so their UpdateWeights counts the dropped
				// shoe again.
				m_drag = null;
				return true;
			}

			if (m_drag != null) {
				m_drag.Position = new Vector2(localX, localY);
				return true;
			}

			// A press on a shoe starts a drag and UpdateWeights treats that shoe as absent, so its
			// row tilts as if the cell were empty. A press that misses every shoe is still
			// reported as handled.
			if (press) {
				foreach (ShoeObject shoe in m_shoes) {
					if (!shoe.Sprite.HitTest(x, y)) {
						continue;
					}
					m_drag = shoe;
					AddChild(m_drag);
					UpdateWeights(true);
					break;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Reveals the hidden shoe under the touch; if that hidden shoe is not the one with ID id,
		/// the two swap cells instantly so the revealed shoe appears where the player tapped. If no
		/// hidden shoe is under the point, nothing is revealed and the item is kept.
		/// </summary>
		private void PutShoe(float x, float y, int id, string dataKey, string item) {
			for (int i = 0; i < m_shoes.Length; i++) {
				ShoeObject shoe = m_shoes[i];

				if (shoe.Visible || !shoe.Sprite.HitTest(x, y)) {
					continue;
				}

				if (shoe.ID != id) {
					for (int j = 0; j < m_shoes.Length; j++) {
						if (i == j || m_shoes[j].ID != id) {
							continue;
						}

						ShoeObject tmp = m_shoes[j];

						m_shoes[j] = shoe;
						shoe.Index = j;
						shoe.MoveTo(j, 0, null);

						m_shoes[i] = tmp;
						tmp.Index = i;
						tmp.MoveTo(i, 0, null);
						shoe = tmp;
						break;
					}
				}
				
				Player.Data[dataKey] = true;
				shoe.Visible = true;
				UpdateWeights(true);
				UpdateHelpVisibility();
				Player.RemoveItem(item);
				break;
			}

			GameSound.PlaySound("set");
		}

		/// <summary>
		/// Returns the first cell whose rectangle contains the point, edges included, or -1 outside
		/// all cells.
		/// </summary>
		private int GetCell(float x, float y) {
			for (int i = 0; i < s_shelves.Length; i++) {
				if (x >= s_shelves[i].X && y >= s_shelves[i].Y && x <= s_shelves[i].X + s_shelfSize.X && y <= s_shelves[i].Y + s_shelfSize.Y) {
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Hidden shoes and the dragged shoe add no weight. A row's rotation is its offset minus
		/// the shoe in cell 2i plus the shoe in cell 2i+1; shelves move and completion is checked
		/// only when some row's rotation changed.
		/// </summary>
		private void UpdateWeights(bool animate) {
			bool animatedShelves = false;

			for (int i = 0; i < m_circles.Length; i++) {
				ShoeObject right = null;
				ShoeObject left = null;

				if (m_shoes[i * 2] != m_drag && m_shoes[i * 2].Visible) {
					right = m_shoes[i * 2];
				}

				if (m_shoes[i * 2 + 1] != m_drag && m_shoes[i * 2 + 1].Visible) {
					left = m_shoes[i * 2 + 1];
				}

				float finalWeight = m_initialWeights[i] - (right != null ? right.Weight : 0) + (left != null ? left.Weight : 0);

				if (finalWeight != m_circles[i][0].Rotation) {
					animatedShelves = true;
					AnimateShelves(i, left, right);
				}

				for (int j = 0; j < m_circles[i].Length; j++) {
					if (animate) {
						m_circles[i][j].Rotate(finalWeight, 100, null);
					} else {
						m_circles[i][j].Rotation = finalWeight;
					}
				}
			}

			if (animatedShelves) {
				CheckCompleted();

				if (animate) {
					GameSound.PlaySound("rotate_shoes");
				}
			}
		}

		/// <summary>
		/// Called with the cell 2i+1 shoe as right and the cell 2i shoe as left; a null shoe weighs
		/// 0. Example: right 90 and left 15 give incY = 5 * 75 / 90, about 4.17; the two shelves
		/// move that far to either side of their mean height, and each shoe follows its shelf's
		/// offset.
		/// </summary>
		private void AnimateShelves(int row, ShoeObject right, ShoeObject left) {
			float center = (m_shelves[row * 2].Position.Y + m_shelves[row * 2 + 1].Position.Y) / 2;
			float incY = 5 * ((right != null ? right.Weight : 0) - (left != null ? left.Weight : 0)) / 90;

			m_shelves[row * 2].Move(new Vector2(m_shelves[row * 2].Position.X, center - incY), 100, null);
			m_shelves[row * 2 + 1].Move(new Vector2(m_shelves[row * 2 + 1].Position.X, center + incY), 100, null);

			if (right != null) {
				right.Move(s_positions[row * 2 + 1] + new Vector2(0, incY), 100, null);
			}

			if (left != null) {
				left.Move(s_positions[row * 2] + new Vector2(0, -incY), 100, null);
			}
		}

		/// <summary>
		/// Saves on every arrangement change, then opens the game only when both hidden shoes are
		/// placed, nothing is dragged, and every row sums to exactly zero.
		/// </summary>
		private void CheckCompleted() {
			SaveGame();

			if (!Player.Data.ContainsKey("shoe_shelf_03_put") || !Player.Data.ContainsKey("shoe_shelf_05_put")) {
				return;
			}

			if (m_drag != null) {
				return;
			}

			for (int i = 0; i < m_circles.Length; i++) {
				float finalWeight = m_initialWeights[i];

				if (m_shoes[i * 2] != m_drag) {
					finalWeight -= m_shoes[i * 2].Weight;
				}

				if (m_shoes[i * 2 + 1] != m_drag) {
					finalWeight += m_shoes[i * 2 + 1].Weight;
				}

				if (finalWeight != 0) {
					return;
				}
			}

			OpenGame();
		}

		private void OpenGame() {
			Player.Data["shoe_shelf_open"] = true;
			UpdateHelpVisibility();
		}

		/// <summary>
		/// Marks the win, hides the lamp and gives the lamp item at the touch point.
		/// </summary>
		private void CompleteGame(float x, float y) {
			Player.Data["shoe_shelf_win"] = true;
			m_lamp.Visible = false;
			Player.AddItem("item_lamp", x, y);
		}

		/// <summary>
		/// A shoe with a fixed ID and weight, its current cell (Index) and goal cell (TargetIndex).
		/// </summary>
		private class ShoeObject : WindowObject {
			private int m_targetIndex;
			private readonly int m_id;
			private readonly float m_weight;
			private int m_index;

			public ShoeObject(WindowObject parent, SpriteBase sprite, int id, int targetIndex, int index, float weight) : base(parent, sprite) {
				m_id = id;
				m_targetIndex = targetIndex;
				m_index = index;
				m_weight = weight;
			}

			public int ID { get { return m_id; } }

			public int TargetIndex {
				get { return m_targetIndex; }
				set { m_targetIndex = value; }
			}

			public float Weight { get { return m_weight; } }

			public int Index {
				get { return m_index; }
				set { m_index = value; }
			}

			/// <summary>
			/// Animated over 100 when speed is nonzero; otherwise placed at once, and the callback
			/// is not called.
			/// </summary>
			public void MoveTo(int cell, int speed, Action callback) {
				Vector2 endPosition = ShoeShelf.s_positions[cell];

				if (speed != 0) {
					Move(endPosition, 100, callback);
				} else {
					Position = endPosition;
				}
			}
		}
	}
}
