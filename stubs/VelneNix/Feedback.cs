// Stand-in for the VelneNix component library, which cannot be had here: alerts, badges and empty
// states.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Feedback;

public enum SbAlertSeverity
{
    Info,
    Success,
    Warning
}

public class SbAlert : ComponentBase
{
    [Parameter] public SbAlertSeverity Severity { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var color = Severity switch { SbAlertSeverity.Success => "#2e7d32", SbAlertSeverity.Warning => "#ef6c00", _ => "#1565c0" };
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "role", "alert");
        builder.AddAttribute(2, "style", $"border-left: 4px solid {color}; padding: 8px;");
        builder.AddContent(3, ChildContent);
        builder.CloseElement();
    }
}

public class SbBadge : ComponentBase
{
    [Parameter] public SbColor Color { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "style", $"background: {SbStyles.Color(Color)}; color: #fff; padding: 0 6px; border-radius: 8px;");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}

public class SbEmptyState : ComponentBase
{
    [Parameter] public string? Class { get; set; }

    [Parameter] public string? Title { get; set; }

    [Parameter] public string? Description { get; set; }

    [Parameter] public RenderFragment? Icon { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Class);
        builder.AddContent(2, Icon);
        builder.OpenElement(3, "h3");
        builder.AddContent(4, Title);
        builder.CloseElement();
        builder.OpenElement(5, "p");
        builder.AddContent(6, Description);
        builder.CloseElement();
        builder.CloseElement();
    }
}
