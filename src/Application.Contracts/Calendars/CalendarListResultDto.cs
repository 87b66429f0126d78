/*
 * One page of calendars, and the count of all matching calendars.
 */
using System.Collections.Generic;

namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public class CalendarListResultDto
{
    public List<CalendarDto> Items { get; set; } = new();

    public int TotalCount { get; set; }
}
