/*
 * Checks how GetMediaLog parses and filters a fixed log file, written into the test output folder
 * before each engine run, so that the results don't depend on what the engine logs itself. The day
 * argument selects which dated file is read, and a day with no file makes the call return false.
 * Each line is split on semicolons: date, start and end come first, the name is field 7 and the id
 * is field 9.
 */
using System;
using System.IO;
using IxviLin;
using Xunit;

namespace IxviLin.Tests
{
    /// <summary>
    /// GetMediaLog's rules, on a log of a past day that the test writes into the engine's folder.
    /// </summary>
    [Collection("engine")]
    public class GetMediaLogTests
    {
        private static readonly DateTime Day = new DateTime(2020, 2, 2);
        /// <summary>
        /// DayEnd is the last second of Day, so a window that ends there takes in every line of the
        /// file.
        /// </summary>
        private static readonly DateTime DayEnd = Day.AddDays(1).AddSeconds(-1);

        private static void WriteLog()
        {
            // The file is written before EngineRun starts and replaces any earlier copy, so each
            // test sees the same six lines.
            File.WriteAllLines(Path.Combine(EngineRun.Folder, "brilaren_ql_playback_2020-02-02.log"), new[]
            {
                "2020-02-02;08:00:00;08:00:10;media;10000;1;1;Welcome;0;1",
                "2020-02-02;09:00:00;09:00:10;media;10000;1;1;Welcome;0;1",
                "2020-02-02;09:30:00;09:30:05;Welcome",
                "2020-02-02;10:00:00;10:00:05;media;5000;1;1;**Fire alarm;1;3",
                "2020-02-02;11:00:00;11:00:03;template;3000;1;1;Opening hours;0;2",
                "2020-02-02;12:00:00;12:00:03;media;3000;1;1;Broken;0;x",
            });
        }

        [Fact]
        public void FiltersByNameIdTimeAndTrigger()
        {
            WriteLog();
            using (var run = new EngineRun())
            {
                DataElementEx[] log = null;
                // Short lines are skipped, and the window keeps the lines that start and end in it.
                Assert.True(run.Sdk.GetMediaLog(-1, "Welcome", Day, Day.AddHours(8.5), DayEnd, false, ref log));
                DataElementEx welcome = Assert.Single(log);
                Assert.Equal(new[] { "2020-02-02", "09:00:00", "09:00:10" }, new[] { welcome.date, welcome.start, welcome.end });
                Assert.Equal(1, welcome.id);
                Assert.False(welcome.IsTriggeredContent);

                // The window ends at 08:00:05, before the 08:00 line ends at 08:00:10, so that
                // line is left out even though it starts inside the window.
                Assert.True(run.Sdk.GetMediaLog(-1, "Welcome", Day, Day, Day.AddHours(8).AddSeconds(5), false, ref log));
                Assert.Empty(log);

                // A "**" name is triggered content: found only with checkForTriggered, and without "**".
                Assert.True(run.Sdk.GetMediaLog(-1, "Fire alarm", Day, Day, DayEnd, false, ref log));
                Assert.Empty(log);
                Assert.True(run.Sdk.GetMediaLog(-1, "Fire alarm", Day, Day, DayEnd, true, ref log));
                DataElementEx alarm = Assert.Single(log);
                Assert.Equal("Fire alarm", alarm.name);
                Assert.True(alarm.IsTriggeredContent);

                // Any id but -1 filters by field 9, whatever the name.
                Assert.True(run.Sdk.GetMediaLog(2, "Welcome", Day, Day, DayEnd, false, ref log));
                Assert.Equal("Opening hours", Assert.Single(log).name);
            }
        }

        [Fact]
        public void AnswersFalseForAMissingFileOrAnIdThatIsNotANumber()
        {
            WriteLog();
            using (var run = new EngineRun())
            {
                DataElementEx[] log = null;
                Assert.False(run.Sdk.GetMediaLog(-1, "Welcome", new DateTime(2000, 1, 1), Day, DayEnd, false, ref log));

                log = new DataElementEx[0];
                // The id field of the Broken line is not a number, so the whole call fails and log
                // becomes null instead of keeping the empty array passed in.
                Assert.False(run.Sdk.GetMediaLog(-1, "Broken", Day, Day, DayEnd, false, ref log));
                Assert.Null(log);
            }
        }
    }
}
