// Stand-in for an Android device's start of the app: options, then one platform event per line of standard input.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;

namespace AndroidHost
{
    public static class Program
    {
        public const string Usage = "AndroidHost [--width PX] [--height PX] [--dpi DPI] [--data DIR]  (defaults: 2048 1536 320 ./data)";

        public static int Main(string[] args)
        {
            int width = 2048, height = 1536;
            float dpi = 320;
            var data = "data";
            for (int i = 0; i + 1 < args.Length; i += 2) {
                switch (args[i]) {
                    case "--width":
                        width = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                        break;
                    case "--height":
                        height = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                        break;
                    case "--dpi":
                        dpi = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
                        break;
                    case "--data":
                        data = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 1;
                }
            }
            if (args.Length % 2 != 0) {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            var device = new Device(width, height, dpi, data);
            device.Start();

            // Input is read on its own thread, so frames go on while no line has come.
            var lines = new BlockingCollection<string>();
            new Thread(() => {
                string line;
                while ((line = Console.ReadLine()) != null) {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!device.Finished) {
                if (lines.TryTake(out var line, Device.FrameMilliseconds)) {
                    if (!device.Command(line)) {
                        break;
                    }
                }
                else if (lines.IsCompleted) {
                    break;
                }
                device.Frame();
            }
            device.Pause();
            return 0;
        }
    }
}
