using System;
using System.Collections.Generic;

namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public class CalendarBusinessHoursDto
{
    public List<CalendarWorkingHourDto> WorkingHours { get; set; } = new();

    public List<CalendarExceptionDto> Exceptions { get; set; } = new();
}

/// <summary>Start and end are in the calendar's own time zone.</summary>
public class CalendarWorkingHourDto
{
    public DayOfWeek DayOfWeek { get; set; }

    public TimeOnly StartTime { get; set; }

    public TimeOnly EndTime { get; set; }

    public int? MaxConcurrent { get; set; }
}

/// <summary>Decides the whole of its date, in place of that weekday's working hours.</summary>
public class CalendarExceptionDto
{
    public DateOnly? ExceptionDate { get; set; }

    public CalendarExceptionKind Kind { get; set; }

    public string Description { get; set; } = "";
}
