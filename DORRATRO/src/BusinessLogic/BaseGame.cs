/*
 * Provides the platform layer that game logic calls into for screen metrics, drawing, sprites,
 * purchases and a colour splash. Sprite templates live in a dictionary keyed by sprite id: they
 * are registered directly or from a binary atlas, then given animations or grid subdivisions, and
 * are loaded when a sprite is created or loaded by id. Splash sets a colour and a time window,
 * which OnDraw then uses each frame to pick a global tint.
 */
using System;
using System.Collections.Generic;

using RunMobile.OpenGL;
using RunMobile.UI;
using RunMobile.Utility;

namespace DORRATRO.BusinessLogic
{
    public class BaseGame : GameController
    {
        public delegate void PuchaseDelegate(string id, Action<bool> callback);

        public override int ScreenWidth => GL.Instance.Width;

        public override int ScreenHeight => GL.Instance.Height;

        /// <summary>
        /// Scale relative to a 2048-pixel-wide reference, so a 1024-wide screen gives 0.5.
        /// </summary>
        public override float ScreenScale => GL.Instance.Width / 2048.0f;

        public override float ButtonScale => m_buttonScale;

        /// <summary>
        /// A missing "system_small_screen" entry counts as a normal screen.
        /// </summary>
        public override bool IsSmallScreen => Player.Data.ContainsKey("system_small_screen") && (bool)Player.Data["system_small_screen"];

        private int m_splashColor;

        private long m_splashStart;

        private long m_splashEnd;

        private readonly float m_buttonScale;

        /// <summary>
        /// Keyed by sprite id; registering the same id again replaces the template.
        /// </summary>
        private readonly Dictionary<string, SpriteTemplate> m_spriteTemplates = new Dictionary<string, SpriteTemplate>();

        /// <summary>
        /// Records atlas resource ids already expanded, so RegisterSpriteAtlas does each one once.
        /// </summary>
        private readonly Dictionary<string, bool> m_spriteAtlases = new Dictionary<string, bool>();

        public event PuchaseDelegate OnPurchase;

        public BaseGame(PlayerBase player) : base(player)
        {
            // Ratio of the screen diagonal to that of a 2048x1536 reference, so 1024x768 gives
            // 0.5.
            var uiScale = (float)(Math.Sqrt(GL.Instance.Width * GL.Instance.Width + GL.Instance.Height * GL.Instance.Height) / Math.Sqrt(2048 * 2048 + 1536 * 1536));
            if (IsSmallScreen)
            {
                uiScale *= 1.3f;
            }
            // Rounds down to a multiple of 1/8: 0.5 stays 0.5, while a small-screen 0.65 becomes
            // 5/8 = 0.625.
            m_buttonScale = ((int)(8 * uiScale)) / 8.0f;
        }

        public override void MakePurchase(string id, Action<bool> callback)
        {
            // With no subscriber the purchase is reported as failed, so the caller's callback
            // still runs.
            if (OnPurchase != null)
            {
                OnPurchase(id, callback);
            }
            else
            {
                callback?.Invoke(false);
            }
        }

        public override bool OnDraw(object context)
        {
			// Before the splash ends the tint rises from zero to the colour's full alpha and falls
			// back again; afterwards an opaque white tint is set.
			if (GameTime.Now < m_splashEnd)
			{
				// v runs from 1 at the splash start to 0 at its end.
				var v = (m_splashEnd - GameTime.Now) / (float)(m_splashEnd - m_splashStart);
				// 1 - |2v - 1| is 0 at both ends and 1 at the midpoint, so at v = 0.5 alpha is the
				// full top byte of the colour.
				var alpha = (int)(((m_splashColor & 0xFF000000L) >> 24) * (1 - Math.Abs(v * 2 - 1)));

				// Each channel is scaled by alpha/255, premultiplying the colour by the current
				// alpha.
				var r = ((m_splashColor & 0x00FF0000) >> 16) * alpha / 255;
				var g = ((m_splashColor & 0x0000FF00) >> 8) * alpha / 255;
				var b = (m_splashColor & 0x000000FF) * alpha / 255;

				GL.Instance.SetGlobalTint(r, g, b, alpha, true);
			}
			else
			{
				GL.Instance.SetGlobalTint(255, 255, 255, 255, false);
			}
		    return base.OnDraw(context);
        }

		public override void DrawBlackout(float alpha)
		{
			var gl = GL.Instance;
			gl.glColor4f(0, 0, 0, alpha);
			// Two triangles of a strip cover the whole screen.
			float[] vertices = { 0, GL.Instance.Height, GL.Instance.Width, GL.Instance.Height, 0, 0, GL.Instance.Width, 0 };
			// Texturing is off while the flat colour quad is drawn and is turned back on
			// afterwards.
			gl.glDisable(GL.GL_TEXTURE_2D);

			gl.glEnableClientState(GL.GL_VERTEX_ARRAY);
			gl.glVertexPointer(2, GL.GL_FLOAT, 0, vertices);
			gl.glDrawArrays(GL.GL_TRIANGLE_STRIP, 0, 4);
			gl.glEnable(GL.GL_TEXTURE_2D);
		}

        public override void UpdateUI()
        {
        }

