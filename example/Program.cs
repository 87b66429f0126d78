// The short host that starts the Calendar module, doing the host application's part and no more.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using ValdeRa.ZalnoLor.Calendar;
using ValdeRa.ZalnoLor.Calendar.Example.Components;
using ValdeRa.ZalnoLor.Calendar.Permissions;
using ValdeRa.ZalnoLor.UI.Routing;
using Volo.Abp;
using Volo.Abp.Modularity;

var builder = WebApplication.CreateBuilder(args);
// Serves the framework's scripts from the build output in every environment, not only in Development.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddLocalization();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddAuthentication(HostSignInHandler.SchemeName)
    .AddScheme<AuthenticationSchemeOptions, HostSignInHandler>(HostSignInHandler.SchemeName, null);
builder.Services.AddAuthorization(options =>
{
    foreach (var permission in HostSignInHandler.CalendarPermissionNames)
    {
        options.AddPolicy(permission, policy => policy.RequireClaim(HostSignInHandler.PermissionClaimType, permission));
    }
});
var application = builder.Services.AddApplication<ExampleHostModule>();

var app = builder.Build();
application.Initialize(app.Services);
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(app.Services.GetRequiredService<IOptions<ZalnoLorRouterOptions>>().Value.AdditionalAssemblies.ToArray());
app.Run();

[DependsOn(typeof(ZalnoLorCalendarBlazorModule), typeof(ZalnoLorCalendarApplicationModule))]
public class ExampleHostModule : AbpModule
{
}

/// <summary>
/// Stand-in for the host's sign-in: signs every request in as one user whose permission claims come
/// from the Permissions setting (comma separated; all calendar permissions when not set).
/// </summary>
public class HostSignInHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    public const string SchemeName = "HostSignIn";
    public const string PermissionClaimType = "Permission";

    public static readonly string[] CalendarPermissionNames =
    [
        CalendarPermissions.Calendars.Default,
        CalendarPermissions.Calendars.Create,
        CalendarPermissions.Calendars.Edit,
        CalendarPermissions.Calendars.Delete
    ];

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var permissions = configuration["Permissions"] ?? string.Join(',', CalendarPermissionNames);
        var claims = permissions.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
            .Select(permission => new Claim(PermissionClaimType, permission))
            .Append(new Claim(ClaimTypes.Name, "admin"));
        var principal = new ClaimsPrincipal(new ClaimsIdentity(claims, SchemeName));
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(principal, SchemeName)));
    }
}
