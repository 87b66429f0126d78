/*
 * Tests the calendar management page end to end with bUnit. An ABP module starts the calendar
 * Blazor and application modules on bUnit's service collection, so the rendered page and the test
 * resolve services from one container. The constructor fakes a signed-in user who holds the four
 * calendar permissions, and it answers the browser alert so the tests can read back the error that
 * was shown. Each test seeds data through the service and renders the page. It then acts through
 * helpers that find buttons by their text, row actions by aria-label and fields by label, and
 * checks the markup, the alert or the stored data.
 */
using AngleSharp.Dom;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ValdeRa.ZalnoLor.Calendar.Blazor.Pages.Calendar;
using ValdeRa.ZalnoLor.Calendar.Blazor.Public.Components;
using ValdeRa.ZalnoLor.Calendar.Calendars;
using ValdeRa.ZalnoLor.Calendar.Permissions;
using ValdeRa.ZalnoLor.UI.Navigation;
using ValdeRa.ZalnoLor.UI.Routing;
using Volo.Abp;
using Volo.Abp.Modularity;
using Xunit;

namespace ValdeRa.ZalnoLor.Calendar.Tests;

/// <summary>Starts the modules as the host does.</summary>
[DependsOn(typeof(ZalnoLorCalendarBlazorModule), typeof(ZalnoLorCalendarApplicationModule))]
public class CalendarTestModule : AbpModule
{
}

/// <summary>Drives the real page through its buttons and fields, as a signed-in user would.</summary>
public class CalendarManagementTests : BunitContext
{
    /// <summary>
    /// Kept so that a test can narrow the granted policies before it renders; SetPolicies replaces
    /// the whole set rather than adding to it.
    /// </summary>
    private readonly BunitAuthorizationContext authorization;
    /// <summary>
    /// Resolved from the container the page renders with, so tests seed calendars here and read
    /// back what a save stored.
    /// </summary>
    private readonly ICalendarAppService calendars;

    public CalendarManagementTests()
    {
        // Environment variables are process-wide, so this stays set for every test in the process.
        // It is set before AddApplication so that it is present when the modules start.
        Environment.SetEnvironmentVariable("Abp__Telemetry__IsEnabled", "false");
        Services.AddLocalization();
        authorization = AddAuthorization();
        authorization.SetAuthorized("admin");
        // All four calendar permissions are granted, so by default the page shows every button;
        // PermissionsDecideTheCreateButtonAndTheRowActions narrows this.
        authorization.SetPolicies(CalendarPermissions.Calendars.Default, CalendarPermissions.Calendars.Create, CalendarPermissions.Calendars.Edit, CalendarPermissions.Calendars.Delete);
        // Adds CalendarTestModule's dependencies to bUnit's service collection and initializes
        // them, so Render<CalendarManagement> gets the modules' services.
        Services.AddApplication<CalendarTestModule>().Initialize(Services);
        calendars = ServiceProvider.GetRequiredService<ICalendarAppService>();
        // The matcher accepts any arguments, so every alert call succeeds instead of failing as an
        // unplanned JavaScript call under bUnit's strict mode. AlertMessage reads the recorded
        // call.
        JSInterop.SetupVoid("alert", _ => true);
    }

    [Fact]
    public async Task ModuleAddsItsMenuItemAndItsAssemblyToTheRouter()
    {
        // Runs each registered contributor, in list order, against one context, as the host does
        // when it builds its menu, and then inspects what they added.
        var context = new MenuConfigurationContext(ServiceProvider);
        foreach (var contributor in ServiceProvider.GetRequiredService<IOptions<ZalnoLorNavigationOptions>>().Value.MenuContributors)
        {
            await contributor.ConfigureMenuAsync(context);
        }

        // Exactly one item is expected, so a contributor registered twice would fail here.
        var item = Assert.Single(context.Items);
        Assert.Equal(("Calendar", "/admin/calendar", "Calendar.Calendars"), (item.DisplayName, item.Url, item.RequiredPermissionName));
        Assert.Contains(typeof(CalendarManagement).Assembly, ServiceProvider.GetRequiredService<IOptions<ZalnoLorRouterOptions>>().Value.AdditionalAssemblies);
    }

