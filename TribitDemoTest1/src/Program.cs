/*
 * Runs a console demo: it starts a looping audio file, then on each pass updates the current scene
 * with its own clock, renders it into a new Frame, lets the scene's optional shader process that
 * frame, and draws the frame to the console. When a scene reports Finished or the right arrow is
 * pressed, the next scene in the fixed array starts with its clock at zero and its Finished flag
 * cleared, wrapping round after the last one. Other keys shift the clock, change or save Scene3's
 * recipe, or quit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Tribit.DemoTest1.Scenes;
using Tribit.Drawing;
using Tribit.Nodes.Dynamic;
using Tribit.World.Nodes;

namespace Tribit.DemoTest1
{
    class Program
    {
        static void Main(string[] args)
        {
            ColorMapper.Initialize();

            int fps = 200;
            // At 200 fps each pass takes at least 5 ms.
            TimeSpan minTime = TimeSpan.FromMilliseconds(1000.0 / fps);

            int width = 80*2; int height = 30*2;


            Console.SetWindowSize(width, height);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) Console.SetBufferSize(width, height);
            Console.CursorVisible = false;

            // The window title shows the position in this array, so scene 0 is Scene3.
            Scene[] scenes = new Scene[] { new Scene3(), new Scene1(), new Scene4(), new Scene6() };
            int sceneIndex = 0;
            int sceneCount = scenes.Length;

            System.Media.SoundPlayer player = new System.Media.SoundPlayer("audio.wav");
            player.PlayLooping();

            double ms = -1;
            var sw = Stopwatch.StartNew(); TimeSpan time = TimeSpan.Zero;
            while (true)
            {


                Scene rootNode = scenes[sceneIndex];
                rootNode.Update(rootNode.Camera, time);

                Frame frame = new Frame(width, height, rootNode.Background);
                Frame.BlitNode(frame, rootNode);
                rootNode.Shader?.Process(frame, time);

                ConsoleRenderer.Draw(frame);

                if (rootNode.Finished)
                {
                    sceneIndex++;
                    if (sceneIndex >= sceneCount) { sceneIndex = 0; }
                    time = TimeSpan.FromSeconds(0);
                    // Clearing Finished means a scene that ended on an earlier round is not
                    // skipped at once when the loop comes back to it.
                    scenes[sceneIndex].Finished = false;
                }

                if (Console.KeyAvailable)
                {
                    ConsoleKeyInfo cki = Console.ReadKey(true);
                    switch (cki.Key)
                    {
                        case ConsoleKey.UpArrow:
                            // The down arrow can take the clock below zero.
                            time += TimeSpan.FromSeconds(2);
                            break;
                        case ConsoleKey.DownArrow:
                            time -= TimeSpan.FromSeconds(2);
                            break;
                        case ConsoleKey.RightArrow:
                            sceneIndex++;
                            if (sceneIndex >= sceneCount) { sceneIndex = 0; }
                            time = TimeSpan.FromSeconds(0);
                            scenes[sceneIndex].Finished = false;
                            // Only a manual skip restarts the audio; an automatic scene change
                            // lets it keep playing.
                            player.PlayLooping();
                            break;

                        case ConsoleKey.Spacebar:
                            if (rootNode is Scene3 scene3)
                            {
                                Recipe recipe = new Chef().DogIt();
                                scene3.MuhRecipe.R = recipe.R;
                                scene3.MuhRecipe.G = recipe.G;
                                scene3.MuhRecipe.B = recipe.B;
                            }
                            break;

                        case ConsoleKey.S:
                            if (rootNode is Scene3 sceneToSave)
                            {
                                Directory.CreateDirectory("test/");
                                File.WriteAllText($"test/{DateTime.Now.Ticks}.rcp", sceneToSave.MuhRecipe.ToJson());

                                Recipe recipe = new Chef().DogIt();
                                sceneToSave.MuhRecipe.R = recipe.R;
                                sceneToSave.MuhRecipe.G = recipe.G;
                                sceneToSave.MuhRecipe.B = recipe.B;
                            }
                            break;

                        case ConsoleKey.C:
                            return;
                    }
                }

                if (sw.Elapsed < minTime) { Thread.Sleep(minTime - sw.Elapsed); }
                // The clock grows by the whole pass, sleep included, so scene time follows real
                // time.
                time += sw.Elapsed;
                // The displayed frame time keeps 90% of its old value and adds 10% of this pass.
                // Starting from −1 with steady 5 ms passes, it goes −0.4, 0.14, 0.63 and on
                // towards 5.
                Console.Title = $"Tribit Scene {sceneIndex} [{time.TotalSeconds:N2}s] ({Math.Round(ms = ms * 0.9 + sw.ElapsedMilliseconds * 0.1)}ms)";
                sw.Restart();
            }
        }
    }
}
