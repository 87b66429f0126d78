/*
 * Result of an open test: open now, and the next opening and closing, in UTC.
 */
using System;

namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public class CalendarTestResultDto
{
    public bool IsOpen { get; set; }

    public DateTime? NextOpenAtUtc { get; set; }

    public DateTime? NextCloseAtUtc { get; set; }
}
