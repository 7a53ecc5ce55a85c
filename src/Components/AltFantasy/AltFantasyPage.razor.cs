/*
 * Maps the /fantasy/alt route to a component with no rendering of its own.
 */
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.AltFantasy;

[Route("/fantasy/alt")]
public class AltFantasyPage : Microsoft.AspNetCore.Components.ComponentBase
{
}
