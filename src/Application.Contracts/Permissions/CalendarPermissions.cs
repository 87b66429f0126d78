/*
 * Permission names, each also used as an authorization policy name; the write permissions extend
 * Default, so Create is Calendar.Calendars.Create.
 */
namespace ValdeRa.ZalnoLor.Calendar.Permissions;

public static class CalendarPermissions
{
    public static class Calendars
    {
        public const string Default = "Calendar.Calendars";
        public const string Create = Default + ".Create";
        public const string Edit = Default + ".Edit";
        public const string Delete = Default + ".Delete";
    }
}
