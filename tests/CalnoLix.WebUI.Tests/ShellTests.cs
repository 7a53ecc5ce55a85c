using Bunit;
using CalnoLix.WebUI.Layout;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Tests;

public class ShellTests : StandInApp
{
    [Fact]
    public void MainLayoutShowsTheFrameWithItsMenuOnceTheBackendSaysTheSiteIsUp()
    {
        var layout = Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "page body"))));

        layout.WaitForAssertion(() => Assert.Contains("page body", layout.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("href=\"/eloTop\"", layout.Markup);
        Assert.DoesNotContain("Статистика на сайте обновляется", layout.Markup);
    }
}
