using System;

namespace Example
{
    /// <summary>
    /// Starts the game at the Bootstrap scene and feeds it the commands typed on standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new GameHost();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                host.Run(line);
            }
        }
    }
}
