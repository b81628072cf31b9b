// Stand-in for the RunMobile engine's sprite frame and atlas records (not the real engine).
namespace RunMobile.OpenGL
{
    /// <summary>One frame: its place in a texture and its size.</summary>
    public class SpriteData
    {
        public SpriteData(int x, int y, int width, int height, int originalWidth, int originalHeight, int offsetX, int offsetY, string texture, int flags)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            OriginalWidth = originalWidth;
            OriginalHeight = originalHeight;
            Texture = texture;
        }

        public int X { get; private set; }

        public int Y { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int OriginalWidth { get; private set; }

        public int OriginalHeight { get; private set; }

        public string Texture { get; set; }
    }

    /// <summary>The frames of one animation, or the entries of an atlas file.</summary>
    public class SpriteAtlas
    {
        public SpriteAtlas(SpriteData[] sprites, int originalWidth, int originalHeight, int scale)
        {
            Sprites = sprites;
            OriginalWidth = originalWidth;
            OriginalHeight = originalHeight;
        }

        public SpriteData[] Sprites { get; private set; }

        public int OriginalWidth { get; private set; }

        public int OriginalHeight { get; private set; }
    }
}
