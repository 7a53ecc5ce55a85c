namespace CalnoLix.Models.DTOs.Base;

/// <summary>
/// An organisation's games counted by city and by country.
/// </summary>
public class MafiaOrgStatisticsDto
{
    public List<DataByCityDto<int>> GamesByCities { get; set; } = new();

    public List<DataByCountryDto> GamesByCountries { get; set; } = new();
}
