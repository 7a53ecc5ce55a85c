/*
 * Three ways to label bar data, and Count is the default zero value.
 */
namespace CalnoLix.WebUI.Components.Shared;

public enum CategoryBarDataLabelMode
{
    Count,
    PercentageOfTotal,
    CountAndPercentageOfTotal
}
