namespace CalnoLix.WebUI.Services.Interfaces;

/// <summary>
/// Service for managing a lock on the cache.
/// </summary>
public interface ICacheLockService
{
    /// <summary>
    /// Tries to acquire the cache lock.
    /// </summary>
    /// <param name="lockTimeout">The point in time until which the lock should be held.</param>
    /// <returns>An IAsyncDisposable that will release the lock when disposed, or null if the lock could not be acquired.</returns>
    Task<IAsyncDisposable> TryAcquireLockAsync(DateTime lockTimeout);
}
