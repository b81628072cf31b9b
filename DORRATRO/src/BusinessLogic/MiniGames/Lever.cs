/*
 * Runs a lever panel whose progress lives in the flags "lever_fused" and "lever_win" in
 * Player.Data. Once "medallion_win" is set, releasing the fuse item over the panel stores
 * "lever_fused", shows the fuse and swaps the red light for the green one. After that, pressing
 * the raised lever with no item held sets "lever_win" and shows the lever down. The constructor
 * reads the same flags, so a panel rebuilt later shows the state already reached. Medallion and
 * Vase only pass fixed sprite ids and positions to BaseCloseUp.
 */
namespace DORRATRO.BusinessLogic.MiniGames
{
    using RunMobile.Utility;
    using RunMobile.UI;

    public class Lever : BaseMiniGame
    {
        /// <summary>
        /// Lights and fuse are built only when the fuse is not yet in, so they are null once
        /// "lever_fused" is set.
        /// </summary>
        private WindowObject m_redLight;
        private WindowObject m_greenLight;
        private WindowObject m_leverUp;
        private WindowObject m_leverDown;
        private WindowObject m_fuse;

        /// <summary>
        /// Both lever sprites are always built, whatever the flags, with only one visible at a
        /// time, so CompleteGame can swap them in either built state.
        /// </summary>
        public Lever(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("lever_back", startPosition), player)
        {
            m_leverUp = new WindowObject(this, controller.CreateSprite("lever_up", new Vector2(683.0f, 84.0f)));
            m_leverUp.Visible = true;
            AddChild(m_leverUp);
            m_leverDown = new WindowObject(this, controller.CreateSprite("lever_down", new Vector2(683.0f, 449.0f)));
            m_leverDown.Visible = false;
            AddChild(m_leverDown);
            // When fused, static copies replace the light and fuse; when already won the lever is
            // shown down.
            if (Player.Data.ContainsKey("lever_fused"))
            {
                AddChild(new WindowObject(this, controller.CreateSprite("lever_light_green", new Vector2(531.0f, 656.0f))));
                AddChild(new WindowObject(this, controller.CreateSprite("lever_fuse", new Vector2(607.0f, 360.0f))));
                if (Player.Data.ContainsKey("lever_win"))
                {
                    m_leverUp.Visible = false;
                    m_leverDown.Visible = true;
                }
            }
            else
            {
                m_redLight = new WindowObject(this, controller.CreateSprite("lever_light_red", new Vector2(433.0f, 657.0f)));
                AddChild(m_redLight);
                m_greenLight = new WindowObject(this, controller.CreateSprite("lever_light_green", new Vector2(531.0f, 656.0f)));
                m_greenLight.Visible = false;
                AddChild(m_greenLight);
                m_fuse = new WindowObject(this, controller.CreateSprite("lever_fuse", new Vector2(607.0f, 360.0f)));
                m_fuse.Visible = false;
                AddChild(m_fuse);
            }
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            // The base gets the touch first, and a touch it consumes ends here.
            bool result = base.Touch(x, y, press, unpress, pointer);
            if (result)
            {
                return true;
            }

            // Once won, the panel consumes no touches.
            if (Player.Data.ContainsKey("lever_win"))
            {
                return false;
            }

            // After the fuse is in, pressing the raised lever with no item held finishes the
            // puzzle.
            if (Player.Data.ContainsKey("lever_fused"))
            {
                // Holding any item blocks the lever, so the item's own touch is not taken as a
                // lever pull.
                if (Player.CurrentItem != null)
                {
                    return false;
                }

                // The lever reacts on press, not release, and only when the touch hits the raised
                // lever sprite.
                if (press && m_leverUp.Sprite.HitTest(x, y))
                {
                    CompleteGame();
                    return true;
                }

                return false;
            }

            // The fuse can only be inserted after "medallion_win" is set, by releasing over the
            // panel while holding the fuse item.
            if (unpress && Sprite.HitTest(x, y) && Player.Data.ContainsKey("medallion_win") && Player.CurrentItem == "item_safetyfuse")
            {
                PutFuse();
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is reached only while "lever_fused" is unset, the case in which the constructor
        /// built m_fuse and both lights, so these fields are not null here.
        /// </summary>
        private void PutFuse()
        {
            // The flag is stored before the sprites change so a rebuilt panel shows the fused
            // state.
            Player.Data["lever_fused"] = true;
            m_fuse.Visible = true;
            m_redLight.Visible = false;
            m_greenLight.Visible = true;
            Player.RemoveItem("item_safetyfuse");
            GameSound.PlaySound("set");
        }

        /// <summary>
        /// This uses only the lever sprites, which every constructor path builds. Setting
        /// "lever_win" makes Touch ignore further touches on this panel.
        /// </summary>
        private void CompleteGame()
        {
            Player.Data["lever_win"] = true;
            m_leverUp.Visible = false;
            m_leverDown.Visible = true;
            GameSound.PlaySound("lever");
        }
    }

    /// <summary>
    /// This close-up adds no logic of its own; it gives BaseCloseUp a background sprite, an id
    /// string, an item id and two sprite-and-position pairs.
    /// </summary>
    public class Medallion : BaseCloseUp
    {
        public Medallion(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("medallion_back", startPosition), player, "medallion", "item_safetyfuse", 
                new Pair<string, Vector2>("medallion_fuse_p1", new Vector2(332.0f, 364.0f)),
                new Pair<string, Vector2>("medallion_fuse_p2", new Vector2(479.0f, 364.0f)))
        {
        }
    }

    /// <summary>
    /// Like Medallion, this only configures BaseCloseUp, here with one sprite-and-position pair.
    /// </summary>
    public class Vase : BaseCloseUp
    {
        public Vase(GameController controller, PlayerBase player, Vector2 startPosition)
            : base(controller, controller.CreateSprite("vase_back", startPosition), player, "vase", "item_naildrawer",
                new Pair<string, Vector2>("vase_naildrawer", new Vector2(177.0f, 106.0f)))
        {
        }
    }
}
