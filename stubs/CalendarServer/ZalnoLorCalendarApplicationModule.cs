// Stand-in for the Calendar server side, which cannot be had here: registers the in-memory
// CalendarAppService, one store for the process.
using Microsoft.Extensions.DependencyInjection;
using ValdeRa.ZalnoLor.Calendar.Calendars;
using Volo.Abp.Modularity;

namespace ValdeRa.ZalnoLor.Calendar;

[DependsOn(typeof(ZalnoLorCalendarApplicationContractsModule))]
public class ZalnoLorCalendarApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddSingleton<ICalendarAppService, CalendarAppService>();
    }
}
