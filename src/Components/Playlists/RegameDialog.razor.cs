/*
 * Dialog that collects a table, day and game number and closes with them as a RegameDialogResult,
 * or is cancelled.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Playlists
{
    public partial class RegameDialog
    {
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }

        private int? tableNumber;
        private int? dayNumber;
        private byte? gameNumber;

        private void Submit()
        {
            // The dialog closes only when all three numbers are entered; otherwise Submit returns
            // and the dialog stays open.
            if (tableNumber.HasValue && dayNumber.HasValue && gameNumber.HasValue)
            {
                MudDialog.Close(DialogResult.Ok(new RegameDialogResult()
                {
                    TableNumber = tableNumber.Value,
                    DayNumber = dayNumber.Value,
                    GameNumber = gameNumber.Value
                }));
            }
        }

        void Cancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>
        /// Result passed back through DialogResult.Ok, with the nullable inputs unwrapped to plain
        /// values.
        /// </summary>
        public class RegameDialogResult
        {
            public int TableNumber { get; set; }
            public int DayNumber { get; set; }
            public byte GameNumber { get; set; }
        }
    }
}
