// The game through its Android start (MainActivity, GLView) in the host: saved progress, the Back key, and the menu's and puzzles' paths that pay.
using System.Linq;
using DORRATRO.BusinessLogic;
using play.billing.v3;
using RunMobile.Utility;
using Xunit;

namespace DORRATRO.Tests
{
    public class AndroidTests
    {
        [Fact]
        public void ProgressSavedByTheViewComesBackAfterARestart()
        {
            // The view is given a Wait after each change to Player.Data so its save has run before
            // the next step. Removing radio_on after it was saved lets the restart show that a
            // removal reaches the saved store too, not only additions and changes.
            using var app = new App();
            var player = app.Game.Player;
            player.Data["tv_channel"] = 3;
            player.Data["chess_win"] = true;
            player.Data["safe_code"] = "4711";
            player.Data["radio_on"] = true;
            player.AddItem("item_king", -1, -1);
            app.Device.Wait(50);
            player.Data.Remove("radio_on");
            app.Device.Wait(50);

            // Restart gives a second App that loads from the same saved store. Both apps are
            // disposed when the test ends.
            using var again = app.Restart();

            var loaded = again.Game.Player;
            Assert.Equal(3, loaded.Data["tv_channel"]);
            Assert.Equal(true, loaded.Data["chess_win"]);
            Assert.Equal("4711", loaded.Data["safe_code"]);
            Assert.False(loaded.Data.ContainsKey("radio_on"));
            Assert.Equal(new[] { "item_king" }, loaded.Items);
            // No key that starts with system_ may reach the saved store, even though such keys
            // live in Player.Data.
            Assert.DoesNotContain(again.Saved.All.Keys, k => k.StartsWith("system_"));
        }

        [Fact]
        public void MenuOnAScreenWiderThanItsBackdropKeepsPlayAtTheBottom()
        {
            // The backdrop fills the width, so its top is cut off and its bottom is the screen's.
            using var app = new App(width: 2400, height: 1080);
            // Last takes the most recent play_button that was drawn. The range lets its bottom
            // edge sit up to 60 pixels above the 1080-pixel bottom of the screen.
            var play = RunMobile.OpenGL.GL.Instance.Drawn.Last(d => d.Name == "play_button");
            Assert.InRange(play.Y + play.Height, 1080 - 60, 1080);
        }

        [Fact]
        public void BackClosesThePopUpThenLeavesTheRoomForTheMenu()
        {
            using var app = PlayAgain();
            // A pause in the room stops the music; the resume brings it back.
            app.Device.Pause();
            app.Device.Resume();
            app.Device.Wait(100);
            Assert.Equal("music_game", GameSound.Music);
            // The tap at 1742, 1000 opens a pop-up over the room. The room and the pop-up make two
            // windows.
            app.Device.Tap(1742, 1000);
            app.Device.Wait(600);
            Assert.Equal(2, app.Game.Windows.Count);

            // The first back closes only the top window, leaving the room's Scene as the sole
            // window.
            app.Device.Command("back");
            app.Device.Wait(600);
            Assert.Equal(1, app.Game.Windows.Count);
            Assert.IsType<Scene>(app.Game.Windows[0]);

            // The second back leaves the room for the menu instead of ending the activity, so
            // Finished stays false.
            app.Device.Command("back");
            app.Device.Wait(600);
            Assert.True(app.Shows("play_button"));
            Assert.False(app.Device.Finished);
        }

        [Fact]
        public void SkipTheStoreRefusesLeavesThePuzzleUnsolved()
        {
            // With painting set, the room starts with painting_shown, which the Skip path goes
            // through.
            using var app = PlayAgain(painting: true);

            Skip(app);
            // Until keeps the app running until the condition holds. Here that is the progress
            // dialog closing, after which the store's answer has arrived.
            app.Until(() => app.Printed("dialog dismissed"));

            Assert.True(app.Printed("toast: Purchase failure"));
            // A refused purchase writes neither the puzzle's open flag nor the purchase flag.
            Assert.False(app.Game.Player.Data.ContainsKey("painting_open"));
            Assert.False(app.Game.Player.Data.ContainsKey("volatile_purchase_skip_painting"));
            // The callback got false: the help and its skip button stay open.
            Assert.True(app.Shows("skip_button"));
        }

