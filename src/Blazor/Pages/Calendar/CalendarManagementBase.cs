/*
 * Holds the state behind the calendar list, its editor, delete confirmation and business-hours
 * dialogs, and the scheduler, and sends each action to ICalendarAppService. OnInitializedAsync
 * checks the three write permissions for the current user, then loads the first page; after that a
 * filter change, page change, successful calendar save or delete, or scheduler close reloads the
 * list through RefreshAsync with the applied filter and current page. The editor fills a new
 * CreateUpdateCalendarDto, and the hours dialog turns working hours into HH:mm text rows that a
 * save parses back. businessHoursCalendarId ties the hours dialog, its save and its test to one
 * calendar, so the dialog is opened before either runs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using ValdeRa.ZalnoLor.Calendar.Calendars;
using ValdeRa.ZalnoLor.Calendar.Permissions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

#pragma warning disable CS8618
namespace ValdeRa.ZalnoLor.Calendar.Blazor.Pages.Calendar;

/// <summary>
/// State and handlers of the calendar management page. Every failure of a save, delete or test goes
/// to HandleErrorAsync; nothing is saved then and the dialog stays open.
/// </summary>
public abstract class CalendarManagementBase : CalendarComponentBase
{
    private const string TimeFormat = "HH:mm";

    /// <summary>
    /// The filter sent to the service; FilterText only reaches it through ApplyFiltersAsync, so
    /// typing alone leaves the list as it is.
    /// </summary>
    private string appliedFilterText = "";
    /// <summary>
    /// Null while creating and the calendar's id while editing; SaveCalendarAsync picks Create or
    /// Update from it.
    /// </summary>
    private Guid? editingCalendarId;
    /// <summary>
    /// Set by PromptDeleteAsync and read by DeleteConfirmedAsync, which relies on it being set.
    /// </summary>
    private CalendarDto? deletingCalendar;
    /// <summary>
    /// Set when the hours dialog opens and used by both its save and its test; Guid.Empty before
    /// any dialog has opened.
    /// </summary>
    private Guid businessHoursCalendarId;

    [Inject] protected ICalendarAppService CalendarAppService { get; set; }

    [Inject] protected IAuthorizationService AuthorizationService { get; set; }

    [Inject] protected AuthenticationStateProvider AuthenticationStateProvider { get; set; }

    protected bool HasCreatePermission { get; set; }

    protected bool HasEditPermission { get; set; }

    protected bool HasDeletePermission { get; set; }

    /// <summary>
    /// Only the items of the current page.
    /// </summary>
    protected IReadOnlyList<CalendarDto> CalendarList { get; set; } = Array.Empty<CalendarDto>();

    protected bool IsLoading { get; set; }

    /// <summary>0-based.</summary>
    protected int PageIndex { get; set; }

    protected int PageSize { get; } = 10;

    /// <summary>
    /// The count of all calendars matching the applied filter, not only those on this page.
    /// </summary>
    protected int TotalCount { get; set; }

    protected string FilterText { get; set; } = "";

    protected bool HasActiveFilters => !string.IsNullOrEmpty(appliedFilterText);

    protected string EditorTitle { get; set; } = "";

    protected bool IsEditorOpen { get; set; }

    protected CreateUpdateCalendarDto EditingCalendar { get; set; } = new();

    /// <summary>
    /// Read once per component from the server's time zones.
    /// </summary>
    protected IReadOnlyCollection<TimeZoneInfo> TimeZoneOptions { get; } = TimeZoneInfo.GetSystemTimeZones();

    /// <summary>0 stands for "no limit".</summary>
    protected int EditorMaxConcurrentValue => EditingCalendar.MaxConcurrent ?? 0;

    protected CalendarKind[] CalendarKindOptions { get; } = Enum.GetValues<CalendarKind>();

    /// <summary>
    /// Every owner type but Tenant needs an owner id; SaveCalendarAsync either parses OwnerIdText
    /// or clears OwnerId from this.
    /// </summary>
    protected bool RequiresOwnerId => EditingCalendar.OwnerType != CalendarOwnerType.Tenant;

    /// <summary>
    /// The owner id as typed; it is parsed only on save, so bad text fails then.
    /// </summary>
    protected string OwnerIdText { get; set; } = "";

    protected bool IsDeleteOpen { get; set; }

    protected bool IsBusinessHoursOpen { get; set; }

    protected int BusinessHoursActiveTab { get; set; }

    protected List<WorkingHourRow> EditingHours { get; set; } = new();

    /// <summary>
    /// The list object returned by GetBusinessHoursAsync, edited in place and sent back as it
    /// stands on save.
    /// </summary>
    protected List<CalendarExceptionDto> EditingExceptions { get; set; } = new();

    protected DayOfWeek[] DayOfWeekOptions { get; } = Enum.GetValues<DayOfWeek>();

    protected CalendarExceptionKind[] CalendarExceptionKindOptions { get; } = Enum.GetValues<CalendarExceptionKind>();

    /// <summary>
    /// Null until a date is picked; RunTestAsync refuses to run without one.
    /// </summary>
    protected DateOnly? TestDate { get; set; }

    /// <summary>HH:mm, read as UTC.</summary>
    protected string TestTimeText { get; set; } = "12:00";

    protected CalendarTestResultDto? TestResult { get; set; }

    protected bool IsSchedulerOpen { get; set; }

    protected Guid? SchedulerCalendarId { get; set; }

    /// <summary>
    /// Passes each permission name as a policy name; the checks run once per initialization, before
    /// the first load.
    /// </summary>
    protected override async System.Threading.Tasks.Task OnInitializedAsync()
    {
        var user = (await AuthenticationStateProvider.GetAuthenticationStateAsync()).User;
        HasCreatePermission = (await AuthorizationService.AuthorizeAsync(user, CalendarPermissions.Calendars.Create)).Succeeded;
        HasEditPermission = (await AuthorizationService.AuthorizeAsync(user, CalendarPermissions.Calendars.Edit)).Succeeded;
        HasDeletePermission = (await AuthorizationService.AuthorizeAsync(user, CalendarPermissions.Calendars.Delete)).Succeeded;
        await RefreshAsync();
    }

    /// <summary>
    /// Skips PageIndex * PageSize items: index 2 with size 10 asks for items 20 to 29. IsLoading is
    /// reset even when the call throws, but the exception goes on to the caller.
    /// </summary>
    protected async System.Threading.Tasks.Task RefreshAsync()
    {
        IsLoading = true;
        try
        {
            var result = await CalendarAppService.GetListAsync(appliedFilterText, PageIndex * PageSize, PageSize);
            CalendarList = result.Items;
            TotalCount = result.TotalCount;
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected System.Threading.Tasks.Task OnPageIndexChangedAsync(int pageIndex)
    {
        PageIndex = pageIndex;
        return RefreshAsync();
    }

    protected async System.Threading.Tasks.Task HandleFilterKeyDown(KeyboardEventArgs args)
    {
        if (args.Key == "Enter")
        {
            await ApplyFiltersAsync();
        }
    }

    /// <summary>
    /// Returns to the first page, because the old page index may lie past the end of the new
    /// result.
    /// </summary>
    protected System.Threading.Tasks.Task ApplyFiltersAsync()
    {
        appliedFilterText = FilterText;
        return OnPageIndexChangedAsync(0);
    }

    /// <summary>
    /// Empties both the box and the applied filter, then reloads page 0.
    /// </summary>
    protected System.Threading.Tasks.Task ClearFiltersAsync()
    {
        FilterText = "";
        return ApplyFiltersAsync();
    }

    /// <summary>
    /// Business with Tenant matches the owner types offered for Business, and Tenant needs no owner
    /// id.
    /// </summary>
    protected System.Threading.Tasks.Task OpenCreateModalAsync()
    {
        editingCalendarId = null;
        EditorTitle = L["CreateCalendar"];
        EditingCalendar = new CreateUpdateCalendarDto { TimeZoneId = "UTC", Kind = CalendarKind.Business, OwnerType = CalendarOwnerType.Tenant };
        OwnerIdText = "";
        IsEditorOpen = true;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Copies the fields into a new DTO, so edits do not touch the listed row unless saved; the id
    /// stays in editingCalendarId.
    /// </summary>
    protected System.Threading.Tasks.Task OpenEditModalAsync(CalendarDto calendar)
    {
        editingCalendarId = calendar.Id;
        EditorTitle = L["Edit"];
        EditingCalendar = new CreateUpdateCalendarDto
        {
            Name = calendar.Name,
            Kind = calendar.Kind,
            OwnerType = calendar.OwnerType,
            OwnerId = calendar.OwnerId,
            TimeZoneId = calendar.TimeZoneId,
            IsDefault = calendar.IsDefault,
            MaxConcurrent = calendar.MaxConcurrent
        };
        OwnerIdText = calendar.OwnerId?.ToString() ?? "";
        IsEditorOpen = true;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// 0 becomes null, meaning no limit; 5 stays 5.
    /// </summary>
    protected void OnEditorMaxConcurrentChanged(int value) => EditingCalendar.MaxConcurrent = value == 0 ? null : value;

    protected string GetCalendarKindText(CalendarKind kind) => GetEnumText(kind);

    protected string GetCalendarOwnerTypeText(CalendarOwnerType ownerType) => GetEnumText(ownerType);

    protected string GetCalendarExceptionKindText(CalendarExceptionKind kind) => GetEnumText(kind);

    /// <summary>
    /// Personal offers only User, Resource only Resource, and any other kind Tenant and
    /// OrganizationUnit; the first entry is the fallback used on a kind change.
    /// </summary>
    protected CalendarOwnerType[] GetAvailableOwnerTypeOptions() => EditingCalendar.Kind switch
    {
        CalendarKind.Personal => new[] { CalendarOwnerType.User },
        CalendarKind.Resource => new[] { CalendarOwnerType.Resource },
        _ => new[] { CalendarOwnerType.Tenant, CalendarOwnerType.OrganizationUnit }
    };

    /// <summary>Sets the kind and, when the owner type is not available for it, the first one that is.</summary>
    protected System.Threading.Tasks.Task OnCalendarKindChangedAsync(CalendarKind kind)
    {
        EditingCalendar.Kind = kind;
        var ownerTypes = GetAvailableOwnerTypeOptions();
        // Changing Business with Tenant to Personal sets User; changing to Business while
        // OrganizationUnit is set keeps it.
        if (!ownerTypes.Contains(EditingCalendar.OwnerType))
        {
            EditingCalendar.OwnerType = ownerTypes[0];
        }
        return System.Threading.Tasks.Task.CompletedTask;
    }

    protected System.Threading.Tasks.Task OnCalendarOwnerTypeChangedAsync(CalendarOwnerType ownerType)
    {
        EditingCalendar.OwnerType = ownerType;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Looks up a key per owner type, such as OwnerId:User.
    /// </summary>
    protected string GetOwnerIdLabel() => L[$"OwnerId:{EditingCalendar.OwnerType}"];

    protected async System.Threading.Tasks.Task SaveCalendarAsync()
    {
        try
        {
            // Inside the try, so an unparsable id goes to HandleErrorAsync just as a service
            // failure does; for Tenant the text is ignored and OwnerId becomes null.
            EditingCalendar.OwnerId = !RequiresOwnerId ? null
                : Guid.TryParse(OwnerIdText, out var ownerId) ? ownerId : throw new FormatException(L["InvalidOwnerId"]);
            if (editingCalendarId.HasValue)
            {
                await CalendarAppService.UpdateAsync(editingCalendarId.Value, EditingCalendar);
            }
            else
            {
                await CalendarAppService.CreateAsync(EditingCalendar);
            }
        }
        catch (Exception exception)
        {
            await HandleErrorAsync(exception);
            return;
        }
        // RefreshAsync runs outside the try, so a failure to reload is not passed to
        // HandleErrorAsync here.
        IsEditorOpen = false;
        await RefreshAsync();
    }

    protected System.Threading.Tasks.Task CloseEditorAsync()
    {
        IsEditorOpen = false;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    protected System.Threading.Tasks.Task PromptDeleteAsync(CalendarDto calendar)
    {
        deletingCalendar = calendar;
        IsDeleteOpen = true;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    protected async System.Threading.Tasks.Task DeleteConfirmedAsync()
    {
        try
        {
            await CalendarAppService.DeleteAsync(deletingCalendar!.Id);
        }
        catch (Exception exception)
        {
            await HandleErrorAsync(exception);
            return;
        }
        IsDeleteOpen = false;
        await RefreshAsync();
    }

    protected System.Threading.Tasks.Task CancelDeleteAsync()
    {
        IsDeleteOpen = false;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// The service is called first; if it throws, no state has changed and the dialog stays closed.
    /// Times are written as invariant HH:mm, so 9:05 shows as 09:05, and a null limit as 0.
    /// </summary>
    protected async System.Threading.Tasks.Task OpenBusinessHoursModalAsync(CalendarDto calendar)
    {
        var businessHours = await CalendarAppService.GetBusinessHoursAsync(calendar.Id);
        businessHoursCalendarId = calendar.Id;
        EditingHours = businessHours.WorkingHours.Select(hour => new WorkingHourRow
        {
            DayOfWeek = hour.DayOfWeek,
            StartTimeText = hour.StartTime.ToString(TimeFormat, CultureInfo.InvariantCulture),
            EndTimeText = hour.EndTime.ToString(TimeFormat, CultureInfo.InvariantCulture),
            MaxConcurrentValue = hour.MaxConcurrent ?? 0
        }).ToList();
        EditingExceptions = businessHours.Exceptions;
        // Clears the result left by a test of the previous calendar.
        TestResult = null;
        IsBusinessHoursOpen = true;
    }

    /// <summary>
    /// A new row starts as Monday 09:00 to 17:00 with no limit.
    /// </summary>
    protected void AddHour() => EditingHours.Add(new WorkingHourRow());

    /// <summary>
    /// Removes the row by reference, so it does not matter if two rows hold equal values.
    /// </summary>
    protected void RemoveHour(WorkingHourRow row) => EditingHours.Remove(row);

    protected System.Threading.Tasks.Task OnWorkingHourDayChangedAsync(WorkingHourRow row, DayOfWeek dayOfWeek)
    {
        row.DayOfWeek = dayOfWeek;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    protected string GetDayOfWeekText(DayOfWeek dayOfWeek) => CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(dayOfWeek);

    /// <summary>
    /// A new exception is Closed and has no date until one is picked.
    /// </summary>
    protected void AddException() => EditingExceptions.Add(new CalendarExceptionDto { Kind = CalendarExceptionKind.Closed });

    protected void RemoveException(CalendarExceptionDto exception) => EditingExceptions.Remove(exception);

    protected async System.Threading.Tasks.Task SaveBusinessHoursAsync()
    {
        try
        {
            // The rows are converted inside the try, so one bad time text stops the save before
            // the service is called.
            var businessHours = new CalendarBusinessHoursDto
            {
                WorkingHours = EditingHours.Select(row => new CalendarWorkingHourDto
                {
                    DayOfWeek = row.DayOfWeek,
                    StartTime = ParseTime(row.StartTimeText),
                    EndTime = ParseTime(row.EndTimeText),
                    MaxConcurrent = row.MaxConcurrentValue == 0 ? null : row.MaxConcurrentValue
                }).ToList(),
                Exceptions = EditingExceptions
            };
            await CalendarAppService.UpdateBusinessHoursAsync(businessHoursCalendarId, businessHours);
        }
        catch (Exception exception)
        {
            await HandleErrorAsync(exception);
            return;
        }
        // The list is not reloaded, since it shows no hours.
        IsBusinessHoursOpen = false;
    }

    protected System.Threading.Tasks.Task CloseBusinessHoursAsync()
    {
        IsBusinessHoursOpen = false;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    protected void OnTestDateChanged(DateOnly? date) => TestDate = date;

    /// <summary>Asks whether the calendar whose hours are open is open at TestDate and TestTimeText, read as UTC.</summary>
    protected async System.Threading.Tasks.Task RunTestAsync()
    {
        try
        {
            // The date and the parsed time are joined and marked UTC: 12:00 on the chosen date
            // means noon UTC. On failure TestResult keeps its previous value.
            var date = TestDate ?? throw new FormatException(L["TestDateRequired"]);
            TestResult = await CalendarAppService.TestAsync(businessHoursCalendarId, date.ToDateTime(ParseTime(TestTimeText), DateTimeKind.Utc));
        }
        catch (Exception exception)
        {
            await HandleErrorAsync(exception);
        }
    }

    protected System.Threading.Tasks.Task OpenSchedulerModalAsync(CalendarDto calendar)
    {
        SchedulerCalendarId = calendar.Id;
        IsSchedulerOpen = true;
        return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>Keeps IsSchedulerOpen in step, and reloads the list when the scheduler closes.</summary>
    protected async System.Threading.Tasks.Task OnSchedulerOpenChangedAsync(bool open)
    {
        // Every close reloads the list, whatever the scheduler did.
        IsSchedulerOpen = open;
        if (!open)
        {
            await RefreshAsync();
        }
    }

    /// <summary>
    /// Builds keys such as Enum:CalendarKind.Business.
    /// </summary>
    private string GetEnumText<TEnum>(TEnum value) where TEnum : struct, Enum => L[$"Enum:{typeof(TEnum).Name}.{value}"];

    /// <summary>
    /// Accepts exactly HH:mm in the invariant culture: 08:30 parses, while 24:00 throws a
    /// FormatException whose localized text includes the input.
    /// </summary>
    private TimeOnly ParseTime(string text) => TimeOnly.TryParseExact(text, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time)
        ? time
        : throw new FormatException(L["InvalidTime", text]);

    /// <summary>One working hour as edited: times as HH:mm text, 0 for no limit.</summary>
    public class WorkingHourRow
    {
        /// <summary>Unique among the rows, so the page can key each row.</summary>
        public Guid RowKey { get; } = Guid.NewGuid();

        public DayOfWeek DayOfWeek { get; set; } = DayOfWeek.Monday;

        public string StartTimeText { get; set; } = "09:00";

        public string EndTimeText { get; set; } = "17:00";

        /// <summary>
        /// 0 means no limit; saving turns it into null.
        /// </summary>
        public int MaxConcurrentValue { get; set; }
    }
}
