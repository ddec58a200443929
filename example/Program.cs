/*
 * Plays a scripted game session through Session and prints each message the game shows, via
 * Session.OnMessage. With the argument "online" it runs Online instead, which steps OnlineSession
 * through its menus and then plays MatchSession. Both paths catch an exception that stops a step
 * and report it. They also count the exceptions the game's callbacks logged into
 * EngineLoop.Exceptions without stopping play. The exit code is 0 only when no step stopped and
 * nothing was logged.
 */
using System;
using UnityEngine;

// Plays a short offline session from the first scene, as Unity's player runs the game, and prints what the game shows;
// with "online", the start menu's online jobs against the stand-in of the game's server (OnlineSession), then a
// multiplayer match against another player's game (MatchSession)
static class Program
{
    static int Main(string[] args)
    {
        // Set before Session.Start, so that the first message Session.Poll records is printed too.
        Session.OnMessage = message => Console.WriteLine("  game: " + message);
        if (args.Length > 0 && args[0] == "online") return Online();
        bool stopped = false;
        try
        {
            Console.WriteLine("-- splash screen");
            Session.Start();
            Console.WriteLine("-- start menu: Play Offline");
            Session.PlayOffline();
            Console.WriteLine("-- single player game, Human team, start");
            Session.StartSinglePlayerHuman();
            Console.WriteLine("-- a legionnaire dragged onto the build grid");
            GameObject placed = Session.PlaceLegionnaire(0);
            // PlaceLegionnaire gives null when the tier's icon takes no raycasts or no grid slot
            // is free; otherwise the legionnaire's parent is the slot it landed on.
            Console.WriteLine(placed != null ? "   " + placed.name + " placed on " + placed.transform.parent.name : "   no legionnaire placed");
            Console.WriteLine("-- waves");
            Session.FightWaves(3);
        }
        catch (Exception e)
        {
            Console.WriteLine("-- the session stopped: " + e.Message);
            stopped = true;
        }
        // These exceptions were caught by Session.Deliver or the engine loop and did not stop the
        // session, so they are reported apart from a stop.
        if (EngineLoop.Exceptions.Count > 0) Console.WriteLine(EngineLoop.Exceptions.Count + " exception(s) were thrown by the game's callbacks");
        // Runs after a stop as well; outside the game scene Summary names the active scene instead
        // of the score.
        Console.WriteLine(Session.Summary());
        return EngineLoop.Exceptions.Count == 0 && !stopped ? 0 : 1;
    }

    static int Online()
    {
        OnlineSession.OnShown = line => Console.WriteLine("  " + line);
        bool stopped = false;
        try
        {
            Console.WriteLine("-- the server stand-in; two other players' games; splash screen");
            OnlineSession.Start();
            Console.WriteLine("-- create account");
            OnlineSession.Register();
            Console.WriteLine("-- log in, remember me");
            OnlineSession.LogIn();
            Console.WriteLine("-- store");
            OnlineSession.Store();
            Console.WriteLine("-- leaderboards");
            OnlineSession.Leaderboards();
            Console.WriteLine("-- friends");
            OnlineSession.Friends();
            Console.WriteLine("-- challenges");
            OnlineSession.Challenges();
            // Shares OnlineSession's printer, so the match's lines appear with the same indent as
            // the menu steps.
            MatchSession.OnShown = OnlineSession.OnShown;
            MatchSession.Play(part => Console.WriteLine("-- " + part));
        }
        catch (Exception e)
        {
            Console.WriteLine("-- the session stopped: " + e.Message);
            stopped = true;
        }
        if (EngineLoop.Exceptions.Count > 0) Console.WriteLine(EngineLoop.Exceptions.Count + " exception(s) were thrown by the game's callbacks");
        return EngineLoop.Exceptions.Count == 0 && !stopped ? 0 : 1;
    }
}
