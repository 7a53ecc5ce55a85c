namespace CalnoLix.Models;

public enum PlayerMetricTypeEnum
{
}
