/*
 * Shows a full-screen comic page over a darkening screen, reveals caption sprites one by one, and
 * closes on a tap. The constructor scales and places a 2730x1536 canvas, adds the background and,
 * when needed, side strips, hides them, and schedules timed controller actions for the fade-in,
 * each caption and the unlocking of input. Remove fades everything out and lifts the blackout,
 * then after a delay detaches the window and raises OnClose. Update moves the blackout level with
 * elapsed time, and Draw paints it beneath the window.
 */
using static DORRATRO.BusinessLogic.DummyObject;
using RunMobile;
using RunMobile.UI;
using RunMobile.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRATRO.BusinessLogic.MiniGames
{
    public class BaseComics : Window
    {
        public const int AppearDuration = 1000;
        public const int TextAppearDuration = 500;
        public const int TextDelay = 3000;
        public const int ClickDelay = 2000;

        /// <summary>
        /// Darkness level passed to DrawBlackout. While m_blackoutTimeLeft is positive it moves by
        /// m_blackoutVector per unit of GameTime.Now, the same unit as the duration constants.
        /// </summary>
        private float m_blackoutValue = 0f;
        private float m_blackoutVector = 0f;
        private int m_blackoutTimeLeft = 0;
        private long m_lastUpdate = GameTime.Now;

        public event Action OnClose;

        /// <summary>
        /// m_removed stops caption actions that are still pending from adding sprites after
        /// closing. m_locked blocks tap-to-close until ClickDelay has passed.
        /// </summary>
        private bool m_removed;
        private bool m_locked;

        public BaseComics(GameController controller, PlayerBase player, string prefix, Vector2 textPos, params string[] textSprites)
            : base(controller, new DummySprite(new Vector2(0, 0), new Vector2(2730, 1536)), WindowFlags.DisableZoom)
        {
            // Fits height first and switches to width if that leaves a gap, so the canvas covers
            // the screen. On a 1920x1080 screen, 1080/1536 gives 0.703, and 2730*0.703 is about
            // 1920, which is not less, so the height fit stays.
            Scale = Controller.ScreenHeight / Sprite.Size.Y;
            if (Sprite.Size.X * Scale < Controller.ScreenWidth)
            {
                Scale = Controller.ScreenWidth / Sprite.Size.X;
            }
            // Centres horizontally and aligns to the bottom. With cover scaling these offsets are
            // zero or negative.
            Position = new Vector2((Controller.ScreenWidth - Sprite.Size.X * Scale) / 2, Controller.ScreenHeight - Sprite.Size.Y * Scale);

            AddChild(new WindowObject(this, controller.CreateSprite(
                               prefix + "_back",
                               new Vector2(341, 0))));
            // Side strips are added only when 2048 scaled canvas units fall short of the screen
            // width. For example, 2048*0.703 is about 1440, under 1920, so they are added.
            if (2048 * Scale < Controller.ScreenWidth)
            {
                AddChild(new WindowObject(this, controller.CreateSprite(
                                       prefix + "_left_1",
                                       new Vector2(0, 0))));
                AddChild(new WindowObject(this, controller.CreateSprite(
                                        prefix + "_left_2",
                                        new Vector2(0, 512))));
                AddChild(new WindowObject(this, controller.CreateSprite(
                                        prefix + "_left_3",
                                        new Vector2(0, 1024))));

                AddChild(new WindowObject(this, controller.CreateSprite(
                                        prefix + "_right_1",
                                        new Vector2(2389, 0))));
                AddChild(new WindowObject(this, controller.CreateSprite(
                                        prefix + "_right_2",
                                        new Vector2(2389, 512))));
                AddChild(new WindowObject(this, controller.CreateSprite(
                                        prefix + "_right_3",
                                        new Vector2(2389, 1024))));
            }

            for (int i = 0; i < textSprites.Length; ++i)
            {
                var text = new WindowObject(this, controller.CreateSprite(
                                     textSprites[i],
                                     textPos));
                // Caption i appears at AppearDuration + TextDelay*i, so at 1000, 4000 and 7000. It
                // is not yet a child, so the hiding loop below skips it.
                Controller.AddAction(new SimpleAction(() =>
                {
                    if (m_removed)
                        return;
                    AddChild(text);
                    text.Sprite.FadeIn(TextAppearDuration);
                }, TextDelay * i + AppearDuration));
            }

            // Hides only the background and side strips until FadeIn shows them at AppearDuration,
            // while the blackout rises to 1 over the same time.
            foreach (var ch in Children)
            {
                ch.Visible = false;
            }
            Blackout(1, AppearDuration);

            Controller.AddAction(new SimpleAction(FadeIn, AppearDuration));
            m_removed = false;
            m_locked = true;
            Controller.AddAction(new SimpleAction(() => { m_locked = false; }, ClickDelay));
        }

        private void FadeIn()
        {
            foreach (var ch in Children)
            {
                if (ch != null)
                    ch.Visible = true;
            }
            foreach (var ch in Children)
            {
                if (ch != null && ch.Visible)
                    ch.Sprite.FadeIn(AppearDuration);
            }
        }

        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (Controlling)
            {
                // Closes on release only while this window has control and the click lock has
                // expired. The touch still passes to the base class.
                if (unpress && !m_locked)
                {
                    Remove();
                }
            }
            return base.Touch(x, y, press, unpress, pointer);
        }

        public override void Remove()
        {
            // Clearing Controlling makes later taps skip the close branch in Touch.
            Controlling = false;
            m_removed = true;

            // Detaching and OnClose wait AppearDuration so the 750-unit fades and the 500-unit
            // blackout lift can finish first.
            Controller.AddAction(new SimpleAction(() =>
            {
                base.Remove();
                if (OnClose != null)
                    OnClose();
            }, AppearDuration));
            Sprite.Fade(AppearDuration * 3 / 4);
            foreach (var ch in Children)
            {
                if (ch != null && ch.Visible)
                    ch.Sprite.Fade(AppearDuration * 3 / 4);
            }
            Blackout(0, TextAppearDuration);
        }

        protected void Blackout(float target, int time)
        {
            // Rate is remaining distance over time, starting from the current level. Going from 0
            // to 1 over 1000 gives 0.001 per unit.
            m_blackoutVector = (target - m_blackoutValue) / time;
            m_blackoutTimeLeft = time;
        }

        public override bool Update()
        {
            if (!base.Update()) return false;

            if (m_blackoutTimeLeft > 0)
            {
                var elapsed = GameTime.Now - m_lastUpdate;
                // Clamping elapsed lands the last step exactly on the target instead of
                // overshooting.
                if (elapsed > m_blackoutTimeLeft)
                {
                    elapsed = m_blackoutTimeLeft;
                }
                m_blackoutTimeLeft -= (int)elapsed;
                m_blackoutValue += m_blackoutVector * elapsed;
            }
            // This is refreshed on every update, so a new ramp measures from the previous frame.
            m_lastUpdate = GameTime.Now;

            return true;
        }

        /// <summary>
        /// The blackout is drawn before the base content, so the comic appears on top of the dark
        /// layer.
        /// </summary>
        public override bool Draw(object canvas)
        {
            ((GameController)Controller).DrawBlackout(m_blackoutValue);

            return base.Draw(canvas);
        }
    }
}
