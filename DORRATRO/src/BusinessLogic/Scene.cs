/*
 * Builds and runs the main room of the game: a background window that shows props and opens puzzle
 * windows from touch hotspots, all driven by flags kept in the player's Data dictionary. LoadScene
 * registers the shared sprite atlases and animations on its first call and then constructs the
 * room, whose constructor reads the flags to decide which props start revealed or hidden. Touches
 * either reach a hotspot, which pushes a mini-game window onto the controller's window list, or
 * hit a revealed prop sprite that opens its own window. Each Update turns new flags set by those
 * windows into visible changes, the intro and final comics, and the music.
 */
using RunMobile.Utility;
using OpenTK.Graphics;
using OpenTK.Graphics.ES20;
using RunMobile.UI;
using Android.Media;
using DORRATRO.BusinessLogic.MiniGames;

namespace DORRATRO.BusinessLogic
{
	public class Scene: Window
	{
        /// <summary>
        /// Static, so the registration block in LoadScene runs once for the whole process, not once
        /// per room built.
        /// </summary>
        private static bool s_registered = false;

        private readonly PlayerBase m_player;

        private WindowObject m_cage;
        private WindowObject m_cageEmpty;
        private WindowObject m_cageMagnet;
        private WindowObject m_painting;
        private WindowObject m_leverUp;
        private WindowObject m_leverDown;
        private WindowObject m_medallion;
        private WindowObject m_truck;
        private WindowObject m_boardOpen;
        private WindowObject m_lampLight;

        private DummyObject m_suitcaseGame;
        private DummyObject m_cageGame;

        /// <summary>
        /// True only until the first Update, which shows the intro comic and clears it.
        /// </summary>
        private bool m_intro;

