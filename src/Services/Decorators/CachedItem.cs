/*
 * Pairs a stored value with its UTC expiry time, which the caching handlers write and check.
 */
namespace CalnoLix.WebUI.Services.Decorators;

public class CachedItem<T>
{
    public T Value { get; set; } = default!;
    public DateTime Expiry { get; set; }
}