        public override SpriteBase CreateSprite(string id, Vector2 position)
        {
            // Unknown ids are logged and give null instead of a sprite.
            if (!m_spriteTemplates.TryGetValue(id, out var template))
            {
                LogMessage("Asked to register animation for invalid sprite id " + id);
                return null;
            }

            // The template is loaded before the sprite is built from it.
            template.Load();
            return new Sprite(template, position);
        }

        public override void RegisterSpriteTemplate(string id, float scale, float collisionX, float collisionY, int detail)
        {
            m_spriteTemplates[id] = new SpriteTemplate(id, scale, collisionX, collisionY, detail);
        }

        public override void RegisterSpriteAnimation(string id, int animationId, string resourceId, string binResourceId, int frames, float speed, float pivotX, float pivotY)
        {
            if (!m_spriteTemplates.TryGetValue(id, out var template))
            {
                LogMessage("Asked to register animation for invalid sprite id " + id);
                return;
            }

            // Only the binary resource id gets the "assets/" prefix here.
            template.RegisterAnimation(animationId, resourceId, "assets/" + binResourceId, frames, speed, pivotX, pivotY);
        }

        public override void RegisterSpriteAtlas(string binResourceId, int detail)
        {
            // An atlas is expanded only once; later calls return at once.
            if (m_spriteAtlases.ContainsKey(binResourceId))
            {
                return;
            }

            var atlas = SpriteTemplate.ParseBinary("assets/" + binResourceId + ".bin");
            if (atlas.Sprites == null)
            {
                LogError("Asked to register invalid sprite atlas " + binResourceId);
                return;
            }

            for (var i = 0; i < atlas.Sprites.Length; ++i)
            {
                // Each atlas entry's Texture field holds the sprite id, which is then swapped for
                // the atlas resource id.
                var id = atlas.Sprites[i].Texture;

                atlas.Sprites[i].Texture = binResourceId;
                // Each entry becomes its own template at scale 1 with one animation, id 0, holding
                // just that frame.
                RegisterSpriteTemplate(id, 1, 0, 0, detail);
                var template = m_spriteTemplates[id];
                template.RegisterAnimation(0, new SpriteAtlas(new[] { atlas.Sprites[i] }, atlas.Sprites[i].OriginalWidth, atlas.Sprites[i].OriginalHeight, 1), 0, 0, 0);
                // Detail level 2 loads the template now instead of waiting for first use.
                if (detail == 2)
                {
                    template.Load();
                }
            }

            // Marked only after success, so an atlas whose Sprites came back null is not recorded.
            m_spriteAtlases[binResourceId] = true;
        }

        /// <summary>
        /// Splits one frame of an existing animation into a width x height grid of frames stored as
        /// a new animation.
        /// </summary>
        public override void RegisterSpriteSubdivision(string id, int sourceAnimationId, int sourceFrame, int animationId, int width, int height)
        {
            if (!m_spriteTemplates.TryGetValue(id, out var template))
            {
                LogMessage("Asked to register subdivision for invalid sprite id " + id);
                return;
            }

            var sourceData = template.GetAnimation(sourceAnimationId);
            if (sourceData == null)
            {
                LogMessage("Asked to get invalid adnimation for subdivision " + sourceAnimationId);
                return;
            }

            var atlas = sourceData.Atlas;
            var sourceSD = atlas.Sprites[sourceFrame];
            var sourceW = sourceSD.Width;
            var sourceH = sourceSD.Height;
            // Cell sizes are rounded up, so 100 pixels in 3 columns gives 34 per cell.
            var w = sourceW / width;
            var h = sourceH / height;
            if (sourceW % width > 0)
            {
                ++w;
            }
            if (sourceH % height > 0)
            {
                ++h;
            }

            var newData = new SpriteData[width * height];
            for (var j = 0; j < height; ++j)
            {
                for (var i = 0; i < width; ++i)
                {
                    var index = j * width + i;

                    var left = w * i;
                    var top = h * j;
                    var sizeX = w;
                    var sizeY = h;
                    // Cells past the edge are clipped: with cells of 34 the third starts at 68 and
                    // gets 32 pixels.
                    if (left + sizeX > sourceSD.Width)
                    {
                        sizeX = sourceSD.Width - left;
                    }
                    if (top + sizeY > sourceSD.Height)
                    {
                        sizeY = sourceSD.Height - top;
                    }

                    // Cells are stored row by row and keep the source texture, offset from the
                    // source frame's position.
                    newData[index] = new SpriteData(sourceSD.X + left, sourceSD.Y + top, sizeX, sizeY, sizeX, sizeY, 0, 0, sourceSD.Texture, 0);
                }
            }

            template.RegisterAnimation(animationId, new SpriteAtlas(newData, atlas.OriginalWidth, atlas.OriginalHeight, 1), 0, 0, 0);
        }

        public override void LoadSpriteData(string id)
        {
            if (!m_spriteTemplates.TryGetValue(id, out var template))
            {
                LogMessage("Asked to load invalid sprite id " + id);
                return;
            }

            template.Load();
        }

        public override void ReleaseSpriteData(string id)
        {
        }

        public override void Splash(long color, int duration)
        {
            // Only the low 32 bits of the colour are kept, as alpha, red, green and blue bytes
            // read in OnDraw.
            m_splashColor = (int)color;
            m_splashStart = GameTime.Now;
            m_splashEnd = GameTime.Now + duration;
        }

        public override void Shake(float xvalue, float yvalue, int time)
        {
        }
    }
}