        public Scene(GameController controller, PlayerBase player, SpriteBase sprite)
            : base(controller, sprite, WindowFlags.Button)
        {
            m_player = player;
            // MainMenu sets "volatile_first_start" only after building the scene, so the first
            // Play of a device opens the room under the intro comic.
            m_intro = !m_player.Data.ContainsKey("volatile_first_start");

            // Shifts the room only when the scaled background is taller than the screen, e.g.
            // screen 1000 and scaled height 1300 give (int)(-300 * .66) = -198, then -198 / 2 =
            // -99 as the new Y; the division is on an int, so odd values round toward zero.
            if (controller.ScreenHeight < sprite.Size.Y * Scale)
            {
                Position = new Vector2(Position.X, (int)((controller.ScreenHeight - sprite.Size.Y * Scale) * .66f) / 2);
            }

            var tvLight = controller.CreateSprite("tv_light", new Vector2(530, 540));
            tvLight.Blink(4000);
            AddChild(new WindowObject(this, tvLight));

            // The lever and painting share the painting_shown flag: raised lever and lowered
            // painting at y 490 once it is set, otherwise lowered lever and painting at y 264
            // under the cover added next.
            var painting_shown = m_player.Data.ContainsKey("painting_shown");
            m_leverUp = new WindowObject(this, controller.CreateSprite("lever_1", new Vector2(1365, 630)));
            m_leverUp.Visible = painting_shown;
            AddChild(m_leverUp);
            m_leverDown = new WindowObject(this, controller.CreateSprite("lever_2", new Vector2(1365, 591)));
            m_leverDown.Visible = !painting_shown;
            AddChild(m_leverDown);
            m_painting = new WindowObject(this, controller.CreateSprite("main_painting", painting_shown ? new Vector2(906, 490) : new Vector2(906, 264)));
            AddChild(m_painting);
            AddChild(new WindowObject(this, controller.CreateSprite("painting_cover", new Vector2(906, 254))));

            // The full cage, the empty cage and the magnet share one position with a horizontal
            // pivot shift of .5, so all three are centred on x 1024 and swap in place as the cage
            // state changes.
            m_cage = new WindowObject(this, controller.CreateSprite("cage", new Vector2(1024, 0)));
            m_cage.Sprite.PivotShift = new Vector2(.5f, 0);
            m_cage.Visible = !m_player.Data.ContainsKey("cage_open");
            AddChild(m_cage);
            m_cageEmpty = new WindowObject(this, controller.CreateSprite("cage_empty", new Vector2(1024, 0)));
            m_cageEmpty.Sprite.PivotShift = new Vector2(.5f, 0);
            m_cageEmpty.Visible = m_player.Data.ContainsKey("cage_open");
            AddChild(m_cageEmpty);
            m_cageMagnet = new WindowObject(this, controller.CreateSprite("cage_magnet_main", new Vector2(1024, 0)));
            m_cageMagnet.Sprite.PivotShift = new Vector2(.5f, 0);
            // The magnet shows only between opening the cage and winning its game, the same rule
            // OpenCage and Update apply later.
            m_cageMagnet.Visible = m_player.Data.ContainsKey("cage_open") && !m_player.Data.ContainsKey("cage_win");
            AddChild(m_cageMagnet);

            var medallion_shown = m_player.Data.ContainsKey("medallion_shown");
            // The medallion starts above the top edge at y -215 until shown; ShowMedallion slides
            // it to the same (33, 65) used here when the flag is already set.
            m_medallion = new WindowObject(this, controller.CreateSprite("main_medallion", medallion_shown ? new Vector2(33, 65) : new Vector2(33, -215)));
            AddChild(m_medallion);
            AddChild(new WindowObject(this, controller.CreateSprite("main_curtain_cap", new Vector2(32, 0))));

            var truck_shown = m_player.Data.ContainsKey("truck_shown");
            // The truck waits off the left edge at x -360; ShowTruck later moves it to (248,
            // 1157).
            m_truck = new WindowObject(this, controller.CreateSprite("main_truck", truck_shown ? new Vector2(248, 1157) : new Vector2(-360, 1157)));
            AddChild(m_truck);

            m_boardOpen = new WindowObject(this, controller.CreateSprite("main_open_board", new Vector2(871, 1002)));
            m_boardOpen.Visible = m_player.Data.ContainsKey("board_open");
            AddChild(m_boardOpen);

            m_lampLight = new WindowObject(this, controller.CreateSprite("main_lamp_light", new Vector2(1134, 509)));
            m_lampLight.Visible = m_player.Data.ContainsKey("lamp_put");
            AddChild(m_lampLight);

            // Each call below adds a rectangular hotspot at the given point and size whose factory
            // builds that puzzle's window when touched.
            AddMiniGame(new Vector2(32, 972), new Vector2(200, 114), (c, p, point) => { return new Chess(c, p, point); });
            AddMiniGame(new Vector2(880, 1008), new Vector2(194, 238), (c, p, point) => { return new MiniGames.Board(c, p, point); });
            AddMiniGame(new Vector2(1370, 693), new Vector2(143, 102), (c, p, point) => { return new MiniGames.Radio(c, p, point); });
            AddMiniGame(new Vector2(1296, 595), new Vector2(70, 80), (c, p, point) => { return new Lever(c, p, point); });
            AddMiniGame(new Vector2(646, 906), new Vector2(212, 158), (c, p, point) => { return new ShoeBox(c, p, point); });
            AddMiniGame(new Vector2(612, 654), new Vector2(135, 213), (c, p, point) => { return new MiniGames.Tv(c, p, point); });
            AddMiniGame(new Vector2(420, 858), new Vector2(128, 92), (c, p, point) => { return new MiniGames.HanoiTower(c, p, point); });
            AddMiniGame(new Vector2(126, 731), new Vector2(230, 210), (c, p, point) => { return new ShoeShelf(c, p, point); });
            AddMiniGame(new Vector2(375, 312), new Vector2(91, 242), (c, p, point) => { return new Watchmaker(c, p, point); });
            AddMiniGame(new Vector2(1166, 966), new Vector2(350, 300), (c, p, point) => { return new MiniGames.Aquarium(c, p, point); });
            AddMiniGame(new Vector2(1177, 573), new Vector2(85, 137), (c, p, point) => { return new MiniGames.Lamp(c, p, point); });
            AddMiniGame(new Vector2(492, 492), new Vector2(90, 90), (c, p, point) => { return new MiniGames.Clock(c, p, point); });
            AddMiniGame(new Vector2(744, 548), new Vector2(66, 124), (c, p, point) => { return new MiniGames.Safe(c, p, point); });
            AddMiniGame(new Vector2(1795, 593), new Vector2(138, 303), (c, p, point) => { return new MiniGames.Fridge(c, p, point); });

            // The cage hotspot is kept so OpenCage can enable it; until the cage_open flag is set
            // it is disabled.
            m_cageGame = AddMiniGame(new Vector2(958, 240), new Vector2(147, 155), (c, p, point) => { return new Cage(c, p, point); });
            m_cageGame.Enabled = m_player.Data.ContainsKey("cage_open");
            AddMiniGame(new Vector2(57, 553), new Vector2(93, 175), (c, p, point) => { return new Vase(c, p, point); });
            AddMiniGame(new Vector2(1573, 768), new Vector2(184, 122), (c, p, point) => { return new GlobeBox(c, p, point); });
            AddMiniGame(new Vector2(1642, 908), new Vector2(252, 192), (c, p, point) => { return new Caret(c, p, point); });
            AddMiniGame(new Vector2(267, 557), new Vector2(60, 60), (c, p, point) => { return new Medal(c, p, point); });
            AddMiniGame(new Vector2(1527, 400), new Vector2(85, 105), (c, p, point) => { return new Scarecrow(c, p, point); });
            // The suitcase hotspot picks its puzzle once, here, so after suitcase_open is set it
            // opens Final only in a room built after that.
            if (player.Data.ContainsKey("suitcase_open"))
            {
                m_suitcaseGame = AddMiniGame(new Vector2(922, 807), new Vector2(205, 75), (c, p, point) => { return new Final(c, p, point); });
            }
            else
            {
                m_suitcaseGame = AddMiniGame(new Vector2(922, 807), new Vector2(205, 75), (c, p, point) => { return new Suitcase(c, p, point); });
            }
        }

