/*
 * Renders a two-option switch between the alternative rating (true, labelled ELO 2.0 with a
 * tooltip) and the old rating (false), wrapped in two nested divs. The parent binds through Value
 * and ValueChanged. A click reaches OnValueChanged, which stores the new choice locally before it
 * notifies the parent, so the next render already marks the Old badge correctly.
 * GetToggleGroupClass picks the group's CSS classes from DesktopVerticalLayout on each render.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Elo;

public class CompactEloModeToggleComponent : ComponentBase
{
	/// <summary>
	/// Added with no value to each element built here. The same token is also written literally
	/// inside the raw markup strings below, so a change to the constant must be repeated there or
	/// those spans lose their scoped styles.
	/// </summary>
	private const string ScopeAttribute = "b-oln3lgd25m";

	[Parameter]
	public bool Value { get; set; }

	[Parameter]
	public EventCallback<bool> ValueChanged { get; set; }

	[Parameter]
	public string? Class { get; set; }

	[Parameter]
	public bool DesktopVerticalLayout { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		// Class is appended after a space. A null Class concatenates as empty, which gives
		// "compact-elo-mode-toggle " with a harmless trailing space.
		builder.AddAttribute(1, "class", "compact-elo-mode-toggle " + Class);
		builder.AddAttribute(2, ScopeAttribute);
		builder.OpenElement(3, "div");
		builder.AddAttribute(4, "class", "compact-elo-mode-toggle-anchor");
		builder.AddAttribute(5, ScopeAttribute);

		builder.OpenComponent<MudToggleGroup<bool>>(6);
		builder.AddComponentParameter(7, "Value", Value);
		// The group's change goes through this component's handler rather than straight to
		// ValueChanged, so selecting the mode that is already current is dropped there.
		builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnValueChanged));
		builder.AddComponentParameter(9, "SelectionMode", SelectionMode.SingleSelection);
		builder.AddComponentParameter(10, "Color", Color.Surface);
		builder.AddComponentParameter(11, "SelectedClass", "compact-elo-mode-toggle-selected");
		builder.AddComponentParameter(12, "Class", GetToggleGroupClass());
		builder.AddAttribute(13, "ChildContent", (RenderFragment)(groupBuilder =>
		{
			groupBuilder.OpenComponent<MudToggleItem<bool>>(14);
			groupBuilder.AddComponentParameter(15, "Value", true);
			groupBuilder.AddComponentParameter(16, "Class", "compact-elo-mode-toggle-item compact-elo-mode-toggle-item-alt");
			groupBuilder.AddAttribute(17, "ChildContent", (RenderFragment<bool>)(context => itemBuilder =>
			{
				itemBuilder.OpenComponent<MudTooltip>(18);
				itemBuilder.AddComponentParameter(19, "Text", "Альтернативный рейтинг с корректировкой размера турнира τ(N)");
				itemBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(tooltipBuilder =>
				{
					tooltipBuilder.AddMarkupContent(21, "<span class=\"compact-elo-mode-toggle-label compact-elo-mode-toggle-label-alt\" b-oln3lgd25m><span b-oln3lgd25m>ELO 2.0</span></span>");
				}));
				itemBuilder.CloseComponent();
			}));
			groupBuilder.CloseComponent();
			groupBuilder.AddMarkupContent(22, "\n            ");

			groupBuilder.OpenComponent<MudToggleItem<bool>>(23);
			groupBuilder.AddComponentParameter(24, "Value", false);
			groupBuilder.AddComponentParameter(25, "Class", "compact-elo-mode-toggle-item");
			groupBuilder.AddAttribute(26, "ChildContent", (RenderFragment<bool>)(context => itemBuilder =>
			{
				itemBuilder.OpenElement(27, "span");
				itemBuilder.AddAttribute(28, "class", "compact-elo-mode-toggle-label");
				itemBuilder.AddAttribute(29, ScopeAttribute);
				itemBuilder.OpenElement(30, "span");
				// Re-evaluated on each render: when Value is false the Old badge gets the active
				// class, and when it is true it does not.
				itemBuilder.AddAttribute(31, "class", "compact-elo-mode-badge compact-elo-mode-badge-old " + (!Value ? "compact-elo-mode-badge-active" : string.Empty));
				itemBuilder.AddAttribute(32, ScopeAttribute);
				itemBuilder.AddContent(33, "Old");
				itemBuilder.CloseElement();
				itemBuilder.AddMarkupContent(34, "\n                    ");
				itemBuilder.AddMarkupContent(35, "<span b-oln3lgd25m>ELO</span>");
				itemBuilder.CloseElement();
			}));
			groupBuilder.CloseComponent();
		}));
		builder.CloseComponent();

		builder.CloseElement();
		builder.CloseElement();
	}

	private string GetToggleGroupClass() =>
		DesktopVerticalLayout
			? "mafia-paper-dark compact-elo-mode-toggle-group compact-elo-mode-toggle-group-desktop-vertical"
			: "mafia-paper-dark compact-elo-mode-toggle-group";

	/// <summary>
	/// Returns early when value equals Value, so the parent is not notified of a non-change.
	/// Otherwise Value is set first, so this component's re-render after the callback shows the new
	/// mode even before the parent passes it back.
	/// </summary>
	private async System.Threading.Tasks.Task OnValueChanged(bool value)
	{
		if (value == Value)
		{
			return;
		}

		Value = value;
		await ValueChanged.InvokeAsync(value);
	}
}
