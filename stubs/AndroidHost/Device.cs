// Stand-in for an Android device: it starts the app's launcher activity, renders its view's frames and turns input into the platform's events.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using OpenTK.Platform.Android;
using Activity = Android.App.Activity;

namespace AndroidHost
{
    public class Device
    {
        /// <summary>About 60 frames a second, as Android's render loop.</summary>
        public const int FrameMilliseconds = 16;

        private readonly DisplayMetrics m_metrics;

        private readonly string m_dataDir;

        private readonly Stopwatch m_clock = Stopwatch.StartNew();

        private double m_lastFrame;

        private bool m_resumed;

        public Device(int width, int height, float dpi, string dataDir)
        {
            m_metrics = new DisplayMetrics { WidthPixels = width, HeightPixels = height, Xdpi = dpi, Ydpi = dpi };
            m_dataDir = dataDir;
        }

        public Activity Activity { get; private set; }

        public AndroidGameView View { get; private set; }

        public bool Finished
        {
            get { return Activity.IsFinishing; }
        }

        /// <summary>
        /// Starts the activity the app marks as its launcher, under the manifest's package, and shows
        /// its view once it has resumed.
        /// </summary>
        public void Start()
        {
            var dir = AppContext.BaseDirectory;
            var package = (string)XElement.Load(Path.Combine(dir, "Properties", "AndroidManifest.xml")).Attribute("package");
            var type = FindLauncher(dir);
            Activity = (Activity)Activator.CreateInstance(type);
            Activity.Attach(package, m_dataDir, new Resources(type.Assembly, m_metrics));
            Activity.PerformCreate(null);
            Resume();
            View = Activity.ContentView as AndroidGameView;
            View.Show();
            Frame();
        }

        private static Type FindLauncher(string dir)
        {
            var android = typeof(Activity).Assembly.GetName().Name;
            foreach (var file in Directory.GetFiles(dir, "*.dll")) {
                Assembly assembly;
                try {
                    assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (Exception e) when (e is BadImageFormatException || e is FileNotFoundException || e is FileLoadException) {
                    continue;
                }
                if (!assembly.GetReferencedAssemblies().Any(r => r.Name == android)) {
                    continue;
                }
                var type = assembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (type != null) {
                    return type;
                }
            }
            throw new InvalidOperationException("No activity is marked MainLauncher");
        }

        /// <summary>
        /// One turn of the UI thread: queued actions, started activities, then a frame.
        /// </summary>
        public void Frame()
        {
            Activity.RunQueued();
            while (Activity.Started.TryDequeue(out var started)) {
                Console.WriteLine("activity: " + Describe(started.Item1));
                // No other app runs here, so an activity started for a result ends cancelled.
                if (started.Item2 >= 0) {
                    Activity.PerformActivityResult(started.Item2, Result.Canceled, null);
                }
            }
            var now = m_clock.Elapsed.TotalSeconds;
            View.RenderFrame(now - m_lastFrame);
            m_lastFrame = now;
        }

        private static string Describe(Intent intent)
        {
            return intent.Target != null ? intent + " \"" + intent.Title + "\": " + intent.Target : intent.ToString();
        }

        /// <summary>Renders frames for the given real time.</summary>
        public void Wait(int milliseconds)
        {
            var end = m_clock.ElapsedMilliseconds + milliseconds;
            do {
                Frame();
                var left = end - m_clock.ElapsedMilliseconds;
                if (left > 0) {
                    Thread.Sleep((int)Math.Min(left, FrameMilliseconds));
                }
            } while (m_clock.ElapsedMilliseconds < end);
        }

        public void Touch(MotionEventActions action, float x, float y)
        {
            View.OnTouchEvent(new MotionEvent(action, x, y));
        }

        public void Tap(float x, float y)
        {
            Touch(MotionEventActions.Down, x, y);
            Frame();
            Touch(MotionEventActions.Up, x, y);
        }

        /// <summary>
        /// The focused view gets the key first; a Back it leaves finishes the activity, as Android's
        /// default.
        /// </summary>
        public void Key(Keycode code)
        {
            var handled = View.IsFocused && View.OnKeyDown(code, new KeyEvent());
            if (!handled && code == Keycode.Back) {
                Activity.Finish();
            }
        }

        public void Pause()
        {
            if (m_resumed) {
                m_resumed = false;
                Activity.PerformPause();
            }
        }

        public void Resume()
        {
            if (!m_resumed) {
                m_resumed = true;
                Activity.PerformResume();
            }
        }

        /// <summary>
        /// What the last frame drew, one line a sprite with its screen rectangle, then the sounds and
        /// music asked for since the last call.
        /// </summary>
        public List<string> Screen()
        {
            var lines = RunMobile.OpenGL.GL.Instance.Drawn.Select(s => string.Format(CultureInfo.InvariantCulture,
                "sprite {0} {1} {2} {3} {4} {5:0.##}", s.Name, Round(s.X), Round(s.Y), Round(s.Width), Round(s.Height), s.Alpha)).ToList();
            lines.AddRange(RunMobile.Utility.GameSound.TakeRequested().Select(s => "sound " + s));
            return lines;
        }

        /// <summary>Tenths of a pixel, with no negative zero.</summary>
        private static double Round(float value)
        {
            return Math.Round(value, 1) + 0.0;
        }

        /// <summary>
        /// Runs one line of input. Returns false when the device is done: on quit, or once the
        /// activity has finished.
        /// </summary>
        public bool Command(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) {
                return true;
            }
            switch (words[0]) {
                case "tap":
                    Tap(Number(words, 1), Number(words, 2));
                    break;
                case "down":
                    Touch(MotionEventActions.Down, Number(words, 1), Number(words, 2));
                    break;
                case "move":
                    Touch(MotionEventActions.Move, Number(words, 1), Number(words, 2));
                    break;
                case "up":
                    Touch(MotionEventActions.Up, Number(words, 1), Number(words, 2));
                    break;
                case "back":
                    Key(Keycode.Back);
                    break;
                case "menu":
                    Key(Keycode.Menu);
                    break;
                case "wait":
                    Wait((int)Number(words, 1));
                    break;
                case "pause":
                    Pause();
                    break;
                case "resume":
                    Resume();
                    break;
                case "screen":
                    Screen().ForEach(Console.WriteLine);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
            return !Finished;
        }

        private static float Number(string[] words, int index)
        {
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }
    }
}
