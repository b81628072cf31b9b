/*
 * Runs a board puzzle. Once "vase_win" is set in the player data and the current item is
 * "item_naildrawer", tapping the board plays an animated chain that pulls the nail and reveals the
 * open board with a knob; tapping the knob with no item in hand awards "item_knob_tv". Progress is
 * kept in Player.Data under "board_open" and "board_win", which the constructor reads to rebuild
 * the matching state. The opening chain runs OpenBoard, DrawNail, DoDrawNail, ShowBoard,
 * DoShowBoard and HideMisc through move callbacks and delayed actions, with input off until
 * DoShowBoard.
 */
using RunMobile.UI;
using RunMobile.Utility;
using Color = RunMobile.UI.Color;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class Board : BaseMiniGame
    {
        private WindowObject m_nail;
        private WindowObject m_nailCap;
        private WindowObject m_nailDrawerFar;
        private WindowObject m_nailDrawerNear;
        private WindowObject m_boardOpenPart1;
        private WindowObject m_boardOpenPart2;
        private WindowObject m_knob;

        public Board(GameController controller, PlayerBase player, Vector2 startPosition) :
            base(controller, controller.CreateSprite("board_back", startPosition), player)
        {
            // An already opened board gets only the open parts; the nail, cover and drawer objects
            // stay null and are never used on that path.
            if (Player.Data.ContainsKey("board_open"))
            {
                m_boardOpenPart1 = new WindowObject(this, controller.CreateSprite("board_open_p1", new Vector2(48, 200)));
                AddChild(m_boardOpenPart1);
                m_boardOpenPart2 = new WindowObject(this, controller.CreateSprite("board_open_p2", new Vector2(150, 414)));
                AddChild(m_boardOpenPart2);
            }
            else
            {
                // The drawer halves start hidden, with the far half added before the nail and
                // cover and the near half after them.
                m_nailDrawerFar = new WindowObject(this, controller.CreateSprite("board_naildrawer_far", new Vector2(1022, 606)));
                m_nailDrawerFar.Sprite.PivotShift = new Vector2(0.87f, 0.973f);
                m_nailDrawerFar.Visible = false;
                AddChild(m_nailDrawerFar);

                m_nail = new WindowObject(this, controller.CreateSprite("board_nail", new Vector2(904, 554)));
                m_nail.Sprite.PivotShift = new Vector2(2.45556f, 1.06f);
                AddChild(m_nail);

                m_nailCap = new WindowObject(this, controller.CreateSprite("board_cover", new Vector2(706, 520)));
                AddChild(m_nailCap);

                m_nailDrawerNear = new WindowObject(this, controller.CreateSprite("board_naildrawer_near", new Vector2(1022, 606)));
                m_nailDrawerNear.Sprite.PivotShift = new Vector2(0.5f, 1f);
                m_nailDrawerNear.Visible = false;
                AddChild(m_nailDrawerNear);

                // The open parts are created hidden here and faded in by DoShowBoard.
                m_boardOpenPart1 = new WindowObject(this, controller.CreateSprite("board_open_p1", new Vector2(48, 200)));
                m_boardOpenPart1.Visible = false;
                AddChild(m_boardOpenPart1);

                m_boardOpenPart2 = new WindowObject(this, controller.CreateSprite("board_open_p2", new Vector2(150, 414)));
                m_boardOpenPart2.Visible = false;
                AddChild(m_boardOpenPart2);
            }

            // The knob exists until the game is won and shows only once the board is open; Touch
            // relies on this, since it returns before touching the knob when "board_win" is set.
            if (!Player.Data.ContainsKey("board_win"))
            {
                m_knob = new WindowObject(this, controller.CreateSprite("board_knob", new Vector2(566, 464)));
                m_knob.Visible = Player.Data.ContainsKey("board_open");
                AddChild(m_knob);
            }
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            bool result = base.Touch(x, y, press, unpress, pointer);

            if (result) return true;

            // A won board ignores touches.
            if (Player.Data.ContainsKey("board_win")) return false;

            if (Player.Data.ContainsKey("board_open"))
            {
                // With an item in hand the knob is not taken.
                if (Player.CurrentItem != null) return false;
                if (unpress && m_knob.Sprite.HitTest(x,y))
                {
                    CompleteGame(x,y);
                    return true;
                }
                return false;
            }

            // Opening needs a release on the board, the vase game won and the nail drawer as the
            // current item.
            if (unpress && Sprite.HitTest(x, y) &&
                Player.Data.ContainsKey("vase_win") && Player.CurrentItem == "item_naildrawer")
            {
                OpenBoard();
                return true;
            }

            return false;
        }

       

        /// <summary>
        /// Saves the win first, then drops the knob and gives the reward at the touch point.
        /// </summary>
        private void CompleteGame(float x, float y)
        {
            Player.Data["board_win"] = true;
            m_knob.Visible = false;
            m_knob.Remove();
            Player.AddItem("item_knob_tv", x, y);
        }

        private void OpenBoard()
        {
            // Input stays off until DoShowBoard turns it back on.
            Controlling = false;

            // The flag is saved and the item consumed before the animation, so a board rebuilt
            // later comes up open.
            Player.Data["board_open"] = true;
            Player.RemoveItem("item_naildrawer");

            m_nailDrawerNear.Visible = true;
            m_nailDrawerFar.Visible = true;

            m_nailDrawerFar.Move(new Vector2(910, 554), 250);
            // Both halves slide in over 250; only the near half's move triggers the next step.
            m_nailDrawerNear.Move(new Vector2(910, 554), 250, DrawNail);
        }

        private void DrawNail()
        {
            // Waits 500 before pulling the nail.
            Controller.AddAction(new SimpleAction(DoDrawNail, 500));
        }

        private void DoDrawNail()
        {
            GameSound.PlaySound("naildrawer");

            m_nail.Rotate(45, 250);

            m_nailDrawerNear.Rotate(45, 350);
            m_nailDrawerFar.Rotate(45, 350);

            // Nail and drawer tilt and slide out together, and the near half's move again triggers
            // the next step.
            m_nail.Move(new Vector2(1010, 544), 350);
            m_nailDrawerFar.Move(new Vector2(1010, 544), 350);
            m_nailDrawerNear.Move(new Vector2(1010, 544), 350, ShowBoard);
        }

        private void ShowBoard()
        {
            Controller.AddAction(new SimpleAction(DoShowBoard, 500));
        }

        private void DoShowBoard()
        {
            // The cover is hidden at once, the board parts and knob fade in over 500, and the nail
            // pieces fade out over 1000 and are hidden by HideMisc after that.
            m_nailCap.Visible = false;

            m_boardOpenPart1.Sprite.FadeIn(500);
            m_boardOpenPart1.Visible = true;
            m_boardOpenPart2.Sprite.FadeIn(500);
            m_boardOpenPart2.Visible = true;

            m_knob.Visible = true;
            m_knob.Sprite.FadeIn(500);

            m_nail.Sprite.Fade(1000);
            m_nailDrawerFar.Sprite.Fade(1000);
            m_nailDrawerNear.Sprite.Fade(1000);

            Controller.AddAction(new SimpleAction(HideMisc, 1000));

            Controlling = true;
        }

        private void HideMisc()
        {
            m_nail.Visible = false;
            m_nailDrawerFar.Visible = false;
            m_nailDrawerNear.Visible = false;
        }
    }
}
