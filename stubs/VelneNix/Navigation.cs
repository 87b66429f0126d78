// Stand-in for the VelneNix component library, which cannot be had here: tabs.
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Navigation;

/// <summary>Tab headers switch ActiveIndex through ActiveIndexChanged; only the active tab's content renders.</summary>
public class SbTabs : ComponentBase
{
    private readonly List<SbTab> tabs = new();

    [Parameter] public int ActiveIndex { get; set; }

    [Parameter] public EventCallback<int> ActiveIndexChanged { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    internal bool IsActive(SbTab tab) => tabs.IndexOf(tab) == ActiveIndex;

    internal void AddTab(SbTab tab)
    {
        tabs.Add(tab);
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "role", "tablist");
        for (var index = 0; index < tabs.Count; index++)
        {
            var tabIndex = index;
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "role", "tab");
            builder.AddAttribute(5, "aria-selected", tabIndex == ActiveIndex ? "true" : "false");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, () => ActiveIndexChanged.InvokeAsync(tabIndex)));
            builder.AddContent(7, tabs[tabIndex].Label);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenComponent<CascadingValue<SbTabs>>(8);
        builder.AddComponentParameter(9, "Value", this);
        builder.AddComponentParameter(10, "IsFixed", true);
        builder.AddComponentParameter(11, "ChildContent", ChildContent);
        builder.CloseComponent();
    }
}

public class SbTab : ComponentBase
{
    [CascadingParameter] private SbTabs Tabs { get; set; } = default!;

    [Parameter] public string? Label { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnInitialized() => Tabs.AddTab(this);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Tabs.IsActive(this))
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "role", "tabpanel");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }
}
