/*
 * Names five sort keys for a games list, and Date is the default zero value.
 */
namespace CalnoLix.WebUI.Components.Common;

public enum GameSortField
{
    Date,
    Player1Add,
    Player2Add,
    TotalAdd,
    Result
}
