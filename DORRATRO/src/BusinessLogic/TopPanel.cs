/*
 * A fixed bar along the top of the screen that holds the menu button. It sets
 * Controller.TopPadding to its scaled height and starts just above the screen until Show slides it
 * to y = 0. Update shows the button only when exactly one window, a Scene, is open, and pressing
 * it removes the first Scene window.
 */
using System.Collections.Generic;
using RunMobile;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic
{
    /***
     * Top UI bar with the menu button
     */
    public class TopPanel : Window
    {
        private const float PanelSize = 77;

        private ButtonObject m_menuButton;
        private bool m_buttonVisible;

        public TopPanel(GameController controller)
            : base(controller, controller.CreateSprite("top_panel", new Vector2()), WindowFlags.Fixed)
        {
            // Height in screen pixels. For example, at ScreenScale 1.5 this is (int)115.5 = 115.
            Controller.TopPadding = (int)(PanelSize * Controller.ScreenScale);

            Position = new Vector2(0, -Controller.TopPadding);

            float buttonScale = Controller.ButtonScale;

            // The right edge of the button is pinned to the panel's right edge. Dividing by the
            // panel's own Scale gives the button an on-screen scale of ButtonScale.
            m_menuButton = new ButtonObject(this, controller.CreateSprite("menu_button", new Vector2(Sprite.Size.X, 0)));
            m_menuButton.Sprite.PivotShift = new Vector2(1, 0);
            m_menuButton.Scale = buttonScale / Scale;
            m_menuButton.OnPress += HandleOnPress;

            AddChild(m_menuButton);

            m_buttonVisible = true;
        }

        /// <summary>
        /// Removes only the first Scene found in the window list.
        /// </summary>
        public void HandleOnPress(ButtonObject t)
        {
            for (int i = 0; i < Controller.Windows.Count; i++)
            {
                if (Controller.Windows[i] is Scene)
                {
                    Controller.Windows[i].Remove();

                    return;
                }
            }
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (base.Touch(x, y, press, unpress, pointer))
            {
                return true;
            }

            return false;
        }

        public override bool Update()
        {
            bool result = base.Update();

            // The button is wanted only when the single open window is a Scene. Changes are acted
            // on only when this differs from the last state.
            bool showButton = Controller.Windows.Count == 1 && Controller.Windows[0] is Scene;

            if (showButton != m_buttonVisible)
            {
                if (showButton)
                {
                    m_menuButton.Sprite.FadeIn(300);

                    // The button is re-added on each fade-in and disabled whenever it is hidden,
                    // so a faded button never takes presses.
                    AddChild(m_menuButton);
                }
                else
                {
                    m_menuButton.Sprite.Fade(300);
                }

                m_buttonVisible = showButton;
                m_menuButton.Enabled = m_buttonVisible;
            }

            return result;
        }

        /// <summary>
        /// Slides the bar up by its own height over the given time; Show slides it back to the top.
        /// </summary>
        public void Hide(int time)
        {
            Move(new Vector2(0, -Controller.TopPadding), time, null);
        }

        public void Show(int time)
        {
            Move(new Vector2(0, 0), time, null);
        }
    }
}