    [Fact]
    public async Task ListShowsTheFirstPageSortedByNameAndTheNextPageTheRest()
    {
        // Seeded out of order so that the order shown comes from sorting. The two-digit format
        // makes text order match numeric order: "Calendar 02" sorts before "Calendar 10", where
        // "Calendar 2" would sort after it.
        foreach (var number in new[] { 12, 3, 7, 1, 10, 5, 11, 2, 9, 4, 8, 6 })
        {
            await Seed($"Calendar {number:00}");
        }
        var page = Render<CalendarManagement>();

        // With a page size of ten, the first page holds 01 to 10.
        Assert.Equal(Enumerable.Range(1, 10).Select(number => $"Calendar {number:00}"), Names(page));
        // The pager ends with the total count, here 12, not the ten rows shown.
        Assert.EndsWith(" 12", page.Find("nav[aria-label=Pages]").TextContent);
        // Page buttons show the page index plus one, so "2" asks for index 1, which holds the
        // remaining two.
        Click(page, "2");
        Assert.Equal(new[] { "Calendar 11", "Calendar 12" }, Names(page));
    }

    [Fact]
    public async Task FilterAppliesOnEnterOrSearchAndClearBringsAllBack()
    {
        await Seed("Alpha");
        await Seed("Beta");
        await Seed("Alphabet");
        var page = Render<CalendarManagement>();

        // Typing alone does not filter, so all three names stay until Enter or Search. Matching
        // ignores case, since ALPHA finds Alpha and Alphabet.
        Field(page, "Filter").Input("ALPHA");
        Assert.Equal(3, Names(page).Length);
        page.Find(".filter-field").KeyDown(Key.Enter);
        Assert.Equal(new[] { "Alpha", "Alphabet" }, Names(page));
        Assert.Contains(page.FindAll("button"), button => button.TextContent == "Clear");
        // "bet" finds both Alphabet and Beta, so it matches anywhere in the name, and the result
        // stays sorted by name.
        Field(page, "Filter").Input("bet");
        Click(page, "Search");
        Assert.Equal(new[] { "Alphabet", "Beta" }, Names(page));
        Click(page, "Clear");
        Assert.Equal(new[] { "Alpha", "Alphabet", "Beta" }, Names(page));
        // The Clear button shows only while a filter is applied.
        Assert.DoesNotContain(page.FindAll("button"), button => button.TextContent == "Clear");
    }

    [Fact]
    public void CreateRefusesAnEmptyNameAndSavesANamedCalendar()
    {
        var page = Render<CalendarManagement>();
        Click(page, "New calendar");

        // Saving with an empty name shows the message through alert, keeps the dialog open and
        // saves nothing.
        Click(page, "Save");
        Assert.Equal("The calendar name is required.", AlertMessage());
        Assert.Single(page.FindAll("[role=dialog]"));
        Assert.Empty(Names(page));

        // Text fields take Input because their control listens to oninput. Number, date and select
        // controls listen to onchange and take Change; the other event has no handler on those
        // elements.
        Field(page, "Name").Input("Head office");
        Click(page, "Save");
        Assert.Empty(page.FindAll("[role=dialog]"));
        Assert.Equal(new[] { "Head office" }, Names(page));
    }

    [Fact]
    public async Task EditOpensWithTheRowsValuesAndSavesAChange()
    {
        await calendars.CreateAsync(new CreateUpdateCalendarDto { Name = "Old name", MaxConcurrent = 3 });
        var page = Render<CalendarManagement>();

        ClickRowAction(page, "Old name", "Edit");
        Assert.Equal("Edit", page.Find("[role=dialog] h2").TextContent);
        Assert.Equal("Old name", Field(page, "Name").GetAttribute("value"));
        Assert.Equal("3", Field(page, "Max concurrent").GetAttribute("value"));
        Field(page, "Name").Input("New name");
        // A maximum of 0 is stored as null, as the assertion below checks.
        Field(page, "Max concurrent").Change("0");
        Click(page, "Save");

        var saved = Assert.Single((await calendars.GetListAsync(null, 0, 10)).Items);
        Assert.Equal(("New name", (int?)null), (saved.Name, saved.MaxConcurrent));
        Assert.Equal(new[] { "New name" }, Names(page));
    }

    [Fact]
    public async Task DeleteIsKeptOnCancelAndDoneOnConfirm()
    {
        await Seed("Gone");
        var page = Render<CalendarManagement>();

        // The row's Delete is an icon button found by aria-label; it opens a confirmation whose
        // Cancel keeps the row.
        ClickRowAction(page, "Gone", "Delete");
        Click(page, "Cancel");
        Assert.Equal(new[] { "Gone" }, Names(page));
        ClickRowAction(page, "Gone", "Delete");
        // Row actions carry no text, so the first button whose text is Delete is the
        // confirmation's.
        Click(page, "Delete");
        Assert.Empty(Names(page));
    }

