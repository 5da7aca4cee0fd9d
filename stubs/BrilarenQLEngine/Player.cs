// Part of the engine stand-in (see Program.cs): its content, its clients, what plays, and the
// playback log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IxviLin;

namespace BrilarenQLEngine
{
    internal static class Player
    {
        private static readonly object sync = new object();
        private static readonly List<Element> media = new List<Element>();
        private static readonly List<Playlist> playlists = new List<Playlist>();
        private static readonly List<IThirdPartyServiceCallback> clients = new List<IThirdPartyServiceCallback>();
        private static string folder;
        private static Playback playback;

        /// <summary>
        /// Reads content.txt from the engine's folder, where the playback log is written too.
        /// </summary>
        internal static void Load(string engineFolder)
        {
            folder = engineFolder;
            foreach (string line in File.ReadAllLines(Path.Combine(folder, "content.txt")))
            {
                string[] fields = line.Split(';');
                if (fields[0] == "media")
                {
                    media.Add(new Element
                    {
                        Id = long.Parse(fields[1]),
                        Name = fields[2],
                        Type = (MediaType)Enum.Parse(typeof(MediaType), fields[3]),
                        Duration = long.Parse(fields[4]),
                        IsTrigger = fields[5] == "1"
                    });
                }
                else if (fields[0] == "playlist")
                {
                    playlists.Add(new Playlist
                    {
                        Id = long.Parse(fields[1]),
                        Name = fields[2],
                        Items = fields[3].Split(',').Select(id => media.First(m => m.Id == long.Parse(id))).ToList()
                    });
                }
            }
            Console.WriteLine("Content: " + media.Count + " media, " + playlists.Count + " playlists");
        }

        internal static void AddClient(IThirdPartyServiceCallback client)
        {
            lock (sync)
            {
                if (clients.Any(c => ReferenceEquals(c, client)))
                    return;
                clients.Add(client);
                Console.WriteLine("Client connected");
            }
        }

        internal static void SendData(IThirdPartyServiceCallback client)
        {
            client.SendDataToThirdPart(
                media.Select(m => m.Id).ToArray(), media.Select(m => m.Name).ToArray(), media.Select(m => (int)m.Type).ToArray(),
                media.Select(m => m.Duration).ToArray(), media.Select(m => m.IsTrigger).ToArray(),
                playlists.Select(p => p.Id).ToArray(), playlists.Select(p => p.Name).ToArray(),
                playlists.Select(p => p.Items.Sum(m => m.Duration)).ToArray());
            Console.WriteLine("Content sent");
        }

        internal static bool PlayMediaList(long[] ids, int[] types, int nbLoop, bool mediaCut)
        {
            if (ids == null || types == null || ids.Length == 0 || ids.Length != types.Length)
                return false;
            var items = new List<Element>();
            for (int i = 0; i < ids.Length; i++)
            {
                Element element = media.FirstOrDefault(m => m.Id == ids[i] && (int)m.Type == types[i]);
                if (element == null)
                {
                    Console.WriteLine("Refused: no media " + ids[i] + " of type " + types[i]);
                    return false;
                }
                items.Add(element);
            }
            Start(items, nbLoop, mediaCut);
            return true;
        }

        internal static bool PlayPlaylist(long id, int nbLoop, bool mediaCut)
        {
            Playlist playlist = playlists.FirstOrDefault(p => p.Id == id);
            if (playlist == null)
            {
                Console.WriteLine("Refused: no playlist " + id);
                return false;
            }
            Console.WriteLine("Playlist \"" + playlist.Name + "\"");
            Start(playlist.Items, nbLoop, mediaCut);
            return true;
        }

        /// <summary>
        /// A web page or a stream plays as the default media, with the URL as its name.
        /// </summary>
        internal static bool PlayUrl(string kind, string url, long duration, int nbLoop, bool mediaCut)
        {
            if (String.IsNullOrEmpty(url) || duration <= 0)
            {
                Console.WriteLine("Refused: " + kind + " \"" + url + "\" for " + duration + " ms");
                return false;
            }
            Console.WriteLine("Showing " + kind + " " + url);
            Start(new List<Element> { new Element { Id = -2, Name = url, Type = MediaType.media, Duration = duration } }, nbLoop, mediaCut);
            return true;
        }

