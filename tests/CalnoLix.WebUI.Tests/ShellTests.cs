/*
 * Renders the layout frames inside a StandInApp. One test waits for the backend to report the site
 * up and then checks the menu and the banners; the other signs in through local storage and checks
 * that the session is restored from the backend into the user chip and into the stored
 * currentUser.
 */
using Bunit;
using CalnoLix.WebUI.Components.MainLayout;
using CalnoLix.WebUI.Layout;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Tests;

public class ShellTests
{
    [Fact]
    public async Task MainLayoutShowsTheFrameWithItsMenuOnceTheBackendSaysTheSiteIsUp()
    {
        await using var app = new StandInApp();

        // The body is a plain text fragment, so its appearance marks that the frame has rendered
        // its content.
        var layout = app.Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "page body"))));

        layout.WaitForAssertion(() => Assert.Contains("page body", layout.Markup), TimeSpan.FromSeconds(15));
        Assert.Contains("href=\"/eloTop\"", layout.Markup);
        Assert.DoesNotContain("Статистика на сайте обновляется", layout.Markup);
        // With no saved hide time the support panel is shown.
        layout.WaitForAssertion(() => Assert.Contains("Поддержите проект", layout.Markup), TimeSpan.FromSeconds(15));
    }

    [Fact]
    public async Task AStoredSessionIsRestoredFromTheBackendAndShowsTheAdminInTheUserChip()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");

        var frame = app.Render<MainLayoutXlPlus>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "page body"))));

        frame.WaitForAssertion(() =>
        {
            Assert.Contains("dev.admin@mail.example", frame.Find(".mud-chip").TextContent);
            // Restoring the session writes the user, role included, back to local storage as JSON.
            Assert.Contains("\"Role\":1", app.Storage.GetValueOrDefault("currentUser"));
        }, TimeSpan.FromSeconds(15));
        Assert.DoesNotContain("Вход на сайт", frame.Markup);
    }
}
