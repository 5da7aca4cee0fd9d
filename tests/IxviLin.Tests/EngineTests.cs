using System;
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
                Assert.Equal(new[] { "Default Media", "Fire alarm", "Opening hours", "Welcome" }, run.Sdk.MediaList.Select(e => e.name));
                Assert.Equal(-2, run.Sdk.MediaList[0].id);
                DataElement hours = run.Media("Opening hours");
                Assert.Equal(MediaType.template, hours.mediaType);
                Assert.Equal(3000, hours.duration);
                Assert.True(run.Media("Fire alarm").isTrigger);

                Assert.Equal(new[] { "All day", "Morning" }, run.Sdk.PlaylistList.Select(e => e.name));
                Assert.All(run.Sdk.PlaylistList, p => Assert.Equal(MediaType.playlist, p.mediaType));
                Assert.Equal(12000, run.Sdk.PlaylistList[0].duration);
            }
        }

        [Fact]
        public void PlayMediaRaisesNewPlayingElement()
        {
            using (var run = new EngineRun())
            {
                Assert.True(run.Sdk.PlayMedia(run.Media("Welcome"), 1, true));
                var playing = run.NextPlaying();
                Assert.Equal(1, playing.Item1.id);
                Assert.Equal("Welcome", playing.Item1.name);
                Assert.False(playing.Item2);
                Assert.Same(playing.Item1, run.Sdk.CurrentPlayingElement);
                run.Expect("Playing media 1 \"Welcome\"");
            }
        }
    }
}
