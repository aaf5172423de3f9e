using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The network clock, in milliseconds. NetworkController asks the server for its time ("getTime")
/// every RequestPeriod seconds of game time from the moment it calls Init, and hands each answer
/// to Synchronize: the round trip since that request gives the ping, and half of it added to the
/// server's time gives the offset of the local clock (the game clock, Time.time, on which those
/// requests are scheduled).
/// </summary>
public class TimeManager : MonoBehaviour
{
    /// <summary>
    /// Seconds between two "getTime" requests (NetworkController's InvokeRepeating).
    /// </summary>
    const double RequestPeriod = 5.0;
    /// <summary>
    /// How many pings AveragePing averages.
    /// </summary>
    const int PingSamples = 10;

    static TimeManager instance;

    readonly Queue<double> pings = new Queue<double>();
    double firstRequestMs;
    double offsetMs;
    double averagePing;

    /// <summary>
    /// The TimeManager, made on its own object at first use.
    /// </summary>
    public static TimeManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("TimeManager");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<TimeManager>();
            }
            return instance;
        }
    }

    double LocalMs { get { return Time.time * 1000.0; } }

    /// <summary>
    /// Server time now, in ms (local time until the first answer).
    /// </summary>
    public double NetworkTime { get { return LocalMs + offsetMs; } }

    /// <summary>
    /// Average round trip of the last answers, in ms.
    /// </summary>
    public double AveragePing { get { return averagePing; } }

    /// <summary>
    /// Starts a new session: the first request goes out now.
    /// </summary>
    public void Init()
    {
        firstRequestMs = LocalMs;
        offsetMs = 0;
        averagePing = 0;
        pings.Clear();
    }

    /// <summary>
    /// An answer to the latest request, carrying the server's time in ms.
    /// </summary>
    public void Synchronize(long serverTimeMs)
    {
        double now = LocalMs;
        double periodMs = RequestPeriod * 1000.0;
        double requestMs = firstRequestMs + System.Math.Floor((now - firstRequestMs) / periodMs) * periodMs;
        double ping = now - requestMs;

        pings.Enqueue(ping);
        while (pings.Count > PingSamples)
            pings.Dequeue();
        double total = 0;
        foreach (double p in pings)
            total += p;
        averagePing = total / pings.Count;

        offsetMs = serverTimeMs + ping / 2.0 - now;
    }
}
