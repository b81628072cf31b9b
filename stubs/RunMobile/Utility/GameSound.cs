// Stand-in for the RunMobile engine's sound player: no audio, it only keeps the names asked for.
using System;
using System.Collections.Generic;

namespace RunMobile.Utility
{
    public static class GameSound
    {
        private static readonly List<string> s_requested = new List<string>();

        public static bool SoundEnabled { get; set; } = true;

        public static bool MusicEnabled { get; set; } = true;

        public static float SoundVolume { get; set; }

        public static float MusicVolume { get; set; }

        /// <summary>The track playing now, or null.</summary>
        public static string Music { get; private set; }

        public static void Init(object context, string folder)
        {
        }

        /// <summary>There is no audio to load.</summary>
        public static void LoadFile(int id, string name)
        {
        }

        public static void Clean()
        {
            Music = null;
        }

        public static void PlaySound(string name)
        {
            if (SoundEnabled)
            {
                Request(name);
            }
        }

        public static void StopSound(string name)
        {
        }

        /// <summary>A null name stops the music; onEnd would be told when the track ends.</summary>
        public static void PlayMusic(string name, Action<string> onEnd)
        {
            Music = MusicEnabled ? name : null;
            if (Music != null)
            {
                Request("music:" + name);
            }
        }

        /// <summary>The sounds and music asked for since the last call, for the host to show.</summary>
        public static List<string> TakeRequested()
        {
            lock (s_requested)
            {
                var list = new List<string>(s_requested);
                s_requested.Clear();
                return list;
            }
        }

        private static void Request(string name)
        {
            lock (s_requested)
            {
                s_requested.Add(name);
            }
        }
    }
}
