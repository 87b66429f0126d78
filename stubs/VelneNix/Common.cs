// Stand-in for the VelneNix component library, which cannot be had here: icons, as blank
// placeholders that carry the icon's name.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Common;

public class SbIcon : ComponentBase
{
    [Parameter] public string? Name { get; set; }

    [Parameter] public SbSize Size { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "i");
        builder.AddAttribute(1, "data-icon", Name);
        builder.AddAttribute(2, "aria-hidden", "true");
        builder.AddAttribute(3, "style", $"font-size: {SbStyles.FontSize(Size)};");
        builder.CloseElement();
    }
}
