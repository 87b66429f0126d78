using System;

namespace ValdeRa.ZalnoLor.Calendar.Calendars;

/// <summary>A stored calendar: the editable fields, and its id.</summary>
public class CalendarDto : CreateUpdateCalendarDto
{
    public Guid Id { get; set; }
}
