using System;
using System.Collections.Concurrent;
using System.Linq;
using IxviLin;
using Xunit;

namespace IxviLin.Tests
{
    /// <summary>
    /// The SDK's jobs against the engine stand-in. They share the engine's pipe, so they run one at a time.
    /// </summary>
    [Collection("engine")]
    public class EngineTests
    {
        [Fact]
        public void InitReceivesSortedMediaAndPlaylists()
        {
            using (var run = new EngineRun())
            {
                // The order is DataElement's sort order: the id -2 "Default Media" comes first and
                // the rest follow by name, which the rules tests check without an engine.
                Assert.Equal(new[] { "Default Media", "Fire alarm", "Opening hours", "Welcome" }, run.Sdk.MediaList.Select(e => e.name));
                // Id -2 marks the default media, and web or streaming URLs later play under this
                // same id.
                Assert.Equal(-2, run.Sdk.MediaList[0].id);
                DataElement hours = run.Media("Opening hours");
                Assert.Equal(MediaType.template, hours.mediaType);
                Assert.Equal(3000, hours.duration);
                Assert.True(run.Media("Fire alarm").isTrigger);

                // Playlists arrive in their own list, also in name order, and every entry there is
                // typed playlist.
                Assert.Equal(new[] { "All day", "Morning" }, run.Sdk.PlaylistList.Select(e => e.name));
                Assert.All(run.Sdk.PlaylistList, p => Assert.Equal(MediaType.playlist, p.mediaType));
                Assert.Equal(12000, run.Sdk.PlaylistList[0].duration);
            }
        }

        [Fact]
        public void SynchronizeDataBringsTheDataAgain()
        {
            using (var run = new EngineRun())
            {
                // The call's true result and the new data are separate things, so the fresh list
                // of four media is taken from the DataIsReady queue and not from the call.
                Assert.True(run.Sdk.SynchronizeData());
                Assert.Equal(4, run.NextData().Count);
            }
        }

        [Fact]
        public void PlayMediaRaisesNewPlayingElement()
        {
            using (var run = new EngineRun())
            {
                Assert.True(run.Sdk.PlayMedia(run.Media("Welcome"), 1, true));
                // NewPlayingElement arrives asynchronously, and NextPlaying waits up to
                // EngineRun.Wait for it.
                var playing = run.NextPlaying();
                Assert.Equal(1, playing.Item1.id);
                Assert.Equal("Welcome", playing.Item1.name);
                // Item2 is the event's triggered flag, which is false for ordinary media such as
                // Welcome.
                Assert.False(playing.Item2);
                // The handler stored Sdk.CurrentPlayingElement when the event fired, so Same shows
                // that the property still holds that very object afterwards.
                Assert.Same(playing.Item1, run.Sdk.CurrentPlayingElement);
                run.Expect("Playing media 1 \"Welcome\"");
            }
        }

        [Fact]
        public void PlayMediaListPlaysTheFirstAndRefusesAnUnknownElement()
        {
            using (var run = new EngineRun())
            {
                Assert.True(run.Sdk.PlayMediaList(new[] { run.Media("Opening hours"), run.Media("Welcome") }, 1, false));
                // Only the first element of the list is reported as playing, and id 2 is "Opening
                // hours".
                Assert.Equal(2, run.NextPlaying().Item1.id);

                var unknown = new DataElement("Elsewhere", 99, MediaType.media, 1000, false);
                // A single element unknown to the engine (id 99) makes the whole call return
                // false, even though Welcome is known.
                Assert.False(run.Sdk.PlayMediaList(new[] { run.Media("Welcome"), unknown }, 1, false));
            }
        }

        [Fact]
        public void PlayPlaylistPlaysItsFirstMedia()
        {
            using (var run = new EngineRun())
            {
                Assert.True(run.Sdk.PlayPlaylist(run.Sdk.PlaylistList.Find(p => p.name == "Morning"), 1, true));
                // A playlist reports its first media as the playing element, not the playlist
                // itself.
                Assert.Equal("Welcome", run.NextPlaying().Item1.name);
            }
        }

        [Fact]
        public void WebAndStreamingUrlsPlayAsTheDefaultMedia()
        {
            using (var run = new EngineRun())
            {
                Assert.True(run.Sdk.PlayWebUrl("http://localhost/menu.html", 3000, 1, true));
                var web = run.NextPlaying().Item1;
                // A URL has no media entry of its own, so it plays as the default media, with id
                // -2 and the URL as its name.
                Assert.Equal(-2, web.id);
                Assert.Equal("http://localhost/menu.html", web.name);

                Assert.True(run.Sdk.PlayStreamingUrl("rtsp://localhost/live", 3000, 1, true));
                Assert.Equal("rtsp://localhost/live", run.NextPlaying().Item1.name);

                // An empty URL is refused for both kinds of playback.
                Assert.False(run.Sdk.PlayWebUrl("", 3000, 1, true));
                Assert.False(run.Sdk.PlayStreamingUrl("", 3000, 1, true));
            }
        }

        [Fact]
        public void TimeToEndOfMediaCountsDownUntilReleased()
        {
            using (var run = new EngineRun())
            {
                Assert.True(run.Sdk.PlayMedia(run.Media("Welcome"), 1, true));
                run.NextPlaying();
                long left = run.Sdk.GetTimeToEndOfMedia();
                // Right after the start some time must be left, and it must not exceed 4000 ms.
                Assert.InRange(left, 1, 4000);

                Assert.True(run.Sdk.ReleasePlayback());
                // Once playback is released nothing plays, so the time left is 0, the same answer
                // the SDK gives with no player at all.
                Assert.Equal(0, run.Sdk.GetTimeToEndOfMedia());
            }
        }