    [Fact]
    public async Task PermissionsDecideTheCreateButtonAndTheRowActions()
    {
        await Seed("Shared");
        // With only the default permission, neither the create button nor any row action renders.
        authorization.SetPolicies(CalendarPermissions.Calendars.Default);
        var page = Render<CalendarManagement>();
        Assert.DoesNotContain(page.FindAll("button"), button => button.TextContent == "New calendar");
        Assert.Empty(page.FindAll("tbody button"));

        authorization.SetPolicies(CalendarPermissions.Calendars.Default, CalendarPermissions.Calendars.Delete);
        // A new render is taken after each policy change. With Delete added, Delete is the only
        // row action.
        page = Render<CalendarManagement>();
        Assert.Equal(new[] { "Delete" }, page.FindAll("tbody button").Select(button => button.GetAttribute("aria-label")));
    }

    [Fact]
    public async Task BusinessHoursAreSavedAndComeBackAndAMalformedTimeIsRefused()
    {
        var calendar = await Seed("Shop");
        var page = Render<CalendarManagement>();

        // Adds a working hour for Tuesday starting at 08:30 and leaves End at its default, which
        // reads 17:00 when the editor is reopened.
        ClickRowAction(page, "Shop", "Business hours");
        Click(page, "Add working hour");
        Field(page, "Day").Change("Tuesday");
        Field(page, "Start").Input("08:30");
        // Only the active tab's content renders, so the Exceptions fields exist only after
        // switching to that tab.
        Click(page, "Exceptions");
        Click(page, "Add exception");
        Field(page, "Date").Change("2026-12-24");
        Field(page, "Kind").Change("Open");
        Click(page, "Save");
        Assert.Empty(page.FindAll("[role=dialog]"));

        ClickRowAction(page, "Shop", "Business hours");
        Assert.Equal(("2026-12-24", "Open"), (Field(page, "Date").GetAttribute("value"), Field(page, "Kind").GetAttribute("value")));
        Click(page, "Working hours");
        Assert.Equal(("Tuesday", "08:30", "17:00"), (Field(page, "Day").GetAttribute("value"), Field(page, "Start").GetAttribute("value"), Field(page, "End").GetAttribute("value")));

        // A start time that is not in HH:mm is refused on Save with the message below. The dialog
        // stays open and the stored start is still 08:30.
        Field(page, "Start").Input("8am");
        Click(page, "Save");
        Assert.Equal("\"8am\" is not a time in HH:mm.", AlertMessage());
        Assert.Single(page.FindAll("[role=dialog]"));
        Assert.Equal(new TimeOnly(8, 30), Assert.Single((await calendars.GetBusinessHoursAsync(calendar.Id)).WorkingHours).StartTime);
    }

    [Fact]
    public async Task TestShowsOpenWithTheNextCloseAndClosedWithTheNextOpen()
    {
        var calendar = await Seed("Desk");
        // Only Monday has hours, 09:00 to 17:00, and they are set through the service rather than
        // through the editor.
        await calendars.UpdateBusinessHoursAsync(calendar.Id, new CalendarBusinessHoursDto
        {
            WorkingHours = { new CalendarWorkingHourDto { DayOfWeek = DayOfWeek.Monday, StartTime = new TimeOnly(9, 0), EndTime = new TimeOnly(17, 0) } }
        });
        var page = Render<CalendarManagement>();
        ClickRowAction(page, "Desk", "Business hours");
        page.FindAll("[role=tab]").First(tab => tab.TextContent == "Test an instant").Click();
        // The date entered is a Monday.
        Field(page, "Date").Change("2026-12-14");

        // At 10:00 the calendar is open, and the next close is 17:00 on the same day.
        Field(page, "Time").Input("10:00");
        // The tab panel's only button runs the check.
        page.Find("[role=tabpanel] button").Click();
        var result = page.Find("[role=alert]").TextContent;
        Assert.StartsWith("Open", result);
        // DateTime interpolation uses the current culture, so this matches only if the page
        // formats the instant the same way.
        Assert.Contains($"Next close at (UTC): {new DateTime(2026, 12, 14, 17, 0, 0)}", result);

        // At 18:00 the calendar is closed. No other day is open, so the next opening is 09:00 on
        // the following Monday, seven days later.
        Field(page, "Time").Input("18:00");
        page.Find("[role=tabpanel] button").Click();
        result = page.Find("[role=alert]").TextContent;
        Assert.StartsWith("Closed", result);
        Assert.Contains($"Next open at (UTC): {new DateTime(2026, 12, 21, 9, 0, 0)}", result);
    }

