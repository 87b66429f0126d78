// Stand-in for the ZalnoLor UI framework's page toolbar, which cannot be had here.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.ZalnoLor.UI.Blazor.Components;

public class ZalnoLorPageToolbar : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display: flex; gap: 8px; justify-content: flex-end;");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
