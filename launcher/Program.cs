// Does Unity's part: stands in for the Unity player's main loop (Launcher [--data <persistentDataFolder>] [--edit]).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace Launcher
{
    public static class Program
    {
        /// <summary>
        /// Builds the scene, runs the frame loop on this thread at about 30 frames a second, applies the player's
        /// commands from standard input between frames (the screen on standard output, the game's log on standard
        /// error) until the player quits, standard input ends or the game quits; then the application quits.
        /// </summary>
        public static int Main(string[] args)
        {
            string data = null;
            bool editMode = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--edit") editMode = true;
                else
                {
                    Console.Error.WriteLine("usage: Launcher [--data <persistentDataFolder>] [--edit]");
                    return 2;
                }
            }
            data = data ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };

            using (var game = Game.Start(data, Console.Out, Console.Error, editMode))
            {
                Console.Out.WriteLine(Game.Help);
                reader.Start();
                string screen = ActiveViews(game);
                Console.Out.WriteLine("* on screen: " + screen);
                while (!game.QuitRequested)
                {
                    if (lines.TryTake(out var line)) game.Do(line);
                    if (lines.IsCompleted) break;
                    game.Frame();

                    // A short line when the views on screen change; `show` prints them in full.
                    string now = ActiveViews(game);
                    if (now != screen)
                    {
                        screen = now;
                        Console.Out.WriteLine("* on screen: " + now);
                    }
                }
            }
            // As the Unity player does, quitting ends the process, whatever threads the scripts left running.
            Environment.Exit(0);
            return 0;
        }

        static string ActiveViews(Game game) =>
            string.Join(", ", game.Scene.Views.Where(v => v.GameObject.activeInHierarchy).Select(v => v.Script).Distinct()
                .Select(s => s.name + " (" + s.GetType().Name + ")"));
    }
}
