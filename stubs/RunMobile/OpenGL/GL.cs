// Stand-in for the RunMobile engine's OpenGL ES wrapper: it draws nothing and keeps a list of
// what the current frame drew, for the host to show.
using System.Collections.Generic;

namespace RunMobile.OpenGL
{
    public class GL
    {
        public const int GL_COLOR_BUFFER_BIT = 0x4000;
        public const int GL_DEPTH_BUFFER_BIT = 0x100;
        public const int GL_FLOAT = 0x1406;
        public const int GL_TEXTURE_2D = 0xDE1;
        public const int GL_TRIANGLE_STRIP = 5;
        public const int GL_VERTEX_ARRAY = 0x8074;

        public class DrawnSprite
        {
            public string Name;
            public float X;
            public float Y;
            public float Width;
            public float Height;
            public float Alpha;

            public override string ToString()
            {
                return string.Format("{0} {1:0} {2:0} {3:0} {4:0} alpha {5:0.##}", Name, X, Y, Width, Height, Alpha);
            }
        }

        private float m_alpha = 1;
        private float[] m_vertices;

        private GL(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public static GL Instance { get; private set; }

        public static void Init(int width, int height)
        {
            Instance = new GL(width, height);
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>What the frame begun by the last glClear has drawn so far.</summary>
        public List<DrawnSprite> Drawn { get; private set; } = new List<DrawnSprite>();

        public void ClearColor()
        {
        }

        public void glClear(int mask)
        {
            Drawn = new List<DrawnSprite>();
        }

        public void SetGlobalTint(int r, int g, int b, int a, bool enabled)
        {
        }

        public void glColor4f(float r, float g, float b, float a)
        {
            // Keeps only the alpha; OpenGL's glColor4f sets the red, green and blue channels as
            // well.
            m_alpha = a;
        }

        public void glEnable(int cap)
        {
        }

        public void glDisable(int cap)
        {
        }

        public void glEnableClientState(int array)
        {
        }

        public void glVertexPointer(int size, int type, int stride, float[] vertices)
        {
            m_vertices = vertices;
        }

        /// <summary>A flat fill over the rectangle the vertices span.</summary>
        public void glDrawArrays(int mode, int first, int count)
        {
            if (m_alpha <= 0 || m_vertices == null)
            {
                return;
            }
            // The mode is ignored, so any primitive becomes one bounding rectangle, where OpenGL's
            // glDrawArrays draws the primitives the mode names.
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int i = first * 2; i + 1 < m_vertices.Length && i < (first + count) * 2; i += 2)
            {
                minX = System.Math.Min(minX, m_vertices[i]);
                maxX = System.Math.Max(maxX, m_vertices[i]);
                minY = System.Math.Min(minY, m_vertices[i + 1]);
                maxY = System.Math.Max(maxY, m_vertices[i + 1]);
            }
            Drawn.Add(new DrawnSprite { Name = "(fill)", X = minX, Y = minY, Width = maxX - minX, Height = maxY - minY, Alpha = m_alpha });
        }

        public void DrawSprite(string name, float x, float y, float width, float height, float alpha)
        {
            Drawn.Add(new DrawnSprite { Name = name, X = x, Y = y, Width = width, Height = height, Alpha = alpha });
        }
    }

    /// <summary>Stand-in: there are no textures to keep.</summary>
    public static class TextureManager
    {
        public static void Init(string folder)
        {
        }

        public static void Update()
        {
        }

        public static void Unbind()
        {
        }
    }
}
