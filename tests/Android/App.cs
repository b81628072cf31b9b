// Test helper: the game started in the Android host as a fresh process would, on its own data folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using AndroidHost;
using DORRATRO.Android;
using DORRATRO.BusinessLogic;
using play.billing.v3;
using RunMobile.OpenGL;

namespace DORRATRO.Tests
{
    sealed class App : IDisposable
    {
        public readonly Device Device;
        public readonly string DataDir;
        public readonly StringWriter Output = new StringWriter();
        readonly TextWriter m_console = Console.Out;

        public App(string dataDir = null, int width = 2048, int height = 1536)
        {
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "dorratro-tests-" + Guid.NewGuid().ToString("N"));
            // A new process: no running game and no atlases registered yet.
            var game = typeof(MainActivity).Assembly;
            game.GetType("DORRATRO.Android.GLView").GetField("m_game", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            TestGame.ForgetRegistrations();
            BillingService.SetOwnedItems();
            Console.SetOut(Output);
            Device = new Device(width, height, 320, DataDir);
            Device.Start();
            Device.Wait(100);
        }

        public GameController Game
        {
            get { return (GameController)typeof(MainActivity).Assembly.GetType("DORRATRO.Android.GLView").GetField("m_game", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        public ISharedPreferences Saved
        {
            get { return Device.Activity.GetSharedPreferences(Device.Activity.PackageName + "_preferences", 0); }
        }

        public bool Shows(string sprite)
        {
            return GL.Instance.Drawn.Any(s => s.Name == sprite);
        }

        /// <summary>Taps the middle of the topmost sprite of that name, then lets the game play out.</summary>
        public void Tap(string sprite, int wait = 600)
        {
            var s = GL.Instance.Drawn.Last(d => d.Name == sprite);
            Device.Tap(s.X + s.Width / 2, s.Y + s.Height / 2);
            Device.Wait(wait);
        }

        /// <summary>Renders frames until the game is done with work on other threads (the store's answers).</summary>
        public void Until(Func<bool> done)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < end) {
                Device.Wait(50);
            }
        }

        public bool Printed(string text)
        {
            return Output.ToString().Contains(text);
        }

        /// <summary>Quits and starts again on the same data.</summary>
        public App Restart()
        {
            Device.Pause();
            return new App(DataDir);
        }

        public void Dispose()
        {
            Device.Pause();
            Console.SetOut(m_console);
            if (Directory.Exists(DataDir)) {
                Directory.Delete(DataDir, true);
            }
        }
    }
}
