namespace CalnoLix.Models;

public enum CustomTopRatingTemplate
{
}