        /// <summary>
        /// Registration must come before the constructor call below, since the constructor creates
        /// sprites from these atlases.
        /// </summary>
        public static Scene LoadScene(GameController controller, string file, PlayerBase player)
        {
            if (!s_registered)
            {
                s_registered = true;

                controller.RegisterSpriteAtlas("scene");
                controller.RegisterSpriteAtlas("main_add");
                controller.RegisterSpriteAtlas("misc");
                controller.RegisterSpriteAtlas("chess_main");
                controller.RegisterSpriteAtlas("board_floor");
                controller.RegisterSpriteAtlas("medallion_main");
                controller.RegisterSpriteAtlas("caret_main");
                controller.RegisterSpriteAtlas("tv_main");
                controller.RegisterSpriteAtlas("hanoi_main");
                controller.RegisterSpriteAtlas("watchmaker_main");
                controller.RegisterSpriteAtlas("watchmaker_add");
                controller.RegisterSpriteAtlas("shoe_box_main");
                controller.RegisterSpriteAtlas("shoe_box_open");
                controller.RegisterSpriteAtlas("shoe_shelf_main");
                controller.RegisterSpriteAtlas("shoe_shelf_add");
                controller.RegisterSpriteAtlas("radio_main");
                controller.RegisterSpriteAtlas("painting_main");
                controller.RegisterSpriteAtlas("aquarium_main");
                controller.RegisterSpriteAtlas("suitcase_main");
                controller.RegisterSpriteAtlas("lamp_main");
                controller.RegisterSpriteAtlas("clock_main");
                controller.RegisterSpriteAtlas("cage_main");
                controller.RegisterSpriteAtlas("safe_main");
                controller.RegisterSpriteAtlas("fridge_main");
                controller.RegisterSpriteAtlas("fridge_add");
                controller.RegisterSpriteAtlas("final_main");
                controller.RegisterSpriteAtlas("final_add");
                controller.RegisterSpriteAtlas("comix_final_en");
                controller.RegisterSpriteAtlas("comix_half");
                controller.RegisterSpriteAtlas("help_aquarium_hanoi");
                controller.RegisterSpriteAtlas("help_chess_final");
                controller.RegisterSpriteAtlas("help_radio_golf");
                controller.RegisterSpriteAtlas("help_shoe_box_shelf");
                controller.RegisterSpriteAtlas("help_watchmaker_painting");
                
                // Subdivisions and animations refer to atlases by name, so they follow the atlas
                // block; e.g. suitcase_key draws from painting_main.
                controller.RegisterSpriteSubdivision("painting_picture", 0, 0, 0, 7, 6);
                controller.RegisterSpriteSubdivision("fish_1", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_2", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_3", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_4", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_5", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_6", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_7", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_8", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_9", 0, 0, 1, 20, 1);
                controller.RegisterSpriteSubdivision("fish_10", 0, 0, 1, 20, 1);

                // Each animation is preceded by a template of the same name.
                controller.RegisterSpriteTemplate("tv_spark");
                controller.RegisterSpriteAnimation("tv_spark", 0, "tv_main", "tv_spark", 16, 16f);
                controller.RegisterSpriteTemplate("final_coins");
                controller.RegisterSpriteAnimation("final_coins", 0, "final_main", "final_coins", 12, 0f, .5f, .5f);
                controller.RegisterSpriteTemplate("tv_noise");
                controller.RegisterSpriteAnimation("tv_noise", 0, "tv_main", "tv_noise", 4, 14f);
                controller.RegisterSpriteTemplate("tv_anim");
                controller.RegisterSpriteAnimation("tv_anim", 0, "tv_main", "tv_anim", 16, 14f);
                controller.RegisterSpriteTemplate("tv_anim_still");
                controller.RegisterSpriteAnimation("tv_anim_still", 0, "tv_main", "tv_anim_still", 3, 10f);

                controller.RegisterSpriteTemplate("watchmaker_cut");
                controller.RegisterSpriteAnimation("watchmaker_cut", 0, "watchmaker_main", "watchmaker_cut", 6, 16f);
                controller.RegisterSpriteTemplate("aquarium_bubbles");
                controller.RegisterSpriteAnimation("aquarium_bubbles", 0, "aquarium_main", "aquarium_bubbles", 10, 10f, .5f, .95f);
                controller.RegisterSpriteTemplate("suitcase_key");
                controller.RegisterSpriteAnimation("suitcase_key", 0, "painting_main", "suitcase_key", 4, 12f);
                controller.RegisterSpriteTemplate("safe_numbers");
                controller.RegisterSpriteAnimation("safe_numbers", 0, "safe_main", "safe_numbers", 10);
                controller.RegisterSpriteTemplate("fridge_anim");
                controller.RegisterSpriteAnimation("fridge_anim", 0, "fridge_add", "fridge_anim", 5, 15f, .5f, .5f);
                controller.RegisterSpriteTemplate("fridge_flame");
                controller.RegisterSpriteAnimation("fridge_flame", 0, "fridge_add", "fridge_flame", 10, 18f);
            }

            // The background sprite at the origin becomes the room window's own sprite, whose
            // height drives the fit check in the constructor.
            return new Scene(controller, player, controller.CreateSprite("background", new Vector2(0f, 0f)));
        }

