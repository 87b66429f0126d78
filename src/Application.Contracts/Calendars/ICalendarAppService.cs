using System;
using System.Threading.Tasks;

namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public interface ICalendarAppService
{
    /// <summary>Calendars whose name contains <paramref name="filter"/> in any case, sorted by name.</summary>
    Task<CalendarListResultDto> GetListAsync(string? filter, int skipCount, int maxResultCount);

    Task<CalendarDto> GetAsync(Guid id);

    Task<CalendarDto> CreateAsync(CreateUpdateCalendarDto input);

    Task<CalendarDto> UpdateAsync(Guid id, CreateUpdateCalendarDto input);

    Task DeleteAsync(Guid id);

    Task<CalendarBusinessHoursDto> GetBusinessHoursAsync(Guid id);

    Task UpdateBusinessHoursAsync(Guid id, CalendarBusinessHoursDto input);

    /// <summary>Whether the calendar is open at <paramref name="instantUtc"/>, and when it next opens and closes.</summary>
    Task<CalendarTestResultDto> TestAsync(Guid id, DateTime instantUtc);
}
