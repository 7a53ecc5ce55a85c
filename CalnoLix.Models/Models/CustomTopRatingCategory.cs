namespace CalnoLix.Models;

public enum CustomTopRatingCategory
{
}