        /// <summary>
        /// Exposes the player whose Data flags this room reads and writes.
        /// </summary>
        public PlayerBase Player
        {
            get { return m_player; }
        }

        /// <summary>
        /// Factory for a puzzle window, given the controller, the player and the touch point.
        /// </summary>
        private delegate BaseMiniGame ConstructMiniGameDelegate(GameController controller, PlayerBase player, Vector2 point);

        /// <summary>
        /// Returns the hotspot so callers can keep it, as with the cage and suitcase, to enable it
        /// or hold a reference.
        /// </summary>
        private DummyObject AddMiniGame(Vector2 point, Vector2 size, ConstructMiniGameDelegate constructor)
        {
            var game = new DummyObject(this, point, size);
            game.OnTouch += (x, y, press, unpress, pointer) =>
                {
                    // Opens only on release and only with no item in hand, so a press alone or a
                    // touch while carrying an item does not open the puzzle.
                    if (unpress && m_player.CurrentItem == null)
                    {
                        // The new window goes onto the controller's list, making the window count
                        // greater than one so Update holds back the room reactions until it
                        // closes.
                        Controller.Windows.Add(constructor((GameController)Controller, m_player, new Vector2(x, y)));
                    }
                };
            AddChild(game);
            return game;
        }

        /// <summary>
        /// Picks the track other than the one named: "music_game" gives "music_ambient", and any
        /// other value, null included, gives "music_game"; the method passes itself as the second
        /// argument of PlayMusic.
        /// </summary>
        public void NextMusic(string last)
        {
            GameSound.PlayMusic(last == "music_game" ? "music_ambient" : "music_game", NextMusic);
        }

