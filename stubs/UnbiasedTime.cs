// Stand-in for the UnbiasedTime plugin (a clock that the device's time setting cannot move): here
// it is the machine's clock.
using System;

public class UnbiasedTime
{
    static UnbiasedTime s_Instance = new UnbiasedTime();
    public static UnbiasedTime Instance { get { return s_Instance; } }

    public DateTime Now() { return DateTime.Now; }
}