        [Fact]
        public void SkipOfAnOwnedItemAfterARestoreRunsTheSkip()
        {
            using var app = PlayAgain(painting: true);
            // The owned product id is the package name plus ".skip_painting". The restore then
            // copies that ownership into the flag volatile_purchase_skip_painting, and the next
            // line checks it in the saved store.
            BillingService.SetOwnedItems(app.Device.Activity.PackageName + ".skip_painting");
            app.Game.MakePurchase("restore", null);
            app.Until(() => app.Printed("dialog dismissed"));
            Assert.Equal(true, app.Saved.All["volatile_purchase_skip_painting"]);

            Skip(app);

            Assert.True(app.Game.Player.Data.ContainsKey("painting_open"));
            // No failure was printed, so the skip ran from the restored flag without asking the
            // store again.
            Assert.False(app.Printed("Purchase failure"));
        }

        [Fact]
        public void RestoreWithNothingOwnedEndsItsWait()
        {
            using var app = new App();
            // owned starts as null so Until can tell "no answer yet" apart from an answer of
            // false.
            bool? owned = null;

            app.Game.MakePurchase("restore", b => owned = b);
            app.Until(() => owned != null);

            Assert.False(owned);
            // The dialog opened for the restore is closed even when nothing is owned.
            Assert.True(app.Printed("dialog dismissed: Please wait."));
        }

        [Fact]
        public void ResetKeepsSoundSettingsAndPurchases()
        {
            using var app = PlayAgain();
            // Back from the room leads to the menu, where the sound and reset buttons are drawn.
            app.Device.Command("back");
            app.Device.Wait(600);
            app.Tap("sound_button_enabled");
            app.Game.Player.Data["volatile_purchase_skip_chess"] = true;
            app.Game.Player.AddItem("item_king", -1, -1);

            // reset_button asks first, and continue_button confirms. The asserts then show that
            // items and plain progress are cleared, while system_lang, volatile_sound and the
            // purchase flag stay, both in Player.Data and in the saved store.
            app.Tap("reset_button");
            app.Tap("continue_button");

            var data = app.Game.Player.Data;
            Assert.Empty(app.Game.Player.Items);
            Assert.False(data.ContainsKey("painting_shown"));
            Assert.Equal("en", data["system_lang"]);
            Assert.Equal(false, data["volatile_sound"]);
            Assert.Equal(true, data["volatile_purchase_skip_chess"]);
            Assert.Equal(true, app.Saved.All["volatile_purchase_skip_chess"]);
            Assert.False(app.Saved.GetBoolean("volatile_sound", true));
        }

        [Fact]
        public void SoundToggleIsSavedAndReadBack()
        {
            using var app = new App();
            app.Tap("sound_button_enabled");
            Assert.False(app.Saved.GetBoolean("volatile_sound", true));
            // A new process starts with the engine's sound on.
            GameSound.SoundEnabled = GameSound.MusicEnabled = true;

            using var again = app.Restart();

            // The one saved volatile_sound value turns off both the sound and the music, and the
            // menu draws the disabled button.
            Assert.False(GameSound.SoundEnabled);
            Assert.False(GameSound.MusicEnabled);
            Assert.True(again.Shows("sound_button_disabled"));
            Assert.False(again.Shows("sound_button_enabled"));
        }

        /// <summary>A returning player (no intro comic) presses Play and is in the room.</summary>
        static App PlayAgain(bool painting = false)
        {
            var app = new App();
            // volatile_first_start marks the player as returning, so Play skips the intro comic.
            app.Game.Player.Data["volatile_first_start"] = true;
            if (painting) {
                app.Game.Player.Data["painting_shown"] = true;
            }
            // The 1500 after the tap gives the room time to replace the menu before the caller
            // continues.
            app.Tap("play_button", 1500);
            return app;
        }

        /// <summary>Opens the painting, its help, its skip button and the dialog's button.</summary>
        static void Skip(App app)
        {
            app.Tap("main_painting", 800);
            app.Tap("help_button");
            app.Tap("skip_button");
            // continue_button is the dialog's button that starts the skip's purchase. The 1000
            // lets that flow begin.
            app.Tap("continue_button", 1000);
        }
    }
}
