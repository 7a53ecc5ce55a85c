namespace CalnoLix.Models.DTOs.Fantasy;

public enum FantasyArtifactTypes
{
}
