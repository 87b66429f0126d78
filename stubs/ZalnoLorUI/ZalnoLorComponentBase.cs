// Stand-in for the ZalnoLor UI framework's component base, which cannot be had here.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace ValdeRa.ZalnoLor.UI.Blazor;

public abstract class ZalnoLorComponentBase : ComponentBase
{
    private IStringLocalizer? localizer;

    [Inject] protected IStringLocalizerFactory StringLocalizerFactory { get; set; } = default!;

    [Inject] protected IJSRuntime JSRuntime { get; set; } = default!;

    protected Type LocalizationResource { get; set; } = default!;

    protected IStringLocalizer L => localizer ??= StringLocalizerFactory.Create(LocalizationResource);

    /// <summary>Shows the error's message to the user in a browser alert.</summary>
    protected virtual async Task HandleErrorAsync(Exception exception)
    {
        await JSRuntime.InvokeVoidAsync("alert", exception.Message);
    }
}
