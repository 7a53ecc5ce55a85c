/*
 * Page-level base that sets the shared page title and description. When local storage holds an
 * email, it marks the page logged in, seeds CurrentUser from the cached currentUser entry or the
 * null-user sentinel, and reconciles it through InvalidateCurrentUser. It then records whether the
 * user is an admin, mirrors that into the admin storage flag, and sets initialized before the base
 * viewport setup runs.
 */
using CalnoLix.Models;
using CalnoLix.WebUI.Services;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components
{
    public class BaseViewPage : BaseViewControl
    {
        [Inject]
        private PageTitleService PageTitleService { get; set; } = null!;

        protected bool loggedIn { get; private set; }

        protected bool isAdmin { get; private set; }

        protected string? userEmail { get; private set; }

        protected virtual string PageTitle { get; } = "Маркеры онлайн";

        protected virtual string PageDescription { get; } = string.Empty;

        protected bool initialized { get; private set; }

        protected override async Task OnInitializedAsync()
        {
            PageTitleService.PageTitle = PageTitle;
            PageTitleService.PageDescription = PageDescription;
            var email = await LocalStorage.GetItemAsync<string>("email");
            if (email != null)
            {
                loggedIn = true;
                userEmail = email;
                // With no cached user, the sentinel makes InvalidateCurrentUser treat it as
                // unmatched and reload it.
                CurrentUser = await LocalStorage.GetItemAsync<Models.DTOs.User.UserDto>("currentUser") ?? Models.DTOs.User.NullUserDto.Instance;
                await InvalidateCurrentUser();
                isAdmin = CurrentUser?.Role == Models.DTOs.User.UserRoles.Admin;
                if (isAdmin)
                {
                    await LocalStorage.SetItemAsync("admin", true);
                }
                else
                {
                    await LocalStorage.RemoveItemAsync("admin");
                }
            }

            initialized = true;
            await base.OnInitializedAsync();
        }
    }
}
