/*
 * Exists only as a component type; its render method outputs nothing.
 */
namespace CalnoLix.WebUI
{
    public class _Imports : Microsoft.AspNetCore.Components.ComponentBase
    {
      protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
      {
      }
    }
}
