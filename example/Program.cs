/*
 * The start: builds the overlay's scene (Overlay) and reads the user's commands from standard
 * input, one a line, until its end. --controller plugs a gamepad in before the first frame.
 */
using System;
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        var overlay = new Overlay(args.Contains("--controller"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            overlay.Execute(line, Console.Out);
        }
    }
}
