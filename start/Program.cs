// The program's start: does Unity's part (boot, scenes, frame loop) and turns typed lines into input.
using System;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = new Game();
            game.Boot();
            string line;
            while (!game.Quit && (line = Console.In.ReadLine()) != null)
            {
                game.Execute(line);
            }
            // The end of the input quits as the player does: PlayerPrefs are written.
            if (!game.Quit)
            {
                UnityEngine.Application.Quit();
            }
            return 0;
        }
    }
}
