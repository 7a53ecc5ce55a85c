/*
 * Code-behind for a Blazor cookie consent panel: the parent supplies the analytics flag and texts,
 * and the component only reports toggle changes and button clicks back through event callbacks.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Common {
    public partial class CookieConsentSettings {
        [Parameter]
        public bool AnalyticsEnabled { get; set; }

        [Parameter]
        public EventCallback<bool> AnalyticsEnabledChanged { get; set; }

        [Parameter]
        public EventCallback SaveClicked { get; set; }

        [Parameter]
        public EventCallback AcceptAllClicked { get; set; }

        [Parameter]
        public EventCallback RejectAnalyticsClicked { get; set; }

        [Parameter]
        public bool ShowHeading { get; set; } = true;

        [Parameter]
        public bool ShowActions { get; set; } = true;

        [Parameter]
        public string Title { get; set; } = "Настройки cookies";

        [Parameter]
        public string Description { get; set; } = "Аналитику можно включить отдельно. Технические cookies отключить нельзя.";

        [Parameter]
        public string PrimaryActionText { get; set; } = "Сохранить выбор";

        [Parameter]
        public RenderFragment? DescriptionContent { get; set; }

        private Task UpdateAnalyticsEnabledAsync(bool value) {
            AnalyticsEnabled = value;
            return AnalyticsEnabledChanged.InvokeAsync(value);
        }

        /// <summary>
        /// Each handler only forwards to its callback; InvokeAsync on an unset EventCallback
        /// finishes without doing anything, so the parent may leave any action unbound.
        /// </summary>
        private Task SaveAsync()
            => SaveClicked.InvokeAsync();

        private Task AcceptAllAsync()
            => AcceptAllClicked.InvokeAsync();

        private Task RejectAnalyticsAsync()
            => RejectAnalyticsClicked.InvokeAsync();
    }
}
