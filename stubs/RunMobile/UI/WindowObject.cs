// Stand-in for the RunMobile engine's window tree node (not the real engine).
using System;
using System.Collections.Generic;
using RunMobile.Utility;

namespace RunMobile.UI
{
    /// <summary>
    /// A sprite in a tree. Position is local, in the parent's unscaled coordinates; Update puts the
    /// sprite on screen at parent screen position + Position * parent screen scale.
    /// </summary>
    public class WindowObject
    {
        /// <summary>A linear change spread over a time span; what it adds is a delta, so values
        /// set directly meanwhile are kept.</summary>
        private class Animation
        {
            public float[] Delta;
            public float Done;
            public long Start;
            public int Duration;
            public Action Callback;
        }

        private readonly List<WindowObject> m_children = new List<WindowObject>();
        private Vector2 m_position;
        private Animation m_move;
        private Animation m_scaling;
        private Animation m_rotation;
        private Vector2 m_screenPosition;
        private float m_screenScale = 1;

        public WindowObject(WindowObject parent, SpriteBase sprite)
        {
            Parent = parent;
            Sprite = sprite;
            m_position = sprite.Position;
            Scale = 1;
            Visible = true;
        }

        public SpriteBase Sprite { get; set; }

        public WindowObject Parent { get; private set; }

        /// <summary>A copy, so a caller may remove children while it goes through them.</summary>
        public List<WindowObject> Children { get { return new List<WindowObject>(m_children); } }

        public Vector2 Position { get { return m_position; } set { m_position = value; } }

        public float Scale { get; set; }

        public float Rotation { get; set; }

        public bool Visible { get; set; }

        /// <summary>The screen position as of the last Update.</summary>
        public Vector2 ActualPosition { get { return m_screenPosition; } }

        /// <summary>Adding a child that is already there moves it to the top of the draw order.</summary>
        public virtual void AddChild(WindowObject child)
        {
            if (child.Parent != null && child.Parent != this)
            {
                child.Parent.m_children.Remove(child);
            }
            m_children.Remove(child);
            m_children.Add(child);
            child.Parent = this;
        }

        /// <summary>Leaves the parent.</summary>
        public virtual void Remove()
        {
            if (Parent != null)
            {
                Parent.m_children.Remove(this);
            }
        }

        public void Move(Vector2 target, int time)
        {
            Move(target, time, null);
        }

        public void Move(Vector2 target, int time, Action callback)
        {
            m_move = Start(time, callback, target.X - m_position.X, target.Y - m_position.Y);
        }

        public void ScaleTo(float scale, int time)
        {
            ScaleTo(scale, time, null);
        }

        public void ScaleTo(float scale, int time, Action callback)
        {
            m_scaling = Start(time, callback, scale - Scale);
        }

        public void Rotate(float angle, int time)
        {
            Rotate(angle, time, null);
        }

        public void Rotate(float angle, int time, Action callback)
        {
            m_rotation = Start(time, callback, angle - Rotation);
        }

        private static Animation Start(int time, Action callback, params float[] delta)
        {
            return new Animation { Delta = delta, Start = GameTime.Now, Duration = time, Callback = callback };
        }

        /// <summary>Advances an animation; returns the part of its delta due since the last step,
        /// and null when none runs.</summary>
        private static float[] Step(ref Animation animation, out Action finished)
        {
            finished = null;
            if (animation == null)
            {
                return null;
            }
            float part = animation.Duration <= 0 ? 1 : Math.Min(1, (GameTime.Now - animation.Start) / (float)animation.Duration);
            var step = new float[animation.Delta.Length];
            for (int i = 0; i < step.Length; i++)
            {
                step[i] = animation.Delta[i] * (part - animation.Done);
            }
            animation.Done = part;
            if (part >= 1)
            {
                finished = animation.Callback;
                animation = null;
            }
            return step;
        }

        /// <summary>Advances the animations, places the sprite on screen and updates the children.</summary>
        public virtual bool Update()
        {
            Action moved, scaled, rotated;
            var step = Step(ref m_move, out moved);
            if (step != null)
            {
                m_position = new Vector2(m_position.X + step[0], m_position.Y + step[1]);
            }
            step = Step(ref m_scaling, out scaled);
            if (step != null)
            {
                Scale += step[0];
            }
            step = Step(ref m_rotation, out rotated);
            if (step != null)
            {
                Rotation += step[0];
            }
            moved?.Invoke();
            scaled?.Invoke();
            rotated?.Invoke();

            if (Parent != null)
            {
                m_screenPosition = Parent.m_screenPosition + m_position * Parent.m_screenScale;
                m_screenScale = Parent.m_screenScale * Scale;
            }
            else
            {
                m_screenPosition = m_position;
                m_screenScale = Scale;
            }
            Sprite.Position = m_screenPosition;
            Sprite.Scale = m_screenScale;
            Sprite.Rotation = Rotation + (Parent != null ? Parent.Sprite.Rotation : 0);
            Sprite.Update();

            foreach (var child in m_children.ToArray())
            {
                if (child.Parent == this)
                {
                    child.Update();
                }
            }
            return true;
        }

        public virtual bool Draw(object canvas)
        {
            if (Visible)
            {
                Sprite.Draw(canvas);
            }
            foreach (var child in m_children.ToArray())
            {
                if (child.Visible)
                {
                    child.Draw(canvas);
                }
            }
            return true;
        }

        /// <summary>Offers the touch to the visible children under it, from the top down, and
        /// returns true as soon as one takes it.</summary>
        public virtual bool Touch(float x, float y, bool press, bool unpress, int pointer)
        {
            var children = m_children.ToArray();
            for (int i = children.Length - 1; i >= 0; i--)
            {
                var child = children[i];
                if (child.Visible && child.Parent == this && child.Sprite.HitTest(x, y) && child.Touch(x, y, press, unpress, pointer))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
