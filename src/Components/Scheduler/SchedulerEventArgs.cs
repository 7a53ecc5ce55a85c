using Microsoft.AspNetCore.Components;
using Radzen.Blazor;

namespace CalnoLix.WebUI.Components.Scheduler;

// The event types of MyScheduler: the pages name them without importing Radzen (whose type names
// clash with MudBlazor's), so MyScheduler hands these over, built from Radzen's own.

/// <summary>
/// Before a slot (a day in the year planner) renders: add CSS classes through Attributes.
/// </summary>
public class SchedulerSlotRenderEventArgs
{
    public DateTime Start { get; set; }

    public DateTime End { get; set; }

    /// <summary>
    /// The slot's attributes; Radzen renders what the handler puts here.
    /// </summary>
    public IDictionary<string, object> Attributes { get; set; } = new Dictionary<string, object>();

    public IEnumerable<AppointmentData> Appointments { get; set; } = [];

    public ISchedulerView? View { get; set; }
}

/// <summary>
/// Before an appointment renders: add CSS classes through Attributes.
/// </summary>
public class SchedulerAppointmentRenderEventArgs<TItem>
{
    public DateTime Start { get; set; }

    public DateTime End { get; set; }

    public TItem Data { get; set; } = default!;

    public IDictionary<string, object> Attributes { get; set; } = new Dictionary<string, object>();
}

/// <summary>
/// The user clicked an appointment.
/// </summary>
public class SchedulerAppointmentSelectEventArgs<TItem>
{
    public DateTime Start { get; set; }

    public DateTime End { get; set; }

    public TItem Data { get; set; } = default!;
}

/// <summary>
/// An appointment was dragged to another slot.
/// </summary>
public class SchedulerAppointmentMoveEventArgs
{
    public AppointmentData Appointment { get; set; } = default!;

    public TimeSpan TimeSpan { get; set; }

    public DateTime SlotDate { get; set; }
}

/// <summary>
/// Months counted from 0, as the year planner's StartMonth takes them.
/// </summary>
public enum Month
{
    January,
    February,
    March,
    April,
    May,
    June,
    July,
    August,
    September,
    October,
    November,
    December
}

/// <summary>
/// One of Radzen's scheduler views seen through the project's ISchedulerView.
/// </summary>
public sealed class SchedulerViewAdapter(Radzen.Blazor.ISchedulerView view) : ISchedulerView
{
    public string Icon => view.Icon;
    public string Title => view.Title;
    public string Text => view.Text;
    public DateTime Next() => view.Next();
    public DateTime Prev() => view.Prev();
    public RenderFragment Render() => view.Render();
    public DateTime StartDate => view.StartDate;
    public DateTime EndDate => view.EndDate;

    public Task OnAppointmentMove(SchedulerAppointmentMoveEventArgs data) =>
        view.OnAppointmentMove(new Radzen.SchedulerAppointmentMoveEventArgs
        {
            Appointment = data.Appointment,
            TimeSpan = data.TimeSpan,
            SlotDate = data.SlotDate
        });
}

/// <summary>
/// MyScheduler as its views see it: each view registers itself.
/// </summary>
public interface IMySchedulerOwner
{
    void RegisterView();
}
