using System;

namespace CalnoLix.WebUI.Services
{
    /// <summary>
    /// Holds the current page title and description and notifies subscribers when either one
    /// changes.
    /// </summary>
    public class PageTitleService
    {
        public const string DefaultPageTitle = "Маркеры онлайн";

        private string pageTitle = DefaultPageTitle;
        private string pageDescription = "Крупнейшая база данных турнирных игр по мафии.";

        public event Action<string>? OnPageTitleChanged;

        public string PageTitle
        {
            get => pageTitle;
            set
            {
                // The event is raised only on an actual change; setting the same value does
                // nothing.
                if (pageTitle != value)
                {
                    pageTitle = value;
                    OnPageTitleChanged?.Invoke(pageTitle);
                }
            }
        }

        public string PageDescription
        {
            get => pageDescription;
            set
            {
                if (pageDescription != value)
                {
                    pageDescription = value;
                    // Raises the title event with the current title, so subscribers still learn of
                    // the change and always receive the title text.
                    OnPageTitleChanged?.Invoke(pageTitle);
                }
            }
        }
    }
}
