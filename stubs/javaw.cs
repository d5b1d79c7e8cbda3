// Stand-in for the Java runtime's jre/bin/javaw.exe (no Java client runs here): it appends the
// arguments it was started with to javaw.exe.log beside itself and prints them.
using System;
using System.IO;

class Javaw
{
    static void Main(string[] args)
    {
        string line = string.Join(" ", args);
        File.AppendAllText(typeof(Javaw).Assembly.Location + ".log", line + Environment.NewLine);
        Console.WriteLine(line);
    }
}