        /// <summary>
        /// Children get the touch first through the base call; the three revealed props below are
        /// checked only when no child handled it.
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (base.Touch(x, y, press, unpress, pointer))
            {
                return true;
            }

            // The painting, medallion and truck have no hotspot of their own; they open their
            // windows by hit-testing their sprites, and only after their flags are set.
            if (m_player.Data.ContainsKey("painting_shown"))
            {
                if (unpress && m_player.CurrentItem == null && m_painting.Sprite.HitTest(x, y))
                {
                    Controller.Windows.Add(new Painting((GameController)Controller, m_player, new Vector2(x, y)));
                    return true;
                }
            }
            // Here the hit test is part of the outer check, so a press on the medallion without
            // release falls through to the truck test and then returns false.
            if (m_player.Data.ContainsKey("medallion_shown") && m_medallion.Sprite.HitTest(x, y))
            {
                if (unpress && m_player.CurrentItem == null)
                {
                    Controller.Windows.Add(new Medallion((GameController)Controller, m_player, new Vector2(x, y)));
                    return true;
                }
            }
            if (m_player.Data.ContainsKey("truck_shown") && m_truck.Sprite.HitTest(x, y))
            {
                if (unpress && m_player.CurrentItem == null)
                {
                    Controller.Windows.Add(new Truck((GameController)Controller, m_player, new Vector2(x, y)));
                    return true;
                }
            }

            // False tells the caller the touch was not used by this room.
            return false;
        }

