/*
 * Covers the room's own hotspots: the intro and final comics, the medal, safe, lamp, suitcase and
 * lever, and the sprites the room shows once a puzzle elsewhere is won. Most tests start with
 * volatile_first_start set so that play opens straight onto the room. They open a hotspot by
 * tapping room coordinates, seed Player.Data to set up each case, and check data keys, inventory
 * and drawn sprites. Float assertions use precision 0, so positions are compared after rounding.
 */
using DORRATRO.BusinessLogic;
using DORRATRO.BusinessLogic.MiniGames;
using RunMobile.Utility;
using Xunit;

namespace DORRATRO.Tests
{
    /// <summary>
    /// The room's own puzzles and reactions. On this screen the room is drawn at scale 1 from the
    /// top-left corner, so its hotspots are tapped at the room's coordinates.
    /// </summary>
    public class RoomTests
    {
        [Fact]
        public void Play_OpensTheRoomUnderTheIntroComicOnlyTheFirstTime()
        {
            var game = new TestGame();
            game.Play();
            Assert.IsType<BaseComics>(game.Top);
            // A fresh game has no keys, so Play shows the intro comic and sets
            // volatile_first_start itself.
            Assert.True((bool)game.Player.Data["volatile_first_start"]);

            game.Run(2000);
            Assert.NotNull(game.Drawn("comix_main_back"));
            // While the comic plays, the inventory panel is drawn at y 1536.
            Assert.Equal(1536f, game.Drawn("inventory_panel").Y, 0);
            game.Tap(1024, 768, 1100);
            Assert.IsType<Scene>(Assert.Single(game.Game.Windows.List));
            Assert.Equal("music_ambient", GameSound.Music);

            // After a key press and a short run, a second Play must go straight to the room,
            // because volatile_first_start is already set.
            game.Game.OnKey(2, true);
            game.Run(50);
            game.Play();
            Assert.IsType<Scene>(Assert.Single(game.Game.Windows.List));
        }

        [Fact]
        public void Medal_GivesTheFridgeMagnet()
        {
            var game = new TestGame("volatile_first_start");
            game.Play();
            game.Tap(297, 587, 400);
            game.Tap("medal_magnet");
            Assert.Contains("item_magnet_03", game.Player.Items);
            Assert.True(game.Player.Data.ContainsKey("medal_win"));
        }

        [Fact]
        public void Safe_OpensOnlyOnItsCombinationAndGivesTheRazor()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.Data["safe_number_0"] = 5;
            game.Player.Data["safe_number_1"] = 2;
            game.Player.Data["safe_number_2"] = 6;
            game.Play();
            game.Tap(777, 610, 400);

            // Seeded dials 5, 2, 6 are one tap away from the combination. Tapping safe_numbers#6
            // must not open the safe or show the razor; only safe_numbers#7 does.
            game.Tap("safe_numbers#6");
            Assert.False(game.Player.Data.ContainsKey("safe_open"));
            Assert.Null(game.Drawn("safe_razor"));

            game.Tap("safe_numbers#7");
            Assert.True(game.Player.Data.ContainsKey("safe_open"));
            game.Tap("safe_razor");
            Assert.Contains("item_razor", game.Player.Items);
        }

        [Fact]
        public void Lamp_FitsTheLampAndTheRoomOpensTheCage()
        {
            var game = new TestGame("volatile_first_start");
            game.Player.AddItem("item_lamp", -1, -1);
            game.Play();
            game.Tap(1219, 641, 400);
            game.Drop("item_lamp", "lamp_back");
            Assert.DoesNotContain("item_lamp", game.Player.Items);
            Assert.NotNull(game.Drawn("lamp_lamp"));

            // The cage opens, and the room draws the lamp light and the cage magnet, only after
            // the lamp pop-up closes, not when the lamp is fitted.
            game.Tap("close_button", 700);
            Assert.True(game.Player.Data.ContainsKey("cage_open"));
            Assert.NotNull(game.Drawn("main_lamp_light"));
            Assert.NotNull(game.Drawn("cage_magnet_main"));
        }

        [Fact]
        public void Suitcase_StaysShutUntilTheChessBoxIsOpenThenGivesWayToFinal()
        {
            var game = new TestGame("volatile_first_start");
            game.Play();
            game.Tap(1024, 844, 400);
            game.Tap("suitcase_lock");
            Assert.IsType<Suitcase>(game.Top);
            Assert.False(game.Player.Data.ContainsKey("suitcase_open"));

            // chess_win is read on the next tap, so setting it mid-test changes the outcome of the
            // same tap. The 1100 ms run covers the move to the Final window.
            game.Player.Data["chess_win"] = true;
            game.Tap("suitcase_lock", 1100);
            Assert.IsType<Final>(game.Top);
            Assert.True(game.Player.Data.ContainsKey("suitcase_open"));
        }

        [Fact]
        public void Lever_PulledDownRevealsThePainting()
        {
            // medallion_win and lever_fused are the starting keys that let the lever be pulled.
            var game = new TestGame("volatile_first_start", "medallion_win", "lever_fused");
            game.Play();
            game.Tap(1331, 635, 400);
            game.Tap("lever_up");
            Assert.True(game.Player.Data.ContainsKey("lever_win"));
            Assert.Null(game.Drawn("lever_up"));
            Assert.NotNull(game.Drawn("lever_down"));

            // Closing the pop-up and running 1700 ms lets the room bring the painting down to y
            // 490 and set painting_shown.
            game.Tap("close_button", 1700);
            Assert.True(game.Player.Data.ContainsKey("painting_shown"));
            Assert.Equal(490f, game.Drawn("main_painting").Y, 0);
            Assert.NotNull(game.Drawn("lever_1"));
            Assert.Null(game.Drawn("lever_2"));
        }

        [Theory]
        [InlineData("radio_win", "medallion_shown", "main_medallion", 33, 65)]
        [InlineData("tv_win", "truck_shown", "main_truck", 248, 1157)]
        public void Room_ShowsWhatAPuzzleWon(string win, string shown, string sprite, float x, float y)
        {
            var game = new TestGame("volatile_first_start", win);
            game.Play();
            // Starting with only the win key, the room sets the matching shown key on its own
            // during the 1200 ms run and places the sprite. For example, radio_win gives
            // main_medallion at 33, 65.
            game.Run(1200);
            Assert.True(game.Player.Data.ContainsKey(shown));
            Assert.Equal(x, game.Drawn(sprite).X, 0);
            Assert.Equal(y, game.Drawn(sprite).Y, 0);
        }

        [Fact]
        public void GameOver_ShowsTheFinalComicThenTheMenu()
        {
            // game_over with final_open makes Play show the final comic instead of the room, even
            // though volatile_first_start is set.
            var game = new TestGame("volatile_first_start", "game_over", "final_open");
            game.Player.AddItem("item_scissor", -1, -1);
            game.Play();
            Assert.IsType<BaseComics>(game.Top);
            game.Run(2000);
            Assert.NotNull(game.Drawn("comix_final_en_back"));
            game.Tap(1024, 768, 1100);
            // Ending the comic resets the run: it leaves the main menu as the only window, clears
            // game_over, final_open and the inventory, and keeps volatile_first_start.
            Assert.IsType<MainMenu>(Assert.Single(game.Game.Windows.List));
            Assert.False(game.Player.Data.ContainsKey("game_over"));
            Assert.False(game.Player.Data.ContainsKey("final_open"));
            Assert.Empty(game.Player.Items);
            Assert.True(game.Player.Data.ContainsKey("volatile_first_start"));
        }
    }
}
