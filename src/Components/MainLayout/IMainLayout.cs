/*
 * Requires a User string that can be read and written.
 */
namespace CalnoLix.WebUI.Components.MainLayout;

public interface IMainLayout
{
    string User { get; set; }
}
