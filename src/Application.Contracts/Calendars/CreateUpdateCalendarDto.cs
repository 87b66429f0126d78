/*
 * The editable fields of a calendar, sent on create and update; the page clears OwnerId when the
 * owner type is Tenant, and TimeZoneId starts as UTC.
 */
using System;

namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public class CreateUpdateCalendarDto
{
    public string Name { get; set; } = "";

    public CalendarKind Kind { get; set; }

    public CalendarOwnerType OwnerType { get; set; }

    public Guid? OwnerId { get; set; }

    public string TimeZoneId { get; set; } = "UTC";

    public bool IsDefault { get; set; }

    /// <summary>Null means no limit.</summary>
    public int? MaxConcurrent { get; set; }
}
