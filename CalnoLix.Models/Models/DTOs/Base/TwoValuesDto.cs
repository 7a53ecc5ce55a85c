namespace CalnoLix.Models.DTOs.Base;

public class TwoValuesDto<T1, T2>
{
}
