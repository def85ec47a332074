// The game's start: the build's scenes, then the player loop reading device commands from standard input.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Boot.Start();
            PlayerLoop.Run(Console.In);
        }
    }
}
