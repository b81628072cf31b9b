/*
 * Checks behaviour shared by the game's pop-ups: the chess board's help screen opening and
 * closing, its reset button putting a moved piece back, and what touches outside a pop-up do. Each
 * test drives a TestGame through taps, raw touches and timed runs. It then checks the sprites that
 * GL.Instance recorded as drawn, or the window on top of the stack.
 */
using System.Linq;
using DORRATRO.BusinessLogic;
using DORRATRO.BusinessLogic.MiniGames;
using RunMobile.OpenGL;
using Xunit;

namespace DORRATRO.Tests
{
    /// <summary>What every pop-up does: its help screen, its reset, and touches outside it.</summary>
    public class PopupTests
    {
        /// <summary>The chess board with the king put, open, its help button shown.</summary>
        private static TestGame OpenChess()
        {
            // The chess board can only be opened here because chess_king_put is among the starting
            // keys; the tap then opens it at its hotspot in the room.
            var game = new TestGame("volatile_first_start", "chess_king_put");
            game.Play();
            game.Tap(132, 1029, 400);
            return game;
        }

        private static bool DrawnAt(string name, float x, float y)
        {
            // Matches by name and by position within 1 unit on each axis, since drawn coordinates
            // are floats. Any sprite with that name at that spot counts, even if others share the
            // name.
            return GL.Instance.Drawn.Any(s => s.Name == name && System.Math.Abs(s.X - x) < 1 && System.Math.Abs(s.Y - y) < 1);
        }

        [Fact]
        public void Help_OpensFromItsButtonAndClosesOnATap()
        {
            var game = OpenChess();
            // A tap anywhere outside the help screen must close it while leaving the chess board
            // as the top window.
            game.Tap("help_button", 600);
            Assert.NotNull(game.Drawn("help_chess"));

            game.Tap(1000, 600, 400);
            Assert.Null(game.Drawn("help_chess"));
            Assert.IsType<Chess>(game.Top);
        }

        [Fact]
        public void Reset_PutsTheChessPiecesBackAtTheStart()
        {
            var game = OpenChess();
            // The white bishop from its start cell to the free cell below left.
            game.Game.OnTouch(1265, 820, true, false, 0);
            // The touches drag the bishop from its start cell to the lower-left cell. The drawn
            // sprite sits 99.5 up and left of the touch point, so 1022, 1063 gives the checked
            // 922.5, 963.5, and the start press 1265, 820 gives 1165.5, 720.5.
            game.Game.OnTouch(1022, 1063, false, false, 0);
            game.Game.OnTouch(1022, 1063, false, true, 0);
            game.Run(30);
            Assert.True(DrawnAt("bw", 922.5f, 963.5f));

            game.Tap("help_button", 600);
            game.Tap("reset_button", 600);
            // Reset goes through a confirmation, so continue_button must be tapped before the
            // board is rebuilt and the help screen closed.
            game.Tap("continue_button", 700);
            Assert.True(DrawnAt("bw", 1165.5f, 720.5f));
            // Both checks are needed: reset has to move the bishop back, not draw a second one at
            // the start.
            Assert.False(DrawnAt("bw", 922.5f, 963.5f));
            Assert.Null(game.Drawn("help_chess"));
        }

        [Fact]
        public void Outside_AHeldItemLeavesThePopupOpenATapClosesIt()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.AddItem("item_shoe_02", -1, -1);
            game.Play();
            game.Tap(1742, 1000, 400);
            var item = game.Drawn("item_shoe_02");
            // Drops a held inventory item at 200, 200, outside the Caret pop-up. A drop there must
            // not close the pop-up, but a plain tap at the same point must close it and leave only
            // the room scene.
            game.Game.OnTouch(item.X + 64, item.Y + 64, true, false, 0);
            game.Game.OnTouch(200, 200, false, false, 0);
            game.Game.OnTouch(200, 200, false, true, 0);
            game.Run(30);
            Assert.IsType<Caret>(game.Top);

            game.Tap(200, 200, 400);
            Assert.IsType<Scene>(Assert.Single(game.Game.Windows.List));
        }
    }
}
