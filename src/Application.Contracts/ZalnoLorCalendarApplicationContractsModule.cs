/*
 * Module for the calendar contracts; its class is empty, so it adds no services or dependencies.
 */
using Volo.Abp.Modularity;

namespace ValdeRa.ZalnoLor.Calendar;

public class ZalnoLorCalendarApplicationContractsModule : AbpModule
{
}