        internal static bool Release()
        {
            lock (sync)
            {
                bool wasPlaying = Stop();
                Console.WriteLine(wasPlaying ? "Playback released" : "Release: nothing plays");
                return wasPlaying;
            }
        }

        internal static long GetTimeToEndOfMedia()
        {
            lock (sync)
            {
                if (playback == null || playback.Playing == null)
                    return 0;
                long elapsed = (long)(DateTime.Now - playback.Since).TotalMilliseconds;
                return Math.Max(0, playback.Playing.Duration - elapsed);
            }
        }

        private static void Start(List<Element> items, int nbLoop, bool mediaCut)
        {
            var next = new Playback { Loops = nbLoop, MediaCut = mediaCut };
            lock (sync)
            {
                Stop();
                playback = next;
            }
            new Thread(() => Run(next, items)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Plays the items in order, nbLoop times (0 or less: until something else stops it).
        /// </summary>
        private static void Run(Playback current, List<Element> items)
        {
            for (int loop = 0; current.Loops <= 0 || loop < current.Loops; loop++)
            {
                foreach (Element element in items)
                {
                    lock (sync)
                    {
                        if (playback != current)
                            return;
                        current.Playing = element;
                        current.Since = DateTime.Now;
                        Console.WriteLine("Playing " + element.Type + " " + element.Id + " \"" + element.Name + "\" for " + element.Duration + " ms"
                            + (element.IsTrigger ? " as triggered content" : ""));
                        Notify(element);
                    }
                    if (current.Stopped.WaitOne(TimeSpan.FromMilliseconds(element.Duration)))
                        return;
                    lock (sync)
                    {
                        if (playback != current)
                            return;
                        Log(current);
                    }
                }
            }
            lock (sync)
            {
                if (playback == current)
                {
                    playback = null;
                    Console.WriteLine("Playback ended");
                }
            }
        }

        /// <summary>
        /// Ends the playback, logging the element that was playing; true when one was. Called under sync.
        /// </summary>
        private static bool Stop()
        {
            if (playback == null)
                return false;
            bool wasPlaying = playback.Playing != null;
            if (wasPlaying)
                Log(playback);
            playback.Stopped.Set();
            playback = null;
            return wasPlaying;
        }

        /// <summary>
        /// Tells every client what starts; a client that can't be reached is dropped. Called under sync.
        /// </summary>
        private static void Notify(Element element)
        {
            foreach (IThirdPartyServiceCallback client in clients.ToArray())
            {
                try
                {
                    client.SetCurrentPlayingMedia(element.Id, element.Name, (int)element.Type, element.Duration, element.IsTrigger, element.IsTrigger);
                }
                catch (Exception)
                {
                    clients.RemoveAll(c => ReferenceEquals(c, client));
                    Console.WriteLine("Client gone");
                }
            }
        }

        /// <summary>
        /// Adds the line of the element that stops: date;start;end;type;duration;loop;media cut;name;triggered;id.
        /// Called under sync.
        /// </summary>
        private static void Log(Playback stopping)
        {
            Element element = stopping.Playing;
            string line = String.Join(";", stopping.Since.ToString("yyyy-MM-dd"), stopping.Since.ToString("HH:mm:ss"), DateTime.Now.ToString("HH:mm:ss"),
                element.Type, element.Duration, stopping.Loops, stopping.MediaCut ? 1 : 0,
                (element.IsTrigger ? "**" : "") + element.Name, element.IsTrigger ? 1 : 0, element.Id);
            File.AppendAllText(Path.Combine(folder, "brilaren_ql_playback.log"), line + Environment.NewLine);
            stopping.Playing = null;
        }

        private sealed class Element
        {
            public long Id;
            public string Name;
            public MediaType Type;
            public long Duration;
            public bool IsTrigger;
        }

        private sealed class Playlist
        {
            public long Id;
            public string Name;
            public List<Element> Items;
        }

        private sealed class Playback
        {
            public readonly ManualResetEvent Stopped = new ManualResetEvent(false);
            public int Loops;
            public bool MediaCut;
            public Element Playing;
            public DateTime Since;
        }
    }
}
