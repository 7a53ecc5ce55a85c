/*
 * Registers the payment services in the dependency injection container. These are the Stripe and
 * WayForPay checkout flows, three fantasy-team registration flows, a mode-dependent set of
 * registration payment methods, and validated command handlers for starting and finalizing
 * checkouts and for creating manual payments. The parameterless overload and the four named
 * helpers all call the mode-taking AddPaymentServices. That method registers the flows and then
 * calls the private switch that picks the payment-method implementations. Command handlers are
 * registered separately through AddPaymentCommandHandlers, and three of them are wrapped in a
 * decorator that resolves ICacheCleaner from the container.
 */
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.DTOs.Payments;
using CalnoLix.Models.Validators;
using CalnoLix.WebUI.Services.Decorators;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.Payments;
using Microsoft.Extensions.DependencyInjection;

namespace CalnoLix.WebUI.Extensions;

public static class PaymentsServiceCollectionExtensions
{
    /// <summary>
    /// With no mode given, this uses WayForPayAndManualUsdt, not the Stripe-only set that the
    /// switch default falls back to.
    /// </summary>
    public static IServiceCollection AddPaymentServices(
        this IServiceCollection services)
    {
        return services.AddPaymentServices(
            FantasyTeamRegistrationPaymentMode.WayForPayAndManualUsdt);
    }

    /// <summary>
    /// Every registration here uses AddScoped, which appends a descriptor rather than replacing
    /// one. Calling this twice therefore registers each payment method twice, and an IEnumerable
    /// resolution would list each of them twice.
    /// </summary>
    public static IServiceCollection AddPaymentServices(
        this IServiceCollection services,
        FantasyTeamRegistrationPaymentMode fantasyTeamRegistrationPaymentMode)
    {
        services.AddScoped<IStripeCheckoutPaymentFlow, StripeCheckoutPaymentFlow>();
        services.AddScoped<IWayForPayPaymentFlow, WayForPayPaymentFlow>();
        // The three registration flows are registered by concrete type only, so consumers must
        // request the class itself rather than an interface.
        services.AddScoped<StripeFantasyTeamRegistrationPaymentFlow>();
        services.AddScoped<WayForPayFantasyTeamRegistrationPaymentFlow>();
        services.AddScoped<ManualFantasyTeamRegistrationPaymentFlow>();

        services.AddFantasyTeamRegistrationPaymentMethods(
            fantasyTeamRegistrationPaymentMode);

        return services;
    }

    public static IServiceCollection AddFantasyTeamRegistrationPaymentsStripeOnly(
        this IServiceCollection services)
    {
        return services.AddPaymentServices(
            FantasyTeamRegistrationPaymentMode.StripeOnly);
    }

    public static IServiceCollection AddFantasyTeamRegistrationPaymentsStripeAndAllManual(
        this IServiceCollection services)
    {
        return services.AddPaymentServices(
            FantasyTeamRegistrationPaymentMode.StripeAndManualAll);
    }

    public static IServiceCollection AddFantasyTeamRegistrationPaymentsStripeAndUsdtManual(
        this IServiceCollection services)
    {
        return services.AddPaymentServices(
            FantasyTeamRegistrationPaymentMode.StripeAndManualUsdt);
    }

    public static IServiceCollection AddFantasyTeamRegistrationPaymentsManualOnly(
        this IServiceCollection services)
    {
        return services.AddPaymentServices(
            FantasyTeamRegistrationPaymentMode.ManualAllOnly);
    }

