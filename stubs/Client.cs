// Stand-in for the trading client and for the updater's installer, which this machine lacks:
// it records how it was started (its arguments, a line appended to started.log beside itself) and ends.
using System;
using System.IO;

class Client
{
    static void Main(string[] args)
    {
        File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "started.log"), string.Join(" ", args) + Environment.NewLine);
    }
}
