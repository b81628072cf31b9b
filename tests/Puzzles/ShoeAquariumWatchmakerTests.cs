using System.Text;
using System.Threading;
using Xunit;

namespace DORRATRO.Tests
{
    /// <summary>
    /// The shoe box, the shoe shelf, the aquarium and the watchmaker's box, each played from the
    /// room. Their pop-ups sit at scale 1, so panel points are the panel's corner plus its own.
    /// </summary>
    public class ShoeAquariumWatchmakerTests
    {
        /// <summary>A finger put on the sprite's centre, moved to x, y and lifted there; no frame.</summary>
        private static void Drag(TestGame game, string sprite, float x, float y)
        {
            var s = game.Drawn(sprite);
            game.Game.OnTouch(s.X + s.Width / 2, s.Y + s.Height / 2, true, false, 0);
            game.Game.OnTouch(x, y, false, false, 0);
            game.Game.OnTouch(x, y, false, true, 0);
        }

        /// <summary>No frame for ms, as while the view is paused, then one.</summary>
        private static void Hold(TestGame game, int ms)
        {
            Thread.Sleep(ms);
            game.Run(0);
        }

        [Fact]
        public void ShoeBox_TakesThePieceAndTheLastTurnOpensItOnTheShoe()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.AddItem("item_puzzlepart", -1, -1);
            // A shuffle one turn of the first button (ring 0, 5, 9, 4) away from whole.
            game.Player.Data["shoe_box_data"] = "4;1;2;3;9;0;6;7;8;5;10;11;12;13;14;15;16;17;18;19;20;21;";
            game.Play();
            game.Tap(752, 985, 400);
            game.Drop("item_puzzlepart", "shoe_box_back");
            Assert.Empty(game.Player.Items);

            game.Tap(518, 520, 300);
            Assert.True(game.Player.Data.ContainsKey("shoe_box_open"));
            game.Run(3400);
            Assert.Null(game.Drawn("help_button"));
            game.Tap(1024, 700);
            Assert.Contains("item_shoe_01", game.Player.Items);
            Assert.True(game.Player.Data.ContainsKey("shoe_box_win"));
        }

        [Fact]
        public void ShoeShelf_TakesBothShoesAndOpensWhenEveryRowIsLevel()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.AddItem("item_shoe_01", -1, -1);
            game.Player.AddItem("item_shoe_02", -1, -1);
            // Shoes 3 and 5 not yet there; every shoe on its own cell but 5 and 6, swapped.
            game.Player.Data["shoe_shelf_data"] = "0;0;0;1;1;1;2;2;2;3;3;3;5;5;4;4;4;5;";
            game.Play();
            game.Tap(241, 836, 400);
            Drag(game, "item_shoe_01", 1684, 1071);
            game.Run(30);
            Drag(game, "item_shoe_02", 364, 771);
            game.Run(30);
            Assert.Empty(game.Player.Items);

            Drag(game, "shoe_6", 1684, 1071);
            game.Run(200);
            Assert.True(game.Player.Data.ContainsKey("shoe_shelf_open"));
            game.Tap("shoe_shelf_lamp");
            Assert.Contains("item_lamp", game.Player.Items);
            Assert.True(game.Player.Data.ContainsKey("shoe_shelf_win"));
        }

        [Fact]
        public void Aquarium_TakesTheMagnetAndFishesOutTheGear()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.AddItem("item_magnet", -1, -1);
            game.Play();
            game.Tap(1341, 1116, 400);
            game.Drop("item_magnet", "aquarium_rope_cap");
            Assert.True(game.Player.Data.ContainsKey("aquarium_magnet_put"));
            game.Tap("close_button", 700);

            // Opened again under a paused view, it has no fish yet when the magnet is cast over
            // the gear; paused while the magnet goes down, the first fish is only setting off
            // when the gear is hooked, and paused on the way up, none can knock it off.
            game.Game.OnTouch(1341, 1116, true, false, 0);
            game.Game.OnTouch(1341, 1116, false, true, 0);
            Hold(game, 350);
            var gear = game.Drawn("aquarium_gear");
            Drag(game, "aquarium_magnet", gear.X + gear.Width / 2, 240);
            Hold(game, 3000);
            Hold(game, 4000);
            game.Tap("aquarium_gear");
            Assert.Contains("item_gear", game.Player.Items);
            Assert.True(game.Player.Data.ContainsKey("aquarium_win"));
        }

        [Fact]
        public void Watchmaker_CutsTheTapeAndTheLastTileOpensTheBoxOnTheArrow()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.AddItem("item_razor", -1, -1);
            game.Play();
            game.Tap(420, 433, 400);
            game.Drop("item_razor", "watchmaker_back");
            Assert.True(game.Player.Data.ContainsKey("watchmaker_unlocked"));
            Assert.Empty(game.Player.Items);
            game.Tap(1024, 110, 400);

            // Saved with every tile on its cell but the first, which lies to the left.
            var layout = new StringBuilder("300,600,0;");
            for (int i = 1; i < 54; i++)
                layout.Append(722 + 102 * (i % 6)).Append(',').Append(142 + 102 * (i / 6)).Append(",1;");
            game.Player.Data["watchmaker_data"] = layout.ToString();
            game.Tap(420, 433, 400);
            Drag(game, "puzzle_01", 44 + 722, 151 + 142);
            game.Run(550);
            Assert.True(game.Player.Data.ContainsKey("watchmaker_open"));
            game.Tap(1024, 716, 350);
            game.Tap("watchmaker_open");
            Assert.Contains("item_arrow", game.Player.Items);
            Assert.True(game.Player.Data.ContainsKey("watchmaker_win"));
        }
    }
}
