// Stand-in for the site's backend (the HTTP functions at /api/{function}) and its static host:
// it serves the WebAssembly client and answers every function the client calls from an in-memory
// store loaded from seed.json. Billing answers unpaid; sign-in accepts the sign-in stand-in's tokens.
using CalnoLix.Api;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSingleton(_ => Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
builder.Services.AddSingleton<Functions>();

var app = builder.Build();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.MapMethods("/api/{function}", ["GET", "POST"], (string function, HttpContext context, Functions functions) =>
    functions.InvokeAsync(function, context));
// WayForPay's return address: the payment form posts back here; the client's return page finalizes.
app.MapMethods("/api/wayforpay/return", ["GET", "POST"], (HttpContext context) =>
    Results.Redirect("/payments/wayforpay/return" + context.Request.QueryString));
// Proof files of excused places, at the address create_ignore_tournament_place gives out.
app.MapGet("/files/ignore-places/{name}", (string name, Store store) =>
{
    lock (store)
    {
        return store.IgnoreTournamentPlaceFiles.TryGetValue("/files/ignore-places/" + name, out var file)
            ? Results.File(file, "application/octet-stream", name)
            : Results.NotFound();
    }
});
app.MapFallbackToFile("index.html");
app.Run();

public partial class Program;
