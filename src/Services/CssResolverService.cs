/*
 * Turns color names, CSS custom-property references and MudBlazor palette colors into concrete
 * color strings. It reads computed CSS variable values through a browser-side getCssVariableValue
 * function. ResolveColor parses var(...) syntax with TryExtractCssVariable and asks
 * ResolveVariable for the live value. If that value is blank, it falls back first to the inline
 * fallback and then to the caller's fallback. ResolveMudColor maps each palette member to its
 * mud-palette variable.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Services;

public class CssResolverService : ICssResolverService
{
    private readonly IJSRuntime jsRuntime;

    public CssResolverService(IJSRuntime jsRuntime)
    {
        this.jsRuntime = jsRuntime;
    }

    public async Task<string> ResolveVariable(string varName)
    {
        // Blank names return an empty string without calling into JavaScript.
        if (string.IsNullOrWhiteSpace(varName))
        {
            return string.Empty;
        }

        // Names without the leading dashes get them, so "mud-palette-primary" is queried as
        // "--mud-palette-primary".
        if (!varName.StartsWith("--"))
        {
            varName = "--" + varName;
        }

        return await jsRuntime.InvokeAsync<string>(@"getCssVariableValue", varName);
    }

    public async Task<string> ResolveColor(string colorOrVar, string fallbackColor)
    {
        if (string.IsNullOrWhiteSpace(colorOrVar))
        {
            return fallbackColor;
        }

        var normalizedColor = colorOrVar.Trim();
        var (cssVariableName, inlineFallback) = TryExtractCssVariable(normalizedColor);

        if (cssVariableName is null)
        {
            // A value that is not a variable reference, such as "#ff0000" or " red ", is returned
            // trimmed without any lookup.
            return normalizedColor;
        }

        var resolvedColor = await ResolveVariable(cssVariableName);
        if (!string.IsNullOrWhiteSpace(resolvedColor))
        {
            return resolvedColor;
        }

        if (!string.IsNullOrWhiteSpace(inlineFallback))
        {
            return inlineFallback;
        }

        return fallbackColor;
    }

    /// <summary>
    /// Splits at the first comma only, so "var(--accent, rgb(1, 2, 3))" gives the name "--accent"
    /// and the fallback "rgb(1, 2, 3)"; if the variable resolves blank, ResolveColor returns that
    /// fallback.
    /// </summary>
    private static (string? VariableName, string? Fallback) TryExtractCssVariable(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return (null, null);
        }

        if (value.StartsWith(@"var(", StringComparison.OrdinalIgnoreCase) && value.EndsWith(")", StringComparison.Ordinal))
        {
            var inner = value[4..^1].Trim();
            var firstComma = inner.IndexOf(',', StringComparison.Ordinal);

            if (firstComma < 0)
            {
                return (string.IsNullOrWhiteSpace(inner) ? null : inner, null);
            }

            var variableName = inner[..firstComma].Trim();
            var fallback = inner[(firstComma + 1)..].Trim();
            return (string.IsNullOrWhiteSpace(variableName) ? null : variableName,
                    string.IsNullOrWhiteSpace(fallback) ? null : fallback);
        }

        // Bare names with these prefixes count as variables with no fallback; ResolveVariable adds
        // the dashes later.
        if (value.StartsWith("--", StringComparison.Ordinal) || 
            value.StartsWith("roles-", StringComparison.Ordinal) || 
            value.StartsWith("mud-", StringComparison.Ordinal))
        {
            return (value, null);
        }

        return (null, null);
    }

    public async Task<string> ResolveMudColor(Color mudColor)
    {
        // Transparent and Inherit are CSS keywords and skip the lookup; any member not listed
        // falls back to the default palette variable.
        return mudColor switch
        {
            Color.Default => await ResolveVariable("mud-palette-default"),
            Color.Primary => await ResolveVariable("mud-palette-primary"),
            Color.Secondary => await ResolveVariable("mud-palette-secondary"),
            Color.Tertiary => await ResolveVariable("mud-palette-tertiary"),
            Color.Info => await ResolveVariable("mud-palette-info"),
            Color.Success => await ResolveVariable("mud-palette-success"),
            Color.Warning => await ResolveVariable("mud-palette-warning"),
            Color.Error => await ResolveVariable("mud-palette-error"),
            Color.Dark => await ResolveVariable("mud-palette-dark"),
            Color.Transparent => "transparent",
            Color.Inherit => "inherit",
            Color.Surface => await ResolveVariable("mud-palette-surface"),
            _ => await ResolveVariable("mud-palette-default")
        };
    }
}
