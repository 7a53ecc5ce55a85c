namespace CalnoLix.Models.DTOs.User;

public class UserDto
{
}
