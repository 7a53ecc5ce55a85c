using Bunit;
using CalnoLix.WebUI.Layout;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Tests;

public class ShellTests
{
    [Fact]
    public async Task MainLayoutShowsTheFrameWithItsMenuOnceTheBackendSaysTheSiteIsUp()
    {
        await using var app = new StandInApp();

        var layout = app.Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "page body"))));

        layout.WaitForAssertion(() => Assert.Contains("page body", layout.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("href=\"/eloTop\"", layout.Markup);
        Assert.DoesNotContain("Статистика на сайте обновляется", layout.Markup);
    }
}
