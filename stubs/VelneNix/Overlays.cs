// Stand-in for the VelneNix component library, which cannot be had here: dialogs and tooltips.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Overlays;

public enum SbDialogSize
{
    Medium,
    Small,
    Large,
    ExtraLarge
}

/// <summary>Renders only while <see cref="Open"/>; its own close button raises OpenChanged(false).</summary>
public class SbDialog : ComponentBase
{
    [Parameter] public SbDialogSize Size { get; set; }

    [Parameter] public string? Title { get; set; }

    /// <summary>Lets content such as dropdowns reach past the dialog's edges instead of scrolling.</summary>
    [Parameter] public bool AllowDropdownOverflow { get; set; }

    [Parameter] public bool Open { get; set; }

    [Parameter] public EventCallback<bool> OpenChanged { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Parameter] public RenderFragment? Footer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Open)
        {
            return;
        }

        var width = Size switch { SbDialogSize.Small => 400, SbDialogSize.Large => 800, SbDialogSize.ExtraLarge => 1140, _ => 600 };
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "position: fixed; inset: 0; background: rgba(0, 0, 0, 0.4); display: flex; align-items: center; justify-content: center;");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "role", "dialog");
        builder.AddAttribute(4, "aria-label", Title);
        builder.AddAttribute(5, "style", $"background: #fff; padding: 16px; width: 100%; max-width: {width}px; max-height: 90vh; overflow: {(AllowDropdownOverflow ? "visible" : "auto")};");
        builder.OpenElement(6, "header");
        builder.AddAttribute(7, "style", "display: flex; justify-content: space-between;");
        builder.OpenElement(8, "h2");
        builder.AddContent(9, Title);
        builder.CloseElement();
        builder.OpenElement(10, "button");
        builder.AddAttribute(11, "type", "button");
        builder.AddAttribute(12, "aria-label", "Close");
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create(this, () => OpenChanged.InvokeAsync(false)));
        builder.AddContent(14, "×");
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(15, "div");
        builder.AddContent(16, ChildContent);
        builder.CloseElement();
        builder.OpenElement(17, "footer");
        builder.AddContent(18, Footer);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}

public class SbTooltip : ComponentBase
{
    [Parameter] public string? Text { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "title", Text);
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
