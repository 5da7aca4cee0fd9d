/*
 * Runs the SDK once against a player and exits with 0, or with 1 when no player sends its content.
 * Main blocks on two AutoResetEvents that the nested sink sets from the SDK's DataIsReady and
 * NewPlayingElement callbacks, and each wait gives up after five seconds. The first media of
 * MediaList is both what plays and whose log lines are asked for. The log is read over the span
 * from just before the play until one second after the release.
 */
using System;
using System.Threading;
using IxviLin;

namespace IxviLinExample
{
    /// <summary>
    /// Uses the SDK as a COM client does: its own event sink through addEventListener, then Init, the
    /// player's lists, one play, the time left, the release, the playback log, and the end.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            var sdk = new BrilarenSdk();
            var sink = new Sink();
            IBrilarenSdkEvents events = sink;
            sdk.addEventListener(ref events);
            sdk.Init();

            // Both a missing callback and an empty MediaList end here, since the play below needs
            // element 0.
            if (!sink.DataReady.WaitOne(TimeSpan.FromSeconds(5)) || sdk.MediaList.Count == 0)
            {
                Console.WriteLine("No player answered.");
                sdk.CloseCommunication();
                return 1;
            }
            foreach (DataElement media in sdk.MediaList)
                Console.WriteLine("Media " + media.id + " \"" + media.name + "\" (" + media.mediaType + ", " + media.duration + " ms)");
            foreach (DataElement playlist in sdk.PlaylistList)
                Console.WriteLine("Playlist " + playlist.id + " \"" + playlist.name + "\" (" + playlist.duration + " ms)");

            DateTime from = DateTime.Now;
            DataElement first = sdk.MediaList[0];
            Console.WriteLine("PlayMedia \"" + first.name + "\": " + sdk.PlayMedia(first, 1, true));
            // When no NewPlayingElement comes within five seconds, only this line is skipped; the
            // release and the log still run.
            if (sink.Playing.WaitOne(TimeSpan.FromSeconds(5)))
                Console.WriteLine("Playing \"" + sdk.CurrentPlayingElement.name + "\", " + sdk.GetTimeToEndOfMedia() + " ms to its end");
            Console.WriteLine("ReleasePlayback: " + sdk.ReleasePlayback());

            DataElementEx[] log = null;
            // The log comes back through ref, so both the result and a non-null array are checked
            // before printing.
            if (sdk.GetMediaLog(first.id, first.name, DateTime.Today, from, DateTime.Now.AddSeconds(1), first.isTrigger, ref log) && log != null)
            {
                foreach (DataElementEx line in log)
                    Console.WriteLine("Log: " + line.date + " " + line.start + "-" + line.end + " \"" + line.name + "\" id " + line.id);
            }
            sdk.CloseCommunication();
            return 0;
        }

        /// <summary>
        /// An AutoResetEvent stays set until one wait takes it, so a callback that comes before
        /// Main starts waiting is not lost.
        /// </summary>
        private sealed class Sink : IBrilarenSdkEvents
        {
            internal readonly AutoResetEvent DataReady = new AutoResetEvent(false);
            internal readonly AutoResetEvent Playing = new AutoResetEvent(false);

            public void DataIsReady(object sender, EventArgs args)
            {
                DataReady.Set();
            }

            public void NewPlayingElement(object sender, NewPlayingElementEventArgs args)
            {
                Playing.Set();
            }
        }
    }
}
