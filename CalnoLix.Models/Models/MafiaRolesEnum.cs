namespace CalnoLix.Models;

public enum MafiaRolesEnum
{
}
