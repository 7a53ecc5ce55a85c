/*
 * Renders the main layout for a signed-in user, opens its search dialog, types part of a player's
 * name, and picks the matching result. It then checks that navigation went to the player
 * statistics page for that player.
 */
using Bunit;
using CalnoLix.WebUI.Layout;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace CalnoLix.WebUI.Tests;

public class UniversalSearchTests
{
    [Fact]
    public async Task TheLayoutSearchFindsAPlayerByPartOfTheNameAndOpensThatPlayersPage()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var layout = app.Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "page body"))));
        // Waiting for the body text makes sure the first render has finished before the search
        // button is clicked.
        layout.WaitForAssertion(() => Assert.Contains("page body", layout.Markup), TimeSpan.FromSeconds(15));

        await layout.InvokeAsync(() => layout.Find("button[title='Поиск']").Click());
        // The dialog opens asynchronously, so its input is awaited before typing.
        layout.WaitForAssertion(() => layout.Find(".mud-dialog input"), TimeSpan.FromSeconds(15));
        await layout.InvokeAsync(() => layout.Find(".mud-dialog input").Input("Гра"));

        // Player 1 "Граф" (the search keeps main accounts only, so the "(alt)" account is not offered).
        layout.WaitForAssertion(() => Assert.Contains(layout.FindAll(".mud-list-item"), i => i.TextContent.Trim() == "Граф"), TimeSpan.FromSeconds(15));
        await layout.InvokeAsync(() => layout.FindAll(".mud-list-item").First(i => i.TextContent.Trim() == "Граф").Click());

        var nav = app.Services.GetRequiredService<NavigationManager>();
        layout.WaitForAssertion(() => Assert.Contains("/playerStatistics?tab=", nav.Uri), TimeSpan.FromSeconds(15));
        // The ampersands on both sides match player id 1 exactly, not 10 or 12.
        Assert.Contains("&playerId=1&", nav.Uri);
    }
}
