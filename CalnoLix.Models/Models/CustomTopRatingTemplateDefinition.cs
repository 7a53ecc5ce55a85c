namespace CalnoLix.Models;

public class CustomTopRatingTemplateDefinition
{
}
