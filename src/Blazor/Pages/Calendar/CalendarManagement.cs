/*
 * Builds an admin page for calendars by hand with RenderTreeBuilder calls rather than Razor
 * markup. The page has a toolbar, a filter card, a paged grid of CalendarDto rows, and four
 * overlays: a calendar editor, a business-hours editor, the EvteVik component and a delete
 * confirmation. All the state it reads or writes and all the handlers it wires up come from
 * CalendarManagementBase, including open flags, the calendar being edited, hour and exception
 * rows, filter text, paging, and test inputs and results. This class only lays out markup and
 * binds callbacks. Each overlay's visibility follows a boolean property, and its OpenChanged
 * callback writes the overlay's own open state back to that property. Display text comes from L by
 * key when each fragment renders.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ValdeRa.ZalnoLor.Calendar.Blazor.Public.Components;
using ValdeRa.ZalnoLor.Calendar.Calendars;
using ValdeRa.ZalnoLor.UI.Blazor.Components;
using ValdeRa.VelneNix.Components;
using ValdeRa.VelneNix.Components.Actions;
using ValdeRa.VelneNix.Components.Common;
using ValdeRa.VelneNix.Components.Data;
using ValdeRa.VelneNix.Components.Feedback;
using ValdeRa.VelneNix.Components.Forms;
using ValdeRa.VelneNix.Components.Layout;
using ValdeRa.VelneNix.Components.Navigation;
using ValdeRa.VelneNix.Components.Overlays;
using ValdeRa.VelneNix.Components.Surfaces;
using ValdeRa.VelneNix.Components.Typography;
using System;
using System.Linq.Expressions;

namespace ValdeRa.ZalnoLor.Calendar.Blazor.Pages.Calendar;

/// <summary>
/// The policy guards the whole page; the create, edit and delete permission checks further down
/// only hide individual buttons.
/// </summary>
[Authorize("Calendar.Calendars")]
[Route("/admin/calendar")]
public class CalendarManagement : CalendarManagementBase
{
    /// <summary>
    /// This value-less attribute is added to each plain HTML element this class emits, so the
    /// stylesheet rules for filter-field, filter-field-label and filter-label can match these
    /// elements. Components opened with OpenComponent don't receive it. If the value stops matching
    /// the stylesheet's scope attribute, those classes lose their styling.
    /// </summary>
    private const string CssScope = "b-5h1gyi49ni";

    /// <summary>
    /// Emits six top-level components in a fixed order: toolbar, content stack, editor dialog,
    /// business-hours dialog, EvteVik, and delete dialog. Sequence numbers are literal constants in
    /// increasing order so Blazor's diff can match frames between renders; gaps such as 42 to 205
    /// carry no meaning. The overlays are always in the tree, and only their Open parameter
    /// changes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ZalnoLorPageToolbar>(0);
        // RenderToolbar is passed as a RenderFragment, so it runs each time the toolbar renders
        // its child content and reads the permission flags at that moment.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderToolbar);
        builder.CloseComponent();

        builder.OpenComponent<SbStack>(20);
        builder.AddComponentParameter(21, "Direction", SbStackDirection.Vertical);
        builder.AddComponentParameter(22, "Gap", 4);
        builder.AddAttribute(23, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();

        builder.OpenComponent<SbDialog>(205);
        builder.AddComponentParameter(206, "Size", SbDialogSize.Large);
        // The title is whatever EditorTitle returns on this render, so the same dialog can show
        // different titles without being rebuilt.
        builder.AddComponentParameter(207, "Title", EditorTitle);
        builder.AddComponentParameter(208, "AllowDropdownOverflow", true);
        builder.AddComponentParameter(209, "Open", IsEditorOpen);
        // This setter keeps IsEditorOpen in step whenever the dialog reports a new open state.
        // Without it, a dialog that closed itself would be reopened by the next render, which
        // still passes the old true value.
        builder.AddComponentParameter(210, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => IsEditorOpen = value));
        builder.AddAttribute(211, "ChildContent", (RenderFragment)RenderEditorForm);
        builder.AddAttribute(282, "Footer", (RenderFragment)RenderEditorFooter);
        builder.CloseComponent();

        builder.OpenComponent<SbDialog>(300);
        builder.AddComponentParameter(301, "Size", SbDialogSize.ExtraLarge);
        builder.AddComponentParameter(302, "Title", (string)L["BusinessHours"]);
        builder.AddComponentParameter(303, "AllowDropdownOverflow", true);
        builder.AddComponentParameter(304, "Open", IsBusinessHoursOpen);
        builder.AddComponentParameter(305, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => IsBusinessHoursOpen = value));
        builder.AddAttribute(306, "ChildContent", (RenderFragment)RenderBusinessHoursTabs);
        builder.AddAttribute(440, "Footer", (RenderFragment)RenderBusinessHoursFooter);
        builder.CloseComponent();

        builder.OpenComponent<EvteVik>(458);
        builder.AddComponentParameter(459, "Open", IsSchedulerOpen);
        // Unlike the dialogs, EvteVik reports open changes to OnSchedulerOpenChangedAsync instead
        // of a plain setter, so the base can run async work when it opens or closes.
        // SchedulerCalendarId is read on every render.
        builder.AddComponentParameter(460, "OpenChanged", EventCallback.Factory.Create<bool>(this, OnSchedulerOpenChangedAsync));
        builder.AddComponentParameter(461, "InitialCalendarId", SchedulerCalendarId);
        builder.CloseComponent();

        builder.OpenComponent<SbDialog>(463);
        builder.AddComponentParameter(464, "Size", SbDialogSize.Small);
        builder.AddComponentParameter(465, "Title", (string)L["Delete"]);
        builder.AddComponentParameter(466, "Open", IsDeleteOpen);
        builder.AddComponentParameter(467, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => IsDeleteOpen = value));
        // The confirmation body is fixed text and carries no row data. Whatever
        // DeleteConfirmedAsync removes must therefore already be held by the base class when the
        // dialog opens.
        builder.AddAttribute(468, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<SbText>(469);
            content.AddAttribute(470, "ChildContent", RenderText("AreYouSureToDelete"));
            content.CloseComponent();
        }));
        builder.AddAttribute(472, "Footer", (RenderFragment)RenderDeleteFooter);
        builder.CloseComponent();
    }

    private void RenderToolbar(RenderTreeBuilder builder)
    {
        // The Create button is emitted only when HasCreatePermission is true, while Refresh is
        // always emitted. Skipping frames 2–8 on some renders is allowed, because conditional
        // frames keep their own sequence numbers.
        if (HasCreatePermission)
        {
            builder.OpenComponent<SbButton>(2);
            builder.AddComponentParameter(3, "Color", SbColor.Primary);
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateModalAsync));
            builder.AddAttribute(5, "StartIcon", RenderIcon("plus"));
            builder.AddAttribute(8, "ChildContent", RenderText("CreateCalendar"));
            builder.CloseComponent();
        }

        builder.OpenComponent<SbButton>(10);
        builder.AddComponentParameter(11, "Color", SbColor.Primary);
        builder.AddComponentParameter(12, "Variant", SbButtonVariant.Outlined);
        builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshAsync));
        builder.AddAttribute(14, "StartIcon", RenderIcon("refresh"));
        builder.AddAttribute(17, "ChildContent", RenderText("Refresh"));
        builder.CloseComponent();
    }

    /// <summary>
    /// Two cards stacked vertically: filters on top and the grid below. The filter card's stack
    /// uses SpaceBetween with Wrap, so the field row and the active-filter block sit at opposite
    /// ends and move onto a new line when space runs out.
    /// </summary>
    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SbCard>(24);
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<SbStack>(26);
            card.AddComponentParameter(27, "Direction", SbStackDirection.Horizontal);
            card.AddComponentParameter(28, "Gap", 4);
            card.AddComponentParameter(29, "Align", SbAlign.Center);
            card.AddComponentParameter(30, "Wrap", true);
            card.AddComponentParameter(31, "Justify", SbJustify.SpaceBetween);
            card.AddAttribute(32, "ChildContent", (RenderFragment)RenderFilterBar);
            card.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SbCard>(102);
        builder.AddAttribute(103, "ChildContent", (RenderFragment)RenderCalendarGrid);
        builder.CloseComponent();
    }

    private void RenderFilterBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SbStack>(33);
        builder.AddComponentParameter(34, "Direction", SbStackDirection.Horizontal);
        builder.AddComponentParameter(35, "Gap", 2);
        builder.AddComponentParameter(36, "Wrap", true);
        builder.AddComponentParameter(37, "Align", SbAlign.Center);
        builder.AddAttribute(38, "ChildContent", (RenderFragment)RenderFilterFields);
        builder.CloseComponent();

        // The summary with its Clear button is emitted only while HasActiveFilters is true.
        // Otherwise the filter card holds just the field row.
        if (HasActiveFilters)
        {
            builder.OpenComponent<SbStack>(70);
            builder.AddComponentParameter(71, "Direction", SbStackDirection.Vertical);
            builder.AddComponentParameter(72, "Gap", 1);
            builder.AddAttribute(73, "ChildContent", (RenderFragment)RenderActiveFilters);
            builder.CloseComponent();
        }
    }

    private void RenderFilterFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "filter-field");
        // The keydown listener sits on the wrapping div, not on the text field. Key presses from
        // the input bubble up through the DOM and reach HandleFilterKeyDown.
        builder.AddAttribute(41, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleFilterKeyDown));
        builder.AddAttribute(42, CssScope);
        builder.OpenElement(43, "label");
        builder.AddAttribute(44, "class", "filter-field-label");
        builder.AddAttribute(45, CssScope);
        builder.AddContent(46, (string)L["Filter"]);
        builder.CloseElement();
        builder.OpenComponent<SbTextField<string>>(48);
        builder.AddComponentParameter(49, "Label", (string)L["Filter"]);
        builder.AddComponentParameter(50, "FullWidth", true);
        builder.AddComponentParameter(51, "Value", FilterText);
        // Typing only stores FilterText and does not reload the grid. Querying is left to
        // ApplyFiltersAsync on the Search button, or to whatever HandleFilterKeyDown does.
        builder.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FilterText = value));
        // ValueExpression gives the field an expression pointing at FilterText, which Blazor input
        // components use to identify the bound field for validation and messages.
        builder.AddComponentParameter(53, "ValueExpression", (Expression<Func<string>>)(() => FilterText));
        builder.AddAttribute(54, "StartIcon", RenderIcon("search"));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "filter-field");
        // align-self: flex-end drops the Search button to the bottom of the flex row. It then
        // lines up with the text field instead of with the label above it.
        builder.AddAttribute(60, "style", "align-self: flex-end;");
        builder.AddAttribute(61, CssScope);
        builder.OpenComponent<SbButton>(62);
        builder.AddComponentParameter(63, "Color", SbColor.Primary);
        builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyFiltersAsync));
        builder.AddAttribute(65, "StartIcon", RenderIcon("search"));
        builder.AddAttribute(68, "ChildContent", RenderText("Search"));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderActiveFilters(RenderTreeBuilder builder)
    {
        // The label is built from separate frames: icon, a literal space, L["Filter"] and a colon,
        // rendering as "[icon] Filter:" for that text.
        builder.OpenElement(74, "span");
        builder.AddAttribute(75, "class", "filter-label");
        builder.AddAttribute(76, CssScope);
        builder.OpenComponent<SbIcon>(77);
        builder.AddComponentParameter(78, "Name", "filter");
        builder.AddComponentParameter(79, "Size", SbSize.Small);
        builder.CloseComponent();
        builder.AddContent(80, " ");
        builder.AddContent(81, (string)L["Filter"]);
        builder.AddContent(82, ":");
        builder.CloseElement();

        builder.OpenComponent<SbStack>(84);
        builder.AddComponentParameter(85, "Direction", SbStackDirection.Horizontal);
        builder.AddComponentParameter(86, "Gap", 2);
        builder.AddComponentParameter(87, "Wrap", true);
        builder.AddComponentParameter(88, "Align", SbAlign.Center);
        builder.AddAttribute(89, "ChildContent", (RenderFragment)(buttons =>
        {
            buttons.OpenComponent<SbButton>(90);
            buttons.AddComponentParameter(91, "Size", SbSize.Small);
            buttons.AddComponentParameter(92, "Variant", SbButtonVariant.Text);
            buttons.AddComponentParameter(93, "Color", SbColor.Secondary);
            // ClearFiltersAsync is the only way out of the active-filter state offered in this
            // summary.
            buttons.AddComponentParameter(94, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFiltersAsync));
            buttons.AddAttribute(95, "StartIcon", RenderIcon("x", SbSize.Small));
            buttons.AddAttribute(99, "ChildContent", RenderText("Clear"));
            buttons.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderCalendarGrid(RenderTreeBuilder builder)
    {
        // The grid gets PageIndex, PageSize and TotalCount as parameters and reports page clicks
        // to OnPageIndexChangedAsync, so the base class owns the current page number. Loading is
        // forwarded from IsLoading on each render.
        builder.OpenComponent<SbDataGrid<CalendarDto>>(104);
        builder.AddComponentParameter(105, "Items", CalendarList);
        builder.AddComponentParameter(106, "Loading", IsLoading);
        builder.AddComponentParameter(107, "Striped", true);
        builder.AddComponentParameter(108, "Hoverable", true);
        builder.AddComponentParameter(109, "PageIndex", PageIndex);
        builder.AddComponentParameter(110, "PageSize", PageSize);
        // Parameters passed by name are assigned as boxed objects without numeric conversion. The
        // value's type here must therefore match the grid's TotalCount parameter type exactly,
        // which is why the int is cast to long.
        builder.AddComponentParameter(111, "TotalCount", (long)TotalCount);
        builder.AddComponentParameter(112, "PageIndexChanged", EventCallback.Factory.Create<int>(this, OnPageIndexChangedAsync));
        // Each row is keyed by its Id turned into a string. Two rows with equal Ids would produce
        // the same key, so Ids need to be unique within the items passed in.
        builder.AddComponentParameter(113, "KeySelector", new Func<CalendarDto, string>(item => item.Id.ToString()));
        // Shown when the grid has no rows to display: an empty state with the calendar title, a
        // no-results description and an extra-large calendar icon.
        builder.AddAttribute(114, "EmptyTemplate", (RenderFragment)(empty =>
        {
            empty.OpenComponent<SbEmptyState>(115);
            empty.AddComponentParameter(116, "Class", "text-center p-5");
            empty.AddComponentParameter(117, "Title", (string)L["Calendar"]);
            empty.AddComponentParameter(118, "Description", (string)L["NoCalendarsFound"]);
            empty.AddAttribute(119, "Icon", RenderIcon("calendar", SbSize.ExtraLarge));
            empty.CloseComponent();
        }));
        builder.AddAttribute(123, "ChildContent", (RenderFragment)RenderGridColumns);
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        // The actions column comes first, fixed at 190px and not sortable. It holds up to four
        // small icon buttons from RenderRowActions.
        builder.OpenComponent<SbColumn<CalendarDto>>(124);
        builder.AddComponentParameter(125, "Title", (string)L["Actions"]);
        builder.AddComponentParameter(126, "Width", "190px");
        builder.AddComponentParameter(127, "Sortable", false);
        builder.AddAttribute(128, "CellTemplate", (RenderFragment<SbCellContext<CalendarDto>>)(cellContext => cell =>
        {
            cell.OpenComponent<SbStack>(129);
            cell.AddComponentParameter(130, "Direction", SbStackDirection.Horizontal);
            cell.AddComponentParameter(131, "Gap", 1);
            // The cell context's Item is handed to RenderRowActions, so each row's buttons close
            // over that row's own CalendarDto.
            cell.AddAttribute(132, "ChildContent", (RenderFragment)(actions => RenderRowActions(actions, cellContext.Item)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SbColumn<CalendarDto>>(177);
        // Field values are plain strings naming CalendarDto properties, so renaming a property
        // won't be caught by the compiler here.
        builder.AddComponentParameter(178, "Field", "Name");
        builder.AddComponentParameter(179, "Title", (string)L["Name"]);
        builder.CloseComponent();

        builder.OpenComponent<SbColumn<CalendarDto>>(181);
        builder.AddComponentParameter(182, "Field", "Kind");
        builder.AddComponentParameter(183, "Title", (string)L["Kind"]);
        builder.AddComponentParameter(184, "Width", "140px");
        builder.CloseComponent();

        builder.OpenComponent<SbColumn<CalendarDto>>(186);
        builder.AddComponentParameter(187, "Field", "TimeZoneId");
        builder.AddComponentParameter(188, "Title", (string)L["TimeZone"]);
        builder.CloseComponent();

        builder.OpenComponent<SbColumn<CalendarDto>>(190);
        builder.AddComponentParameter(191, "Field", "IsDefault");
        builder.AddComponentParameter(192, "Title", (string)L["Default"]);
        builder.AddComponentParameter(193, "Width", "120px");
        // This custom cell template replaces the plain boolean. A true IsDefault shows a Success
        // badge with L["Yes"], and false shows a Secondary badge with L["No"].
        builder.AddAttribute(194, "CellTemplate", (RenderFragment<SbCellContext<CalendarDto>>)(cellContext => cell =>
        {
            cell.OpenComponent<SbBadge>(195);
            cell.AddComponentParameter(196, "Color", cellContext.Item.IsDefault ? SbColor.Success : SbColor.Secondary);
            cell.AddAttribute(197, "ChildContent", RenderText(cellContext.Item.IsDefault ? "Yes" : "No"));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SbColumn<CalendarDto>>(200);
        builder.AddComponentParameter(201, "Field", "MaxConcurrent");
        builder.AddComponentParameter(202, "Title", (string)L["MaxConcurrent"]);
        builder.AddComponentParameter(203, "Width", "150px");
        builder.CloseComponent();
    }

    private void RenderRowActions(RenderTreeBuilder builder, CalendarDto item)
    {
        // One permission unlocks three actions at once: Edit, BusinessHours and Scheduler. Delete
        // has its own check, so a row can show zero, one, three or four buttons.
        if (HasEditPermission)
        {
            // Base sequences 133, 144, 155 and 165 increase, and each call uses base to base+2:
            // 133–135, 144–146, 155–157, 165–167. The ranges never overlap, and a new action must
            // keep that ordering.
            RenderRowAction(builder, 133, "Edit", "edit", null, () => OpenEditModalAsync(item));
            RenderRowAction(builder, 144, "BusinessHours", "clock", null, () => OpenBusinessHoursModalAsync(item));
            RenderRowAction(builder, 155, "Scheduler", "calendar-days", null, () => OpenSchedulerModalAsync(item));
        }

        if (HasDeletePermission)
        {
            RenderRowAction(builder, 165, "Delete", "trash", SbColor.Danger, () => PromptDeleteAsync(item));
        }
    }

    private void RenderRowAction(RenderTreeBuilder builder, int sequence, string textKey, string iconName, SbColor? color, Func<System.Threading.Tasks.Task> onClick)
    {
        // Each action is an icon button inside a tooltip. The tooltip text and the button's
        // AriaLabel both come from L[textKey], so the accessible name matches the visible hint.
        builder.OpenComponent<SbTooltip>(sequence);
        builder.AddComponentParameter(sequence + 1, "Text", (string)L[textKey]);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(tooltip =>
        {
            // This nested fragment gets its own builder scope, so its numbering starts again at 0
            // and cannot clash with the caller's sequence range.
            tooltip.OpenComponent<SbIconButton>(0);
            tooltip.AddComponentParameter(1, "Size", SbSize.Small);
            // Color is added only when a value is given; otherwise the button keeps its default.
            // In this file only Delete passes one (Danger). Frame 2 being present on some renders
            // and absent on others is valid.
            if (color.HasValue)
            {
                tooltip.AddComponentParameter(2, "Color", color.Value);
            }
            // Because the callback targets this component and onClick returns a Task, Blazor
            // awaits it and then re-renders the page. State changed by OpenEditModalAsync and
            // similar handlers shows up without an explicit refresh.
            tooltip.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            tooltip.AddComponentParameter(4, "AriaLabel", (string)L[textKey]);
            tooltip.AddAttribute(5, "Icon", RenderIcon(iconName));
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderEditorForm(RenderTreeBuilder builder)
    {
        // The form's model is EditingCalendar. OnValidSubmit calls SaveCalendarAsync only after a
        // form submit passes validation.
        builder.OpenComponent<SbForm>(212);
        builder.AddComponentParameter(213, "Model", EditingCalendar);
        builder.AddComponentParameter(214, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveCalendarAsync));
        builder.AddAttribute(215, "ChildContent", (RenderFragment)(form =>
        {
            form.OpenComponent<SbStack>(216);
            form.AddComponentParameter(217, "Gap", 3);
            form.AddAttribute(218, "ChildContent", (RenderFragment)RenderEditorFields);
            form.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderEditorFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SbTextField<string>>(219);
        builder.AddComponentParameter(220, "Label", (string)L["Name"]);
        builder.AddComponentParameter(221, "FullWidth", true);
        // Every editor field reads from EditingCalendar and writes straight back to it, so edits
        // change that object in place before any save happens.
        builder.AddComponentParameter(222, "Value", EditingCalendar.Name);
        builder.AddComponentParameter(223, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingCalendar.Name = value));
        builder.AddComponentParameter(224, "ValueExpression", (Expression<Func<string>>)(() => EditingCalendar.Name));
        builder.CloseComponent();

        // Options come from TimeZoneOptions, with each option's value being Id and its text
        // DisplayName. The select stores the chosen Id in EditingCalendar.TimeZoneId. Searchable
        // allows the list to be filtered by typing.
        builder.OpenComponent<SbSimpleSelect<string>>(226);
        builder.AddComponentParameter(227, "Label", (string)L["TimeZone"]);
        builder.AddComponentParameter(228, "Searchable", true);
        builder.AddComponentParameter(229, "Placeholder", (string)L["SelectTimeZone"]);
        builder.AddComponentParameter(230, "Value", EditingCalendar.TimeZoneId);
        builder.AddComponentParameter(231, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditingCalendar.TimeZoneId = value));
        builder.AddAttribute(232, "ChildContent", (RenderFragment)(options =>
        {
            foreach (var timeZone in TimeZoneOptions)
            {
                options.OpenComponent<SbSelectOption<string>>(233);
                options.AddComponentParameter(234, "Value", timeZone.Id);
                options.AddComponentParameter(235, "Text", timeZone.DisplayName);
                options.AddAttribute(236, "ChildContent", (RenderFragment)(option => option.AddContent(237, timeZone.DisplayName)));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<SbCheckbox>(239);
        builder.AddComponentParameter(240, "Label", (string)L["Default"]);
        builder.AddComponentParameter(241, "Value", EditingCalendar.IsDefault);
        builder.AddComponentParameter(242, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => EditingCalendar.IsDefault = value));
        builder.CloseComponent();

        // MaxConcurrent binds through EditorMaxConcurrentValue and OnEditorMaxConcurrentChanged
        // instead of a field of EditingCalendar. Min is cast to int? so the boxed value matches a
        // nullable parameter; a plain int would not unbox as int?.
        builder.OpenComponent<SbNumberField<int>>(244);
        builder.AddComponentParameter(245, "Value", EditorMaxConcurrentValue);
        builder.AddComponentParameter(246, "ValueChanged", EventCallback.Factory.Create<int>(this, OnEditorMaxConcurrentChanged));
        builder.AddComponentParameter(247, "Min", (int?)0);
        builder.AddComponentParameter(248, "Label", (string)L["MaxConcurrent"]);
        builder.CloseComponent();

        builder.OpenComponent<SbSimpleSelect<CalendarKind>>(250);
        builder.AddComponentParameter(251, "Value", EditingCalendar.Kind);
        // Kind changes go through OnCalendarKindChangedAsync rather than a plain assignment, so
        // the base can do more than store the value when the kind changes.
        builder.AddComponentParameter(252, "ValueChanged", EventCallback.Factory.Create<CalendarKind>(this, OnCalendarKindChangedAsync));
        builder.AddComponentParameter(253, "Label", (string)L["Kind"]);
        builder.AddAttribute(254, "ChildContent", (RenderFragment)(options =>
        {
            foreach (var kind in CalendarKindOptions)
            {
                options.OpenComponent<SbSelectOption<CalendarKind>>(255);
                options.AddComponentParameter(256, "Value", kind);
                options.AddComponentParameter(257, "Text", GetCalendarKindText(kind));
                options.AddAttribute(258, "ChildContent", (RenderFragment)(option => option.AddContent(259, GetCalendarKindText(kind))));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<SbSimpleSelect<CalendarOwnerType>>(261);
        builder.AddComponentParameter(262, "Value", EditingCalendar.OwnerType);
        builder.AddComponentParameter(263, "ValueChanged", EventCallback.Factory.Create<CalendarOwnerType>(this, OnCalendarOwnerTypeChangedAsync));
        builder.AddComponentParameter(264, "Label", (string)L["OwnerType"]);
        builder.AddAttribute(265, "ChildContent", (RenderFragment)(options =>
        {
            // GetAvailableOwnerTypeOptions is called each time this options fragment renders, so
            // the offered owner types can differ from one render to the next.
            foreach (var ownerType in GetAvailableOwnerTypeOptions())
            {
                options.OpenComponent<SbSelectOption<CalendarOwnerType>>(266);
                options.AddComponentParameter(267, "Value", ownerType);
                options.AddComponentParameter(268, "Text", GetCalendarOwnerTypeText(ownerType));
                options.AddAttribute(269, "ChildContent", (RenderFragment)(option => option.AddContent(270, GetCalendarOwnerTypeText(ownerType))));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();

        // The owner id field and its help caption are emitted only while RequiresOwnerId is true.
        // The id is edited as text in OwnerIdText, apart from EditingCalendar, and its label comes
        // from GetOwnerIdLabel.
        if (RequiresOwnerId)
        {
            builder.OpenComponent<SbTextField<string>>(271);
            builder.AddComponentParameter(272, "Label", GetOwnerIdLabel());
            builder.AddComponentParameter(273, "Value", OwnerIdText);
            builder.AddComponentParameter(274, "ValueChanged", EventCallback.Factory.Create<string>(this, value => OwnerIdText = value));
            builder.AddComponentParameter(275, "ValueExpression", (Expression<Func<string>>)(() => OwnerIdText));
            builder.CloseComponent();

            builder.OpenComponent<SbText>(277);
            builder.AddComponentParameter(278, "Variant", SbTextVariant.Caption);
            builder.AddComponentParameter(279, "Color", SbColor.Muted);
            builder.AddAttribute(280, "ChildContent", RenderText("OwnerIdHelp"));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The footer sits in the dialog's Footer slot, outside the SbForm. Save is therefore wired
    /// straight to SaveCalendarAsync rather than submitting the form, and Cancel calls
    /// CloseEditorAsync.
    /// </summary>
    private void RenderEditorFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SbStack>(283);
        builder.AddComponentParameter(284, "Direction", SbStackDirection.Horizontal);
        builder.AddComponentParameter(285, "Gap", 2);
        builder.AddComponentParameter(286, "Justify", SbJustify.End);
        builder.AddAttribute(287, "ChildContent", (RenderFragment)(footer =>
        {
            footer.OpenComponent<SbButton>(288);
            footer.AddComponentParameter(289, "Variant", SbButtonVariant.Outlined);
            footer.AddComponentParameter(290, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseEditorAsync));
            footer.AddAttribute(291, "ChildContent", RenderText("Cancel"));
            footer.CloseComponent();

            footer.OpenComponent<SbButton>(294);
            footer.AddComponentParameter(295, "Color", SbColor.Primary);
            footer.AddComponentParameter(296, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveCalendarAsync));
            footer.AddAttribute(297, "ChildContent", RenderText("Save"));
            footer.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderBusinessHoursTabs(RenderTreeBuilder builder)
    {
        // The selected tab index is stored in BusinessHoursActiveTab, so the chosen tab persists
        // when the dialog re-renders.
        builder.OpenComponent<SbTabs>(307);
        builder.AddComponentParameter(308, "ActiveIndex", BusinessHoursActiveTab);
        builder.AddComponentParameter(309, "ActiveIndexChanged", EventCallback.Factory.Create<int>(this, value => BusinessHoursActiveTab = value));
        builder.AddAttribute(310, "ChildContent", (RenderFragment)(tabs =>
        {
            // The three tabs use base sequences 311, 360 and 406. Each RenderTab call uses base to
            // base+2, keeping the ranges increasing and separate.
            RenderTab(tabs, 311, "ManageHours", RenderWorkingHours);
            RenderTab(tabs, 360, "Exceptions", RenderExceptions);
            RenderTab(tabs, 406, "TestInstant", RenderTestInstant);
        }));
        builder.CloseComponent();
    }

    private void RenderTab(RenderTreeBuilder builder, int sequence, string labelKey, RenderFragment content)
    {
        builder.OpenComponent<SbTab>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", (string)L[labelKey]);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(tab =>
        {
            // Wraps each tab's content in a stack with gap 3. Numbering restarts at 0 because this
            // is a nested fragment with its own scope.
            tab.OpenComponent<SbStack>(0);
            tab.AddComponentParameter(1, "Gap", 3);
            tab.AddAttribute(2, "ChildContent", content);
            tab.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderWorkingHours(RenderTreeBuilder builder)
    {
        // One row is emitted per entry in EditingHours. Every iteration reuses sequence 317 for
        // its row, which Blazor permits inside loops; the key set below tells the rows apart.
        foreach (var rule in EditingHours)
        {
            builder.OpenComponent<SbStack>(317);
            builder.AddComponentParameter(318, "Direction", SbStackDirection.Horizontal);
            builder.AddComponentParameter(319, "Gap", 2);
            builder.AddComponentParameter(320, "Align", SbAlign.Center);
            // The lambdas capture the foreach variable rule. C# makes a fresh variable per
            // iteration, so each row's handlers edit their own rule and not the last one.
            builder.AddAttribute(321, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<SbSelect<DayOfWeek, DayOfWeek>>(322);
                row.AddComponentParameter(323, "Items", DayOfWeekOptions);
                row.AddComponentParameter(324, "Value", rule.DayOfWeek);
                // A day change is routed to OnWorkingHourDayChangedAsync with both the rule and
                // the new day, instead of being assigned directly like the other fields in this
                // row.
                row.AddComponentParameter(325, "ValueChanged", EventCallback.Factory.Create<DayOfWeek>(this, value => OnWorkingHourDayChangedAsync(rule, value)));
                row.AddComponentParameter(326, "TextField", new Func<DayOfWeek, string>(GetDayOfWeekText));
                row.AddComponentParameter(327, "Label", (string)L["DayOfWeek"]);
                row.CloseComponent();

                row.OpenComponent<SbTextField<string>>(329);
                row.AddComponentParameter(330, "Label", (string)L["StartTime"]);
                // Start and end times are edited as free text in StartTimeText and EndTimeText,
                // and nothing in this method parses them.
                row.AddComponentParameter(331, "Value", rule.StartTimeText);
                row.AddComponentParameter(332, "ValueChanged", EventCallback.Factory.Create<string>(this, value => rule.StartTimeText = value));
                row.AddComponentParameter(333, "ValueExpression", (Expression<Func<string>>)(() => rule.StartTimeText));
                row.CloseComponent();

                row.OpenComponent<SbTextField<string>>(335);
                row.AddComponentParameter(336, "Label", (string)L["EndTime"]);
                row.AddComponentParameter(337, "Value", rule.EndTimeText);
                row.AddComponentParameter(338, "ValueChanged", EventCallback.Factory.Create<string>(this, value => rule.EndTimeText = value));
                row.AddComponentParameter(339, "ValueExpression", (Expression<Func<string>>)(() => rule.EndTimeText));
                row.CloseComponent();

                row.OpenComponent<SbNumberField<int>>(341);
                row.AddComponentParameter(342, "Value", rule.MaxConcurrentValue);
                row.AddComponentParameter(343, "ValueChanged", EventCallback.Factory.Create<int>(this, value => rule.MaxConcurrentValue = value));
                row.AddComponentParameter(344, "Min", (int?)0);
                row.AddComponentParameter(345, "Label", (string)L["MaxConcurrent"]);
                row.CloseComponent();

                row.OpenComponent<SbIconButton>(347);
                row.AddComponentParameter(348, "Color", SbColor.Danger);
                // The trash button passes this row's own rule to RemoveHour.
                row.AddComponentParameter(349, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveHour(rule)));
                row.AddComponentParameter(350, "AriaLabel", (string)L["Delete"]);
                row.AddAttribute(351, "Icon", RenderIcon("trash"));
                row.CloseComponent();
            }));
            // Keying the row by RowKey makes Blazor move or drop the component together with its
            // rule. Without the key, deleting the first of three rows would match components by
            // position. The first row's components would then show the second rule, and any
            // internal input state would stay at the old position.
            builder.SetKey(rule.RowKey);
            builder.CloseComponent();
        }

        builder.OpenComponent<SbButton>(354);
        builder.AddComponentParameter(355, "Variant", SbButtonVariant.Outlined);
        // Calls AddHour; the loop above then renders whatever EditingHours holds on the next
        // render.
        builder.AddComponentParameter(356, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddHour));
        builder.AddAttribute(357, "ChildContent", RenderText("AddWorkingHour"));
        builder.CloseComponent();
    }

    private void RenderExceptions(RenderTreeBuilder builder)
    {
        // Exception rows follow the same pattern as working hours. Sequence 366 is reused each
        // iteration, and the captured loop variable makes every handler write to its own exception
        // object.
        foreach (var exception in EditingExceptions)
        {
            builder.OpenComponent<SbStack>(366);
            builder.AddComponentParameter(367, "Direction", SbStackDirection.Horizontal);
            builder.AddComponentParameter(368, "Gap", 2);
            builder.AddComponentParameter(369, "Align", SbAlign.Center);
            builder.AddAttribute(370, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<SbDatePicker>(371);
                row.AddComponentParameter(372, "Value", exception.ExceptionDate);
                // The value is a nullable DateOnly, so a picker that reports no date stores null
                // in ExceptionDate.
                row.AddComponentParameter(373, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, value => exception.ExceptionDate = value));
                row.AddComponentParameter(374, "Label", (string)L["Date"]);
                row.CloseComponent();

                row.OpenComponent<SbSimpleSelect<CalendarExceptionKind>>(376);
                row.AddComponentParameter(377, "Label", (string)L["Kind"]);
                row.AddComponentParameter(378, "Value", exception.Kind);
                row.AddComponentParameter(379, "ValueChanged", EventCallback.Factory.Create<CalendarExceptionKind>(this, value => exception.Kind = value));
                row.AddAttribute(380, "ChildContent", (RenderFragment)(options =>
                {
                    // Options come from CalendarExceptionKindOptions. GetCalendarExceptionKindText
                    // supplies both the option's Text parameter and its visible content, so the
                    // two always agree.
                    foreach (var kind in CalendarExceptionKindOptions)
                    {
                        options.OpenComponent<SbSelectOption<CalendarExceptionKind>>(381);
                        options.AddComponentParameter(382, "Value", kind);
                        options.AddComponentParameter(383, "Text", GetCalendarExceptionKindText(kind));
                        options.AddAttribute(384, "ChildContent", (RenderFragment)(option => option.AddContent(385, GetCalendarExceptionKindText(kind))));
                        options.CloseComponent();
                    }
                }));
                row.CloseComponent();

                row.OpenComponent<SbTextField<string>>(387);
                row.AddComponentParameter(388, "Label", (string)L["Description"]);
                row.AddComponentParameter(389, "Value", exception.Description);
                row.AddComponentParameter(390, "ValueChanged", EventCallback.Factory.Create<string>(this, value => exception.Description = value));
                row.AddComponentParameter(391, "ValueExpression", (Expression<Func<string>>)(() => exception.Description));
                row.CloseComponent();

                row.OpenComponent<SbIconButton>(393);
                row.AddComponentParameter(394, "Color", SbColor.Danger);
                row.AddComponentParameter(395, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveException(exception)));
                row.AddComponentParameter(396, "AriaLabel", (string)L["Delete"]);
                row.AddAttribute(397, "Icon", RenderIcon("trash"));
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<SbButton>(400);
        builder.AddComponentParameter(401, "Variant", SbButtonVariant.Outlined);
        builder.AddComponentParameter(402, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddException));
        builder.AddAttribute(403, "ChildContent", RenderText("AddException"));
        builder.CloseComponent();
    }

    private void RenderTestInstant(RenderTreeBuilder builder)
    {
        // The test date goes through OnTestDateChanged rather than a plain setter, while the time
        // is kept as text in TestTimeText under the TimeUtc label. RunTestAsync performs the
        // check, and its result appears below.
        builder.OpenComponent<SbDatePicker>(412);
        builder.AddComponentParameter(413, "Value", TestDate);
        builder.AddComponentParameter(414, "ValueChanged", EventCallback.Factory.Create<DateOnly?>(this, OnTestDateChanged));
        builder.AddComponentParameter(415, "Label", (string)L["Date"]);
        builder.CloseComponent();

        builder.OpenComponent<SbTextField<string>>(417);
        builder.AddComponentParameter(418, "Label", (string)L["TimeUtc"]);
        builder.AddComponentParameter(419, "Value", TestTimeText);
        builder.AddComponentParameter(420, "ValueChanged", EventCallback.Factory.Create<string>(this, value => TestTimeText = value));
        builder.AddComponentParameter(421, "ValueExpression", (Expression<Func<string>>)(() => TestTimeText));
        builder.CloseComponent();

        builder.OpenComponent<SbButton>(423);
        builder.AddComponentParameter(424, "Color", SbColor.Primary);
        builder.AddComponentParameter(425, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RunTestAsync));
        builder.AddAttribute(426, "ChildContent", RenderText("TestInstant"));
        builder.CloseComponent();

        // The alert appears only once TestResult is non-null. For example, IsOpen false gives a
        // Warning alert reading L["Closed"], followed by the next open and next close times;
        // IsOpen true gives Success with L["Open"].
        if (TestResult != null)
        {
            builder.OpenComponent<SbAlert>(428);
            builder.AddComponentParameter(429, "Severity", TestResult.IsOpen ? SbAlertSeverity.Success : SbAlertSeverity.Warning);
            builder.AddAttribute(430, "ChildContent", (RenderFragment)(alert =>
            {
                alert.AddContent(431, TestResult.IsOpen ? (string)L["Open"] : (string)L["Closed"]);
                // AddMarkupContent inserts the <br> as HTML, while the surrounding AddContent
                // frames are written as text rather than markup.
                alert.AddMarkupContent(432, "<br>");
                alert.AddContent(433, (string)L["NextOpenAt"]);
                alert.AddContent(434, ": ");
                // The value is rendered with its default string form in UTC.
                alert.AddContent(435, TestResult.NextOpenAtUtc);
                alert.AddMarkupContent(436, "<br>");
                alert.AddContent(437, (string)L["NextCloseAt"]);
                alert.AddContent(438, ": ");
                alert.AddContent(439, TestResult.NextCloseAtUtc);
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Close calls CloseBusinessHoursAsync and Save calls SaveBusinessHoursAsync. This one footer
    /// is shared by all three tabs of the dialog.
    /// </summary>
    private void RenderBusinessHoursFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SbStack>(441);
        builder.AddComponentParameter(442, "Direction", SbStackDirection.Horizontal);
        builder.AddComponentParameter(443, "Gap", 2);
        builder.AddComponentParameter(444, "Justify", SbJustify.End);
        builder.AddAttribute(445, "ChildContent", (RenderFragment)(footer =>
        {
            footer.OpenComponent<SbButton>(446);
            footer.AddComponentParameter(447, "Variant", SbButtonVariant.Outlined);
            footer.AddComponentParameter(448, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseBusinessHoursAsync));
            footer.AddAttribute(449, "ChildContent", RenderText("Close"));
            footer.CloseComponent();

            footer.OpenComponent<SbButton>(452);
            footer.AddComponentParameter(453, "Color", SbColor.Primary);
            footer.AddComponentParameter(454, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBusinessHoursAsync));
            footer.AddAttribute(455, "ChildContent", RenderText("Save"));
            footer.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The footer buttons are placed directly in the slot without a stack. Cancel calls
    /// CancelDeleteAsync, and the Danger-colored Delete calls DeleteConfirmedAsync.
    /// </summary>
    private void RenderDeleteFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SbButton>(473);
        builder.AddComponentParameter(474, "Variant", SbButtonVariant.Outlined);
        builder.AddComponentParameter(475, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelDeleteAsync));
        builder.AddAttribute(476, "ChildContent", RenderText("Cancel"));
        builder.CloseComponent();

        builder.OpenComponent<SbButton>(479);
        builder.AddComponentParameter(480, "Color", SbColor.Danger);
        builder.AddComponentParameter(481, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteConfirmedAsync));
        builder.AddAttribute(482, "ChildContent", RenderText("Delete"));
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment that reads L[key] when it renders, not when it is created, so the text
    /// follows L at render time. Each use emits a single text frame at sequence 0 in its own scope.
    /// </summary>
    private RenderFragment RenderText(string key) => builder => builder.AddContent(0, (string)L[key]);

    /// <summary>
    /// Static because it touches no instance state. Each returned fragment opens one SbIcon with
    /// the given Name and leaves Size at the icon's default.
    /// </summary>
    private static RenderFragment RenderIcon(string name) => builder =>
    {
        builder.OpenComponent<SbIcon>(0);
        builder.AddComponentParameter(1, "Name", name);
        builder.CloseComponent();
    };

    /// <summary>
    /// Same as the overload above but also sets Size. This file uses it for the small clear-filter
    /// icon and the extra-large empty-state icon.
    /// </summary>
    private static RenderFragment RenderIcon(string name, SbSize size) => builder =>
    {
        builder.OpenComponent<SbIcon>(0);
        builder.AddComponentParameter(1, "Name", name);
        builder.AddComponentParameter(2, "Size", size);
        builder.CloseComponent();
    };
}
