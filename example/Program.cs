// The start: the game from its main menu, driven by typed commands (see README.md).
using System;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        Host.Run(Console.In);
    }
}
