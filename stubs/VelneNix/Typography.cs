// Stand-in for the VelneNix component library, which cannot be had here: text.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Typography;

public enum SbTextVariant
{
    Body,
    Caption
}

public class SbText : ComponentBase
{
    [Parameter] public SbTextVariant Variant { get; set; }

    [Parameter] public SbColor Color { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, Variant == SbTextVariant.Caption ? "small" : "p");
        builder.AddAttribute(1, "style", $"color: {SbStyles.Color(Color)};");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
