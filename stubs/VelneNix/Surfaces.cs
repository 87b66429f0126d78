// Stand-in for the VelneNix component library, which cannot be had here: cards.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Surfaces;

public class SbCard : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "border: 1px solid #ddd; border-radius: 4px; padding: 16px;");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
