/*
 * Tells whether a date falls on today's local calendar day, ignoring time.
 */
using System;

public class TFDateUtils
{
    public static bool IsToday(DateTime date)
    {
        DateTime now = DateTime.Today;
        return (now.Year == date.Year && now.Month == date.Month && now.Day == date.Day);
    }
}
