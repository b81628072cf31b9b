// Stand-in for the RunMobile engine's sprite (not the real engine): real geometry, frames and
// fades; drawing only records the sprite in GL's list of the frame.
using System;
using RunMobile.UI;
using RunMobile.Utility;

namespace RunMobile.OpenGL
{
    public class Sprite : SpriteBase
    {
        private readonly SpriteTemplate m_template;
        private SpriteTemplate.Animation m_animation;
        private Vector2 m_position;
        private Vector2 m_pivotShift;
        private float m_scale = 1;
        private float m_rotation;
        private object m_tag;
        private int m_frame;
        private long m_animationStart;
        private bool m_paused;
        private float m_alpha = 1;
        private float m_alphaFrom;
        private float m_alphaTo = 1;
        private long m_fadeStart;
        private int m_fadeTime;
        private int m_blinkTime;
        private int m_tint = -1;

        public Sprite(SpriteTemplate template, Vector2 position)
        {
            m_template = template;
            m_position = position;
            SetAnimation(0);
        }

        public override Vector2 Size
        {
            get
            {
                if (m_animation == null)
                {
                    return new Vector2();
                }
                var data = m_animation.Atlas.Sprites[m_frame];
                return new Vector2(data.OriginalWidth, data.OriginalHeight) * m_template.TemplateScale;
            }
        }

        public override Vector2 ActualSize { get { return Size * m_scale; } }

        public override bool IsChanged { get { return true; } }

        public override int Frame
        {
            get { return m_frame; }
            set
            {
                m_frame = m_animation == null ? 0 : ((value % FrameCount) + FrameCount) % FrameCount;
                Resume();
            }
        }

        public override bool CanDraw { get { return m_animation != null; } }

        public override float Scale { get { return m_scale; } set { m_scale = value; } }

        public override Vector2 Position { get { return m_position; } set { m_position = value; } }

        /// <summary>Given as a fraction of Size, kept in pixels.</summary>
        public override Vector2 PivotShift { get { return m_pivotShift; } set { m_pivotShift = value * Size; } }

        public override float Rotation { get { return m_rotation; } set { m_rotation = value; } }

        public override float Percent { get; set; }

        public override Vector2 CollisionPoint { get { return GetPoint(0, 0); } }

        public override object Tag { get { return m_tag; } set { m_tag = value; } }

        private int FrameCount { get { return m_animation.Atlas.Sprites.Length; } }

        public override bool HitTest(float px, float py)
        {
            var rect = new RectangleF(m_position.X - m_pivotShift.X * m_scale, m_position.Y - m_pivotShift.Y * m_scale, ActualSize.X, ActualSize.Y);
            return rect.Contains(px, py);
        }

        public override Vector2 GetPoint(float percentX, float percentY)
        {
            var size = Size;
            return new Vector2(m_position.X - (m_pivotShift.X - size.X * percentX) * m_scale, m_position.Y - (m_pivotShift.Y - size.Y * percentY) * m_scale);
        }

        public override void SetIdleAnimation(int id)
        {
            SetAnimation(id);
        }

        /// <summary>Starts the animation from its first frame; returns one pass's length in ms.</summary>
        public override int PlayAnimation(int id)
        {
            SetAnimation(id);
            return m_animation == null || m_animation.Speed <= 0 ? 0 : (int)(FrameCount * 1000 / m_animation.Speed);
        }

        private void SetAnimation(int id)
        {
            var animation = m_template.GetAnimation(id);
            if (animation == null)
            {
                return;
            }
            var fraction = m_animation == null ? new Vector2(animation.PivotX, animation.PivotY) : (Size.X > 0 && Size.Y > 0 ? new Vector2(m_pivotShift.X / Size.X, m_pivotShift.Y / Size.Y) : new Vector2());
            m_animation = animation;
            m_frame = 0;
            m_animationStart = GameTime.Now;
            PivotShift = fraction;
        }

        public override bool Draw(object canvas)
        {
            if (CanDraw && m_alpha > 0)
            {
                GL.Instance.DrawSprite(m_template.Id + (FrameCount > 1 ? "#" + m_frame : string.Empty),
                    m_position.X - m_pivotShift.X * m_scale, m_position.Y - m_pivotShift.Y * m_scale, ActualSize.X, ActualSize.Y, m_alpha);
            }
            return true;
        }

        public override int Fade(int time)
        {
            return StartFade(0, time);
        }

        public override int FadeIn(int time)
        {
            m_alpha = 0;
            return StartFade(1, time);
        }

        private int StartFade(float to, int time)
        {
            m_blinkTime = 0;
            m_alphaFrom = m_alpha;
            m_alphaTo = to;
            m_fadeStart = GameTime.Now;
            m_fadeTime = time;
            return time;
        }

        public override void ColorTint(int color)
        {
            m_tint = color;
        }

        /// <summary>Pulses the alpha from 1 down to 0 and back once every time ms.</summary>
        public override void Blink(int time)
        {
            m_blinkTime = time;
            m_fadeStart = GameTime.Now;
        }

        public override void Release()
        {
        }

        /// <summary>Advances the frames and the fade to the current game time.</summary>
        public override void Update()
        {
            if (m_animation != null && m_animation.Speed > 0 && !m_paused)
            {
                m_frame = (int)((GameTime.Now - m_animationStart) * m_animation.Speed / 1000) % FrameCount;
            }
            if (m_blinkTime > 0)
            {
                var phase = (GameTime.Now - m_fadeStart) % m_blinkTime / (float)m_blinkTime;
                m_alpha = Math.Abs(1 - phase * 2);
            }
            else if (m_alpha != m_alphaTo)
            {
                var part = m_fadeTime <= 0 ? 1 : Math.Min(1, (GameTime.Now - m_fadeStart) / (float)m_fadeTime);
                m_alpha = m_alphaFrom + (m_alphaTo - m_alphaFrom) * part;
            }
        }

        /// <summary>Stops the frames where they are.</summary>
        public override void Pause()
        {
            m_paused = true;
        }

        public override void Resume()
        {
            m_paused = false;
            m_animationStart = GameTime.Now - (m_animation == null ? 0 : (long)(m_frame * 1000 / Math.Max(m_animation.Speed, 1)));
        }
    }
}
