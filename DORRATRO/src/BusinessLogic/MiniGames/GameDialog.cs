/*
 * Shows a modal dialog holding a text sprite and one button; it slides down from above the screen
 * to the centre of the usable area while the screen dims behind it. Pressing the button raises
 * OnClick, then slides the dialog off to the right before removing it.
 */
using System;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic.MiniGames
{
	public class GameDialog : BaseMiniGame
	{
		private WindowObject m_text;
		private ButtonObject m_button;
		
		public GameDialog(GameController controller, PlayerBase player, String text, String button)
			: base(controller, controller.CreateSprite("dialog_medium", new Vector2(0, 0)), player, WindowFlags.Modal | WindowFlags.NoAnim, null, 0)
		{		
			// Centred horizontally, and vertically within the height left after the top and bottom
			// padding.
			Vector2 position = new Vector2((controller.ScreenWidth - Sprite.Size.X * Scale) / 2, (controller.ScreenHeight - controller.BottomPadding - controller.TopPadding - Sprite.Size.Y * Scale) / 2);

			Position = new Vector2(position.X, -Sprite.Size.Y / Scale);		
			Move(position, AppearDuration, null);

			m_text = new WindowObject(this, controller.CreateSprite(text, new Vector2(0, 0)));
			m_text.Position = (Sprite.Size - m_text.Sprite.Size) / 2;
			AddChild(m_text);

			m_button = new ButtonObject(this, controller.CreateSprite(button, new Vector2(0, 0)));
			m_button.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			// Divided by the dialog's scale so the button's combined scale comes to the
			// controller's button scale.
			m_button.Scale = controller.ButtonScale / Scale;
			// With its pivot at its centre, the button sits on the middle of the dialog's bottom
			// edge, half below it.
			m_button.Position = new Vector2((int) (Sprite.Size.X / 2), Sprite.Size.Y);
			m_button.OnPress += OnButtonPress;
			AddChild(m_button);

			Blackout(0.75f, 150);
			ScaleTo(Scale, 1);
		}

		private void OnButtonPress(ButtonObject sender)
		{
            if (OnClick != null)
            {
                OnClick(sender, EventArgs.Empty);
            }
			Remove();
		}

		public event EventHandler OnClick;

		public override void Remove()
		{
			Controlling = false;
			// The actual removal waits AppearDuration, the length of the slide-out, so the dialog
			// stays on screen while it leaves.
			Controller.AddAction(new SimpleAction(base.Remove, AppearDuration));
			Move(new Vector2(Controller.ScreenWidth, Position.Y), AppearDuration);
            Blackout(0f, 150);
		}
	}
}
