// Stand-in for the VelneNix component library, which cannot be had here: buttons.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ValdeRa.VelneNix.Components.Actions;

public enum SbButtonVariant
{
    Filled,
    Outlined,
    Text
}

public class SbButton : ComponentBase
{
    [Parameter] public SbColor Color { get; set; }

    [Parameter] public SbButtonVariant Variant { get; set; }

    [Parameter] public SbSize Size { get; set; }

    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

    [Parameter] public RenderFragment? StartIcon { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var color = SbStyles.Color(Color);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "style", Variant switch
        {
            SbButtonVariant.Filled => $"background: {color}; color: #fff; border: 1px solid {color};",
            SbButtonVariant.Outlined => $"background: none; color: {color}; border: 1px solid {color};",
            _ => $"background: none; color: {color}; border: none;"
        } + $" font-size: {SbStyles.FontSize(Size)};");
        builder.AddAttribute(3, "onclick", OnClick);
        builder.AddContent(4, StartIcon);
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }
}

public class SbIconButton : ComponentBase
{
    [Parameter] public SbColor Color { get; set; }

    [Parameter] public SbSize Size { get; set; }

    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

    [Parameter] public string? AriaLabel { get; set; }

    [Parameter] public RenderFragment? Icon { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "aria-label", AriaLabel);
        builder.AddAttribute(3, "style", $"color: {SbStyles.Color(Color)}; font-size: {SbStyles.FontSize(Size)};");
        builder.AddAttribute(4, "onclick", OnClick);
        builder.AddContent(5, Icon);
        builder.CloseElement();
    }
}
