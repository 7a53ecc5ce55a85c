/*
 * Provides a cooperative lock held as a single local storage entry, shared by every caller using
 * the same storage. The entry holds "id|expiry". Acquiring refuses while an unexpired entry
 * exists; otherwise it writes its own entry, waits 50 ms and reads the entry back to confirm
 * ownership. Releasing deletes the entry only if it still carries the holder's id. Acquisition
 * never waits for a free lock: it either succeeds at once or returns null.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

using Blazored.LocalStorage;

using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services
{
	public class LocalStorageCacheLockService : ICacheLockService
	{
		public const string LockAcquisitionKey = "CacheCleanLockAcquisition";

		private readonly ILocalStorageService localStorage;

		public LocalStorageCacheLockService(ILocalStorageService localStorage)
		{
			this.localStorage = localStorage;
		}

        /// <summary>
        /// lockTimeout is not a wait time but the expiry stored with the lock. Once it passes,
        /// other callers may overwrite the entry even if it was never released.
        /// </summary>
        public Task<IAsyncDisposable?> TryAcquireLockAsync(DateTime lockTimeout)
            => LocalStorageLock.TryAcquireLockAsync(localStorage, LockAcquisitionKey, lockTimeout);

        private sealed class LocalStorageLock : IAsyncDisposable
		{
			private readonly ILocalStorageService localStorage;
			private readonly string lockKey;
            private readonly string lockId;
            private bool disposed;

            private LocalStorageLock(ILocalStorageService localStorage, string lockKey, string lockId)
            {
                this.localStorage = localStorage;
                this.lockId = lockId;
                this.lockKey = lockKey;
            }

            public static async Task<IAsyncDisposable?> TryAcquireLockAsync(ILocalStorageService localStorage, string lockKey, DateTime lockTimeout)
			{
				var lockId = Guid.NewGuid().ToString();
				// The round-trip "o" format keeps the UTC kind, so RoundtripKind parsing restores
				// the same instant for the expiry comparison.
				var lockValue = $"{lockId}|{lockTimeout:o}";

                try
                {
                    var locked = await localStorage.GetItemAsync<string>(lockKey);
                    // Entries that are malformed, missing the "|" separator, or already expired
                    // are treated as free and overwritten.
                    if (!string.IsNullOrEmpty(locked) && locked.Split('|').Length == 2
                        && DateTime.TryParse(locked.Split('|')[1], null, DateTimeStyles.RoundtripKind, out var existingLockTimeout)
                        && existingLockTimeout > DateTime.UtcNow)
                    {
                        return null;
                    }

                    await localStorage.SetItemAsync(lockKey, lockValue);
                    await Task.Delay(50); // Small delay to ensure the lock is applied before verification

                    locked = await localStorage.GetItemAsync<string>(lockKey);
                    // The read-back catches a concurrent writer: if two callers write within the
                    // delay, only the one whose id is still stored gets the lock.
                    if (string.IsNullOrEmpty(locked) || !locked.StartsWith(lockId))
                        return null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error acquiring cache lock: " + ex.Message);
                    return null;
                }
                return new LocalStorageLock(localStorage, lockKey, lockId);
			}

			/// <summary>
			/// Repeat disposals do nothing. Release errors are logged and swallowed, so disposal
			/// itself does not throw.
			/// </summary>
			public async ValueTask DisposeAsync()
			{
                if (disposed)
                    return;

				await ReleaseLockInternalAsync();
                disposed = true;
			}

			private async Task ReleaseLockInternalAsync()
			{
				try
				{
					var currentLock = await localStorage.GetItemAsync<string>(lockKey);
					// If the lock expired and another caller took it, that caller's entry is left
					// in place.
					if (!string.IsNullOrEmpty(currentLock) && currentLock.StartsWith(lockId))
					{
						await localStorage.RemoveItemAsync(lockKey);
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine($"Error releasing cache lock '{lockId}' for key '{lockKey}': " + ex.Message);
				}
			}
		}
	}
}
