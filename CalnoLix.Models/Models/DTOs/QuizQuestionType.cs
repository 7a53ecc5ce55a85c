namespace CalnoLix.Models.DTOs;

public enum QuizQuestionType
{
    /// <summary>Choose among fixed options.</summary>
    FixedOptions,

    /// <summary>Pick one player or tournament for each placeholder.</summary>
    PlaceholderOneChoice,

    TextInput,

    NumberInput,

    /// <summary>Opinion poll with no correct answer.</summary>
    Poll
}
