using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Common;

public partial class HorizontalStatComparisonComponent<TNumber> : BaseStatComparisonComponent<TNumber>
    where TNumber : struct, IConvertible, IComparable, IComparable<TNumber>, IEquatable<TNumber>
{
}
