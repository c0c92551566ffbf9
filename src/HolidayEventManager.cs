/*
 * Reports whether local time is strictly after midnight of 25 October and before midnight of 5
 * November in the current year.
 */
using System;

public class HolidayEventManager : SingletonBehaviour<HolidayEventManager>
{
    public bool IsHalloween()
    {
        var now = DateTime.Now;
        var halloweenStart = new DateTime(DateTime.Now.Year, 10, 25);
        var halloweenEnd = new DateTime(DateTime.Now.Year, 11, 5);

        if (now > halloweenStart && now < halloweenEnd)
        {
            return true;
        }

        return false;
    }
}
