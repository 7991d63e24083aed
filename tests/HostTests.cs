/*
 * Checks the host's text command loop. Typed feeds each line to Host.Commands.Run with one shared
 * writer, returns everything written, and fails if any line ends the loop. Bad arguments are
 * reported in the order they were typed, and the later lines still run; quit returns false. A tap
 * on an object that no camera shows is refused, so its handler logs no press.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class HostTests : GameTest
    {
        /// <summary>Runs typed lines through the host's command loop; each must leave the loop going.</summary>
        static string Typed(params string[] lines)
        {
            var output = new StringWriter();
            foreach (string line in lines) Assert.True(Host.Commands.Run(line, output), line);
            return output.ToString();
        }

        [Fact]
        public void TypedLinesLoadClickAndShowAndABadArgumentIsReportedWithoutEndingTheRun()
        {
            // The three bad lines print their errors first, in order, before the scene output.
            string[] said = Typed("scene AdinCubeExample", "wait x", "key Esc", "msg Banner", "click Banner", "wait 1", "show")
                .Split(Environment.NewLine);
            Assert.Equal("wait SECONDS: bad number 'x'", said[0]);
            Assert.StartsWith("key KEYCODE: no key named 'Esc'", said[1]);
            Assert.Equal("msg OBJECT METHOD [ARG]: missing METHOD", said[2]);
            Assert.Equal("== scene BannerScene ==", said[3]);
            Assert.Contains("  Label: Banner displayed.  @40,180", said);
            Assert.False(Host.Commands.Run("quit", new StringWriter()));
        }

        [Fact]
        public void TapReachesOnlyWhatTheScreenShows()
        {
            // Info's dialog moves the camera away from the level grid
            Assert.Contains("Level1 is not under any camera", Typed("scene Buttons", "tap Info", "tap Level1"));
            Assert.False(Logged("[menu] Pressed 10"));
        }
    }
}
