/*
 * Asynchronous handler for IQuery types, with an optional forced refresh and an optional
 * cancellation token.
 */
using CalnoLix.Models.Queries;

namespace CalnoLix.WebUI.Services.Interfaces;

public interface IBrowserQueryHandler<in TQuery, TResponse> where TQuery : IQuery
{
    Task<TResponse> Handle(TQuery query, bool forceRefresh = false, CancellationToken? token = null);
}