    [Fact]
    public async Task SchedulerOpensForTheRowsCalendarAndItsCloseClosesIt()
    {
        var calendar = await Seed("Planner");
        var page = Render<CalendarManagement>();

        ClickRowAction(page, "Planner", "Scheduler");
        // The scheduler gets the clicked row's calendar id and shows its name.
        Assert.Equal(calendar.Id, page.FindComponent<EvteVik>().Instance.InitialCalendarId);
        Assert.Contains("Planner", page.Find(".evtevik").TextContent);
        // The first button inside the scheduler closes it and removes its markup.
        page.Find(".evtevik button").Click();
        Assert.Empty(page.FindAll(".evtevik"));
    }

    [Fact]
    public void EditorOffersTheOwnerTypesOfTheKindAndRefusesAnOwnerIdThatIsNoGuid()
    {
        var page = Render<CalendarManagement>();
        Click(page, "New calendar");
        // This is a local function, so each call reads the options of the current render.
        string[] OwnerTypes() => Field(page, "Owner type").Children.Select(option => option.TextContent).ToArray();

        // At first the owner types are Tenant and Organization unit, and no id field is shown. The
        // check on " id", with its leading space, matches labels such as "User id".
        Assert.Equal(new[] { "Tenant", "Organization unit" }, OwnerTypes());
        Assert.DoesNotContain(page.FindAll("label"), label => label.TextContent.Contains(" id"));
        Field(page, "Kind").Change("Personal");
        Assert.Equal(new[] { "User" }, OwnerTypes());
        Assert.NotNull(Field(page, "User id"));
        // Switching back to Business resets the owner type to Tenant and hides the id field again.
        Field(page, "Kind").Change("Business");
        Assert.Equal("Tenant", Field(page, "Owner type").GetAttribute("value"));
        Assert.DoesNotContain(page.FindAll("label"), label => label.TextContent.Contains(" id"));
        Field(page, "Kind").Change("Resource");
        Assert.Equal(new[] { "Resource" }, OwnerTypes());

        Field(page, "Name").Input("Room 1");
        // A resource id that is not a GUID is refused on Save with an alert, and nothing is saved.
        Field(page, "Resource id").Input("not-a-guid");
        Click(page, "Save");
        Assert.Equal("The owner id must be a GUID.", AlertMessage());
        Assert.Empty(Names(page));
    }

    /// <summary>The built container, where ABP's extensions on the collection would make the call ambiguous.</summary>
    private IServiceProvider ServiceProvider => Services;

    /// <summary>
    /// Only the name is set; every other field keeps the DTO's default.
    /// </summary>
    private Task<CalendarDto> Seed(string name) => calendars.CreateAsync(new CreateUpdateCalendarDto { Name = name });

    /// <summary>
    /// The first argument of the recorded alert call is the text the user saw.
    /// </summary>
    private string AlertMessage() => (string)JSInterop.VerifyInvoke("alert").Arguments[0]!;

    /// <summary>
    /// The name is each body row's second cell. The empty state is a single cell spanning all
    /// columns, so with no calendars this gives an empty array.
    /// </summary>
    private static string[] Names(IRenderedComponent<CalendarManagement> page) =>
        page.FindAll("tbody tr td:nth-child(2)").Select(cell => cell.TextContent).ToArray();

    /// <summary>
    /// Matches a button's whole text, so icon-only row actions never match; it throws when no
    /// button matches.
    /// </summary>
    private static void Click(IRenderedComponent<CalendarManagement> page, string text) =>
        page.FindAll("button").First(button => button.TextContent == text).Click();

    /// <summary>
    /// The row is the first whose text contains the name, so a name that is part of another, such
    /// as Alpha in Alphabet, can pick the wrong row.
    /// </summary>
    private static void ClickRowAction(IRenderedComponent<CalendarManagement> page, string calendarName, string action) =>
        page.FindAll("tbody tr").First(row => row.TextContent.Contains(calendarName)).QuerySelector($"button[aria-label='{action}']")!.Click();

    /// <summary>The input or select of the field whose label starts with <paramref name="label"/>.</summary>
    private static IElement Field(IRenderedComponent<CalendarManagement> page, string label) =>
        page.FindAll("label").Where(element => element.TextContent.StartsWith(label)).Select(element => element.QuerySelector("input, select")).First(element => element != null)!;
}
