/*
 * Opens each close-up from a started room and checks the progress key it writes and the item it
 * gives. Some tests first give the item or progress that the close-up needs.
 */
using Xunit;

namespace DORRATRO.Tests
{
    /// <summary>The room's close-ups, the cage, the board and the lever, played from the room.</summary>
    public class CloseUpTests
    {
        /// <summary>Each close-up from its place in the room: a hotspot, or for the medallion and the
        /// truck their room sprite, which opens only once shown.</summary>
        [Theory]
        [InlineData("volatile_first_start", 1768, 1004, "caret_lamp", "caret", "item_radiolamp")]
        [InlineData("volatile_first_start", 1665, 829, "globebox_shoe", "globebox", "item_shoe_02")]
        [InlineData("volatile_first_start", 1569, 452, "scarecrow_magnet", "scarecrow", "item_magnet_05")]
        [InlineData("volatile_first_start", 103, 640, "vase_naildrawer", "vase", "item_naildrawer")]
        [InlineData("medallion_shown", 133, 200, "medallion_fuse_p2", "medallion", "item_safetyfuse")]
        [InlineData("truck_shown", 428, 1267, "puzzle_part", "truck", "item_puzzlepart")]
        public void CloseUp_GivesItsItemOnATap(string progress, float x, float y, string sprite, string name, string item)
        {
            // volatile_first_start is always given. In the first four rows the progress key is
            // that same key again.
            var game = new TestGame("volatile_first_start", progress);
            game.Play();
            game.Tap(x, y, 400);
            game.Tap(sprite);
            Assert.True(game.Player.Data.ContainsKey(name + "_win"));
            Assert.Contains(item, game.Player.Items);
            // The taken sprite is no longer drawn in the close-up.
            Assert.Null(game.Drawn(sprite));
        }

        [Fact]
        public void Cage_GivesTheMagnetOnceOpen()
        {
            // cage_open lets the close-up show the magnet without its own puzzle.
            var game = new TestGame("volatile_first_start", "cage_open");
            game.Play();
            game.Tap(1031, 317, 400);
            game.Tap("cage_magnet");
            Assert.True(game.Player.Data.ContainsKey("cage_win"));
            Assert.Contains("item_magnet", game.Player.Items);
            game.Tap("close_button", 700);
            // After closing, the room's sprite for the magnet is gone as well.
            Assert.Null(game.Drawn("cage_magnet_main"));
        }

        [Fact]
        public void Board_OpensToTheNailPullerThenGivesTheKnob()
        {
            var game = new TestGame("volatile_first_start", "vase_win");
            game.Player.AddItem("item_naildrawer", -1, -1);
            game.Play();
            game.Tap(977, 1127, 400);
            // The board takes the nail puller when it is dropped on the board's back.
            game.Drop("item_naildrawer", "board_back");
            Assert.True(game.Player.Data.ContainsKey("board_open"));
            Assert.DoesNotContain("item_naildrawer", game.Player.Items);

            // The 1700 lets the board open before the knob is tapped.
            game.Run(1700);
            game.Tap("board_knob");
            Assert.True(game.Player.Data.ContainsKey("board_win"));
            Assert.Contains("item_knob_tv", game.Player.Items);
            game.Tap("close_button", 700);
            // The room now draws the open board.
            Assert.NotNull(game.Drawn("main_open_board"));
        }

        [Fact]
        public void Lever_TakesTheFuseThenIsPulled()
        {
            var game = new TestGame("volatile_first_start", "medallion_win");
            game.Player.AddItem("item_safetyfuse", -1, -1);
            game.Play();
            game.Tap(1331, 635, 400);
            // Dropping the fuse on the lever's back sets lever_fused and draws the fuse in place.
            game.Drop("item_safetyfuse", "lever_back");
            Assert.True(game.Player.Data.ContainsKey("lever_fused"));
            Assert.DoesNotContain("item_safetyfuse", game.Player.Items);
            Assert.NotNull(game.Drawn("lever_fuse"));

            // Once fused, a tap on lever_up pulls it and writes lever_win.
            game.Tap("lever_up");
            Assert.True(game.Player.Data.ContainsKey("lever_win"));
        }
    }
}
