using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using DORRATRO.BusinessLogic;
using RunMobile.OpenGL;

// The screen (GL.Instance), the clock and the sound player are shared by every game.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DORRATRO.Tests
{
    /// <summary>
    /// A game on a 2048x1536 screen driven as the view drives it: frames in real time, touches at
    /// the places where the last frame drew the sprites.
    /// </summary>
    public class TestGame
    {
        public readonly PlayerBase Player = new PlayerBase();
        public readonly GameController Game;

        public TestGame(params string[] progress)
        {
            ForgetRegistrations();
            GL.Init(2048, 1536);
            Player.Data["system_lang"] = "en";
            foreach (var key in progress)
                Player.Data[key] = true;
            Game = new DORRATRO.Android.GameAndroid(Player);
            Run(50);
        }

        /// <summary>
        /// Atlases belong to a controller, but the menu and the scene register them once per
        /// process: a new game needs them registered again.
        /// </summary>
        public static void ForgetRegistrations()
        {
            foreach (var type in new[] { typeof(MainMenu), typeof(Scene) })
                type.GetField("s_registered", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>Draws frames for ms milliseconds.</summary>
        public void Run(int ms)
        {
            var watch = Stopwatch.StartNew();
            do
            {
                GL.Instance.glClear(GL.GL_COLOR_BUFFER_BIT);
                Game.OnDraw(null);
                Thread.Sleep(5);
            }
            while (watch.ElapsedMilliseconds < ms);
        }

        public object Top { get { return Game.Windows[Game.Windows.Count - 1]; } }

        /// <summary>The sprite of this name (any frame) drawn last in the last frame, or null.</summary>
        public GL.DrawnSprite Drawn(string name)
        {
            return GL.Instance.Drawn.LastOrDefault(s => s.Name == name || s.Name.StartsWith(name + "#"));
        }

        public void Tap(float x, float y, int wait = 30)
        {
            Game.OnTouch(x, y, true, false, 0);
            Game.OnTouch(x, y, false, true, 0);
            Run(wait);
        }

        public void Tap(string sprite, int wait = 30)
        {
            var s = Drawn(sprite);
            Tap(s.X + s.Width / 2, s.Y + s.Height / 2, wait);
        }

        /// <summary>A touch pressed at the first point, moved through the others, let go at the last.</summary>
        public void Drag(params float[] xy)
        {
            Game.OnTouch(xy[0], xy[1], true, false, 0);
            for (int i = 2; i < xy.Length; i += 2)
                Game.OnTouch(xy[i], xy[i + 1], false, false, 0);
            Game.OnTouch(xy[xy.Length - 2], xy[xy.Length - 1], false, true, 0);
            Run(30);
        }

        /// <summary>Drags an item from the inventory and lets it go over the sprite.</summary>
        public void Drop(string item, string sprite)
        {
            var from = Drawn(item);
            var to = Drawn(sprite);
            Drag(from.X + from.Width / 2, from.Y + from.Height / 2, to.X + to.Width / 2, to.Y + to.Height / 2);
        }

        /// <summary>Presses Play and waits until the menu has faded away.</summary>
        public void Play()
        {
            Tap("play_button", 900);
        }
    }
}
