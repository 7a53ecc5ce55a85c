/*
 * Shows a MudBlazor dialog for editing tournament calendar filters: future or past time mode, a
 * future period preset or a set of past years, and a video filter. OnInitialized copies the
 * incoming parameters into private working fields. The render methods read those fields to
 * highlight the active pills, and click handlers change them. Because each callback is created
 * with this component as receiver, ComponentBase re-renders after every click. Cancel closes the
 * dialog without a result, and Apply closes it with a result object built from the working fields,
 * so the caller's parameters are never changed in place.
 */
using CalnoLix.WebUI.Components.TournamentsNew;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentsCalendar
{
    public class TournamentCalendarExtendedFiltersDialog : ComponentBase
    {
        /// <summary>
        /// Supplied by the enclosing dialog. When it is null, the null-conditional calls in Cancel
        /// and Apply do nothing.
        /// </summary>
        [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }
        [Parameter] public TournamentsTimeMode TimeMode { get; set; }
        [Parameter] public FutureRangePreset FutureRange { get; set; } = FutureRangePreset.SixMonths;
        /// <summary>
        /// Read once in OnInitialized and copied there, so toggling years inside the dialog never
        /// alters the caller's set.
        /// </summary>
        [Parameter] public HashSet<int> SelectedYears { get; set; } = new();
        [Parameter] public VideoFilter Video { get; set; }

        /// <summary>
        /// Working state edited by the pills; the public parameters keep their initial values.
        /// </summary>
        private TournamentsTimeMode timeMode;
        private FutureRangePreset futureRange;
        private HashSet<int> selectedYears = new();
        private VideoFilter video;

        /// <summary>
        /// The markup is built by hand, and sequence numbers are fixed per call site so the
        /// renderer can diff renders. The content and action fragments each restart their numbering
        /// at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildDialogContent);
            builder.AddAttribute(2, "DialogActions", (RenderFragment)BuildDialogActions);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tcf-dialog-content");

            // Time group
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "tcf-extended-group");
            builder.AddMarkupContent(4, "<div class=\"tcf-extended-title\">ВРЕМЯ</div>\n");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "tcf-pill-row");

            builder.OpenElement(7, "button");
            // Each button's class and handler compare against a fixed enum constant, so exactly
            // one of the two time pills carries the active class.
            builder.AddAttribute(8, "class", GetTimeModeClass(TournamentsTimeMode.Future));
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetTimeMode(TournamentsTimeMode.Future)));
            builder.AddMarkupContent(10, "Будущие");
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n");
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "class", GetTimeModeClass(TournamentsTimeMode.Past));
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetTimeMode(TournamentsTimeMode.Past)));
            builder.AddMarkupContent(15, "Прошлые");
            builder.CloseElement();

            builder.CloseElement();

            // Branches on the working timeMode, not the parameter, so the panel swaps as soon as a
            // time pill is clicked. The two branches use disjoint sequence ranges (16–24 and
            // 25–33), so the renderer treats them as different regions.
            if (timeMode == TournamentsTimeMode.Future)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "tcf-extended-sub");
                builder.AddMarkupContent(18, "<span class=\"tcf-extended-label\">Период</span>\n");
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "tcf-pill-row");
                // The foreach variable is a fresh variable per iteration, so each lambda captures
                // its own preset. Every button in the loop reuses the same sequence numbers.
                foreach (var range in FutureRangePresets)
                {
                    builder.OpenElement(21, "button");
                    builder.AddAttribute(22, "class", GetFutureRangeClass(range));
                    // Only assigns the field; the re-render triggered by the callback then moves
                    // the active class to this pill.
                    builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => futureRange = range));
                    builder.AddContent(24, FutureRangeLabel(range));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "tcf-extended-sub");
                builder.AddMarkupContent(27, "<span class=\"tcf-extended-label\">Годы</span>\n");
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "tcf-pill-years");
                // Recomputed on each render from the current year.
                foreach (var year in AvailableYears)
                {
                    builder.OpenElement(30, "button");
                    builder.AddAttribute(31, "class", GetYearClass(year));
                    builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleYear(year)));
                    // The int year is rendered as its text.
                    builder.AddContent(33, year);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(34, "\n\n");

            // Video group
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "tcf-extended-group");
            builder.AddMarkupContent(37, "<div class=\"tcf-extended-title\">ВИДЕО</div>\n");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "tcf-pill-row tcf-pill-row--triple");

            builder.OpenElement(40, "button");
            builder.AddAttribute(41, "class", GetVideoClass(VideoFilter.All));
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => video = VideoFilter.All));
            builder.AddMarkupContent(43, "Все");
            builder.CloseElement();
            builder.AddMarkupContent(44, "\n");
            builder.OpenElement(45, "button");
            builder.AddAttribute(46, "class", GetVideoClass(VideoFilter.With));
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => video = VideoFilter.With));
            builder.AddMarkupContent(48, "Есть");
            builder.CloseElement();
            builder.AddMarkupContent(49, "\n");
            builder.OpenElement(50, "button");
            builder.AddAttribute(51, "class", GetVideoClass(VideoFilter.Without));
            builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => video = VideoFilter.Without));
            builder.AddMarkupContent(53, "Нет");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Cancel uses the default colour and Apply is filled primary. Each button's label is a
        /// nested fragment whose own sequence starts at 0.
        /// </summary>
        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddComponentParameter(2, "Color", Color.Default);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "Отмена")));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n");
            builder.OpenComponent<MudButton>(5);
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Apply));
            builder.AddComponentParameter(7, "Color", Color.Primary);
            builder.AddComponentParameter(8, "Variant", Variant.Filled);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "Применить")));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            timeMode = TimeMode;
            futureRange = FutureRange;
            // A null parameter becomes an empty set. Otherwise the set is copied, so Cancel leaves
            // the caller's set untouched.
            selectedYears = SelectedYears != null ? new HashSet<int>(SelectedYears) : new();
            video = Video;
        }

        /// <summary>
        /// Gives the display order of the period pills.
        /// </summary>
        private static readonly FutureRangePreset[] FutureRangePresets =
            new[] { FutureRangePreset.Week, FutureRangePreset.Month, FutureRangePreset.SixMonths, FutureRangePreset.Year };

        /// <summary>
        /// Any enum value without a label falls back to its name.
        /// </summary>
        private static string FutureRangeLabel(FutureRangePreset range) => range switch
        {
            FutureRangePreset.Week => "Неделя",
            FutureRangePreset.Month => "Месяц",
            FutureRangePreset.SixMonths => "6 месяцев",
            FutureRangePreset.Year => "Год",
            _ => range.ToString(),
        };

        /// <summary>
        /// Range(2016, Y − 2015) yields 2016 through the current local year Y inclusive; for
        /// example, when Y is 2016 the count is 1 and only 2016 is offered.
        /// </summary>
        private int[] AvailableYears => Enumerable.Range(2016, DateTime.Now.Year - 2015).ToArray();

        /// <summary>
        /// The four class helpers return the same two class strings and add the active modifier
        /// only when the value matches the working field or set.
        /// </summary>
        private string GetTimeModeClass(TournamentsTimeMode mode)
            => timeMode == mode ? "tcf-pill tcf-pill--active" : "tcf-pill";

        private string GetVideoClass(VideoFilter filter)
            => video == filter ? "tcf-pill tcf-pill--active" : "tcf-pill";

        private string GetYearClass(int year)
            => selectedYears.Contains(year) ? "tcf-pill tcf-pill--active" : "tcf-pill";

        private string GetFutureRangeClass(FutureRangePreset range)
            => futureRange == range ? "tcf-pill tcf-pill--active" : "tcf-pill";

        /// <summary>
        /// Returns early when the mode is unchanged. Switching to Past with no years selected seeds
        /// the current year, so the year panel opens with one active pill. Switching to Future
        /// keeps both the years and the period untouched.
        /// </summary>
        private void SetTimeMode(TournamentsTimeMode mode)
        {
            if (timeMode == mode) return;
            timeMode = mode;
            if (mode == TournamentsTimeMode.Past && selectedYears.Count == 0)
                selectedYears = new HashSet<int> { DateTime.Now.Year };
        }

        /// <summary>
        /// Deselecting the last year leaves the set empty, and Apply passes it on as it is.
        /// </summary>
        private void ToggleYear(int year)
        {
            if (selectedYears.Contains(year))
                selectedYears.Remove(year);
            else
                selectedYears.Add(year);
        }

        /// <summary>
        /// Signals cancellation to the dialog service, so the caller receives no filter result.
        /// </summary>
        private void Cancel() => MudDialog?.Cancel();

        /// <summary>
        /// The result holds this dialog's own working set instance, not another copy.
        /// </summary>
        private void Apply() => MudDialog?.Close(DialogResult.Ok(new TournamentCalendarExtendedFiltersResult
        {
            TimeMode = timeMode,
            FutureRange = futureRange,
            SelectedYears = selectedYears,
            Video = video,
        }));
    }
}
