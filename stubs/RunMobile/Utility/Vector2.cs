// Stand-in for the RunMobile engine's Vector2 (not the real engine).
using System;

namespace RunMobile.Utility
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public float Distance(Vector2 other)
        {
            return (this - other).Length();
        }

        /// <summary>The mean of the distances along each axis.</summary>
        public float DistanceAvr(Vector2 other)
        {
            return (Math.Abs(X - other.X) + Math.Abs(Y - other.Y)) / 2;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        public static Vector2 operator +(Vector2 a, float b) { return new Vector2(a.X + b, a.Y + b); }
        public static Vector2 operator -(Vector2 a, float b) { return new Vector2(a.X - b, a.Y - b); }
        public static Vector2 operator *(Vector2 a, float b) { return new Vector2(a.X * b, a.Y * b); }
        public static Vector2 operator *(float b, Vector2 a) { return new Vector2(a.X * b, a.Y * b); }
        public static Vector2 operator /(Vector2 a, float b) { return new Vector2(a.X / b, a.Y / b); }

        public override string ToString()
        {
            return X + "," + Y;
        }
    }
}
