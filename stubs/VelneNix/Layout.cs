// Stand-in for the VelneNix component library, which cannot be had here: layout.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Layout;

public enum SbStackDirection
{
    Vertical,
    Horizontal
}

public enum SbAlign
{
    Stretch,
    Center
}

public enum SbJustify
{
    Start,
    SpaceBetween,
    End
}

public class SbStack : ComponentBase
{
    [Parameter] public SbStackDirection Direction { get; set; }

    /// <summary>Space between the children, in steps of 4px.</summary>
    [Parameter] public int Gap { get; set; }

    [Parameter] public SbAlign Align { get; set; }

    [Parameter] public SbJustify Justify { get; set; }

    [Parameter] public bool Wrap { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var direction = Direction == SbStackDirection.Horizontal ? "row" : "column";
        var align = Align == SbAlign.Center ? "center" : "stretch";
        var justify = Justify switch { SbJustify.SpaceBetween => "space-between", SbJustify.End => "flex-end", _ => "flex-start" };
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", $"display: flex; flex-direction: {direction}; gap: {Gap * 4}px; align-items: {align}; justify-content: {justify}; flex-wrap: {(Wrap ? "wrap" : "nowrap")};");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
