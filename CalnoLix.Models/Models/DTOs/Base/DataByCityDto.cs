namespace CalnoLix.Models.DTOs.Base;

public class DataByCityDto<T>
{
}
