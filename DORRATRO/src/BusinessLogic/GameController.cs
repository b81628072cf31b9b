/*
 * Runs the game's shared frame loop, touch routing and key handling. Rendering, sprite
 * registration, purchasing and effects come from derived classes through the abstract members.
 * Each OnDraw first updates: it builds the inventory, top panel and main menu when no window is
 * open, fires any due delayed actions queued with AddAction, and advances the windows and both
 * panels. It then draws the windows with the two panels after them. Touches go the other way: the
 * panels are tested first, then the windows from the top of the stack down, and a modal window or
 * a sprite hit stops the search. The panels are created lazily on the first update, so HideUI and
 * ShowUI need that update to have run.
 */
namespace DORRATRO.BusinessLogic
{
    using System;
    using System.Collections.Generic;
    using RunMobile.UI;
    using RunMobile.Utility;

    public abstract class GameController : IGameUI, IWindowController
    {
        public abstract int ScreenWidth { get; }

        public abstract int ScreenHeight { get; }

        public abstract float ScreenScale { get; }

        public abstract bool IsSmallScreen { get; }

        public abstract float ButtonScale { get; }

        public abstract void DrawBlackout(float alpha);

        public abstract void MakePurchase(string id, Action<bool> callback);

        public abstract void UpdateUI();

        public abstract SpriteBase CreateSprite(string id, Vector2 position);

        public abstract void RegisterSpriteSubdivision(string id, int sourceAnimationId, int sourceFrame, int animationId, int width, int height);

        public abstract void RegisterSpriteTemplate(string id, float scale = 1, float collisionX = 0, float collisionY = 0, int detail = 0);

        public abstract void RegisterSpriteAnimation(string id, int animationId, string resourceId, string binResourceId, int frames, float speed = 0, float pivotX = 0, float pivotY = 0);

        public abstract void RegisterSpriteAtlas(string binResourceId, int detail = 0);

        public abstract void LoadSpriteData(string id);

        public abstract void ReleaseSpriteData(string id);

        public abstract void Splash(long color, int time);

        public abstract void Shake(float xvalue, float yvalue, int time);

        /// <summary>
        /// The two atlases are registered through the abstract method, so a derived class's
        /// RegisterSpriteAtlas runs during this base constructor.
        /// </summary>
        public GameController(PlayerBase player)
        {
            m_player = player;
            m_paused = false;
            RegisterSpriteAtlas("ui", 0);
            RegisterSpriteAtlas("misc", 0);
        }

        /// <summary>
        /// Always reports true.
        /// </summary>
        public bool IsFinishedAnimating
        {
            get
            {
                return true;
            }
        }

        public WindowObjectArray Windows { get { return m_windows; } }

        public PlayerBase Player
        {
            get
            {
                return m_player;
            }
        }

        public int TopPadding
        {
            get
            {
                return m_topPadding;
            }
            set
            {
                m_topPadding = value;
            }
        }

        public int BottomPadding
        {
            get
            {
                return m_bottomPadding;
            }
            set
            {
                m_bottomPadding = value;
            }
        }

        /// <summary>
        /// The panels are made only once, but a MainMenu is added every time this runs, which
        /// Update does whenever the window list is empty. The two flags come from the aspect ratio:
        /// 1920×1080 (1.78) sets both, 1024×768 (1.3333) sets only the second, and 1280×1024 (1.25)
        /// sets neither.
        /// </summary>
        private void Init()
        {
            if (m_inventory == null)
            {
                m_inventory = new Inventory(this, m_player, ScreenWidth / (float)ScreenHeight > 1.4f, ScreenWidth / (float)ScreenHeight > 1.333f);
            }
            if (m_topPanel == null)
            {
                m_topPanel = new TopPanel(this);
            }
            Windows.Add(new MainMenu(this, m_player));
        }

        /// <summary>
        /// This needs the first Update to have created the panels; before that both fields are
        /// null.
        /// </summary>
        public void HideUI(int time)
        {
            m_inventory.Hide(time);
            m_topPanel.Hide(time);
        }

        public void ShowUI(int time)
        {
            m_inventory.Show(time);
            m_topPanel.Show(time);
        }

        /// <summary>
        /// Queued actions are run by Update once IsExpired returns true, and are then dropped.
        /// </summary>
        public void AddAction(ActionBase action)
        {
            m_delayedActions.Add(action);
        }

        public void LogMessage(string message)
        {
            Console.Out.WriteLine(message);
        }

        public void LogError(string error)
        {
            Console.Error.WriteLine(error);
        }

