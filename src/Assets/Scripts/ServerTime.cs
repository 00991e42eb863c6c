/*
 * Keeps an offset that converts local DateTime ticks into server milliseconds. SendRequest stamps
 * the local start time and asks the server for its time, and SetResponse must follow it with the
 * reply.
 */
using SqlAdapter;
using System;

public static class ServerTime {

    public static long TicsToMilisekond = 10000; 

    public static void SendRequest()
    {
        _start = DateTime.Now.Ticks;
        MainController.AppServerClient.send(CommandEnum.Time, string.Empty);
    }

    public static long Offset = 0;

    static long _start = 0;
    public static void SetResponse(long serverTicks)
    {
        long end = DateTime.Now.Ticks;
        // Half the round trip estimates the one-way delay: a request sent at tick 0 and answered
        // at tick 2,000,000 (200 ms) advances the server value by 100 ms.
        long computerLatestion = (end - _start) / 2;
        Offset = ( serverTicks + computerLatestion - DateTime.Now.Ticks ) / TicsToMilisekond;

    }

    public static long ToServerTime(long time)
  {
    return ( time / TicsToMilisekond ) + Offset;
    }
}
