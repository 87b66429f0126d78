// Stand-in for the Calendar public UI package's module, which cannot be had here.
using Volo.Abp.Modularity;

namespace ValdeRa.ZalnoLor.Calendar.Blazor.Public;

[DependsOn(typeof(ZalnoLorCalendarApplicationContractsModule))]
public class ZalnoLorCalendarBlazorPublicModule : AbpModule
{
}