        /// <summary>
        /// Returns whether the windows or either panel report a change. While paused it does
        /// nothing and returns false.
        /// </summary>
        private bool Update()
        {
            if (m_paused)
            {
                return false;
            }

            // Refreshes the shared clock before any action's expiry is checked.
            GameTime.UpdateNow();
            if (Windows.Count == 0)
            {
                Init();
            }

            List<int> toRemove = null;
            // Count is read on each pass, so actions queued by a Run call during this loop are
            // checked in the same frame.
            for (int i = 0; i < m_delayedActions.Count; i++)
            {
                ActionBase action = m_delayedActions[i];
                if (action.IsExpired())
                {
                    action.Run(this);
                    if (toRemove == null)
                    {
                        toRemove = new List<int>();
                    }
                    // Stores each index already adjusted for the removals before it, so the list
                    // can be emptied in order. Expired actions at 1 and 3 are stored as 1 and 2,
                    // because removing 1 first shifts the second one down to 2.
                    toRemove.Add(i - toRemove.Count);
                }
            }
            if (toRemove != null)
            {
                foreach (int i in toRemove)
                {
                    m_delayedActions.RemoveAt(i);
                }
            }
            // Uses |= rather than || so that all three updates run every frame.
            bool result = Windows.Update();
            result |= m_inventory.Update();
            result |= m_topPanel.Update();
            return result;
        }

        /// <summary>
        /// Drawing order sets the stacking: windows first, then the inventory and top panel over
        /// them. The update result is not used here.
        /// </summary>
        public virtual bool OnDraw(object canvas)
        {
            Update();
            RunMobile.OpenGL.TextureManager.Update();
            Windows.Draw(canvas);
            m_inventory.Draw(canvas);
            m_topPanel.Draw(canvas);
            return true;
        }

        /// <summary>
        /// The panels are tested before the windows because they are drawn on top; they can still
        /// be null before the first update.
        /// </summary>
        public bool OnTouch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (m_inventory != null && m_inventory.Touch(x, y, press, unpress, pointer))
            {
                return true;
            }
            if (m_topPanel != null && m_topPanel.Touch(x, y, press, unpress, pointer))
            {
                return true;
            }

            // The topmost window is tried first. A window that handles the touch ends the search,
            // and one whose sprite is under the point but did not handle it blocks the windows
            // below.
            for (int i = Windows.Count - 1; i >= 0; i--)
            {
                if (Windows[i].Touch(x, y, press, unpress, pointer))
                {
                    return true;
                }

                if (Windows[i].Sprite.HitTest(x, y))
                {
                    break;
                }

                // A touch outside a modal window closes it, unless the player is holding an item,
                // and never reaches the windows beneath. The cast requires every entry to be a
                // Window.
                if (((Window)Windows[i]).Modal)
                {
                    if (m_player.CurrentItem == null)
                    {
                        Windows[i].Remove();
                    }
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Code 2 closes the topmost modal window, or closes the scene when a single Scene is the
        /// only window left. Code 1 toggles the inventory's minimized state. Every other case
        /// returns false, including code 2 with nothing to close.
        /// </summary>
        public bool OnKey(int code, bool up)
        {
            if (code == 2)
            {
                for (int i = Windows.Count - 1; i >= 0; i--)
                {
                    if (((Window)Windows[i]).Modal)
                    {
                        Windows[i].Remove();
                        return true;
                    }
                }

                if (Windows.Count == 1 && Windows[0] is Scene)
                {
                    Windows[0].Remove();
                    return true;
                }
            }

            if (code == 1)
            {
                m_inventory.SwitchMinimized();
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// This is an empty hook, and OnEvent below answers 0 for every id.
        /// </summary>
        public void OnGameOver(bool win)
        {
        }

        public int OnEvent(string eventId)
        {
            return 0;
        }

        private bool m_paused;

        /// <summary>
        /// Filled by AddAction and drained by Update.
        /// </summary>
        private readonly List<ActionBase> m_delayedActions = new List<ActionBase>();

        private readonly PlayerBase m_player;

        /// <summary>
        /// The window stack. OnTouch and OnKey treat the last entry as the topmost.
        /// </summary>
        private readonly WindowObjectArray m_windows = new WindowObjectArray(10);

        /// <summary>
        /// Both panels are created in Init and kept from then on.
        /// </summary>
        private TopPanel m_topPanel;

        private Inventory m_inventory;

        private int m_topPadding;

        private int m_bottomPadding;
    }
}
