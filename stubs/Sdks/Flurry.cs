// Stand-in for the Flurry analytics SDK: each event is printed.
using System;

public static class Flurry
{
    public static void LogEvent(string eventId) => Console.WriteLine("flurry: event " + eventId);
    public static void LogTimedEvent(string eventId) => Console.WriteLine("flurry: timed event " + eventId);
    public static void EndTimedEvent(string eventId) => Console.WriteLine("flurry: end timed event " + eventId);
}
