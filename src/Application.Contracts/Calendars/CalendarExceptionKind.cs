namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public enum CalendarExceptionKind
{
    /// <summary>No working hours on the exception's date.</summary>
    Closed,

    /// <summary>Open for the whole of the exception's date.</summary>
    Open
}
