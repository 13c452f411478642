/*
 * Each static flag reports whether the local clock falls within a fixed window of the current
 * year, and it is recomputed from DateTime.Now on every read.
 */
using UnityEngine;
using System;

public static class Holidays
{
    public static bool isHalloween    
    { 
        get
        {
            DateTime start = new DateTime(DateTime.Now.Year, 10, 31);
            // The target is midnight at the start of the day, so the window runs from 14 days
            // before that midnight up to the next midnight, with both ends excluded.
            return DateTime.Now > start.AddDays(-14.0) && DateTime.Now < start.AddDays(+1.0);
        }
    }
    public static bool isChristmas
    { 
        get
        {
            DateTime start = new DateTime(DateTime.Now.Year, 12, 25);
            return DateTime.Now > start.AddDays(-21.0) && DateTime.Now < start.AddDays(+1.0);
        }
    }
    public static bool isEaster
    { 
        get
        {
            DateTime start = new DateTime(DateTime.Now.Year, 3, 13);
            DateTime end   = new DateTime(DateTime.Now.Year, 4, 2);
            return DateTime.Now > start && DateTime.Now < end; //no good way to calculate Easter
        }
    }
}
