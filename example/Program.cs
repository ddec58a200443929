using System;
using UnityEngine;

// Plays a short offline session from the first scene, as Unity's player runs the game, and prints what the game shows
static class Program
{
    static int Main()
    {
        Session.OnMessage = message => Console.WriteLine("  game: " + message);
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
            Console.WriteLine(placed != null ? "   " + placed.name + " placed on " + placed.transform.parent.name : "   no legionnaire placed");
            Console.WriteLine("-- waves");
            Session.FightWaves(3);
        }
        catch (Exception e)
        {
            Console.WriteLine("-- the session stopped: " + e.Message);
        }
        if (EngineLoop.Exceptions.Count > 0) Console.WriteLine(EngineLoop.Exceptions.Count + " exception(s) were thrown by the game's callbacks");
        Console.WriteLine(Session.Summary());
        return EngineLoop.Exceptions.Count == 0 ? 0 : 1;
    }
}
