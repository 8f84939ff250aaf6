using System;
using System.Drawing;
using System.IO;
using Velneto.RetailPlatform.Logging;
using Velneto.RetailPlatform.Media;
using Xunit;

namespace Velneto.Tests.Platform
{
    [Collection("Cfg")]
    public class LoggingMediaTests
    {
        [Fact]
        public void LoggersWriteFormattedLinesAndDropEventsBelowTheirMinimum()
        {
            using (TestConfig t = new TestConfig())
            {
                // SystemBase is process-wide and decides where the log goes, so it is restored in
                // the finally block.
                string saved = Environment.GetEnvironmentVariable("SystemBase");
                Environment.SetEnvironmentVariable("SystemBase", t.Dir);
                try
                {
                    new LoggingHelper("Comp").LogWarn("{0} of {1}", 1, 2);
                    // Braces with no arguments must come out literally rather than be treated as
                    // format placeholders.
                    new LoggingHelper("Comp").LogInfo("braces {kept} without args");
                    // With a Warning minimum, the Info event below is dropped and the Error event
                    // is kept.
                    ILogEvent events = GlobalEventLogger.GlobalLogger.GetEventLogger("Src", EventSeverity.Warning);
                    events.LogEvent(EventSeverity.Info, EventCategory.ControlFlow, "dropped");
                    events.LogEvent(EventSeverity.Error, "kept error");

                    string log = File.ReadAllText(LogWriter.LogFile);
                    Assert.Contains("[Warning] Comp: 1 of 2", log);
                    Assert.Contains("braces {kept} without args", log);
                    Assert.Contains("kept error", log);
                    Assert.DoesNotContain("dropped", log);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SystemBase", saved);
                }
            }
        }

        [Fact]
        public void MediaSupportGivesTextsByKeyAndTheKeyWhenNoneIsKnown()
        {
            using (TestConfig t = new TestConfig().File("MediaText.txt", "# texts\nCommon.Yes=Yes\nPrints=Printed {0} of {1}\nBack=#102030\n"))
            {
                MediaSupport media = new MediaSupport(t.PathOf("MediaText.txt"));

                Assert.Equal("Yes", media.GetTextString("Common.Yes"));
                // An unknown key returns the key itself rather than null or an error.
                Assert.Equal("No.Such.Key", media.GetTextString("No.Such.Key"));
                Assert.Equal("Printed 2 of 5", media.GetTextStringSubst("Prints", "2", "5"));
                // ToArgb is compared because Color equality also checks how the color was created,
                // not only its channels.
                Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30).ToArgb(), media.GetColor("Back", Color.White).ToArgb());
                Assert.Equal(Color.White, media.GetColor("Missing", Color.White));
                // A missing image still gives a bitmap, 1 pixel wide, instead of null.
                Assert.Equal(1, media.GetBitmap("Missing.Image").Width);
            }
        }
    }
}
