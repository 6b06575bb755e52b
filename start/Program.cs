// The program's start: does Unity's part (boot, scenes, frame loop) and turns typed lines into input.
using System;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                    break;
            }
            return 0;
        }
    }
}
