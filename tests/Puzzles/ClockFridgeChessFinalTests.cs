/*
 * Plays the room's last puzzles through TestGame. Room sets the items and progress keys, a tap at
 * a screen point opens a close-up, and items are dropped and pieces dragged in screen coordinates
 * before the player's data and items are checked. For the pipe game the test solves a small
 * sliding-block search itself with BlockAt and CanStep, using positions read back from the drawn
 * sprites, and replays the found steps as drags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORRATRO.BusinessLogic.MiniGames;
using RunMobile.OpenGL;
using Xunit;

namespace DORRATRO.Tests
{
    /// <summary>
    /// The last puzzles of the room, played with the items that open them. Each pop-up is drawn at
    /// scale 1, so its points are its own coordinates plus where it stands on the screen.
    /// </summary>
    public class ClockFridgeChessFinalTests
    {
        /// <summary>
        /// Drags from the centre of the item's drawn icon to a screen point, unlike game.Drop,
        /// which aims at a sprite by name.
        /// </summary>
        private static void Drop(TestGame game, string item, float x, float y)
        {
            var icon = game.Drawn(item);
            game.Drag(icon.X + icon.Width / 2, icon.Y + icon.Height / 2, x, y);
        }

        /// <summary>
        /// Items are added before Play so they are already in the bar when the room opens.
        /// </summary>
        private static TestGame Room(string[] items, params string[] progress)
        {
            var game = new TestGame(progress.Concat(new[] { "volatile_first_start" }).ToArray());
            foreach (var item in items)
                game.Player.AddItem(item, -1, -1);
            game.Play();
            return game;
        }

        [Fact]
        public void Clock_SetToZeroFortyGivesTheLighter()
        {
            var game = Room(new[] { "item_arrow", "item_gear" });
            game.Tap(537, 537, 400);
            game.Drop("item_gear", "clock_axle");
            game.Drop("item_arrow", "clock_back");

            // The minute hand, pivoting at 1024, 710, dragged clockwise from 12 to 8 o'clock.
            game.Drag(1024, 450, 1274, 710, 1024, 960, 800, 845);
            Assert.True(game.Player.Data.ContainsKey("clock_open"));
            Assert.Equal(0, game.Player.Data["clock_hours"]);
            Assert.Equal(40, game.Player.Data["clock_minutes"]);

            // The 1000 lets the opened clock show the lighter before it is tapped.
            game.Run(1000);
            game.Tap("clock_lighter");
            Assert.True(game.Player.Data.ContainsKey("clock_win"));
            Assert.Equal(new[] { "item_lighter" }, game.Player.Items);
        }

        [Fact]
        public void Fridge_SortedMagnetsAndTheLighterGiveTheKing()
        {
            // Magnets 3 and 4 (targets 2 and 3) swapped; the slots are 350 apart from 321, 608.
            var game = Room(new[] { "item_magnet_03", "item_magnet_05", "item_lighter" });
            // fridge_data lists, slot by slot, which magnet is there, each number followed by a
            // semicolon.
            game.Player.Data["fridge_data"] = "0;1;3;2;4;";
            game.Tap(1864, 744, 400);
            // The slots lie at x 321, 671, 1021, 1371 and 1721. Magnet 03 goes to slot 3 and
            // magnet 05 to slot 4, which is still not enough while 2 and 3 are swapped.
            Drop(game, "item_magnet_03", 1371, 608);
            game.Run(250);
            Drop(game, "item_magnet_05", 1721, 608);
            Assert.False(game.Player.Data.ContainsKey("fridge_open"));

            // Dragging slot 2's magnet onto slot 3 swaps them, and the sorted order opens the
            // fridge.
            game.Drag(1021, 608, 1371, 608);
            Assert.True(game.Player.Data.ContainsKey("fridge_open"));
            Assert.Equal("0;1;2;3;4;", game.Player.Data["fridge_data"]);

            game.Run(3400);
            Drop(game, "item_lighter", 1024, 700);
            // The lighter is dropped mid-screen. The 7100 lets the ice melt, so the sprite named
            // frige_ice is gone.
            game.Run(7100);
            Assert.Null(game.Drawn("frige_ice"));
            game.Tap("fridge_king");
            Assert.True(game.Player.Data.ContainsKey("fridge_win"));
            Assert.Equal(new[] { "item_king" }, game.Player.Items);
        }

        [Fact]
        public void Chess_KingBroughtToItsCellOpensTheBox()
        {
            var game = Room(new[] { "item_king" });
            game.Tap(132, 1029, 400);
            game.Drop("item_king", "chess_back");
            game.Run(3400);

            // Moves of the white pieces, from cell to cell of the 5x4 board.
            var moves = "13 17 9 13 14 9 18 14 19 18 13 19 17 13 18 17 14 18 9 14 13 9 19 13 14 19 18 14 17 18 13 17 18 13 14 18 13 14 9 13 14 9 18 14 19 18 13 19 17 13 18 17"
                .Split(' ').Select(int.Parse).ToArray();
            // Moves are read in pairs. A cell c sits in column c % 5 and row c / 5, with centres
            // 243 apart. For example, cell 13 is at column 3, row 2, which is 1265.5, 820.5. No
            // move before the last may win.
            for (int i = 0; i < moves.Length; i += 2)
            {
                Assert.False(game.Player.Data.ContainsKey("chess_win"));
                int from = moves[i], to = moves[i + 1];
                game.Drag(536.5f + 243 * (from % 5), 334.5f + 243 * (from / 5), 536.5f + 243 * (to % 5), 334.5f + 243 * (to / 5));
            }

            game.Run(3200);
            Assert.True(game.Player.Data.ContainsKey("chess_win"));
            // The king was used up by the drop, so the bar ends empty.
            Assert.Empty(game.Player.Items);
        }

        [Fact]
        public void Final_WonCoinGameShowsTheTopBladeWhereItSlid()
        {
            var game = Room(new string[0], "chess_win", "suitcase_open", "final_cloud_moved", "final_coin_game_win");
            game.Tap(1024, 844, 400);
            var back = game.Drawn("suitcase_inside_back");
            // The pop-up is drawn at scale 1, so 1028, 933 from the back's origin is a pixel
            // offset to where the top blade slid.
            game.Tap(back.X + 1028, back.Y + 933);
            Assert.Equal(new[] { "item_scissor_top" }, game.Player.Items);
        }

        /// <summary>Width and height in cells of the pipe game's blocks final_block1 to 3.</summary>
        private static readonly int[,] s_blockSizes = { { 2, 2 }, { 2, 1 }, { 1, 1 } };

        /// <summary>The block (type, x, y) covering cell x, y: its number, -1 for none, -2 off the grid.</summary>
        private static int BlockAt(int[][] blocks, int x, int y)
        {
            // The grid is 4 by 4 cells, numbered 0 to 3 on each axis.
            if (x < 0 || y < 0 || x > 3 || y > 3)
                return -2;
            // Returns the first block whose width-by-height rectangle holds the cell.
            for (int i = 0; i < blocks.Length; i++)
                if (x >= blocks[i][1] && x < blocks[i][1] + s_blockSizes[blocks[i][0], 0] && y >= blocks[i][2] && y < blocks[i][2] + s_blockSizes[blocks[i][0], 1])
                    return i;
            return -1;
        }

        /// <summary>
        /// Block i may step by dx, dy only if every cell it would cover is on the grid and is
        /// either empty or its own. An off-grid -2 fails like another block.
        /// </summary>
        private static bool CanStep(int[][] blocks, int i, int dx, int dy)
        {
            for (int y = 0; y < s_blockSizes[blocks[i][0], 1]; y++)
                for (int x = 0; x < s_blockSizes[blocks[i][0], 0]; x++)
                {
                    int at = BlockAt(blocks, blocks[i][1] + x + dx, blocks[i][2] + y + dy);
                    if (at != -1 && at != i)
                        return false;
                }
            return true;
        }

        [Fact]
        public void Final_BlockDraggedSidewaysThenDownOntoAFullCornerGoesBack()
        {
            var game = Room(new string[0], "chess_win", "suitcase_open");
            game.Tap(1024, 844, 400);
            var back = game.Drawn("suitcase_inside_back");
            // The grid's top-left corner in screen pixels. Cells are 122 apart.
            float left = back.X + 124, top = back.Y + 344;
            // Reads the type from the digit at index 11 of final_blockN, and the cell from the
            // sprite's offset divided by 122 and rounded.
            Func<int[][]> drawn = () => GL.Instance.Drawn.Where(s => s.Name.StartsWith("final_block"))
                .Select(s => new[] { s.Name[11] - '1', (int)Math.Round((s.X - left) / 122), (int)Math.Round((s.Y - top) / 122) }).ToArray();

            // Legal one-cell steps, fewest first, until a one-cell block has a free cell beside it
            // and one above or below it: only two cells are free, so the corner between is full.
            var queue = new Queue<Tuple<int[][], List<int[]>>>();
            queue.Enqueue(Tuple.Create(drawn(), new List<int[]>()));
            // The key joins the sorted block strings, so one layout is queued only once, whatever
            // the block order.
            var seen = new HashSet<string>();
            int[][] blocks;
            List<int[]> steps;
            int[] goal = null;
            do
            {
                (blocks, steps) = queue.Dequeue();
                // The goal is checked before the layout is expanded, and the first fitting block
                // and direction pair is kept.
                for (int i = 0; i < blocks.Length && goal == null; i++)
                    foreach (var sx in new[] { -1, 1 })
                        foreach (var sy in new[] { -1, 1 })
                            if (goal == null && blocks[i][0] == 2 && CanStep(blocks, i, sx, 0) && CanStep(blocks, i, 0, sy))
                                goal = new[] { i, sx, sy };
                for (int i = 0; i < blocks.Length; i++)
                    foreach (var d in new[] { new[] { 1, 0 }, new[] { -1, 0 }, new[] { 0, 1 }, new[] { 0, -1 } })
                        if (CanStep(blocks, i, d[0], d[1]))
                        {
                            // Each block array is cloned so the dequeued layout stays unchanged
                            // for the other moves.
                            var next = blocks.Select(b => (int[])b.Clone()).ToArray();
                            next[i][1] += d[0];
                            next[i][2] += d[1];
                            if (seen.Add(string.Join(" ", next.Select(b => string.Join(",", b)).OrderBy(b => b))))
                                queue.Enqueue(Tuple.Create(next, steps.Concat(new[] { new[] { i, d[0], d[1] } }).ToList()));
                        }
            }
            while (goal == null);

            foreach (var step in steps)
            {
                var b = drawn()[step[0]];
                float x = left + 122 * b[1] + 61 * s_blockSizes[b[0], 0], y = top + 122 * b[2] + 61 * s_blockSizes[b[0], 1];
                // Each drag starts at the block's centre, half a 122-pixel cell per size unit in,
                // and moves 130, a little over one cell.
                game.Drag(x, y, x + 130 * step[1], y + 130 * step[2]);
            }
            var before = drawn();
            // The replay must reach exactly the layout the search ended on.
            Assert.Equal(blocks, before);

            // Over half a cell sideways, then over half a cell down: the corner cell is rounded to.
            float cx = left + 122 * before[goal[0]][1] + 61, cy = top + 122 * before[goal[0]][2] + 61;
            // 70 and 80 are both over half of 122. The diagonal cell is full, so the block goes
            // back and the layout is unchanged.
            game.Drag(cx, cy, cx + 70 * goal[1], cy, cx + 70 * goal[1], cy + 80 * goal[2]);
            Assert.Equal(before, drawn());
        }

        [Fact]
        public void Final_ScissorsOpenTheCaseAndCutTheRopes()
        {
            // Coins, pipes and cloud done, both blades found: the scissors are one step from whole.
            var game = Room(new[] { "item_scissor_top", "item_scissor_bottom" }, "chess_win", "suitcase_open", "final_spray_taken",
                "final_spray_bulb_put", "final_pipe_game_win", "final_cloud_moved", "final_coin_game_win", "final_scissors_top_taken",
                "final_scissors_bottom_taken");
            game.Tap(1024, 844, 400);
            // The two halves go to scissor_part with a pause between drops.
            game.Drop("item_scissor_top", "scissor_part");
            game.Run(250);
            game.Drop("item_scissor_bottom", "scissor_part");

            // The tap on the joined scissors opens the case. The 2700 lets the lid leave.
            game.Tap("scissor_part", 2700);
            Assert.True(game.Player.Data.ContainsKey("final_open"));
            Assert.Null(game.Drawn("suitcase_top"));
            Assert.NotNull(game.Drawn("rope_1"));

            // Opened again, the open case shows its ropes, and a bare tap finds nothing to take.
            game.Tap("close_button", 700);
            game.Tap(1024, 844, 400);
            // A tap on the open case takes nothing, so Final stays on top.
            game.Tap(1024, 700);
            Assert.IsType<Final>(game.Top);
            Assert.NotNull(game.Drawn("rope_2"));
            game.Drop("item_scissor", "suitcase_inside_back");
            // item_scissor cuts the ropes. The 6000 lets the cut finish, after which a comic is on
            // top and the bar is empty.
            game.Run(6000);
            Assert.Empty(game.Player.Items);
            Assert.IsType<BaseComics>(game.Top);
            Assert.Null(game.Drawn("rope_1"));
        }
    }
}
