// Stand-in for the RunMobile engine's sprite templates (not the real engine).
//
// Atlas file format of this stand-in (assets/<atlas>.bin): placeholder art, no pixels. Plain text,
// one sprite per line, "<name> <width> <height>"; lines starting with '#' and blank lines are
// skipped. An animation registered from a file (RegisterAnimation with a resource id and a path
// "assets/<entry>") takes the entry of that name from assets/<resource id>.bin and repeats it as
// each of its frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace RunMobile.OpenGL
{
    public class SpriteTemplate
    {
        public class Animation
        {
            public SpriteAtlas Atlas;
            /// <summary>Frames a second; 0 keeps the frame chosen by Sprite.Frame.</summary>
            public float Speed;
            public float PivotX;
            public float PivotY;
        }

        private readonly Dictionary<int, Animation> m_animations = new Dictionary<int, Animation>();

        public SpriteTemplate(string id, float scale, float collisionX, float collisionY, int detail)
        {
            Id = id;
            TemplateScale = scale;
        }

        public string Id { get; private set; }

        public float TemplateScale { get; private set; }

        public void RegisterAnimation(int id, SpriteAtlas atlas, float speed, float pivotX, float pivotY)
        {
            m_animations[id] = new Animation { Atlas = atlas, Speed = speed, PivotX = pivotX, PivotY = pivotY };
        }

        public void RegisterAnimation(int id, string resourceId, string binResource, int frames, float speed, float pivotX, float pivotY)
        {
            var atlas = ParseBinary(Path.Combine(Path.GetDirectoryName(binResource), resourceId + ".bin"));
            var name = Path.GetFileName(binResource);
            foreach (var data in atlas.Sprites ?? new SpriteData[0])
            {
                if (data.Texture == name)
                {
                    var list = new SpriteData[frames];
                    for (int i = 0; i < frames; i++)
                    {
                        list[i] = data;
                    }
                    RegisterAnimation(id, new SpriteAtlas(list, data.OriginalWidth, data.OriginalHeight, 1), speed, pivotX, pivotY);
                    return;
                }
            }
            Console.Error.WriteLine("No frames " + name + " in atlas " + resourceId);
        }

        public Animation GetAnimation(int id)
        {
            Animation animation;
            return m_animations.TryGetValue(id, out animation) ? animation : null;
        }

        /// <summary>There are no textures to load.</summary>
        public void Load()
        {
        }

        /// <summary>Reads an atlas file; the result's Sprites is null when the file is missing or
        /// unreadable. Each entry's Texture holds the sprite's name.</summary>
        public static SpriteAtlas ParseBinary(string path)
        {
            try
            {
                var list = new List<SpriteData>();
                foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, path)))
                {
                    var text = line.Trim();
                    if (text.Length == 0 || text.StartsWith("#"))
                    {
                        continue;
                    }
                    var parts = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    int width = int.Parse(parts[1]), height = int.Parse(parts[2]);
                    list.Add(new SpriteData(0, 0, width, height, width, height, 0, 0, parts[0], 0));
                }
                return new SpriteAtlas(list.ToArray(), 0, 0, 1);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Can't read atlas " + path + ": " + ex.Message);
                return new SpriteAtlas(null, 0, 0, 1);
            }
        }
    }
}
