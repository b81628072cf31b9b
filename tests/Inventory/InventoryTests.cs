/*
 * Checks how the room's inventory bar handles items and how the player records change, driving
 * TestGame by taps, drops and raw touches and reading back the drawn sprites. An item either
 * reaches a puzzle that uses it up or returns to its slot, and Version moves only when a stored
 * value really changes.
 */
using DORRATRO.BusinessLogic;
using DORRATRO.BusinessLogic.MiniGames;
using Xunit;

namespace DORRATRO.Tests
{
    /// <summary>The inventory bar and the player's progress, as the room uses them.</summary>
    public class InventoryTests
    {
        [Fact]
        public void AnItemDroppedOnThePuzzleThatWantsItIsUsed()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.AddItem("item_radiolamp", -1, -1);
            game.Play();
            // This tap opens the radio close-up. The 400 lets it appear before the drop.
            game.Tap(1440, 740, 400);
            Assert.IsType<Radio>(game.Top);

            // The radio uses up the lamp: it sets radio_lamp_put, clears the current item, and
            // stops drawing its icon.
            game.Drop("item_radiolamp", "radio_back");
            Assert.True(game.Player.Data.ContainsKey("radio_lamp_put"));
            Assert.DoesNotContain("item_radiolamp", game.Player.Items);
            Assert.Null(game.Player.CurrentItem);
            Assert.Null(game.Drawn("item_radiolamp"));
        }

        [Fact]
        public void AnItemNobodyTakesGoesBackToItsSlot()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.AddItem("item_razor", -1, -1);
            game.Play();
            var slot = game.Drawn("item_razor");

            // Going by these calls, OnTouch takes x, y, then a press flag and a release flag. The
            // press lands 64 pixels into the slot's icon, and the next call moves without
            // releasing.
            game.Game.OnTouch(slot.X + 64, slot.Y + 64, true, false, 0);
            game.Game.OnTouch(1000, 700, false, false, 0);
            game.Run(30);
            Assert.Equal("item_razor", game.Player.CurrentItem);
            // The icon keeps the offset of the grab point. Grabbed 64 in from its left edge and
            // moved to x 1000, its left edge is drawn at 936.
            Assert.Equal(936f, game.Drawn("item_razor").X, 0);

            game.Game.OnTouch(1000, 700, false, true, 0);
            // After a release over empty room, 400 lets the icon go back, which ends at the slot's
            // original X with nothing opened.
            game.Run(400);
            Assert.Null(game.Player.CurrentItem);
            Assert.Contains("item_razor", game.Player.Items);
            Assert.Equal(slot.X, game.Drawn("item_razor").X, 0);
            Assert.IsType<Scene>(game.Top);
        }

        [Fact]
        public void AWriteOfTheSameValueIsNoChange()
        {
            var player = new PlayerBase();
            player.Data["radio_open"] = true;
            // Storing true over true leaves Version unchanged. Storing false then changes it.
            var version = player.Version;
            player.Data["radio_open"] = true;
            Assert.Equal(version, player.Version);
            player.Data["radio_open"] = false;
            Assert.NotEqual(version, player.Version);
        }
    }
}
