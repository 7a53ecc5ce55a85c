/*
 * Registers browser-side query and command handlers as scoped services, each built by wrapping an
 * HTTP-backed handler in decorators. Query registrations resolve the inner handler and wrap it in
 * a local-storage cache whose prefix comes from CacheKeyPrefixResolver, then in logging,
 * optionally in validation, and finally in a lock. The pending variant adds a polling wrapper
 * outside the lock. Command registrations wrap the HTTP handler in validation, then logging, then
 * an optional caller-supplied decorator. The inner handler is registered under its concrete type,
 * so each interface factory can resolve it without resolving itself.
 */
using FluentValidation;
using CalnoLix.Models;
using CalnoLix.Models.Cache;
using CalnoLix.Models.Commands;
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Services.CommandHandlers;
using CalnoLix.WebUI.Services.Decorators;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.QueryHandlers;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace CalnoLix.WebUI.Extensions
{
    public static class UniversalBrowserHandlersRegistrationExtensions
    {
        /// <summary>
        /// A call through the interface enters the outermost layer first: the optional decorator,
        /// then logging, then validation, and last the HTTP handler for functionName.
        /// </summary>
        public static IServiceCollection RegisterUniversalValidatedCommandHandler<TCommand, TResponse, TValidator>(
            this IServiceCollection services,
            string functionName, 
            Func<IServiceProvider, IBrowserCommandHandler<TCommand, TResponse>, IBrowserCommandHandler<TCommand, TResponse>>? decorator = null)
            where TCommand : ICommand
            where TValidator : class, IValidator<TCommand>
        {
            // Registered under the interface so the factory below can resolve it.
            services.AddScoped<IValidator<TCommand>, TValidator>();
            // The concrete command handler is registered by its own type because the interface
            // factory depends on it.
            services.AddScoped(sp => new UniversalBrowserCommandHandler<TCommand, TResponse>(
                sp.GetRequiredService<HttpClient>(), functionName));

            services.AddScoped<IBrowserCommandHandler<TCommand, TResponse>>(sp =>
            {
                var baseHandler = sp.GetRequiredService<UniversalBrowserCommandHandler<TCommand, TResponse>>();
                var validator = sp.GetRequiredService<IValidator<TCommand>>();
                var snackbar = sp.GetRequiredService<ISnackbar>();

                IBrowserCommandHandler<TCommand, TResponse> handler = new ValidationBrowserCommandHandler<TCommand, TResponse>(baseHandler, validator, snackbar);
                handler = new LoggingBrowserCommandHandler<TCommand, TResponse>(handler, snackbar);
                
                // The decorator receives the provider and the logged chain, and whatever it
                // returns replaces that chain. A result that does not wrap the given handler drops
                // validation and logging.
                if (decorator != null)
                    handler = decorator(sp, handler);

                return handler;
            });

            return services;
        }

        /// <summary>
        /// Wraps a caller-supplied THandler instead of the universal HTTP handler, and takes the
        /// cache prefix from cacheKeyPrefix rather than from a function name.
        /// </summary>
        public static IServiceCollection RegisterCachedQueryHandler<THandler, TQuery, TResult>(
            this IServiceCollection services,
            string cacheKeyPrefix, TimeSpan cacheDuration)
            where THandler : class, IBrowserQueryHandler<TQuery, TResult>
            where TQuery : IQuery
        {
            // Registered as its concrete type so the factory gets the undecorated handler.
            // Resolving the interface there would return the decorated chain itself.
            services.AddScoped<THandler>();

            services.AddScoped<IBrowserQueryHandler<TQuery, TResult>>(sp =>
            {
                var inner = sp.GetRequiredService<THandler>();
                var localStorage = sp.GetRequiredService<Blazored.LocalStorage.ILocalStorageService>();
                var cacheCleaner = sp.GetRequiredService<ICacheCleaner>();

                // The prefix passes through CacheKeyPrefixResolver, while cacheDuration reaches
                // the caching layer unchanged.
                var prefix = CacheKeyPrefixResolver.Resolve(cacheKeyPrefix);

                var decorated = new CachingBrowserHandler<TQuery, TResult>(
                    inner, localStorage, cacheCleaner, prefix, cacheDuration);

                var snackbar = sp.GetRequiredService<ISnackbar>();

                var logged = new LoggingBrowserHandler<TQuery, TResult>(decorated, snackbar);

                // The lock is outermost, so it wraps the logging, the cache lookup and the inner
                // call.
                return new LockingBrowserQueryHandler<TQuery, TResult>(logged);
            });

            return services;
        }

        /// <summary>
        /// Builds the same chain as RegisterCachedQueryHandler around the universal HTTP handler.
        /// functionName serves as both the endpoint name and the cache prefix source.
        /// </summary>
        public static IServiceCollection RegisterUniversalCachedQueryHandler<TQuery, TResult>(
            this IServiceCollection services,
            TimeSpan cacheDuration, string functionName)
            where TQuery : IQuery
        {
            services.AddScoped(sp => CreateUniversalBrowserQueryHandler<TQuery, TResult>(sp, functionName));

            services.AddScoped<IBrowserQueryHandler<TQuery, TResult>>(sp =>
            {
                var inner = sp.GetRequiredService<UniversalBrowserQueryHandler<TQuery, TResult>>();
                var localStorage = sp.GetRequiredService<Blazored.LocalStorage.ILocalStorageService>();
                var cacheCleaner = sp.GetRequiredService<ICacheCleaner>();

                var prefix = CacheKeyPrefixResolver.Resolve(functionName);

                var decorated = new CachingBrowserHandler<TQuery, TResult>(
                    inner, localStorage, cacheCleaner, prefix, cacheDuration);

                var snackbar = sp.GetRequiredService<ISnackbar>();

                var logged = new LoggingBrowserHandler<TQuery, TResult>(decorated, snackbar);

                return new LockingBrowserQueryHandler<TQuery, TResult>(logged);
            });

            return services;
        }

        /// <summary>
        /// Registered only under IPendingBrowserQueryHandler, not IBrowserQueryHandler. The
        /// constraint requires TResult to have a parameterless constructor.
        /// </summary>
        public static IServiceCollection RegisterUniversalPendingCachedQueryHandler<TQuery, TResult>(
            this IServiceCollection services,
            TimeSpan cacheDuration, string functionName, int pollingInterval = 1000)
            where TQuery : PendingQuery
            where TResult : PendingQueryResult, new()
        {
            services.AddScoped(sp => CreateUniversalBrowserQueryHandler<TQuery, TResult>(sp, functionName));

            services.AddScoped<IPendingBrowserQueryHandler<TQuery, TResult>>(sp =>
            {
                var inner = sp.GetRequiredService<UniversalBrowserQueryHandler<TQuery, TResult>>();
                var localStorage = sp.GetRequiredService<Blazored.LocalStorage.ILocalStorageService>();
                var cacheCleaner = sp.GetRequiredService<ICacheCleaner>();

                var prefix = CacheKeyPrefixResolver.Resolve(functionName);

                var decorated = new CachingBrowserHandler<TQuery, TResult>(
                    inner, localStorage, cacheCleaner, prefix, cacheDuration);

                var snackbar = sp.GetRequiredService<ISnackbar>();

                var logged = new LoggingBrowserHandler<TQuery, TResult>(decorated, snackbar);

                // The polling wrapper sits outside the lock and receives pollingInterval
                // unchanged, 1000 by default.
                return new UniversalPendingBrowserQueryHandler<TQuery, TResult>(new LockingBrowserQueryHandler<TQuery, TResult>(logged), pollingInterval);
            });

            return services;
        }

        /// <summary>
        /// The chain is lock, validation, logging, caching, universal handler, so validation sits
        /// inside the lock but outside logging and caching.
        /// </summary>
        public static IServiceCollection RegisterUniversalValidatedQueryHandler<TQuery, TResult, TValidator>(this IServiceCollection services,
            TimeSpan cacheDuration, string functionName) where TQuery : IQuery where TValidator : class, IValidator<TQuery>
        {
            services.AddScoped<IValidator<TQuery>, TValidator>();

            services.AddScoped(sp => CreateUniversalBrowserQueryHandler<TQuery, TResult>(sp, functionName));

            services.AddScoped<IBrowserQueryHandler<TQuery, TResult>>(sp =>
            {
                var inner = sp.GetRequiredService<UniversalBrowserQueryHandler<TQuery, TResult>>();
                var localStorage = sp.GetRequiredService<Blazored.LocalStorage.ILocalStorageService>();
                var cacheCleaner = sp.GetRequiredService<ICacheCleaner>();

                var prefix = CacheKeyPrefixResolver.Resolve(functionName);

                var decorated = new CachingBrowserHandler<TQuery, TResult>(
                    inner, localStorage, cacheCleaner, prefix, cacheDuration);

                var snackbar = sp.GetRequiredService<ISnackbar>();

                var logged = new LoggingBrowserHandler<TQuery, TResult>(decorated, snackbar);

                var validator = sp.GetRequiredService<IValidator<TQuery>>();

                return new LockingBrowserQueryHandler<TQuery, TResult>(new ValidationBrowserQueryHandler<TQuery, TResult>(logged, validator));
            });

            return services;
        }

        /// <summary>
        /// Adds no caching, logging, locking or validation: the interface resolves straight to a
        /// new universal handler, and the concrete type is not registered.
        /// </summary>
        public static IServiceCollection RegisterUniversalQueryHandler<TQuery, TResult>(this IServiceCollection services, string functionName)
            where TQuery : IQuery
        {
            services.AddScoped<IBrowserQueryHandler<TQuery, TResult>>(sp => CreateUniversalBrowserQueryHandler<TQuery, TResult>(sp, functionName));
            return services;
        }

        /// <summary>
        /// Shared factory that combines the container's HttpClient with the function name. Callers
        /// register its result as scoped, so each scope gets its own instance.
        /// </summary>
        private static UniversalBrowserQueryHandler<TQuery, TResult> CreateUniversalBrowserQueryHandler<TQuery, TResult>(IServiceProvider serviceProvider, string functionName)
            where TQuery : IQuery
        {
            return new UniversalBrowserQueryHandler<TQuery, TResult>(serviceProvider.GetRequiredService<HttpClient>(), functionName);
        }
    }
}
