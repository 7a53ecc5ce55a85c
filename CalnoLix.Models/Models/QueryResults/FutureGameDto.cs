namespace CalnoLix.Models.QueryResults;

public class FutureGameDto
{
}
