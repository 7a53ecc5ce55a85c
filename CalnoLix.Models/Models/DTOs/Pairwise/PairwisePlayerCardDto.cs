namespace CalnoLix.Models.DTOs.Pairwise;

public class PairwisePlayerCardDto
{
}