    /// <summary>
    /// Each case registers one or two implementations under the same
    /// IFantasyTeamRegistrationPaymentMethod interface. Resolving IEnumerable of that interface
    /// yields all of them in registration order, while resolving a single instance yields the last
    /// one registered. For example, StripeAndManualUsdt enumerates Stripe then ManualUsdt, and a
    /// single resolve returns ManualUsdt.
    /// </summary>
    private static IServiceCollection AddFantasyTeamRegistrationPaymentMethods(
        this IServiceCollection services,
        FantasyTeamRegistrationPaymentMode fantasyTeamRegistrationPaymentMode)
    {
        switch (fantasyTeamRegistrationPaymentMode)
        {
            case FantasyTeamRegistrationPaymentMode.StripeOnly:
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    StripeFantasyTeamRegistrationPaymentMethod>();
                break;

            case FantasyTeamRegistrationPaymentMode.StripeAndManualAll:
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    StripeFantasyTeamRegistrationPaymentMethod>();
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    ManualAllFantasyTeamRegistrationPaymentMethod>();
                break;

            case FantasyTeamRegistrationPaymentMode.StripeAndManualUsdt:
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    StripeFantasyTeamRegistrationPaymentMethod>();
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    ManualUsdtFantasyTeamRegistrationPaymentMethod>();
                break;

            // This is the mode the parameterless AddPaymentServices overload selects.
            case FantasyTeamRegistrationPaymentMode.WayForPayAndManualUsdt:
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    WayForPayFantasyTeamRegistrationPaymentMethod>();
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    ManualUsdtFantasyTeamRegistrationPaymentMethod>();
                break;

            case FantasyTeamRegistrationPaymentMode.ManualAllOnly:
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    ManualAllFantasyTeamRegistrationPaymentMethod>();
                break;

            // Any value without its own case, including an integer cast to the enum, gets the
            // Stripe method alone.
            default:
                services.AddScoped<
                    IFantasyTeamRegistrationPaymentMethod,
                    StripeFantasyTeamRegistrationPaymentMethod>();
                break;
        }

        return services;
    }

    /// <summary>
    /// Registers five command types, each with its result DTO, its validator type and a string key.
    /// The two start commands get no decorator.
    /// </summary>
    public static IServiceCollection AddPaymentCommandHandlers(
        this IServiceCollection services)
    {
        services.RegisterUniversalValidatedCommandHandler<
            StartStripePaymentCommand,
            StartStripePaymentResultDto,
            StartStripePaymentCommandValidator>("payments_start_stripe_checkout");

        // The static factory captures nothing and receives the service provider and the inner
        // handler. GetRequiredService throws if ICacheCleaner has not been registered, so that
        // service must be added before this handler is resolved.
        services.RegisterUniversalValidatedCommandHandler<
            FinalizeStripePaymentCommand,
            FinalizeStripePaymentResultDto,
            FinalizeStripePaymentCommandValidator>(
            "payments_finalize_stripe_checkout",
            static (sp, handler) =>
                new FantasyTeamsCacheInvalidatingHandlerDecorator<
                    FinalizeStripePaymentCommand,
                    FinalizeStripePaymentResultDto>(
                    handler,
                    sp.GetRequiredService<ICacheCleaner>()));

        services.RegisterUniversalValidatedCommandHandler<
            StartWayForPayPaymentCommand,
            StartWayForPayPaymentResultDto,
            StartWayForPayPaymentCommandValidator>("payments_start_wayforpay_checkout");

        // Wrapped the same way as the Stripe finalize handler, so a completed WayForPay checkout
        // goes through the fantasy-team cache decorator.
        services.RegisterUniversalValidatedCommandHandler<
            FinalizeWayForPayPaymentCommand,
            FinalizeWayForPayPaymentResultDto,
            FinalizeWayForPayPaymentCommandValidator>(
            "payments_finalize_wayforpay_checkout",
            static (sp, handler) =>
                new FantasyTeamsCacheInvalidatingHandlerDecorator<
                    FinalizeWayForPayPaymentCommand,
                    FinalizeWayForPayPaymentResultDto>(
                    handler,
                    sp.GetRequiredService<ICacheCleaner>()));

        // Manual payment creation is the only non-finalize command that also gets the
        // cache-invalidating decorator.
        services.RegisterUniversalValidatedCommandHandler<
            CreateManualPaymentCommand,
            CreateManualPaymentResultDto,
            CreateManualPaymentCommandValidator>(
            "payments_create_manual_payment",
            static (sp, handler) =>
                new FantasyTeamsCacheInvalidatingHandlerDecorator<
                    CreateManualPaymentCommand,
                    CreateManualPaymentResultDto>(
                    handler,
                    sp.GetRequiredService<ICacheCleaner>()));

        return services;
    }
}