        [Fact]
        public void VolumeHideAndShowReachTheEngine()
        {
            using (var run = new EngineRun())
            {
                // Expect discards every line before its match, so these three checks must come in
                // the order the engine prints the lines.
                run.Sdk.SetVolume(40);
                run.Expect("Volume set to 40");
                run.Sdk.HideEngine();
                run.Expect("Engine window hidden");
                run.Sdk.ShowEngine();
                run.Expect("Engine window shown");
            }
        }

        [Fact]
        public void CloseEngineEmptiesTheListsAndStartEngineBringsThemBack()
        {
            using (var run = new EngineRun())
            {
                run.Sdk.CloseEngine();
                run.Expect("Engine closing");
                // Closing the engine shows up as a DataIsReady with an empty media list, and the
                // playlists are emptied with it.
                Assert.Empty(run.NextData());
                Assert.Empty(run.Sdk.PlaylistList);

                // No second Init is needed: the SDK reconnects to the new engine on its own and
                // delivers four media and two playlists again.
                run.Sdk.StartEngine();
                Assert.Equal(4, run.NextData().Count);
                Assert.Equal(2, run.Sdk.PlaylistList.Count);

                // The engine that StartEngine ran is ended the same way.
                run.Sdk.CloseEngine();
                Assert.Empty(run.NextData());
            }
        }

        [Fact]
        public void InitAgainWhileTheOldLoopIsConnectingStillReconnects()
        {
            using (var run = new EngineRun())
            {
                run.Sdk.CloseEngine();
                Assert.Empty(run.NextData());
                // The loop's failed attempt that emptied the lists is followed by a 2 s sleep and then a
                // 1 s attempt; Init comes during that attempt, so the old loop outlives Init's 2.5 s wait.
                System.Threading.Thread.Sleep(2250);
                // Calling Init again while the old reconnect loop is still running must not cost
                // the SDK its connection, and the StartEngine and CloseEngine below prove that
                // data still flows both ways.
                run.Sdk.Init();

                run.Sdk.StartEngine();
                Assert.Equal(4, run.NextData().Count);
                run.Sdk.CloseEngine();
                Assert.Empty(run.NextData());
            }
        }

        [Fact]
        public void AddEventListenerSinkGetsBothEvents()
        {
            var sink = new Sink();
            // The sink is added before Init, so it also receives the first DataIsReady, the one
            // the constructor waits for.
            using (var run = new EngineRun(sink))
            {
                Assert.True(sink.Events.TryTake(out object data, EngineRun.Wait));
                Assert.Equal("data", data);

                Assert.True(run.Sdk.PlayMedia(run.Media("Fire alarm"), 1, true));
                Assert.True(sink.Events.TryTake(out object playing, EngineRun.Wait));
                // The sink stores the event's sender, which here is the playing DataElement, and
                // Fire alarm has id 3.
                Assert.Equal(3, ((DataElement)playing).id);
            }
        }

        [Fact]
        public void CloseCommunicationStopsTalkingToThePlayer()
        {
            using (var run = new EngineRun())
            {
                run.Sdk.CloseCommunication();
                // After CloseCommunication, calls that need the player return false even though
                // the engine process is still running.
                Assert.False(run.Sdk.PlayMedia(run.Media("Welcome"), 1, true));
                Assert.False(run.Sdk.SynchronizeData());
            }
        }

        [Fact]
        public void GetMediaLogFindsWhatTheEngineLogged()
        {
            using (var run = new EngineRun())
            {
                // The window runs from just before the play until one second after the release, so
                // the engine's log line for this play falls inside it.
                DateTime from = DateTime.Now;
                Assert.True(run.Sdk.PlayMedia(run.Media("Fire alarm"), 1, true));
                Assert.True(run.NextPlaying().Item2);
                Assert.True(run.Sdk.ReleasePlayback());
                DateTime to = DateTime.Now.AddSeconds(1);

                DataElementEx[] log = null;
                // Id 3 selects the line and the name is null; the final true admits triggered
                // content, which this play was, since Item2 was true.
                Assert.True(run.Sdk.GetMediaLog(3, null, DateTime.Today, from, to, true, ref log));
                DataElementEx line = Assert.Single(log);
                Assert.Equal("Fire alarm", line.name);
                Assert.True(line.IsTriggeredContent);

                // With id -1 the name does the selecting, and the line found carries id 3.
                Assert.True(run.Sdk.GetMediaLog(-1, "Fire alarm", DateTime.Today, from, to, true, ref log));
                Assert.Equal(3, Assert.Single(log).id);
            }
        }

        /// <summary>
        /// A COM client's event sink.
        /// </summary>
        private sealed class Sink : IBrilarenSdkEvents
        {
            /// <summary>
            /// Holds "data" for each DataIsReady and the sender for each NewPlayingElement, in the
            /// order they arrive.
            /// </summary>
            internal readonly BlockingCollection<object> Events = new BlockingCollection<object>();

            public void DataIsReady(object sender, EventArgs args)
            {
                Events.Add("data");
            }

            public void NewPlayingElement(object sender, NewPlayingElementEventArgs args)
            {
                Events.Add(sender);
            }
        }
    }
}
