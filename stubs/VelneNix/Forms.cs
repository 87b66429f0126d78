// Stand-in for the VelneNix component library, which cannot be had here: the form and its fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace ValdeRa.VelneNix.Components.Forms;

/// <summary>An edit form on Model with data-annotations validation.</summary>
public class SbForm : ComponentBase
{
    [Parameter] public object? Model { get; set; }

    [Parameter] public EventCallback<EditContext> OnValidSubmit { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "Model", Model);
        builder.AddComponentParameter(2, "OnValidSubmit", OnValidSubmit);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<EditContext>)(_ => form =>
        {
            form.OpenComponent<DataAnnotationsValidator>(0);
            form.CloseComponent();
            form.AddContent(1, ChildContent);
        }));
        builder.CloseComponent();
    }
}

/// <summary>
/// A field that shows its Label and raises ValueChanged with the typed value. Controls send their
/// value as invariant text (as HTML inputs do), which is converted to <typeparamref name="T"/>.
/// </summary>
public abstract class SbFieldBase<T> : ComponentBase
{
    [Parameter] public string? Label { get; set; }

    [Parameter] public T Value { get; set; } = default!;

    [Parameter] public EventCallback<T> ValueChanged { get; set; }

    protected string? FormattedValue => BindConverter.FormatValue(Value, CultureInfo.InvariantCulture)?.ToString();

    protected EventCallback<ChangeEventArgs> OnChange => EventCallback.Factory.Create<ChangeEventArgs>(this, async change =>
    {
        if (BindConverter.TryConvertTo<T>(change.Value?.ToString(), CultureInfo.InvariantCulture, out var value))
        {
            await ValueChanged.InvokeAsync(Coerce(value));
        }
    });

    protected virtual T Coerce(T value) => value;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "style", "display: inline-flex; flex-direction: column;");
        builder.AddContent(2, Label);
        BuildControl(builder);
        builder.CloseElement();
    }

    /// <summary>Uses sequence numbers from 10 up.</summary>
    protected abstract void BuildControl(RenderTreeBuilder builder);
}

public class SbTextField<T> : SbFieldBase<T>
{
    [CascadingParameter] private EditContext? EditContext { get; set; }

    [Parameter] public Expression<Func<T>>? ValueExpression { get; set; }

    [Parameter] public bool FullWidth { get; set; }

    [Parameter] public RenderFragment? StartIcon { get; set; }

    protected override void BuildControl(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "span");
        builder.AddContent(11, StartIcon);
        builder.OpenElement(12, "input");
        builder.AddAttribute(13, "style", FullWidth ? "width: 100%;" : null);
        builder.AddAttribute(14, "value", FormattedValue);
        builder.AddAttribute(15, "oninput", OnChange);
        builder.CloseElement();
        builder.CloseElement();
        if (EditContext != null && ValueExpression != null)
        {
            builder.OpenComponent<ValidationMessage<T>>(16);
            builder.AddComponentParameter(17, "For", ValueExpression);
            builder.CloseComponent();
        }
    }
}

/// <summary>A number field that keeps its value at or above <see cref="Min"/>.</summary>
public class SbNumberField<T> : SbFieldBase<T> where T : struct
{
    [Parameter] public T? Min { get; set; }

    protected override T Coerce(T value) => Min.HasValue && Comparer<T>.Default.Compare(value, Min.Value) < 0 ? Min.Value : value;

    protected override void BuildControl(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "input");
        builder.AddAttribute(11, "type", "number");
        builder.AddAttribute(12, "min", Min.HasValue ? BindConverter.FormatValue(Min.Value, CultureInfo.InvariantCulture) : null);
        builder.AddAttribute(13, "value", FormattedValue);
        builder.AddAttribute(14, "onchange", OnChange);
        builder.CloseElement();
    }
}

public class SbCheckbox : SbFieldBase<bool>
{
    protected override void BuildControl(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "input");
        builder.AddAttribute(11, "type", "checkbox");
        builder.AddAttribute(12, "checked", Value);
        builder.AddAttribute(13, "onchange", OnChange);
        builder.CloseElement();
    }
}

public class SbDatePicker : SbFieldBase<DateOnly?>
{
    protected override void BuildControl(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "input");
        builder.AddAttribute(11, "type", "date");
        builder.AddAttribute(12, "value", Value?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        builder.AddAttribute(13, "onchange", OnChange);
        builder.CloseElement();
    }
}

/// <summary>A select whose options are <see cref="SbSelectOption{T}"/> children.</summary>
public class SbSimpleSelect<T> : SbFieldBase<T>
{
    [Parameter] public bool Searchable { get; set; }

    [Parameter] public string? Placeholder { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildControl(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "select");
        builder.AddAttribute(11, "value", FormattedValue);
        builder.AddAttribute(12, "onchange", OnChange);
        if (Placeholder != null)
        {
            builder.OpenElement(13, "option");
            builder.AddAttribute(14, "value", "");
            builder.AddContent(15, Placeholder);
            builder.CloseElement();
        }
        builder.AddContent(16, ChildContent);
        builder.CloseElement();
    }
}

public class SbSelectOption<T> : ComponentBase
{
    [Parameter] public T Value { get; set; } = default!;

    [Parameter] public string? Text { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "option");
        builder.AddAttribute(1, "value", BindConverter.FormatValue(Value, CultureInfo.InvariantCulture));
        if (ChildContent != null)
        {
            builder.AddContent(2, ChildContent);
        }
        else
        {
            builder.AddContent(3, Text);
        }
        builder.CloseElement();
    }
}

/// <summary>A select over <see cref="Items"/>, each shown through <see cref="TextField"/>; an item is its own value.</summary>
public class SbSelect<TItem, TValue> : SbFieldBase<TValue>
{
    [Parameter] public IEnumerable<TItem> Items { get; set; } = Array.Empty<TItem>();

    [Parameter] public Func<TItem, string>? TextField { get; set; }

    protected override void BuildControl(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "select");
        builder.AddAttribute(11, "value", FormattedValue);
        builder.AddAttribute(12, "onchange", OnChange);
        foreach (var item in Items)
        {
            builder.OpenElement(13, "option");
            builder.AddAttribute(14, "value", BindConverter.FormatValue(item, CultureInfo.InvariantCulture));
            builder.AddContent(15, TextField != null ? TextField(item) : item?.ToString());
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
