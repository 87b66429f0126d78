/*
 * Exposes one constant string through nested static classes for compile-time reference.
 */
namespace ValdeRa.ZalnoLor.Calendar;
public static class CalendarBundles
{
    public static class Styles
    {
        public const string Global = "Blazor.KomTheme.VelneNix.Global";
    }
    
}
