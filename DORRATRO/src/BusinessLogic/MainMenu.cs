/*
 * Builds and runs the game's title screen: a 2730 by 1536 unit window scaled to cover the screen,
 * with a background, optional side panels, moving eyes, swinging hanging ornaments and buttons
 * placed against the visible edges. The constructor lays everything out once, using the screen
 * size and flags in the player's data dictionary. Update then moves the eyes on a random timer and
 * swings the ornaments from game time. Button handlers mostly write flags into that dictionary or
 * open a dialog. Play loads the main scene, fades the menu and removes it after FadeDuration.
 */
using System;
using System.Collections.Generic;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic
{
	public partial class MainMenu : Window
	{
		/// <summary>
		/// Used as the sprite fade time, the delay before the menu removes itself, the scene's UI
		/// show time and the hold returned by three of the eye moves.
		/// </summary>
		public const int FadeDuration = 500;
		
		/// <summary>
		/// A rope of split segments hung from a point, with a figure sprite at its end;
		/// MainMenu.Update rotates the whole window to make it swing.
		/// </summary>
		private class DecorationObject : Window
		{
			private readonly WindowObject m_figure;
			/// <summary>
			/// Added as is to the sine argument in MainMenu.Update, so the ornaments swing out of
			/// step with each other.
			/// </summary>
			private readonly int m_rotateShift;
			public DecorationObject(IWindowController controller, Vector2 position, string spriteName, int step, int split, string figureSprite, float scale, int rotateShift, int color) : base(controller, new DummyObject.DummySprite(position, new Vector2(step, step * split)), WindowFlags.Default)
			{
				m_rotateShift = rotateShift;
				Vector2 pos = new Vector2(0, 0);
				Scale = scale;
				// For step 128 and split 2 the segments get pivot Y shifts of 0 and -127/128, and
				// the loop leaves pos.Y at 254, so the figure gets -254/128 and hangs past the
				// last segment.
				for (int i = 0; i < split; ++i)
				{
					WindowObject child = new WindowObject(this, controller.CreateSprite(spriteName, new Vector2(0, 0)));
					child.Sprite.PivotShift = new Vector2(0.5f, -pos.Y / step);
					child.Sprite.ColorTint(color);
					AddChild(child);
					pos.Y += step - 1;
				}
				m_figure = new WindowObject(this, controller.CreateSprite(figureSprite, new Vector2(0, 0)));
				m_figure.Sprite.PivotShift = new Vector2(0.5f, -pos.Y / step);
						m_figure.Sprite.ColorTint(color);
				AddChild(m_figure);
			}
			public int RotateShift
			{
				get { return m_rotateShift; }
			}
		}
		
		/// <summary>
		/// Static, so the atlases are registered once for all menus, and the text atlas keeps the
		/// language read from the first player's system_lang.
		/// </summary>
		private static bool s_registered;
		
		private readonly PlayerBase m_player;

		private ButtonObject m_playButton;
		
		private WindowObject m_eyeLeft;
		private WindowObject m_eyeRight;
		private WindowObject m_eyesCap;
		/// <summary>
		/// Game time after which Update calls MoveEyes.
		/// </summary>
		private long m_nextEyeMovement;

		private DecorationObject[] m_decorations;
		
		
		private ButtonObject m_resetButton;
		private ButtonObject m_soundEnabledButton;
		private ButtonObject m_soundDisabledButton;

		public MainMenu(GameController controller, PlayerBase player) : base(controller, new DummyObject.DummySprite(new Vector2(0, 0), new Vector2(2730, 1536)), WindowFlags.RotationYDependent)
		{
			if (!s_registered)
			{
				controller.RegisterSpriteAtlas("main_menu", 0);
				controller.RegisterSpriteAtlas("main_menu_add", 0);
				controller.RegisterSpriteAtlas("scene", 2);
				controller.RegisterSpriteAtlas("text_" + player.Data["system_lang"], 0);
				controller.RegisterSpriteAtlas("comix_main", 0);
				s_registered = true;
			}

			m_player = player;

			// Scales to the screen height first, and switches to the width if the window would
			// then be narrower than the screen. On a 1024 by 768 screen this gives 768/1536 = 0.5,
			// and 2730*0.5 = 1365 covers 1024, so 0.5 stays.
			Scale = controller.ScreenHeight / Sprite.Size.Y;
			if (Sprite.Size.X * Scale < controller.ScreenWidth)
			{
				Scale = controller.ScreenWidth / Sprite.Size.X;
			}
			// Centres horizontally, with x negative when the window is wider than the screen, and
			// puts the window's bottom on the screen's bottom. At 0.5 on 1024 by 768, x = -170.5.
			float x = (controller.ScreenWidth - Sprite.Size.X * Scale) / 2;
			Position = AlignPosition(x, controller.ScreenHeight - Sprite.Size.Y * Scale);
			
			// The back sits at 341 and the side panels at 0 and 2389; 341 + 2048 = 2389, so the
			// panels flank a 2048-wide back.
			AddChild(new WindowObject(this, controller.CreateSprite("main_menu_back", new Vector2(341f, 0f))));

		
			
			// Side panels are created only when the 2048-unit back, at this scale, is narrower
			// than the screen.
			if(2048f * Scale < controller.ScreenWidth)
			{
				AddChild(new WindowObject(this, controller.CreateSprite("main_menu_left_1", new Vector2(0f, 0f))));
				AddChild(new WindowObject(this, controller.CreateSprite("main_menu_left_2", new Vector2(0f, 512f))));
				AddChild(new WindowObject(this, controller.CreateSprite("main_menu_left_3", new Vector2(0f, 1024f))));
				
				
				AddChild(new WindowObject(this, controller.CreateSprite("main_menu_right_1", new Vector2(2389f, 0f))));
				AddChild(new WindowObject(this, controller.CreateSprite("main_menu_right_2", new Vector2(2389f, 512f))));
				AddChild(new WindowObject(this, controller.CreateSprite("main_menu_right_3", new Vector2(2389f, 1024f))));
			}

			// These rest positions, 1319 and 1405 at height 722, are the ones MoveEyesCenter
			// returns to.
			m_eyeLeft = new WindowObject(this, controller.CreateSprite("menu_eye_1", new Vector2(1319, 722)));
			m_eyeLeft.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			AddChild(m_eyeLeft);
			m_eyeRight = new WindowObject(this, controller.CreateSprite("menu_eye_2", new Vector2(1405, 722)));
			m_eyeRight.Sprite.PivotShift =  new Vector2(0.5f, 0.5f);
			AddChild(m_eyeRight);
			m_eyesCap = new WindowObject(this, controller.CreateSprite("menu_eyes_cap", new Vector2(1248, 600)));
			AddChild(m_eyesCap);

			// Arguments are position, rope sprite, segment step, segment count, end sprite, scale,
			// phase shift and tint.
			List<DecorationObject> decos = new List<DecorationObject>();
			decos.Add(new DecorationObject(controller, new Vector2(2166, -30), "decor_star_shadow_rope", 128, 2, "decor_star_shadow", 0.85f, 550, 0x00ffffff));
			decos.Add(new DecorationObject(controller, new Vector2(700, -30), "decor_star_shadow_rope", 128, 3, "decor_star_shadow", 1.25f, -150, 0x00ffffff));
			decos.Add(new DecorationObject(controller, new Vector2(2070, +0), "decor_star_shadow_rope", 128, 5, "decor_star_shadow", 1.45f, 1050, 0x00ffffff));
			decos.Add(new DecorationObject(controller, new Vector2(2436, -60), "decor_star_shadow_rope", 128, 5, "decor_star_shadow", 1.05f, -350, 0x00ffffff));
			decos.Add(new DecorationObject(controller, new Vector2(433, 0), "decor_star_shadow_rope", 128, 4, "decor_star_shadow", 2.05f, 150, 0x00ffffff));
			
			decos.Add(new DecorationObject(controller, new Vector2(2106, 0), "decor_star_rope", 128, 2, "decor_star", 0.8f, 500, 0x00b0b0b0));
			decos.Add(new DecorationObject(controller, new Vector2(730, 0), "decor_star_rope", 128, 3, "decor_star", 1.2f, -200, 0x00cccccc));
			decos.Add(new DecorationObject(controller, new Vector2(2010, 0), "decor_star_rope", 128, 5, "decor_star", 1.4f, 1000, 0x00dddddd));
			decos.Add(new DecorationObject(controller, new Vector2(2336, -20), "decor_star_rope", 128, 5, "decor_star", 1f, -400, 0x00bbbbbb));
			decos.Add(new DecorationObject(controller, new Vector2(533, -20), "decor_star_rope", 128, 4, "decor_star", 2f, 100, 0x00999999));

			decos.Add(new DecorationObject(controller, new Vector2(373, -60), "decor_moon_shadow_rope", 220, 3, "decor_moon_shadow", 1.05f, 350, 0x00ffffff));
			decos.Add(new DecorationObject(controller, new Vector2(68, 0), "decor_moon_shadow_rope", 220, 4, "decor_moon_shadow", 1.25f, -150, 0x00ffffff));
			decos.Add(new DecorationObject(controller, new Vector2(2277, -60), "decor_moon_shadow_rope", 220, 4, "decor_moon_shadow", 1.35f, 550, 0x00ffffff));
			decos.Add(new DecorationObject(controller, new Vector2(2662, -60), "decor_moon_shadow_rope", 220, 3, "decor_moon_shadow", 1.15f, 350, 0x00ffffff));
			decos.Add(new DecorationObject(controller, new Vector2(433, 0), "decor_moon_rope", 220, 3, "decor_moon", 1f, 300, 0x00cccccc));
			decos.Add(new DecorationObject(controller, new Vector2(168, 0), "decor_moon_rope", 220, 4, "decor_moon", 1.2f, -100, 0x00777777));
			decos.Add(new DecorationObject(controller, new Vector2(2217, -40), "decor_moon_rope", 220, 4, "decor_moon", 1.3f, FadeDuration, 0x00bbbbbb));
			decos.Add(new DecorationObject(controller, new Vector2(2562, 0), "decor_moon_rope", 220, 3, "decor_moon", 1.1f, 300, 0x00999999));

			// Kept as an array because Update swings every ornament on each call.
			m_decorations = decos.ToArray();
			for (int i = 0; i < m_decorations.Length; ++i)
				AddChild(m_decorations[i]);

			string suff = "";

			// Rounds down to a multiple of 1/8, so 1.3 becomes (int)10.4 = 10, which is 1.25. Only
			// the play button and its shadow use this value, because it is reset at 158.
			float buttonScale = Controller.ButtonScale;
			buttonScale = (int)(buttonScale * 8) / 8.0f;


			// Converts screen pixels to window units, so an offset such as 50f * relScale is 50
			// pixels on screen whatever Scale is.
			float relScale = 1.0f / Scale;

			// The window-unit range actually on screen, centred like the window. On 1024 by 768 at
			// 0.5 this gives visibleWidth 2048, xMinPos 341 and xMaxPos 2389, matching the back's
			// edges.
			float visibleWidth = Controller.ScreenWidth / Scale;
			float xMinPos = Sprite.Size.X / 2 - visibleWidth / 2;
			float xMaxPos = Sprite.Size.X / 2 + visibleWidth / 2;
			// Bottom edge of the visible area in window units (the window's bottom sits on the
			// screen's), raised by 45 units scaled to screen width. The play button and its shadow
			// pivot at their bottom centre on this line.
			float yPos = (int)(Sprite.Size.Y - 45f * (Controller.ScreenWidth / 2048f) / Scale);

			WindowObject playShadow = new WindowObject(this, controller.CreateSprite("play_button_shadow", new Vector2(Sprite.Size.X / 2, yPos)));
			// Dividing by Scale cancels the window's own scale, so the button shows at buttonScale
			// times its sprite size and the shadow at twice that.
			playShadow.Sprite.Scale = 2f * buttonScale / Scale;
			playShadow.Sprite.PivotShift = new Vector2(0.5f, 1.0f);
			AddChild(playShadow);
			m_playButton = new ButtonObject(this, controller.CreateSprite("play_button" + suff, new Vector2(Sprite.Size.X / 2, yPos)));
			m_playButton.Sprite.PivotShift = new Vector2(0.5f, 1.0f);
			m_playButton.Scale = buttonScale / Scale;
			m_playButton.OnPress += HandlePlayPress;
			AddChild(m_playButton);
			
			buttonScale = Controller.ButtonScale;

			// Reset appears only once volatile_first_start is true, which HandlePlayPress sets; a
			// missing key counts as false.
			if (m_player.Data.ContainsKey("volatile_first_start") && (bool) m_player.Data["volatile_first_start"])
			{
				// A fifth of the visible width in from the left edge and 50 screen pixels above
				// the bottom line; restore or exit take the mirror point on the right.
				m_resetButton = new ButtonObject(this, controller.CreateSprite("reset_button" + suff, AlignPosition(xMinPos + visibleWidth / 5, yPos - 50f * relScale)));
				m_resetButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				m_resetButton.Scale = buttonScale / Scale;
				m_resetButton.ClickSound = "reset";
				m_resetButton.OnPress += HandleResetPress;
				AddChild(m_resetButton);
			}
			
			// Restore wins over exit and both share one spot. Each is created hidden until
			// volatile_first_start is true.
			if (m_player.Data.ContainsKey("system_restore") && (bool) m_player.Data["system_restore"])
			{
				ButtonObject restoreButton = new ButtonObject(this, controller.CreateSprite("restore_button" + suff, AlignPosition(xMaxPos - visibleWidth / 5, yPos - 50f * relScale)));
				restoreButton.Visible = m_player.Data.ContainsKey("volatile_first_start") && (bool) m_player.Data["volatile_first_start"];
				restoreButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				restoreButton.Scale = buttonScale / Scale;
				restoreButton.OnPress += HandleRestorePress;
				AddChild(restoreButton);
			}
			else if (m_player.Data.ContainsKey("system_exit") && (bool) m_player.Data["system_exit"])
			{
				ButtonObject exitButton = new ButtonObject(this, controller.CreateSprite("exit_button" + suff, AlignPosition(xMaxPos - visibleWidth / 5, yPos - 50f * relScale)));
				exitButton.Visible = m_player.Data.ContainsKey("volatile_first_start") && (bool) m_player.Data["volatile_first_start"];
				exitButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
				exitButton.Scale = buttonScale / Scale;
				exitButton.OnPress += HandleExitPress;
				AddChild(exitButton);
			}
			
			// Both sound buttons share one spot and one handler, and only one is visible at a
			// time: the enabled one when volatile_sound is missing or true.
			m_soundEnabledButton = new ButtonObject(this, controller.CreateSprite("sound_button_enabled" + suff, AlignPosition(xMaxPos - 52f * relScale, yPos - 52f * relScale)));
			m_soundEnabledButton.Visible = (!m_player.Data.ContainsKey("volatile_sound") || (bool) m_player.Data["volatile_sound"]);
			m_soundEnabledButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			m_soundEnabledButton.Scale = buttonScale / Scale;
			m_soundEnabledButton.OnPress += HandleSoundPress;
			AddChild(m_soundEnabledButton);
			
			m_soundDisabledButton = new ButtonObject(this, controller.CreateSprite("sound_button_disabled" + suff, AlignPosition(xMaxPos - 52f * relScale, yPos - 52f * relScale)));
			m_soundDisabledButton.Visible = !m_soundEnabledButton.Visible;
			m_soundDisabledButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			m_soundDisabledButton.Scale = buttonScale / Scale;
			m_soundDisabledButton.OnPress += HandleSoundPress;
			AddChild(m_soundDisabledButton);
			

			// Mirrors the sound button at the left edge.
			ButtonObject facebookButton = new ButtonObject(this, controller.CreateSprite("facebook_button" + suff, AlignPosition(xMinPos + 52f * relScale, yPos - 52f * relScale)));
			facebookButton.Sprite.PivotShift = new Vector2(0.5f, 0.5f);
			facebookButton.Scale = buttonScale / Scale;
			facebookButton.OnPress += HandleFacebookPress;
			AddChild(facebookButton);
			
			
			// The first eye move comes 1000 time units after the menu is built, and the music
			// starts through the same check the track-end callback uses.
			m_nextEyeMovement = GameTime.Now + 1000;
			(Controller as GameController).ShowUI(300);
			NextMusic(null);
		}

		/// <summary>
		/// Snaps a window-unit coordinate onto a whole screen pixel, truncating toward zero. At
		/// Scale 0.5, -170.5 becomes -85.25, then -85, then -170.
		/// </summary>
		private Vector2 AlignPosition(float x, float y)
		{
			float pixelX = (int)(x * Scale);
			float pixelY = (int)(y * Scale);

			return new Vector2(pixelX / Scale, pixelY / Scale);
		}
		
		/// <summary>
		/// Walks the window list from its start up to this menu, and the first Scene or MainMenu
		/// ahead of it takes the call. If none precedes it, this menu plays music_game and passes
		/// NextMusic as the callback, so the check runs again on each call. If this menu is not in
		/// the list, every window is checked.
		/// </summary>
		public void NextMusic(string last)
		{
			foreach (Window window in Controller.Windows.List)
			{
				if (window == this)
					break;
				if (window is Scene)
				{
					((Scene) window).NextMusic(last);
					return;
				}
				else if (window is MainMenu)
				{
					((MainMenu) window).NextMusic(last);
					return;
				}
			}
			GameSound.PlayMusic("music_game", NextMusic);
		}
		/// <summary>
		/// Opens the reset dialog through a controller action with a delay of 1, not directly; the
		/// player data is cleared only from the dialog's OnClick.
		/// </summary>
		private void HandleResetPress(ButtonObject t)
		{
			Controller.AddAction(new SimpleAction(() =>
			{
				var dialog = new MiniGames.GameDialog(Controller as GameController, m_player, "reset", "continue_button");
				dialog.OnClick += (c, e) =>
				{
					m_player.Clear();
				};
				Controller.Windows.Add(dialog);
			}, 1));
		}
		
		/// <summary>
		/// Music follows sound, so one toggle controls both. The visible button is swapped, a null
		/// track is passed when turning off, and the state is stored in volatile_sound, the key the
		/// constructor reads.
		/// </summary>
		private void HandleSoundPress(ButtonObject t)
		{
			GameSound.SoundEnabled = !GameSound.SoundEnabled;
			GameSound.MusicEnabled = GameSound.SoundEnabled;
			m_soundEnabledButton.Visible = GameSound.SoundEnabled;
			m_soundDisabledButton.Visible = !GameSound.SoundEnabled;
			if (!GameSound.MusicEnabled)
			{
				GameSound.PlayMusic(null, null);
			} else
			{
				GameSound.PlayMusic("music_game", NextMusic);
			}
			
			m_player.Data["volatile_sound"] = GameSound.SoundEnabled;
			m_player.Data["volatile_music"] = GameSound.MusicEnabled;
		}
		
		/// <summary>
		/// Only sets goto_facebook in the player data; this class never reads it back.
		/// </summary>
		private void HandleFacebookPress(ButtonObject t)
		{
			m_player.Data["goto_facebook"] = true;
		}
		
		/// <summary>
		/// Uses the same deferred dialog as reset; confirming calls MakePurchase with "restore".
		/// </summary>
		private void HandleRestorePress(ButtonObject t)
		{
			Controller.AddAction(new SimpleAction(() =>
			{
				var dialog = new MiniGames.GameDialog(Controller as GameController, m_player, "restore", "continue_button");
				dialog.OnClick += (c, e) =>
				{
					(Controller as GameController).MakePurchase("restore", null);
				};
				Controller.Windows.Add(dialog);
			}, 1));
		}
		
		/// <summary>
		/// Only sets exit in the player data; this class never reads it back.
		/// </summary>
		private void HandleExitPress(ButtonObject t)
		{
			m_player.Data["exit"] = true;
		}

		/// <summary>
		/// Controlling is cleared first. The menu stays in the window list while it fades and is
		/// removed by an action after FadeDuration.
		/// </summary>
		private void HandlePlayPress(ButtonObject t)
		{
			Controlling = false;
			ShowScene(this);
			// Set after the scene is built: a scene that finds no flag opens under the intro
			// comic. The next menu shows its reset and restore buttons.
			m_player.Data["volatile_first_start"] = true;
			FadeOut(this);
			Controller.AddAction(new SimpleAction(Remove, FadeDuration));
		}

		/// <summary>
		/// Fades the visible sprites under obj, including the ornaments' ropes and figures.
		/// </summary>
		private static void FadeOut(WindowObject obj)
		{
			// Only visible children are faded and recursed into, so a hidden child, such as
			// whichever sound button is off, is skipped with everything under it.
			foreach (var child in obj.Children)
			{
				if (child != null && child.Visible)
				{
					child.Sprite.Fade(FadeDuration);
					FadeOut(child);
				}
			}
		}

		/// <summary>
		/// Adds the scene built from main.xml, then adds caller again after it, then shows the UI
		/// over FadeDuration.
		/// </summary>
		private void ShowScene(Window caller)
		{
			Controller.Windows.Add(Scene.LoadScene(Controller as GameController, "main.xml", m_player));
			Controller.Windows.Add(caller);
			(Controller as GameController).ShowUI(FadeDuration);
		}
		public override bool Update()
		{
			// continue_music is removed as it is read, so one request runs the music check once.
			if (m_player.Data.ContainsKey("continue_music"))
			{
				m_player.Data.Remove("continue_music");
				NextMusic(null);
			}
			if (GameTime.Now > m_nextEyeMovement)
			{
				MoveEyes();
			}

			// Each ornament's rotation is sin(time/400 + RotateShift) * 0.3 times its own scale,
			// so larger ornaments swing further: a scale of 2.05 peaks at 0.615 and 0.8 at 0.24.
			// One full swing takes 800π, about 2513 time units.
			for (int i = 0; i < m_decorations.Length; i++)
			{
				float c = ((float) Math.Sin(GameTime.Now / 400f + m_decorations[i].RotateShift)) * 0.3f;
				m_decorations[i].Rotation = c * m_decorations[i].Scale;
			}

			return base.Update();
		}

		/// <summary>
		/// Picks a random move, and any roll other than 0 to 3 centres the eyes. The next move is
		/// due after the move's hold plus 1000 to 2000: MoveEyesTop's 1500 plus a roll of 1200
		/// gives Now + 2700.
		/// </summary>
		private void MoveEyes()
		{
			int eyeMoveCase = MathHelper.GetRandomInt(0, 5);

			int nextDelay=0;
			switch (eyeMoveCase)
			{
				case 0:
					nextDelay = MoveEyesRight();
					break;
				case 1:
					nextDelay = MoveEyesLeft();
					break;
				case 2:
					nextDelay = MoveEyesTop();
					break;
				case 3:
					nextDelay = MoveEyesHill();
					break;
				default:
					nextDelay = MoveEyesCenter();
					break;
			}

			nextDelay += MathHelper.GetRandomInt(1000, 2000);
			m_nextEyeMovement = GameTime.Now + nextDelay;

		}

		/// <summary>
		/// From rest, the left eye moves 11 units right and the right eye 28, at a random speed of
		/// 100 to 300; MoveEyesLeft mirrors this with 28 and 11 to the left.
		/// </summary>
		private int MoveEyesRight()
		{
			int speed = MathHelper.GetRandomInt(100, 300);
			m_eyeLeft.Move(new Vector2(1330, 722), speed, null);
			m_eyeRight.Move(new Vector2(1433, 722), speed, null);
			return MainMenu.FadeDuration;
		}

		private int MoveEyesLeft()
		{
			int speed = MathHelper.GetRandomInt(100, 300);
			m_eyeLeft.Move(new Vector2(1291, 722), speed, null);
			m_eyeRight.Move(new Vector2(1394, 722), speed, null);
			return MainMenu.FadeDuration;
		}
		
		/// <summary>
		/// Raises both eyes 40 units above rest at a speed of 200 to 300.
		/// </summary>
		private int MoveEyesHill()
		{
			int speed = MathHelper.GetRandomInt(200, 300);
			m_eyeLeft.Move(new Vector2(1319, 682), speed, null);
			m_eyeRight.Move(new Vector2(1405, 682), speed, null);
			return MainMenu.FadeDuration;
		}
		
		/// <summary>
		/// Raises both eyes 20 units above rest at a fixed speed of 300, then holds for 1500.
		/// </summary>
		private int MoveEyesTop()
		{
			m_eyeLeft.Move(new Vector2(1319, 702), 300, null);
			m_eyeRight.Move(new Vector2(1405, 702), 300, null);
			return 1500;
		}

		/// <summary>
		/// Returns both eyes to the rest positions set in the constructor.
		/// </summary>
		private int MoveEyesCenter()
		{
			m_eyeLeft.Move(new Vector2(1319, 722), 200, null);
			m_eyeRight.Move(new Vector2(1405, 722), 200, null);
			return 1500;
		}
	}
}
