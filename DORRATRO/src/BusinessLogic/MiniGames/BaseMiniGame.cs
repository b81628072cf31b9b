/*
 * Runs the shared pop-up frame for mini-game windows. It zooms the window in from above the screen
 * to a fitted, pixel-aligned scale, darkens the scene behind it, and zooms it back out on close. A
 * help layer, made of a main screen and four edge pieces, can be toggled over the game together
 * with optional skip and reset buttons; subclasses decide when these show through the virtual
 * Is...Visible methods. The skip button leads to a purchase and then OnLevelSkip, and the reset
 * button leads to a dialog and then OnLevelReset. Update advances the blackout level from elapsed
 * GameTime, and Draw paints it before the window itself.
 */
using System;
using RunMobile.UI;
using RunMobile.Utility;
using Color = RunMobile.UI.Color;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public abstract class BaseMiniGame : Window
    {
        /// <summary>
        /// Duration of the zoom, move and fade animations and of the delayed actions that follow
        /// them; closing fades over three quarters of it (225).
        /// </summary>
        public const int AppearDuration = 300;

        public PlayerBase Player
        {
            get { return m_player; }
        }

        private readonly PlayerBase m_player;
        /// <summary>
        /// Position the window had before it zoomed in; Remove moves it back here.
        /// </summary>
        private Vector2 m_startPosition;

        /// <summary>
        /// Blackout state: the current darkness, its change per unit of elapsed GameTime and the
        /// time still left in the ramp; m_lastUpdate holds the GameTime of the previous Update.
        /// </summary>
        private float m_blackoutValue;
        private float m_blackoutVector;
        private int m_blackoutTimeLeft;
        private long m_lastUpdate;
        /// <summary>
        /// Largest scale the window grows to; AlignPosition and the button scales depend on it, so
        /// it is fixed before either is used.
        /// </summary>
        private float m_maxScale;
        private readonly ButtonObject m_closeButton;
        private readonly ButtonObject m_helpButton;
        private readonly ButtonObject m_skipButton;
        private readonly ButtonObject m_resetButton;
        private readonly string m_helpScreen;
        private readonly int m_helpFrame;
        private readonly string m_purchaseId;

        /// <summary>
        /// Help layer pieces, created on first use: index 0 is the main help screen, and 1 to 4 are
        /// the left, right, top and bottom frame pieces.
        /// </summary>
        private WindowObject[] m_help;
        /// <summary>
        /// m_helpButtonVisible caches the last IsHelpButtonVisible result; m_helpScreenVisible says
        /// whether the help layer is open and decides how close, help and touch events behave.
        /// </summary>
        private bool m_helpButtonVisible;
        private bool m_helpScreenVisible;
        
        /// <summary>
        /// Window with only a close button and no help layer.
        /// </summary>
        protected BaseMiniGame(GameController controller, SpriteBase sprite, PlayerBase player) :
            this(controller, sprite, player, WindowFlags.CloseButton, null, 0)
        {
        }

        /// <summary>
        /// Adds the help button flag only when a help screen sprite name is given; purchaseId is
        /// the product that the skip button hands to MakePurchase.
        /// </summary>
        protected BaseMiniGame(GameController controller, SpriteBase sprite, PlayerBase player, string helpScreen, int helpFrame, string purchaseId = null) :
            this(controller, sprite, player, string.IsNullOrEmpty(helpScreen)
                ? WindowFlags.CloseButton
                : (WindowFlags.CloseButton | WindowFlags.ShowHelpButton), helpScreen, helpFrame)
        {
            m_purchaseId = purchaseId;
        }

        protected BaseMiniGame(GameController controller, SpriteBase sprite, PlayerBase player, WindowFlags flags, string helpScreen, int helpFrame) :
            base(controller, sprite, flags)
        {
            m_helpFrame = helpFrame;
            m_helpScreen = helpScreen;
            m_player = player;

            // The window starts almost invisible so ScaleTo can grow it from a point.
            float maxScale = controller.ScreenScale;
            Scale = 0.01f;
            m_blackoutValue = 0;

            // Dims the scene behind to half darkness over 150 time units.
            if ((flags & WindowFlags.NoAnim) == 0)
                Blackout(0.5f, 150);

            // Baseline for the first blackout step in Update.
            m_lastUpdate = GameTime.Now;

            m_maxScale = maxScale;
            // Shrinks the scale so the sprite fits the height between the paddings; e.g. a
            // 900-high sprite on a 768 screen with 20 and 28 padding gets 720/900 = 0.8.
            if (m_maxScale * Sprite.Size.Y > Controller.ScreenHeight - Controller.TopPadding - Controller.BottomPadding)
                m_maxScale = (Controller.ScreenHeight - Controller.TopPadding - Controller.BottomPadding)/Sprite.Size.Y;

            // align to pixels to allow it to look sharp
            m_maxScale = (float) Math.Round(m_maxScale*10)/10;
            // Never enlarges past the sprite's own size.
            if (m_maxScale > 1)
                m_maxScale = 1;

            // With no position given, the window starts centered horizontally and fully above the
            // top edge, offset by its scaled height.
            if (Position.X == 0 && Position.Y == 0)
            {
                Position = AlignPosition((Controller.ScreenWidth - Sprite.Size.X * m_maxScale) / 2,
                    (-Sprite.Size.Y * m_maxScale));
            }

            // Saved after the default is applied, so the closing animation returns to the same
            // off-screen spot.
            m_startPosition = Position;

            if ((flags & WindowFlags.NoAnim) == 0)
            {
                sprite.FadeIn(75);

                // Realign moves the window to the center while ScaleTo grows it, both over
                // AppearDuration.
                Realign();

                ScaleTo(m_maxScale, AppearDuration);
            }
            else
            {
                Scale = m_maxScale;
            }

            // Buttons are children of the scaled window, so dividing by m_maxScale keeps them at
            // ButtonScale on screen; e.g. ButtonScale 1 and m_maxScale 0.8 give 1.25.
            float buttonScale = Controller.ButtonScale;

            if ((Flags & WindowFlags.CloseButton) != 0)
            {
                m_closeButton = new ButtonObject(this, controller.CreateSprite("close_button", AlignPosition(Sprite.Size.X - 66, 40)));
                m_closeButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                m_closeButton.Scale = buttonScale/m_maxScale;
                m_closeButton.ClickSound = "close_window";
                m_closeButton.OnPress += CloseButtonPressed;
                AddChild(m_closeButton);
            }

            if ((Flags & WindowFlags.ShowHelpButton) != 0)
            {
                m_helpButton = new ButtonObject(this, controller.CreateSprite("help_button", AlignPosition(66, 40)));
                m_helpButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                m_helpButton.Scale = buttonScale/m_maxScale;
                m_helpButton.OnPress += HelpButtonPressed;
                AddChild(m_helpButton);

                // The help button starts hidden; UpdateHelpVisibility shows it once
                // IsHelpButtonVisible returns true.
                m_helpButton.Visible = false;
                m_helpButtonVisible = false;
                m_helpScreenVisible = false;

                // The skip button exists only when the player data enables purchases, and every
                // later use checks it for null.
                if (m_player.Data.ContainsKey("system_purchases") && (bool)m_player.Data["system_purchases"])
                {
                    m_skipButton = new ButtonObject(this, controller.CreateSprite("skip_button", AlignPosition(Sprite.Size.X / 4, Sprite.Size.Y)));
                    m_skipButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                    m_skipButton.Scale = buttonScale / m_maxScale;
                    m_skipButton.OnPress += PurchaseButtonPressed;
                    m_skipButton.Visible = false;
                }

                // Skip and reset sit on the bottom edge at one and three quarters of the width;
                // neither is added as a child until the help layer opens.
                m_resetButton = new ButtonObject(this, controller.CreateSprite("reset_button", AlignPosition(Sprite.Size.X/4*3, Sprite.Size.Y)));
                m_resetButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
                m_resetButton.Scale = buttonScale/m_maxScale;
                m_resetButton.OnPress += ResetButtonPressed;
                m_resetButton.Visible = false;

                // Checks help button visibility once, one time unit after construction.
                Controller.AddAction(new SimpleAction(UpdateHelpVisibility, 1));
            }

            GameSound.PlaySound("open_window");
        }

        /// <summary>
        /// Subclasses return true when the help button should be offered; the base offers none.
        /// </summary>
        protected virtual bool IsHelpButtonVisible()
        {
            return false;
        }

        /// <summary>
        /// By default the skip button follows the help button.
        /// </summary>
        protected virtual bool IsSkipButtonVisible()
        {
            return IsHelpButtonVisible();
        }

        protected virtual bool IsResetButtonVisible()
        {
            return false;
        }

        /// <summary>
        /// While help is open the close button only closes the help layer; otherwise it closes the
        /// window.
        /// </summary>
        private void CloseButtonPressed(ButtonObject sender)
        {
            if (m_helpScreenVisible)
                HelpButtonPressed(sender);
            else
                Remove();
        }

        /// <summary>
        /// Toggles the help layer; both branches end by flipping m_helpScreenVisible, so touch,
        /// dialog and purchase handlers call it to close help when it is open.
        /// </summary>
        private void HelpButtonPressed(ButtonObject sender)
        {
            if (m_helpScreenVisible)
            {
                for (int i = 0; i < m_help.Length; i++)
                {
                    m_help[i].Sprite.Fade(AppearDuration);
                }
                if (m_skipButton != null && m_skipButton.Visible) m_skipButton.Sprite.Fade(AppearDuration);
                if (m_resetButton.Visible) m_resetButton.Sprite.Fade(AppearDuration);

                // Pieces fade out first, and HideHelp hides them once the fade has run.
                Controller.AddAction(new SimpleAction(HideHelp, AppearDuration));
            }
            else
            {
                // Built once and reused on later openings.
                if (m_help == null)
                {
                    m_help = new WindowObject[5];
                    m_help[1] = new WindowObject(this, Controller.CreateSprite("help_left_" + m_helpFrame, new Vector2(0, 0)));
                    m_help[2] = new WindowObject(this, Controller.CreateSprite("help_right_" + m_helpFrame, new Vector2(0, 0)));
                    m_help[3] = new WindowObject(this, Controller.CreateSprite("help_top_" + m_helpFrame, new Vector2(0, 0)));
                    m_help[4] = new WindowObject(this, Controller.CreateSprite("help_bottom_" + m_helpFrame, new Vector2(0, 0)));
                    m_help[0] = new WindowObject(this, Controller.CreateSprite(m_helpScreen, new Vector2(0, 1)));

                }

                // Adding each piece also re-adds the close and help buttons after it through the
                // AddChild override.
                for (int i = 0; i < m_help.Length; i++)
                {
                    AddChild(m_help[i]);
                    m_help[i].Visible = true;
                    m_help[i].Sprite.FadeIn(AppearDuration);
                }

                // Re-added after the whole layer so both buttons follow it in the child list.
                AddChild(m_helpButton);
                AddChild(m_closeButton);

                // Skip and reset are shown only if their subclass checks allow it at the moment
                // help opens.
                if (m_skipButton != null && IsSkipButtonVisible())
                {
                    m_skipButton.Visible = true;
                    m_skipButton.Sprite.FadeIn(AppearDuration);
                    AddChild(m_skipButton);
                }
                if (IsResetButtonVisible())
                {
                    m_resetButton.Visible = true;
                    m_resetButton.Sprite.FadeIn(AppearDuration);
                    AddChild(m_resetButton);
                }
            }

            m_helpScreenVisible = !m_helpScreenVisible;
        }

        /// <summary>
        /// Runs after the fade-out; turning visibility off keeps the pieces as children for the
        /// next opening.
        /// </summary>
        private void HideHelp()
        {
            for (int i = 0; i < m_help.Length; i++)
            {
                m_help[i].Visible = false;
            }
            if (m_skipButton != null) m_skipButton.Visible = false;
            m_resetButton.Visible = false;
        }

        /// <summary>
        /// Ignores the press unless the subclass still allows reset; confirming the dialog resets
        /// the level and then toggles the open help layer closed.
        /// </summary>
        private void ResetButtonPressed(ButtonObject sender)
        {
            if (!IsResetButtonVisible()) return;

            var dialog = new GameDialog((GameController) Controller, m_player, "reset", "continue_button");
            dialog.OnClick += (c, e) =>
                              {
                                  OnLevelReset();
                                  HelpButtonPressed(null);
                              };
            Controller.Windows.Add(dialog);
        }

        /// <summary>
        /// Same guard as reset; confirming the dialog starts the purchase of m_purchaseId with
        /// CompletePurchase as the callback.
        /// </summary>
        private void PurchaseButtonPressed(ButtonObject sender)
        {
            if (!IsSkipButtonVisible()) return;

            var dialog = new GameDialog((GameController) Controller, m_player, "skip", "continue_button");
            dialog.OnClick += (c, e) =>
            {
                ((GameController)Controller).MakePurchase(m_purchaseId, CompletePurchase);
            };
            Controller.Windows.Add(dialog);
        }

        /// <summary>
        /// On success the help layer is closed before the subclass skips the level; a failed
        /// purchase leaves everything as it was.
        /// </summary>
        private void CompletePurchase(bool success)
        {
            if (success)
            {
                HelpButtonPressed(null);
                OnLevelSkip();
            }
        }

        /// <summary>
        /// Hook for subclasses; empty in the base, as is OnLevelSkip.
        /// </summary>
        protected virtual void OnLevelReset()
        {
            
        }

        protected virtual void OnLevelSkip()
        {
            
        }

        /// <summary>
        /// Snaps a window-space coordinate so that, scaled by m_maxScale, it falls on a whole
        /// pixel: with scale 0.7, x = 105 gives 73.5, truncated to 73 and returned as about 104.29.
        /// </summary>
        private Vector2 AlignPosition(float x, float y)
        {
            float pixelX = (int) (x*m_maxScale);
            float pixelY = (int)(y * m_maxScale);
            return new Vector2(pixelX/m_maxScale, pixelY/m_maxScale);
        }

        /// <summary>
        /// Centers the window between the paddings only when its current scaled height fits there;
        /// e.g. screen 768, paddings 20 and 28, sprite 600 at scale 1 gives y = (768 - 28 - 20 -
        /// 600)/2 + 20 = 80.
        /// </summary>
        public virtual void Realign()
        {
            if (Sprite.Size.Y * Scale <= Controller.ScreenHeight - Controller.TopPadding - Controller.BottomPadding)
            {
                // center
                Move(AlignPosition((Controller.ScreenWidth - Sprite.Size.X * m_maxScale) / 2, 
                    (Controller.ScreenHeight - Controller.BottomPadding - Controller.TopPadding - Sprite.Size.Y * m_maxScale) / 2 + Controller.TopPadding), AppearDuration);
            }
        }

        /// <summary>
        /// Starts a linear ramp from the current darkness to target over the given time, which
        /// Update applies; NoAnim windows skip it.
        /// </summary>
        protected void Blackout(float target, int time)
        {
            if ((Flags & WindowFlags.NoAnim) == 0)
            {
                // E.g. going from 0 to 0.5 over 150 gives about 0.00333 per unit, so after 60
                // units the value is 0.2.
                m_blackoutVector = (target - m_blackoutValue)/time;
                m_blackoutTimeLeft = time;
            }
        }

        /// <summary>
        /// Shows or hides the help button when IsHelpButtonVisible differs from the cached value;
        /// windows without a help button return at once.
        /// </summary>
        protected void UpdateHelpVisibility()
        {
            if (m_helpButton == null) return; // player doesn't desire help

            bool currentVisibility = IsHelpButtonVisible();

            if (currentVisibility != m_helpButtonVisible)
            {
                AddChild(m_helpButton);

                m_helpButtonVisible = currentVisibility;
                if (currentVisibility)
                {
                    m_helpButton.Visible = true;
                    m_helpButton.Sprite.FadeIn(AppearDuration);
                }
                else
                {
                    m_helpButton.Sprite.Fade(AppearDuration);
                    // Hidden only after the fade-out has finished.
                    Controller.AddAction(new SimpleAction(() => m_helpButton.Visible = false, AppearDuration));
                }
            }
        }

        /// <summary>
        /// Children get the touch first; if none handles it and help is open, every touch is
        /// swallowed so the game below does not react, and a release closes the help.
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            bool result = base.Touch(x, y, press, unpress, pointer);

            if (result) return true;

            if (m_helpScreenVisible)
            {
                if (unpress)
                {
                    HelpButtonPressed(null);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Advances the blackout by the time since the last Update, capped at what is left so the
        /// value ends exactly on the target.
        /// </summary>
        public override bool Update()
        {
            if (!base.Update()) return false;

            if ((Flags & WindowFlags.NoAnim) == 0 && m_blackoutTimeLeft > 0)
            {
                int updateLength = (int) (GameTime.Now - m_lastUpdate);
                if (updateLength > m_blackoutTimeLeft) updateLength = m_blackoutTimeLeft;

                m_blackoutTimeLeft -= updateLength;
                m_blackoutValue += m_blackoutVector*updateLength;
            }

            // Updated every frame, even with no ramp running, so a new ramp does not count idle
            // time.
            m_lastUpdate = GameTime.Now;

            return true;
        }

        /// <summary>
        /// After any child is added, the close and help buttons are added again after it; the null
        /// checks cover the constructor, where the buttons are assigned one at a time.
        /// </summary>
        public override void AddChild(WindowObject child)
        {
            base.AddChild(child);
            if (m_closeButton != child && m_closeButton != null) base.AddChild(m_closeButton);
            if (m_helpButton != child && m_helpButton != null) base.AddChild(m_helpButton);
        }

        /// <summary>
        /// The blackout is drawn first so it lies behind the window.
        /// </summary>
        public override bool Draw(object canvas)
        {
            if ((Flags & WindowFlags.NoAnim) == 0)
                ((GameController) Controller).DrawBlackout(m_blackoutValue);

            // Add a blackout layer behind

            return base.Draw(canvas);
        }

        /// <summary>
        /// Closing reverses the opening. Input stops at once, the window moves back to its start
        /// position, fades itself and its visible children over 225 units and shrinks to 0.01, and
        /// the real removal runs after AppearDuration; NoAnim windows are removed immediately.
        /// </summary>
        public override void Remove()
        {
            Controlling = false;
            if ((Flags & WindowFlags.NoAnim) == 0)
            {
                Controller.AddAction(new SimpleAction(base.Remove, AppearDuration));
                Move(m_startPosition, AppearDuration);
                Sprite.Fade(AppearDuration*3/4);
                foreach (var child in Children)
                {
                    if (child != null && child.Visible)
                        child.Sprite.Fade(AppearDuration*3/4);
                }

                ScaleTo(0.01f, AppearDuration);
            }
            else
            {
                base.Remove();
            }

            // Lifts the darkness over 150 units as the window leaves.
            if ((Flags & WindowFlags.NoAnim) == 0)
                Blackout(0, 150);
        }
    }
}
