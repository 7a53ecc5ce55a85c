/*
 * Sends cache administration requests as JSON POSTs to named server functions and turns the
 * replies into DTOs or exceptions. Each public method names one function. It delegates to
 * PostForJsonAsync when it expects a body, or to PostForStatusAsync when only success matters.
 * Both post to "api/{name}" relative to the HttpClient's base address with case-insensitive
 * serializer options. Both dispose the response afterwards and pass it through EnsureSuccessAsync,
 * which throws InvalidOperationException for any non-success status.
 */
using System.Net.Http.Json;
using CalnoLix.Models.Cache;
using CalnoLix.Models.Serialization;

namespace CalnoLix.WebUI.Services;

public sealed class CosmosCacheAdminApiClient
{
    private readonly HttpClient httpClient;

    public CosmosCacheAdminApiClient(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    public Task<CosmosCachePartitionsResponseDto> SelectPartitionsAsync(
        string containerId,
        CosmosCacheEntryFiltersDto? filters = null,
        CancellationToken token = default)
    {
        // A null filter argument is replaced with an empty filter object, so the request always
        // carries a Filters value.
        return PostForJsonAsync<CosmosCachePartitionsRequestDto, CosmosCachePartitionsResponseDto>(
            "select_cosmos_cache_partitions",
            new CosmosCachePartitionsRequestDto
            {
                ContainerId = containerId,
                Filters = filters ?? new CosmosCacheEntryFiltersDto()
            },
            token);
    }

    public Task<CosmosCacheEntriesResponseDto> SelectEntriesAsync(CosmosCacheEntriesRequestDto request, CancellationToken token = default)
    {
        return PostForJsonAsync<CosmosCacheEntriesRequestDto, CosmosCacheEntriesResponseDto>(
            "select_cosmos_cache_entries",
            request,
            token);
    }

    public Task<CosmosCacheEntryDetailsDto> GetEntryAsync(CosmosCacheEntryRequestDto request, CancellationToken token = default)
    {
        return PostForJsonAsync<CosmosCacheEntryRequestDto, CosmosCacheEntryDetailsDto>(
            "get_cosmos_cache_entry",
            request,
            token);
    }

    public Task UpdateEntryAsync(UpdateCosmosCacheEntryRequestDto request, CancellationToken token = default)
    {
        return PostForStatusAsync(
            "update_cosmos_cache_entry",
            request,
            token);
    }

    public Task DeleteEntryAsync(CosmosCacheEntryRequestDto request, CancellationToken token = default)
    {
        return PostForStatusAsync(
            "delete_cosmos_cache_entry",
            request,
            token);
    }

    public Task DeletePartitionAsync(DeleteCosmosCachePartitionRequestDto request, CancellationToken token = default)
    {
        return PostForStatusAsync(
            "delete_cosmos_cache_partition",
            request,
            token);
    }

    private async Task<TResponse> PostForJsonAsync<TRequest, TResponse>(string functionName, TRequest request, CancellationToken token)
    {
        using var response = await httpClient.PostAsJsonAsync($"api/{functionName}", request, JsonSerializationOptions.CaseInsensitive, token);
        // ReadResponseAsync reads the body before the using declaration disposes the response at
        // the end of this method.
        return await ReadResponseAsync<TResponse>(response, token);
    }

    private async Task PostForStatusAsync<TRequest>(string functionName, TRequest request, CancellationToken token)
    {
        using var response = await httpClient.PostAsJsonAsync($"api/{functionName}", request, JsonSerializationOptions.CaseInsensitive, token);
        await EnsureSuccessAsync(response, token);
    }

    private async Task<TResponse> ReadResponseAsync<TResponse>(HttpResponseMessage response, CancellationToken token)
    {
        await EnsureSuccessAsync(response, token);

        var result = await response.Content.ReadFromJsonAsync<TResponse>(JsonSerializationOptions.CaseInsensitive, token);
        // A body holding JSON null deserializes to null and becomes an InvalidOperationException
        // whose message says the server returned an empty response, so callers never receive null.
        if (result is null)
        {
            throw new InvalidOperationException("Сервер вернул пустой ответ.");
        }

        return result;
    }

    private async Task EnsureSuccessAsync(HttpResponseMessage response, CancellationToken token)
    {
        if (response.IsSuccessStatusCode)
        {
            return;
        }

        // The body text becomes the error message, so details sent by the server reach the caller.
        var message = await response.Content.ReadAsStringAsync(token);
        // When the body is blank the reason phrase is used instead, for example "Not Found" for a
        // 404 with no body.
        throw new InvalidOperationException(string.IsNullOrWhiteSpace(message) ? response.ReasonPhrase : message);
    }
}
