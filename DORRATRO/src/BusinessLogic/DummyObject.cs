/*
 * Provides an invisible touch area that fits into the window tree like any other WindowObject.
 * DummyObject draws nothing. While Enabled, it hands every touch routed to it straight to its
 * OnTouch subscribers and reports the touch as handled, without hit-testing itself. Its geometry
 * comes from the nested DummySprite, which keeps position, size, scale, rotation and pivot so that
 * hit tests and anchor points work like a real sprite's. Animation, fading, tinting and drawing on
 * that sprite do nothing. The sprite's setters raise a changed flag only when a value moves past a
 * small threshold.
 */
namespace DORRATRO.BusinessLogic
{
    using System;
    using RunMobile.UI;
    using RunMobile.Utility;

    public class DummyObject : WindowObject
    {
        private bool m_enabled;

        /// <summary>
        /// The sprite is built from the same position and size, so the base class sees an ordinary
        /// sprite; the object starts enabled.
        /// </summary>
        public DummyObject(WindowObject parent, Vector2 position, Vector2 size) : base(parent, new DummySprite(position, size))
        {
            m_enabled = true;
        }

        public event TouchDelegate OnTouch;

        public bool Enabled { get { return m_enabled; } set { m_enabled = value; } }

        public override bool Draw(object canvas)
        {
            return true;
        }

        /// <summary>
        /// No hit test is done here. If enabled, any touch that reaches this object goes to the
        /// subscribers and counts as handled, so nothing further gets it. When disabled it returns
        /// false and the touch goes on to others.
        /// </summary>
        public override bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            if (m_enabled)
            {
                OnTouch(x, y, press, unpress, pointer);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sprite that only holds geometry. Size is the unscaled size and ActualSize multiplies it
        /// by Scale, so size (100, 50) at scale 2 gives (200, 100).
        /// </summary>
        public class DummySprite : SpriteBase
        {
            private Vector2 m_position;
            private Vector2 m_size;
            private Vector2 m_pivotShift;
            private bool m_changed;
            private float m_rotation;
            private float m_scale;
            private object m_tag;

            public DummySprite(Vector2 position, Vector2 size)
            {
                m_position = position;
                m_size = size;
                m_scale = 1.0f;
                m_rotation = 0.0f;
                m_pivotShift = new Vector2(0.0f, 0.0f);
                // Starts flagged as changed, so the initial state counts as new.
                m_changed = true;
            }

            public override Vector2 Size
            {
                get
                {
                    return m_size;
                }
            }

            public override Vector2 ActualSize
            {
                get
                {
                    return m_size * m_scale;
                }
            }

            public override bool IsChanged
            {
                get
                {
                    return m_changed;
                }
            }

            public override int Frame
            {
                get
                {
                    return 0;
                }
                set
                {
                }
            }

            public override bool CanDraw
            {
                get
                {
                    return true;
                }
            }

            public override float Scale
            {
                get
                {
                    return m_scale;
                }
                set
                {
                    // A change smaller than ScaleEpsilon (0.01) still updates the value but does
                    // not raise the flag; once the flag is raised the comparison is skipped.
                    if (!m_changed && Math.Abs(m_scale - value) >= ScaleEpsilon)
                    {
                        m_changed = true;
                    }
                    m_scale = value;
                }
            }

            public override Vector2 Position
            {
                get
                {
                    return m_position;
                }
                set
                {
                    // The flag is raised only when the new position is more than PositionEpsilon
                    // (1.0) away by DistanceAvr; X and Y are then copied into the existing field.
                    if (!m_changed && value.DistanceAvr(m_position) > PositionEpsilon)
                    {
                        m_changed = true;
                    }
                    m_position.X = value.X;
                    m_position.Y = value.Y;
                }
            }

            public override Vector2 PivotShift
            {
                get
                {
                    return m_pivotShift;
                }
                set
                {
                    // The incoming pivot is a fraction of Size and is stored in pixels, so (0.5,
                    // 0.5) on a 100×50 sprite becomes (50, 25). The getter returns pixels, so
                    // reading the value and assigning it back multiplies it by Size again.
                    value *= Size;
                    if (!m_changed && value.DistanceAvr(m_pivotShift) > ScaleEpsilon)
                    {
                        m_changed = true;
                    }
                    m_pivotShift.X = value.X;
                    m_pivotShift.Y = value.Y;
                }
            }

            public override float Rotation
            {
                get
                {
                    return m_rotation;
                }
                set
                {
                    // Rotation changes below AngleEpsilon (0.005) do not raise the flag.
                    if (!m_changed && Math.Abs(m_rotation - value) >= AngleEpsilon)
                    {
                        m_changed = true;
                    }
                    m_rotation = value;
                }
            }

            public override float Percent
            {
                get
                {
                    return 0.0f;
                }
                set
                {
                }
            }

            public override Vector2 CollisionPoint
            {
                get
                {
                    // The anchor is the sprite's top-left corner after pivot and scale are
                    // applied, as computed by GetPoint.
                    return GetPoint(0.0f, 0.0f);
                }
            }

            public override object Tag
            {
                get
                {
                    return m_tag;
                }
                set
                {
                    m_tag = value;
                }
            }

            /// <summary>
            /// The rectangle's top-left is Position minus the pixel pivot times Scale, and its size
            /// is ActualSize; rotation is ignored. For position (200, 100), pivot (50, 25), size
            /// (100, 50) and scale 2, the rectangle spans (100, 50) to (300, 150).
            /// </summary>
            public override bool HitTest(float px, float py)
            {
                float x = m_position.X - m_pivotShift.X * m_scale;
                float y = m_position.Y - m_pivotShift.Y * m_scale;
                var rect = new RectangleF(x, y, ActualSize.X, ActualSize.Y);
                return rect.Contains(px, py);
            }

            /// <summary>
            /// Percentages run from 0 at the left or top edge to 1 at the right or bottom edge.
            /// With the values above, (0.5, 0.5) gives (200, 100), the pivot point itself.
            /// </summary>
            public override Vector2 GetPoint(float percentX, float percentY)
            {
                float x = m_position.X - (m_pivotShift.X - m_size.X * percentX) * m_scale;
                float y = m_position.Y - (m_pivotShift.Y - m_size.Y * percentY) * m_scale;
                return new Vector2(x, y);
            }

            /// <summary>
            /// The animation, fade, tint, lifecycle and draw members from here on do nothing;
            /// PlayAnimation, Fade and FadeIn return 0, and Draw reports success.
            /// </summary>
            public override void SetIdleAnimation(int id)
            {
            }

            public override int PlayAnimation(int id)
            {
                return 0;
            }

            public override bool Draw(object canvas)
            {
                return true;
            }

            public override int Fade(int time)
            {
                return 0;
            }

            public override int FadeIn(int time)
            {
                return 0;
            }

            public override void ColorTint(int color)
            {
            }

            public override void Blink(int time)
            {
            }

            public override void Release()
            {
            }

            public override void Update()
            {
            }

            public override void Pause()
            {
            }

            public override void Resume()
            {
            }

            /// <summary>
            /// These are the thresholds used by the setters above. PivotShift reuses ScaleEpsilon
            /// but compares pixel values against it.
            /// </summary>
            private static float PositionEpsilon = 1.0f;
            private static float AngleEpsilon = 0.005f;
            private static float ScaleEpsilon = 0.01f;
        }
    }
}
