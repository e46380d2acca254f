/*
 * The host's part, as the engine's player would do it: loads the level named by the first
 * argument, starts Game, runs frames at about 30 a second for the seconds given (5 by default),
 * then quits. "android" as an argument runs as on the device; the editor is the default.
 * Usage: Player LEVEL [SECONDS] [editor|android]
 */
using System;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Player LEVEL [SECONDS] [editor|android]");
            return 2;
        }
        int seconds = args.Length > 1 && char.IsDigit(args[1][0]) ? int.Parse(args[1]) : 5;
        if (Array.IndexOf(args, "android") > 0)
        {
            Application.platform = RuntimePlatform.Android;
            Application.isEditor = false;
        }

        Application.LoadLevel(args[0]);
        Game.GetInstance();
        for (int frame = 0; frame < seconds * 30; frame++)
        {
            Player.Frame(1f / 30);
            Thread.Sleep(33);
        }
        Player.Quit();
        return 0;
    }
}
