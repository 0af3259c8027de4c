using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The start: loads Title as Unity's player would, then reads commands until the input ends.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Game.Setup();
            SceneManager.LoadScene("Title");
            Host.Run(1f);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Commands.Execute(line);
            }
        }
    }
}
