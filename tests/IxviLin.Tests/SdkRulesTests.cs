/*
 * Exercises DataElement's ordering and the answers BrilarenSdk gives before any Init, so no engine
 * process is started and the class is not in the "engine" collection.
 */
using System;
using System.Collections.Generic;
using IxviLin;
using Xunit;

namespace IxviLin.Tests
{
    /// <summary>
    /// The SDK's own rules, which hold with no player connected.
    /// </summary>
    public class SdkRulesTests
    {
        [Fact]
        public void DefaultMediaSortsFirstAndTheRestByName()
        {
            var list = new List<DataElement>
            {
                new DataElement("Zebra", 5, MediaType.media, 1000, false),
                new DataElement("Default Media", 7, MediaType.media, 1000, false),
                new DataElement("Apple", 3, MediaType.template, 1000, false),
                new DataElement("Default Media", -2, MediaType.media, 1000, false),
            };
            // With CompareTo, the id -2 "Default Media" sorts first, while a "Default Media" with
            // another id sorts by name between Apple and Zebra, giving -2, 3, 7, 5.
            list.Sort();
            Assert.Equal(new[] { -2L, 3, 7, 5 }, list.ConvertAll(e => e.id));

            var defaultMedia = new DataElement("Default Media", -2, MediaType.media, 0, false);
            var apple = new DataElement("Apple", 3, MediaType.media, 0, false);
            Assert.True(defaultMedia.CompareTo(apple) < 0);
            Assert.True(apple.CompareTo(defaultMedia) > 0);
            // Equal names compare as equal whatever their ids, so the id plays no part in the
            // comparison.
            Assert.Equal(0, apple.CompareTo(new DataElement("Apple", 9, MediaType.media, 0, false)));
        }

        [Fact]
        public void CallsAnswerFalseOrZeroWithNoPlayer()
        {
            // This SDK never had Init called, so it has no player, and every call below fails
            // without throwing.
            var sdk = new BrilarenSdk();
            var media = new DataElement("Clip", 1, MediaType.media, 1000, false);
            var playlist = new DataElement("List", 2, MediaType.playlist, 1000, false);

            Assert.False(sdk.SynchronizeData());
            Assert.False(sdk.PlayMedia(null, 1, true));
            Assert.False(sdk.PlayMedia(playlist, 1, true));
            // Even a well-formed media element is refused when there is no player, not only null
            // or a playlist passed as media.
            Assert.False(sdk.PlayMedia(media, 1, true));
            Assert.False(sdk.PlayMediaList(null, 1, true));
            // PlayPlaylist refuses an element whose type is media.
            Assert.False(sdk.PlayPlaylist(media, 1, true));
            Assert.Equal(0, sdk.GetTimeToEndOfMedia());

            DataElementEx[] log = null;
            Assert.False(sdk.GetMediaLog(-1, "Clip", DateTime.Today, DateTime.Today, DateTime.Today.AddDays(1), false, ref log));
            // When the call fails, log is null.
            Assert.Null(log);
        }
    }
}
