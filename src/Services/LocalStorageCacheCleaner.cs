/*
 * Maintains browser local storage entries in three ways: a full clear, a periodic sweep of expired
 * cached items, and removal of keys by prefix. Every operation first takes the shared lock from
 * ICacheLockService and silently returns if it is not granted, with no retry. The sweep is skipped
 * while the completion stamp under LastClearCompletedKey is less than 60 minutes old. During the
 * sweep an in-progress stamp is written and then removed in a finally block. Storage errors are
 * written to the console rather than thrown, so callers never see a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Blazored.LocalStorage;

using CalnoLix.WebUI.Services.Decorators;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services
{
    public class LocalStorageCacheCleaner : ICacheCleaner
    {
        private readonly ILocalStorageService localStorage;
        private readonly ICacheLockService cacheLockService;


        /// <summary>
        /// Sets the sweep interval through CleanInterval: a completed sweep suppresses further
        /// sweeps for 60 minutes.
        /// </summary>
        public const int MaxCacheLifetimeInMinutes = 60;
        private static TimeSpan CleanInterval => TimeSpan.FromMinutes(MaxCacheLifetimeInMinutes);

        /// <summary>
        /// Both stamp keys sit in the same storage as the cached items, so the sweep also visits
        /// them; they hold plain strings, not cached items.
        /// </summary>
        public const string LastClearCompletedKey = "CacheCleanLastCompleted";
        public const string IsCleaningInProgressKey = "CacheCleanInProgress";

        public LocalStorageCacheCleaner(ILocalStorageService localStorage, ICacheLockService cacheLockService)
        {
            this.localStorage = localStorage;
            this.cacheLockService = cacheLockService;
        }

		/// <summary>
		/// ClearAsync removes every key, including both stamps and the lock entry itself. The next
		/// sweep therefore runs at once, and releasing the lock then finds no entry to delete.
		/// </summary>
		public async Task ClearCacheAsync()
		{
            //it is ok to wait 30 seconds if something is already happening with the cache, but do not hang
            DateTime lockTimeout = DateTime.UtcNow.AddSeconds(30);
			await using var cacheLock = await cacheLockService.TryAcquireLockAsync(lockTimeout);
			// No retry: if another holder has an unexpired lock, the clear is dropped.
			if (cacheLock is null)
				return;

			await localStorage.ClearAsync();
		}

		public async Task CleanOutdatedCacheAsync()
        {
            // Runs before taking the lock, so the common case of a recent sweep never touches the
            // lock entry.
            if (await ShouldSkipCleaningAsync())
                return;

            // A short lock expiry, so a caller that stops mid-sweep blocks others for at most five
            // seconds.
            DateTime lockTimeout = DateTime.UtcNow.AddSeconds(5);
            await using var cacheLock = await cacheLockService.TryAcquireLockAsync(lockTimeout);
            if (cacheLock is null)
                return;

            // Rechecks under the lock, because another tab may have finished a sweep since the
            // first check. The in-progress stamp also covers a sweep that outlived its five-second
            // lock.
            if (await IsCleaningInProgressAsync() || await ShouldSkipCleaningAsync())
                return;

            await PerformCleaningAsync();
        }

        /// <summary>
        /// Returns true if cleaning should be skipped (already done recently).
        /// Returns false if we should proceed with cleaning.
        /// </summary>
        private async Task<bool> ShouldSkipCleaningAsync()
        {
            // A missing or unparsable stamp leaves this null, so the method returns false and the
            // sweep proceeds. For example, a stamp at 10:00 checked at 10:59 is 59 minutes old and
            // is skipped, while at 11:00 the sweep runs.
            DateTime? lastClearCompleted = null;
            try
            {
                var lastClearCompletedString = await localStorage.GetItemAsync<string>(LastClearCompletedKey);
                if (!string.IsNullOrEmpty(lastClearCompletedString) && DateTime.TryParse(lastClearCompletedString, out var parsedDate))
                {
                    lastClearCompleted = parsedDate;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error reading CacheCleanLastCompleted: " + ex.Message);
                return false;
            }

            return lastClearCompleted.HasValue && DateTime.UtcNow - lastClearCompleted.Value < CleanInterval;
        }

        /// <summary>
        /// Returns true if is cleaning is in progress.
        /// Returns false if we should continue and try to clean the cache
        /// </summary>
        private async Task<bool> IsCleaningInProgressAsync()
        {
            // The in-progress stamp counts only while it is under five minutes old. A stamp at
            // 10:00 blocks the sweep at 10:04 but not at 10:05, so a tab that died mid-sweep
            // cannot block sweeps forever.
            try
            {
                var cleaningInProgressString = await localStorage.GetItemAsync<string>(IsCleaningInProgressKey);
                if (!String.IsNullOrEmpty(cleaningInProgressString) && DateTime.TryParse(cleaningInProgressString, out var parsedDate)
                    && DateTime.UtcNow - parsedDate < TimeSpan.FromMinutes(5))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error reading CacheCleanInProgress: " + ex.Message);
                return false;
            }
        }

        private async Task PerformCleaningAsync()
        {
            try
            {
                // Written before the keys are scanned. The finally block removes it on every exit
                // path, including the early return when the keys cannot be read.
                await localStorage.SetItemAsync(IsCleaningInProgressKey, DateTime.UtcNow.ToString("g"));

                // The keys are copied into a list first, so removing items inside the loop does
                // not change the sequence being enumerated.
                var keys = new List<string>();
                try
                {
                    var allKeys = await localStorage.KeysAsync();
                    keys.AddRange(allKeys);
                }
                catch (Exception ex)
                {
                    await Console.Error.WriteLineAsync("Error getting keys for cache cleaning: " + ex.Message);
                    // Returns without writing the completion stamp, so the next call tries the
                    // sweep again.
                    return;
                }

                foreach (var key in keys)
                {
                    await RemoveExpiredItemAsync(key);
                }

                try
                {
                    // The "g" format drops seconds, so the stored stamp is truncated to the
                    // minute.
                    await localStorage.SetItemAsync(LastClearCompletedKey, DateTime.UtcNow.ToString("g"));
                }
                catch (Exception ex)
                {
                    await Console.Error.WriteLineAsync("Error setting CacheCleanLastCompleted: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                await Console.Error.WriteLineAsync("Error during cache cleaning: " + ex.Message);
            }
            finally
            {
                try
                {
                    await localStorage.RemoveItemAsync(IsCleaningInProgressKey);
                }
                catch (Exception ex)
                {
                    await Console.Error.WriteLineAsync("Error removing CacheCleanInProgress: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads each key as a cached item. Only items with a non-null Value whose Expiry is at or
        /// before the current UTC time are deleted; all other keys stay.
        /// </summary>
        private async Task RemoveExpiredItemAsync(string key)
        {
            try
            {
                CachedItem<object>? item;
                try
                {
                    item = await localStorage.GetItemAsync<CachedItem<object>>(key);
                }
                catch (JsonException)
                {
                    // Skip cleanup items as they don't parse properly and aren't actually cached responses.
                    return;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine($"Error reading item {key} for expiry check: " + ex.Message);
                    return;
                }

                if (item is not null && item.Value is not null && item.Expiry <= DateTime.UtcNow)
                {
                    await localStorage.RemoveItemAsync(key);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error removing expired item {key}: " + ex.Message);
            }
        }


        /// <summary>
        /// A blank prefix does nothing; otherwise the call is passed on as a one-element
        /// collection.
        /// </summary>
        public async Task ResetAllStartingWithAsync(string prefix)
        {
            if(string.IsNullOrWhiteSpace(prefix))
                return;

            await ResetAllStartingWithAnyAsync([prefix]);
		}

		public async Task ResetAllStartingWithAnyAsync(IReadOnlyCollection<string> prefixes)
		{
			if(prefixes == null || prefixes.Count == 0)
				return;

			// Blank entries are dropped and duplicates are removed by ordinal comparison; for
			// example, ["a", " ", "a", "b"] becomes ["a", "b"].
			var effectivePrefixes = prefixes
				.Where(prefix => !string.IsNullOrWhiteSpace(prefix))
				.Distinct(StringComparer.Ordinal)
				.ToArray();

			if(effectivePrefixes.Length == 0)
				return;

			DateTime lockTimeout = DateTime.UtcNow.AddSeconds(30);
			await using var cacheLock = await cacheLockService.TryAcquireLockAsync(lockTimeout);
			if(cacheLock is null)
				return;

			var keys = new List<string>();
			try
			{
				foreach(var key in await localStorage.KeysAsync())
				{
					// Matching is ordinal and case-sensitive, so the prefix "player_" matches
					// "player_12" but not "Player_12".
					if(!string.IsNullOrEmpty(key) && effectivePrefixes.Any(prefix => key.StartsWith(prefix, StringComparison.Ordinal)))
						keys.Add(key);
				}
			}
			catch(Exception exception)
			{
				await Console.Error.WriteLineAsync("Error getting keys for cache prefixes: " + exception.Message);
				return;
			}

			// A failed removal is logged, and the loop moves on to the remaining keys.
			foreach(var key in keys)
			{
				try
				{
					await localStorage.RemoveItemAsync(key);
				}
				catch(Exception exception)
				{
					await Console.Error.WriteLineAsync($"Error removing cache item {key}: " + exception.Message);
				}
			}
		}
	}
}
