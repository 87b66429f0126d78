/*
 * The kinds of calendar; the page offers owner types according to kind.
 */
namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public enum CalendarKind
{
    Business,
    Personal,
    Resource
}
