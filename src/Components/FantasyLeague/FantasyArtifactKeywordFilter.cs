/*
 * Six keyword values, visible only within this assembly because no access modifier is given.
 */
namespace CalnoLix.WebUI.Components.FantasyLeague;

enum FantasyArtifactKeywordFilter
{
    Red,
    Sheriff,
    Black,
    Don,
    Pu,
    Rainbow
}
