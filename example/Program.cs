// The start: reads commands from the file named on the command line, else from standard input, one a line.
using System;
using System.IO;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
            {
                Host.Start();
                string line;
                while ((line = input.ReadLine()) != null)
                    if (!Host.Execute(line)) break;
                Host.Stop();
            }
            return 0;
        }
    }
}
