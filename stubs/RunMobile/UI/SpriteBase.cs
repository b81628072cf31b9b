// Stand-in for the RunMobile engine's sprite contract (not the real engine).
using RunMobile.Utility;

namespace RunMobile.UI
{
    /// <summary>
    /// A drawable with screen geometry: Position and Scale are in screen pixels, set by the window
    /// object that owns it; PivotShift is given as a fraction of Size and kept in pixels.
    /// </summary>
    public abstract class SpriteBase
    {
        public abstract Vector2 Size { get; }

        public abstract Vector2 ActualSize { get; }

        public abstract bool IsChanged { get; }

        public abstract int Frame { get; set; }

        public abstract bool CanDraw { get; }

        public abstract float Scale { get; set; }

        public abstract Vector2 Position { get; set; }

        public abstract Vector2 PivotShift { get; set; }

        public abstract float Rotation { get; set; }

        public abstract float Percent { get; set; }

        public abstract Vector2 CollisionPoint { get; }

        public abstract object Tag { get; set; }

        public abstract bool HitTest(float px, float py);

        public abstract Vector2 GetPoint(float percentX, float percentY);

        public abstract void SetIdleAnimation(int id);

        public abstract int PlayAnimation(int id);

        public abstract bool Draw(object canvas);

        public abstract int Fade(int time);

        public abstract int FadeIn(int time);

        public abstract void ColorTint(int color);

        public abstract void Blink(int time);

        public abstract void Release();

        public abstract void Update();

        public abstract void Pause();

        public abstract void Resume();
    }
}
