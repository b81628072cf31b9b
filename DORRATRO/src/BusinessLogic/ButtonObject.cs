/*
 * A sprite-backed button: an enabled release over its sprite shrinks it to 95% over 100, plays its
 * click sound, then scales it back. Only after both animations finish does it queue OnPress as an
 * action on the parent window's GameController. m_scaling blocks new releases until the scale-back
 * completes.
 */
using System;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic {
	public class ButtonObject : WindowObject {
		private bool m_enabled;
		private float m_actualScale;
		private bool m_scaling;
		private string m_clickSound;

		public ButtonObject(WindowObject parent, SpriteBase sprite) : base(parent, sprite) {
			m_enabled = true;
			m_clickSound = "button";
		}

		public event Action<ButtonObject> OnPress;

		public bool Enabled {
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public string ClickSound {
			get { return m_clickSound; }
			set { m_clickSound = value; }
		}

		/// <summary>
		/// Any touch on an enabled button is consumed, but only a release starts the press
		/// animation.
		/// </summary>
		public override bool Touch(float x, float y, bool press, bool unpress, int pointer) {
			if (m_enabled && Sprite.HitTest(x, y)) {
				if (unpress && !m_scaling) {
					m_scaling = true;
					m_actualScale = Scale;

					ScaleTo(m_actualScale * 0.95f, 100, ButtonPressed);
					GameSound.PlaySound(m_clickSound);
					return true;
				}

				return true;
			}
			
			return false;
		}

		private void ButtonPressed() {
			ScaleTo(m_actualScale, 100, FinishedScaling);
		}

		private void FinishedScaling() {
			m_scaling = false;

			if (OnPress != null) {
				((GameController)((Window)Parent).Controller).AddAction(new SimpleAction(() => {
					OnPress(this);
				}, 1));
			}
		}
	}
}
