namespace CalnoLix.Models.DTOs.Base;

public class DataByCountryDto
{
}
