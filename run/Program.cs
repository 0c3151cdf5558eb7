/*
 * Plays the game from standard input until the input ends or a quit is asked: each line is split
 * into a command and at most two arguments and handed to Host, and any failed or unknown command
 * is echoed back after "? ". A local server on HTTPServer.Server runs for the whole session and is
 * stopped at the end; if it can't start, the reason goes to standard error and play goes on.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the game from standard input, one command a line:
/// tap NAME | drop ROW COL | type NAME TEXT | key KEY | wait SECONDS | show | quit
/// </summary>
public static class Program
{
    public static int Main()
    {
        GameServer.StandInServer server = null;
        try
        {
            server = GameServer.StandInServer.Start(HTTPServer.Server);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("game server stand-in not started: " + e.Message);
        }
        Host.Start();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // At most three parts, so the text after "type NAME" keeps its spaces: "type name Ann
            // Lee" gives type, name and "Ann Lee".
            string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            bool ok = true;
            switch (w[0])
            {
                case "tap":
                    ok = w.Length > 1 && Host.Tap(w[1]);
                    break;
                case "drop":
                    ok = w.Length > 2 && Host.Drop(int.Parse(w[1]), int.Parse(w[2]));
                    break;
                case "type":
                    ok = w.Length > 1 && Host.Type(w[1], w.Length > 2 ? w[2] : string.Empty);
                    break;
                case "key":
                    KeyCode key = KeyCode.None;
                    // Key names match without regard to case.
                    ok = w.Length > 1 && Enum.TryParse(w[1], true, out key);
                    if (ok) Host.Key(key);
                    break;
                case "wait":
                    EngineHost.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(Host.Show());
                    break;
                case "quit":
                    EngineHost.QuitRequested = true;
                    break;
                default:
                    ok = false;
                    break;
            }
            if (!ok) Console.WriteLine("? " + line);
        }
        if (server != null) server.Stop();
        Console.WriteLine("bye");
        return 0;
    }
}
