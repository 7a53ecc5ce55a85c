/*
 * A scheduler view supplies label strings, Next and Prev dates, a start and end date, its own
 * rendered markup, and asynchronous handling of appointment moves.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.Scheduler;

public interface ISchedulerView
{
    string Icon { get; }
    string Title { get; }
    string Text { get; }

    DateTime Next();
    DateTime Prev();

    RenderFragment Render();

    DateTime StartDate { get; }

    DateTime EndDate { get; }

    Task OnAppointmentMove(SchedulerAppointmentMoveEventArgs data);
}
