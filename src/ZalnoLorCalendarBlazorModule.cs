/*
 * Registers a menu contributor for the calendar and adds this module's assembly to the router's
 * additional assemblies, after the contracts and public Blazor modules it depends on.
 */
using ValdeRa.ZalnoLor.Calendar.Blazor.Menus;
using ValdeRa.ZalnoLor.UI.Blazor;
using ValdeRa.ZalnoLor.UI.Navigation;
using ValdeRa.ZalnoLor.UI.Routing;
using Volo.Abp.Modularity;

namespace ValdeRa.ZalnoLor.Calendar;

[DependsOn(
    typeof(ZalnoLorCalendarApplicationContractsModule),
    typeof(Blazor.Public.ZalnoLorCalendarBlazorPublicModule)
)]
public class ZalnoLorCalendarBlazorModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<ZalnoLorNavigationOptions>(options =>
        {
            options.MenuContributors.Add(new CalendarMenuContributor());
        });

        Configure<ZalnoLorRouterOptions>(options =>
        {
            // Lets the router match routes of components declared in this assembly.
            options.AdditionalAssemblies.Add(typeof(ZalnoLorCalendarBlazorModule).Assembly);
        });
    }
}
