namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwisePollDto
{
}
