using System;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.WriteLine("The game's scripts are built; the start comes next.");
        }
    }
}
