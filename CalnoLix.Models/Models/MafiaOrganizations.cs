namespace CalnoLix.Models;

public enum MafiaOrganizations
{
}