        public override bool Update()
        {
            // As in the menu: a resume asks for the music again, once.
            if (m_player.Data.ContainsKey("continue_music"))
            {
                m_player.Data.Remove("continue_music");
                NextMusic(null);
            }
            // PlayMusic(null, null) is called before the comic opens; when the comic closes,
            // RealIntro starts the next track.
            if (m_intro)
            {
                m_intro = false;
                GameSound.PlayMusic(null, null);
                ShowComics("comix_main", "comix_main_text_1", "comix_main_text_2", "comix_main_text_3").OnClose += RealIntro;
            }
            // Progress made in a puzzle shows in the room once the player is back in it, so each
            // reaction waits until the room is the only window and then runs once.
            if (Controller.Windows.Count == 1)
            {
                // Setting painting_shown before the slide makes this run once; the same guard
                // pattern holds for the medallion and truck below.
                if (m_player.Data.ContainsKey("lever_win") && !m_player.Data.ContainsKey("painting_shown"))
                {
                    m_player.Data["painting_shown"] = true;
                    m_leverUp.Visible = true;
                    m_leverDown.Visible = false;
                    ShowPainting();
                }
                if (m_player.Data.ContainsKey("radio_win") && !m_player.Data.ContainsKey("medallion_shown"))
                {
                    m_player.Data["medallion_shown"] = true;
                    ShowMedallion();
                }
                if (m_player.Data.ContainsKey("tv_win") && !m_player.Data.ContainsKey("truck_shown"))
                {
                    m_player.Data["truck_shown"] = true;
                    ShowTruck();
                }
                // OpenCage sets cage_open, which stops this branch from running again; the lamp
                // light matches the constructor, where lamp_put alone makes it visible.
                if (m_player.Data.ContainsKey("lamp_put") && !m_player.Data.ContainsKey("cage_open"))
                {
                    m_lampLight.Visible = true;
                    OpenCage();
                }
                // The magnet taken in the cage leaves the room's picture too.
                m_cageMagnet.Visible &= !m_player.Data.ContainsKey("cage_win");
                // The board opened by the nail puller shows at once too.
                m_boardOpen.Visible |= m_player.Data.ContainsKey("board_open");
                // Final sets the key once; after the comic the finished game is wiped and the room
                // closes to the menu.
                if (m_player.Data.ContainsKey("game_over"))
                {
                    // The key is removed before the comic opens so the comic is not shown again on
                    // the next Update; on close the player is cleared and the room removed.
                    m_player.Data.Remove("game_over");
                    ShowComics("comix_final_en", "comix_final_en_text_1", "comix_final_en_text_2").OnClose += () => { Reset(); Remove(); };
                }
            }
            return base.Update();
        }

        /// <summary>
        /// Hides the UI, pushes the comic window at a fixed point and returns it so callers can
        /// attach OnClose; while it is open the window count blocks the room reactions in Update.
        /// </summary>
        private BaseComics ShowComics(string prefix, params string[] textSprites)
        {
            var ctr = (GameController)Controller;
            ctr.HideUI(300);
            var comics = new BaseComics(ctr, m_player, prefix, new Vector2(541, 1236), textSprites);
            Controller.Windows.Add(comics);
            return comics;
        }

        /// <summary>
        /// Slides the painting to the lowered spot used by the constructor for a shown painting;
        /// the lever is switched by the caller.
        /// </summary>
        private void ShowPainting()
        {
            m_painting.Move(new Vector2(906, 490), 1000);

            GameSound.PlaySound("chain_elephant");
        }

        private void ShowMedallion()
        {
            m_medallion.Move(new Vector2(33, 65), 1000);

            GameSound.PlaySound("chaine_medallion");
        }

        /// <summary>
        /// Uses the same sound as the medallion reveal.
        /// </summary>
        private void ShowTruck()
        {
            m_truck.Move(new Vector2(248, 1157), 1000);

            GameSound.PlaySound("chaine_medallion");
        }

        /// <summary>
        /// Puts the room in the same state the constructor builds for cage_open: the empty cage and
        /// magnet show and the cage hotspot is enabled; Update then hides the magnet in the same
        /// pass if cage_win is already set.
        /// </summary>
        private void OpenCage()
        {
            m_player.Data["cage_open"] = true;
            m_cage.Visible = false;
            m_cageEmpty.Visible = true;
            m_cageMagnet.Visible = true;
            m_cageGame.Enabled = true;
        }

        /// <summary>
        /// Undoes the HideUI from ShowComics with the same value and starts music with "music_game"
        /// as the last track, so NextMusic plays "music_ambient" first.
        /// </summary>
        private void RealIntro()
        {
            var ctr = (GameController)Controller;
            ctr.ShowUI(300);
            NextMusic("music_game");
        }

#pragma warning disable 0414

        /// <summary>
        /// Called only from the final comic's close handler, just before the room removes itself.
        /// </summary>
        private void Reset()
        {
            m_player.Clear();
        }
#pragma warning restore 0414
    }
}
