/*
 * Adds one Calendar entry for /admin/calendar to the application menu, with its text looked up in
 * the CalendarResource localizer and CalendarPermissions.Calendars.Default passed as its
 * permission; nothing is awaited, so it returns a completed task.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using ValdeRa.ZalnoLor.Calendar.Localization;
using ValdeRa.ZalnoLor.Calendar.Permissions;
using ValdeRa.ZalnoLor.UI.Navigation;

namespace ValdeRa.ZalnoLor.Calendar.Blazor.Menus;

public class CalendarMenuContributor : IMenuContributor
{
    public Task ConfigureMenuAsync(MenuConfigurationContext context)
    {
        var l = context.ServiceProvider.GetRequiredService<IStringLocalizerFactory>().Create(typeof(CalendarResource));
        context.Items.Add(new ApplicationMenuItem("Calendar", l["Calendar"], "/admin/calendar", "calendar", CalendarPermissions.Calendars.Default));
        return Task.CompletedTask;
    }
}
