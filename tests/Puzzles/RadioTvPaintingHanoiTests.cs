/*
 * Plays four room puzzles through to their awards. It seeds Player.Data or the inventory so that a
 * single action finishes each puzzle, then checks the win keys and the items handed out. The long
 * puzzles start from saved data one step short of the end, which also checks that each one
 * rebuilds its state from that data on opening. Timed Run calls let the animations finish before
 * anything is checked.
 */
using Xunit;

namespace DORRATRO.Tests
{
    /// <summary>
    /// The radio, the TV, the painting and the Hanoi tower, each played to its award; the long
    /// ones start one step before the end from their own saved data, as a reload would.
    /// </summary>
    public class RadioTvPaintingHanoiTests
    {
        [Fact]
        public void Radio_TunedLinesOpenItAndGiveTheTape()
        {
            var game = new TestGame("volatile_first_start", "radio_lamp_put");
            // Saved dial state one move from the tuned lines. Button 1 and the right knob change
            // the third field from 3 to 4 and the fourth from 0 to 1, giving the asserted
            // "2;7;4;1;".
            game.Player.Data["radio_data"] = "2;7;3;0;";
            game.Play();
            game.Tap(1441, 744, 400);
            game.Tap("radio_button_1");
            game.Tap("radio_knob_right", 1800);
            Assert.Equal("2;7;4;1;", game.Player.Data["radio_data"]);
            Assert.True(game.Player.Data.ContainsKey("radio_open"));

            // Opening the radio does not count as winning; radio_win and the videotape come only
            // when the tape itself is tapped.
            game.Tap("radio_tape");
            Assert.True(game.Player.Data.ContainsKey("radio_win"));
            Assert.Contains("item_videotape", game.Player.Items);
        }

        [Fact]
        public void Tv_InsulatedWithItsKnobTurnedPlaysTheTape()
        {
            var game = new TestGame("volatile_first_start");
            foreach (var item in new[] { "item_insulating_tape", "item_knob_tv", "item_videotape" })
                game.Player.AddItem(item, -1, -1);
            game.Play();
            game.Tap(680, 760, 400);
            // The order matters: the spark is taped first, the knob is dragged onto the TV back
            // 982, 266 from its corner, and then the knob is turned, which brings up the noise.
            game.Drop("item_insulating_tape", "tv_spark");
            var back = game.Drawn("back_tv");
            var knob = game.Drawn("item_knob_tv");
            game.Drag(knob.X + 64, knob.Y + 64, back.X + 982, back.Y + 266);
            game.Tap("tv_knob", 400);
            Assert.NotNull(game.Drawn("tv_noise"));

            game.Drop("item_videotape", "back_tv");
            game.Run(3000);
            Assert.True(game.Player.Data.ContainsKey("tv_win"));
            // The inventory ends empty because all three items seeded above are used up on the TV.
            Assert.Empty(game.Player.Items);
            Assert.NotNull(game.Drawn("tv_anim"));
        }

        [Fact]
        public void Painting_PutTogetherGivesTheHanoiFigure()
        {
            var game = new TestGame("volatile_first_start", "painting_shown");
            // Solved but for the first two columns, swapped.
            var data = "";
            // Writes 42 "column,row;" entries for a 7 by 6 grid in solved order, except that
            // columns 0 and 1 are swapped. Cell 0 is written "1,0;", cell 1 "0,0;", and cell 9
            // "2,1;".
            for (int cell = 0; cell < 42; cell++)
                data += (cell % 7 < 2 ? 1 - cell % 7 : cell % 7) + "," + cell / 7 + ";";
            game.Player.Data["painting_data"] = data;
            game.Play();
            game.Tap("main_painting", 400);
            var from = game.Drawn("painting_picture#0");
            var to = game.Drawn("painting_picture#1");
            // Dragging piece 0 onto piece 1, both at 86, 78 from their corners, swaps them back.
            // The 150 ms run lets the swap settle before painting_open is checked.
            game.Drag(from.X + 86, from.Y + 78, to.X + 86, to.Y + 78);
            game.Run(150);
            Assert.True(game.Player.Data.ContainsKey("painting_open"));

            game.Tap("painting_figure_glow");
            Assert.True(game.Player.Data.ContainsKey("painting_win"));
            Assert.Contains("item_hanoi_figure", game.Player.Items);
        }

        [Fact]
        public void HanoiTower_LastFigureOnTheMovedTowerGivesTheTape()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.Data["hanoi_data"] = "0;0;0;0;0;";
            game.Player.AddItem("item_hanoi_figure", -1, -1);
            game.Play();
            game.Tap(484, 904, 400);
            // Dropping the figure on hanoi_figure_0 opens the tower. The 7400 ms run covers the
            // animation that follows, after which the game backdrop is gone and the tape can be
            // tapped.
            game.Drop("item_hanoi_figure", "hanoi_figure_0");
            Assert.True(game.Player.Data.ContainsKey("hanoi_open"));

            game.Run(7400);
            Assert.Null(game.Drawn("hanoi_back_game"));
            game.Tap("hanoi_tape");
            Assert.True(game.Player.Data.ContainsKey("hanoi_win"));
            Assert.Contains("item_insulating_tape", game.Player.Items);
        }
    }
}
