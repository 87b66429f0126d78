// Stand-in for the VelneNix component library, which cannot be had here: the data grid.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Data;

public record SbCellContext<T>(T Item);

/// <summary>A table with one column per <see cref="SbColumn{T}"/> and a pager.</summary>
public class SbDataGrid<T> : ComponentBase
{
    private readonly List<SbColumn<T>> columns = new();

    [Parameter] public IEnumerable<T>? Items { get; set; }

    [Parameter] public bool Loading { get; set; }

    [Parameter] public bool Striped { get; set; }

    [Parameter] public bool Hoverable { get; set; }

    [Parameter] public int PageIndex { get; set; }

    [Parameter] public int PageSize { get; set; }

    [Parameter] public long TotalCount { get; set; }

    [Parameter] public EventCallback<int> PageIndexChanged { get; set; }

    [Parameter] public Func<T, string>? KeySelector { get; set; }

    [Parameter] public RenderFragment? EmptyTemplate { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    internal void AddColumn(SbColumn<T> column)
    {
        columns.Add(column);
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var items = Items?.ToList() ?? new List<T>();
        builder.OpenComponent<CascadingValue<SbDataGrid<T>>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();

        if (Loading)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "role", "status");
            builder.AddContent(6, "Loading…");
            builder.CloseElement();
        }

        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "style", "width: 100%; border-collapse: collapse;");
        builder.OpenElement(9, "thead");
        builder.OpenElement(10, "tr");
        foreach (var column in columns)
        {
            builder.OpenElement(11, "th");
            builder.AddAttribute(12, "style", $"width: {column.Width}; text-align: left;");
            builder.AddContent(13, column.Title);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(14, "tbody");
        if (items.Count == 0)
        {
            builder.OpenElement(15, "tr");
            builder.OpenElement(16, "td");
            builder.AddAttribute(17, "colspan", columns.Count);
            builder.AddContent(18, EmptyTemplate);
            builder.CloseElement();
            builder.CloseElement();
        }
        for (var index = 0; index < items.Count; index++)
        {
            var item = items[index];
            builder.OpenElement(19, "tr");
            builder.SetKey(KeySelector != null ? KeySelector(item) : item);
            builder.AddAttribute(20, "style", Striped && index % 2 == 1 ? "background: #f5f5f5;" : null);
            foreach (var column in columns)
            {
                builder.OpenElement(21, "td");
                if (column.CellTemplate != null)
                {
                    builder.AddContent(22, column.CellTemplate(new SbCellContext<T>(item)));
                }
                else
                {
                    builder.AddContent(23, column.Field == null ? null : typeof(T).GetProperty(column.Field)?.GetValue(item));
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        var pageCount = PageSize > 0 ? (int)((TotalCount + PageSize - 1) / PageSize) : 0;
        builder.OpenElement(24, "nav");
        builder.AddAttribute(25, "aria-label", "Pages");
        for (var page = 0; page < pageCount; page++)
        {
            var pageIndex = page;
            builder.OpenElement(26, "button");
            builder.AddAttribute(27, "type", "button");
            builder.AddAttribute(28, "disabled", pageIndex == PageIndex);
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create(this, () => PageIndexChanged.InvokeAsync(pageIndex)));
            builder.AddContent(30, pageIndex + 1);
            builder.CloseElement();
        }
        builder.AddContent(31, $" {TotalCount}");
        builder.CloseElement();
    }
}

/// <summary>A grid column: each cell is <see cref="CellTemplate"/>, or else the value of the item's <see cref="Field"/> property.</summary>
public class SbColumn<T> : ComponentBase
{
    [CascadingParameter] private SbDataGrid<T> Grid { get; set; } = default!;

    [Parameter] public string? Title { get; set; }

    [Parameter] public string? Field { get; set; }

    [Parameter] public string? Width { get; set; }

    [Parameter] public bool Sortable { get; set; }

    [Parameter] public RenderFragment<SbCellContext<T>>? CellTemplate { get; set; }

    protected override void OnInitialized() => Grid.AddColumn(this);
}
