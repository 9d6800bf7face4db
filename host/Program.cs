// The start: plays the game on the engine stand-in, one typed command a line (see Session).
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            Session session = new Session();
            Console.Write(session.Report(null));
            string line;
            while (!session.m_bQuit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    Console.Write(session.Run(line));
                }
            }
        }
    }
}
