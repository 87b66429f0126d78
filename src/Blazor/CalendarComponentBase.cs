using ValdeRa.ZalnoLor.Calendar.Localization;
using ValdeRa.ZalnoLor.UI.Blazor;

namespace ValdeRa.ZalnoLor.Calendar.Blazor;

/// <summary>
/// Base class for all Calendar module Blazor components.
/// Uses CalendarResource as the localization resource.
/// </summary>
public abstract class CalendarComponentBase : ZalnoLorComponentBase
{
    protected CalendarComponentBase()
    {
        // Set in the constructor so every derived calendar component localizes with the calendar
        // texts.
        LocalizationResource = typeof(CalendarResource);
    }
}
