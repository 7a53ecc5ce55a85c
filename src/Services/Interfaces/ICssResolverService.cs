/*
 * Asynchronously resolves CSS variables, colors that have a fallback, and MudBlazor colors into
 * strings.
 */
using MudBlazor;

namespace CalnoLix.WebUI.Services.Interfaces;

public interface ICssResolverService
{
    Task<string> ResolveVariable(string varName);
    Task<string> ResolveColor(string colorOrVar, string fallbackColor);
    Task<string> ResolveMudColor(Color mudColor);
}
