using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using IxviLin;
using Xunit;

namespace IxviLin.Tests
{
    /// <summary>
    /// Starts the engine stand-in from the tests' build output, then makes a BrilarenSdk and joins it as
    /// MainWindow does (handlers attached, then Init), and waits for the engine's data. A COM client's
    /// sink, when given, is added through addEventListener before Init. Dispose closes the
    /// communication and ends the engine.
    /// </summary>
    internal sealed class EngineRun : IDisposable
    {
        internal static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        internal static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        internal readonly BrilarenSdk Sdk = new BrilarenSdk();
        /// <summary>The media list at each DataIsReady.</summary>
        internal readonly BlockingCollection<List<DataElement>> Data = new BlockingCollection<List<DataElement>>();
        /// <summary>CurrentPlayingElement and the event's triggered flag at each NewPlayingElement.</summary>
        internal readonly BlockingCollection<Tuple<DataElement, bool>> Playing = new BlockingCollection<Tuple<DataElement, bool>>();
        /// <summary>The lines that the engine prints.</summary>
        internal readonly BlockingCollection<string> Output = new BlockingCollection<string>();
        private readonly Process engine;

        internal EngineRun(IBrilarenSdkEvents sink = null)
        {
            engine = new Process();
            engine.StartInfo.FileName = Path.Combine(Folder, "BrilarenQLEngine.exe");
            engine.StartInfo.UseShellExecute = false;
            engine.StartInfo.RedirectStandardOutput = true;
            engine.OutputDataReceived += (s, e) => { if (e.Data != null) Output.Add(e.Data); };
            engine.Start();
            engine.BeginOutputReadLine();
            Expect("Engine ready");

            if (sink != null)
                Sdk.addEventListener(ref sink);
            Sdk.DataIsReady += (s, e) => Data.Add(new List<DataElement>(Sdk.MediaList));
            Sdk.NewPlayingElement += (s, e) => Playing.Add(Tuple.Create(Sdk.CurrentPlayingElement, e.m_IsTriggeredContent));
            Sdk.Init();
            Assert.NotEmpty(NextData());
        }

        internal List<DataElement> NextData()
        {
            List<DataElement> media;
            Assert.True(Data.TryTake(out media, Wait), "no DataIsReady");
            return media;
        }

        internal Tuple<DataElement, bool> NextPlaying()
        {
            Tuple<DataElement, bool> playing;
            Assert.True(Playing.TryTake(out playing, Wait), "no NewPlayingElement");
            return playing;
        }

        internal DataElement Media(string name)
        {
            return Sdk.MediaList.Find(e => e.name == name);
        }

        /// <summary>
        /// Waits for a line of the engine's that holds text, and returns it.
        /// </summary>
        internal string Expect(string text)
        {
            string line;
            while (Output.TryTake(out line, Wait))
            {
                if (line.Contains(text))
                    return line;
            }
            throw new Xunit.Sdk.XunitException("The engine did not print \"" + text + "\"");
        }

        public void Dispose()
        {
            Sdk.CloseCommunication();
            if (!engine.HasExited)
                engine.Kill();
            engine.WaitForExit();
        }
    }
}
