// Stand-in for the ZalnoLor UI framework's navigation menu types, which cannot be had here.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValdeRa.ZalnoLor.UI.Navigation;

public class ZalnoLorNavigationOptions
{
    /// <summary>Run, in order, each time the host builds its menu.</summary>
    public List<IMenuContributor> MenuContributors { get; } = new();
}

public interface IMenuContributor
{
    Task ConfigureMenuAsync(MenuConfigurationContext context);
}

public class MenuConfigurationContext
{
    public MenuConfigurationContext(IServiceProvider serviceProvider)
    {
        ServiceProvider = serviceProvider;
    }

    public IServiceProvider ServiceProvider { get; }

    public List<ApplicationMenuItem> Items { get; } = new();
}

/// <summary>The host shows the item only to users who hold <see cref="RequiredPermissionName"/>, where one is set.</summary>
public record ApplicationMenuItem(string Name, string DisplayName, string Url, string? Icon = null, string? RequiredPermissionName = null);
