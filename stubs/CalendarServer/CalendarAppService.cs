// Stand-in for the Calendar server side, which cannot be had here: keeps the calendars in memory and
// enforces the calendar rules. Values cross it as copies, as they would cross the wire.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Volo.Abp;

namespace ValdeRa.ZalnoLor.Calendar.Calendars;

public class CalendarAppService : ICalendarAppService
{
    private readonly Dictionary<Guid, (CalendarDto Calendar, CalendarBusinessHoursDto Hours)> calendars = new();

    public Task<CalendarListResultDto> GetListAsync(string? filter, int skipCount, int maxResultCount)
    {
        lock (calendars)
        {
            var matches = calendars.Values.Select(entry => entry.Calendar)
                .Where(calendar => string.IsNullOrEmpty(filter) || calendar.Name.Contains(filter, StringComparison.OrdinalIgnoreCase))
                .OrderBy(calendar => calendar.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            return Task.FromResult(new CalendarListResultDto
            {
                Items = matches.Skip(skipCount).Take(maxResultCount).Select(Copy<CalendarDto>).ToList(),
                TotalCount = matches.Count
            });
        }
    }

    public Task<CalendarDto> GetAsync(Guid id) => Task.FromResult(Copy<CalendarDto>(Find(id).Calendar));

    public Task<CalendarDto> CreateAsync(CreateUpdateCalendarDto input)
    {
        Validate(input);
        var calendar = Copy<CalendarDto>(input);
        calendar.Id = Guid.NewGuid();
        lock (calendars)
        {
            calendars[calendar.Id] = (calendar, new CalendarBusinessHoursDto());
        }
        return Task.FromResult(Copy<CalendarDto>(calendar));
    }

    public Task<CalendarDto> UpdateAsync(Guid id, CreateUpdateCalendarDto input)
    {
        Validate(input);
        var calendar = Copy<CalendarDto>(input);
        calendar.Id = id;
        lock (calendars)
        {
            calendars[id] = (calendar, Find(id).Hours);
        }
        return Task.FromResult(Copy<CalendarDto>(calendar));
    }

    public Task DeleteAsync(Guid id)
    {
        lock (calendars)
        {
            Find(id);
            calendars.Remove(id);
        }
        return Task.CompletedTask;
    }

    public Task<CalendarBusinessHoursDto> GetBusinessHoursAsync(Guid id) => Task.FromResult(Copy<CalendarBusinessHoursDto>(Find(id).Hours));

    public Task UpdateBusinessHoursAsync(Guid id, CalendarBusinessHoursDto input)
    {
        foreach (var hour in input.WorkingHours)
        {
            Require(hour.EndTime > hour.StartTime, "A working hour must end after it starts.");
            Require(hour.MaxConcurrent is null or >= 0, "Max concurrent cannot be negative.");
        }
        Require(input.Exceptions.All(exception => exception.ExceptionDate.HasValue), "An exception needs a date.");
        lock (calendars)
        {
            calendars[id] = (Find(id).Calendar, Copy<CalendarBusinessHoursDto>(input));
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reads the instant in the calendar's time zone. An exception decides its whole date, else the
    /// working hours of that weekday do. Looks at most a year ahead.
    /// </summary>
    public Task<CalendarTestResultDto> TestAsync(Guid id, DateTime instantUtc)
    {
        var (calendar, hours) = Find(id);
        var timeZone = TimeZoneInfo.FindSystemTimeZoneById(calendar.TimeZoneId);
        var firstDate = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(instantUtc, timeZone));
        var periods = new List<(DateTime Start, DateTime End)>();
        for (var date = firstDate; date <= firstDate.AddDays(366); date = date.AddDays(1))
        {
            var exception = hours.Exceptions.FirstOrDefault(candidate => candidate.ExceptionDate == date);
            var open = exception == null
                ? hours.WorkingHours.Where(hour => hour.DayOfWeek == date.DayOfWeek).Select(hour => (Start: date.ToDateTime(hour.StartTime), End: date.ToDateTime(hour.EndTime)))
                : exception.Kind == CalendarExceptionKind.Open ? new[] { (Start: date.ToDateTime(TimeOnly.MinValue), End: date.AddDays(1).ToDateTime(TimeOnly.MinValue)) } : [];
            foreach (var (start, end) in open.OrderBy(period => period.Start).Select(period => (ToUtc(period.Start, timeZone), ToUtc(period.End, timeZone))))
            {
                // Periods that touch or overlap make one, so no close is reported between them.
                if (periods.Count > 0 && start <= periods[^1].End)
                {
                    periods[^1] = (periods[^1].Start, end > periods[^1].End ? end : periods[^1].End);
                }
                else
                {
                    periods.Add((start, end));
                }
            }
        }

        var limit = instantUtc.AddYears(1);
        var current = periods.FirstOrDefault(period => period.Start <= instantUtc && instantUtc < period.End);
        var next = periods.FirstOrDefault(period => period.Start > instantUtc);
        var isOpen = current.End > instantUtc;
        DateTime? close = isOpen ? current.End : next.Start > instantUtc ? next.End : null;
        return Task.FromResult(new CalendarTestResultDto
        {
            IsOpen = isOpen,
            NextOpenAtUtc = next.Start > instantUtc && next.Start <= limit ? next.Start : null,
            NextCloseAtUtc = close <= limit ? close : null
        });
    }

    private (CalendarDto Calendar, CalendarBusinessHoursDto Hours) Find(Guid id)
    {
        lock (calendars)
        {
            return calendars.TryGetValue(id, out var entry) ? entry : throw new AbpException("The calendar does not exist.");
        }
    }

    private static void Validate(CreateUpdateCalendarDto input)
    {
        Require(!string.IsNullOrWhiteSpace(input.Name), "The calendar name is required.");
        Require(TimeZoneInfo.TryFindSystemTimeZoneById(input.TimeZoneId, out _), $"Unknown time zone: {input.TimeZoneId}.");
        Require(input.OwnerType == CalendarOwnerType.Tenant || input.OwnerId.HasValue, $"An owner id is required for owner type {input.OwnerType}.");
        Require(input.MaxConcurrent is null or >= 0, "Max concurrent cannot be negative.");
    }

    private static void Require(bool condition, string message)
    {
        if (!condition)
        {
            throw new AbpException(message);
        }
    }

    private static DateTime ToUtc(DateTime local, TimeZoneInfo timeZone) => DateTime.SpecifyKind(local - timeZone.GetUtcOffset(local), DateTimeKind.Utc);

    private static T Copy<T>(object value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, value.GetType()))!;
}
