namespace ValdeRa.ZalnoLor.Calendar.Localization;

/// <summary>
/// Localization resource of the Calendar module. Its English texts are in CalendarResource.resx
/// beside this file.
/// </summary>
public class CalendarResource
{
}
