/*
 * End-to-end tests for the demo. The first starts the demo executable under script so that it gets
 * a pseudo-terminal, drains its output on a background thread, then sends "s" to save a recipe and
 * "c" to quit. The theory renders individual scenes tick by tick, the same way Program does, and
 * checks both that cells are drawn and when each scene reports Finished.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Tribit.DemoTest1.Scenes;
using Tribit.Drawing;
using Tribit.Nodes.Dynamic;
using Tribit.World.Nodes;
using Xunit;

namespace Tribit.Tests
{
    public class DemoTests
    {
        /// <summary>
        /// The build output folder holds the demo executable and serves as its working directory.
        /// </summary>
        static readonly string outputFolder = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void DemoDrawsInATerminalSavesARecipeOnSAndQuitsOnC()
        {
            var saved = Path.Combine(outputFolder, "test");
            // A leftover folder from an earlier run is deleted so that the wait below only sees
            // recipes saved by this run.
            if (Directory.Exists(saved)) Directory.Delete(saved, true);
            // script -q stays quiet, -e returns the child's exit code, -f flushes output at once
            // and -c runs the command; /dev/null discards the typescript.
            var start = new ProcessStartInfo("script", "-qefc \"mono TribitDemoTest1.exe\" /dev/null")
            {
                WorkingDirectory = outputFolder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            start.EnvironmentVariables["TERM"] = "xterm";
            var output = new StringBuilder();
            using (var demo = Process.Start(start))
            {
                // Reading continuously keeps the pipe from filling up and stalling the demo. The
                // lock is needed because WaitFor reads the same builder from the test thread.
                var reader = new Thread(() =>
                {
                    var buffer = new char[65536];
                    int n;
                    while ((n = demo.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
                        lock (output) output.Append(buffer, 0, n);
                });
                reader.Start();
                try
                {
                    // A frame counts as drawn once the output holds a cursor move to row 60, the
                    // last row of a 60-row frame, and at least one shaded character.
                    Assert.True(WaitFor(() => { lock (output) { var s = output.ToString(); return s.Contains("\x1b[60;1H") && s.Contains("░"); } }), "no frame was drawn");

                    demo.StandardInput.Write("s");
                    demo.StandardInput.Flush();
                    Assert.True(WaitFor(() => Directory.Exists(saved) && Directory.GetFiles(saved, "*.rcp").Any()), "no recipe was saved");
                    // The file can appear before it has been fully written, so a short pause comes
                    // before it is read.
                    Thread.Sleep(200);
                    // Single requires that exactly one recipe was saved.
                    var recipe = Chef.ParseJson(File.ReadAllText(Directory.GetFiles(saved, "*.rcp").Single()));
                    Assert.NotNull(recipe.R);

                    demo.StandardInput.Write("c");
                    demo.StandardInput.Flush();
                    Assert.True(demo.WaitForExit(30000), "C did not end the demo");
                    Assert.Equal(0, demo.ExitCode);
                }
                finally
                {
                    // Killing a demo that is still running ends its output, so the reader thread
                    // can finish within the bounded Join.
                    if (!demo.HasExited) demo.Kill();
                    reader.Join(5000);
                    if (Directory.Exists(saved)) Directory.Delete(saved, true);
                }
            }
        }

        /// <summary>
        /// Polls every 100 ms and returns true as soon as the condition holds, or false after 90
        /// seconds.
        /// </summary>
        static bool WaitFor(Func<bool> condition)
        {
            for (var waited = Stopwatch.StartNew(); waited.Elapsed < TimeSpan.FromSeconds(90); Thread.Sleep(100))
                if (condition()) return true;
            return false;
        }

        [Theory]
        [InlineData(typeof(Scene3), new[] { 6.0, 13.0 }, 15.1)]
        [InlineData(typeof(Scene1), new[] { 3.0, 10.0 }, 21.5)]
        [InlineData(typeof(Scene4), new[] { -2.0, 5.0, 8.0 }, 39.5)]
        [InlineData(typeof(Scene6), new[] { -2.0, 5.0, 12.0 }, 33.1)]
        public void SceneDrawsUntilItsTimelineEnds(Type sceneType, double[] times, double end)
        {
            // Relative paths then resolve against the build output.
            Directory.SetCurrentDirectory(outputFolder);
            var scene = (Scene)Activator.CreateInstance(sceneType);
            // Each listed time, including negative ones before the timeline starts, must draw more
            // than 20 cells that are neither transparent nor the background, and must leave the
            // scene unfinished.
            foreach (var seconds in times)
            {
                var frame = Render(scene, TimeSpan.FromSeconds(seconds));
                var drawn = 0;
                for (int x = 0; x < frame.Width; x++)
                    for (int y = 0; y < frame.Height; y++)
                        if (frame[x, y].A > 0 && frame[x, y].ToArgb() != frame.Background.ToArgb()) drawn++;
                Assert.True(drawn > 20, $"{sceneType.Name} drew {drawn} cells at {seconds} s");
                Assert.False(scene.Finished);
            }
            // A single tick at the end time is enough to mark the scene as finished.
            Render(scene, TimeSpan.FromSeconds(end));
            Assert.True(scene.Finished);
        }

        /// <summary>One tick as Program draws it.</summary>
        static Frame Render(Scene scene, TimeSpan time)
        {
            // Update runs before the blit because blitting uses the positions that the update
            // computes.
            scene.Update(scene.Camera, time);
            var frame = new Frame(160, 60, scene.Background);
            Frame.BlitNode(frame, scene);
            scene.Shader?.Process(frame, time);
            return frame;
        }
    }
}
