// Stand-in for the Calendar public UI package's scheduler, which cannot be had here: while open, it
// shows the calendar's name and weekly working hours, and a close button.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ValdeRa.ZalnoLor.Calendar.Calendars;

namespace ValdeRa.ZalnoLor.Calendar.Blazor.Public.Components;

public class EvteVik : ComponentBase
{
    private CalendarDto? calendar;
    private CalendarBusinessHoursDto? hours;

    [Inject] private ICalendarAppService CalendarAppService { get; set; } = default!;

    [Parameter] public bool Open { get; set; }

    [Parameter] public EventCallback<bool> OpenChanged { get; set; }

    [Parameter] public Guid? InitialCalendarId { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        if (Open && InitialCalendarId.HasValue)
        {
            calendar = await CalendarAppService.GetAsync(InitialCalendarId.Value);
            hours = await CalendarAppService.GetBusinessHoursAsync(InitialCalendarId.Value);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Open)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "role", "dialog");
        builder.AddAttribute(2, "class", "evtevik");
        builder.OpenElement(3, "h3");
        builder.AddContent(4, calendar?.Name);
        builder.CloseElement();
        builder.OpenElement(5, "ul");
        foreach (var hour in hours?.WorkingHours ?? new())
        {
            builder.OpenElement(6, "li");
            builder.AddContent(7, $"{CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(hour.DayOfWeek)} {hour.StartTime:HH:mm}-{hour.EndTime:HH:mm}");
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.OpenElement(8, "button");
        builder.AddAttribute(9, "type", "button");
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create(this, () => OpenChanged.InvokeAsync(false)));
        builder.AddContent(11, "Close");
        builder.CloseElement();
        builder.CloseElement();
    }
}
