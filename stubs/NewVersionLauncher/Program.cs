// Stand-in for NewVersionLauncher.exe, the product's updater: it downloads and installs nothing. It
// appends the arguments it got, as one line, to NewVersionLauncher.txt in its working folder and
// prints the same line.
using System;
using System.IO;

namespace NewVersionLauncher
{
    static class Program
    {
        static void Main(string[] args)
        {
            string line = string.Join(" ", args);
            File.AppendAllText("NewVersionLauncher.txt", line + Environment.NewLine);
            Console.WriteLine(line);
        }
    }
}
