namespace CalnoLix.Models.DTOs;

/// <summary>
/// A user's correction of where a game starts and ends in its video, or a report that the video
/// is the wrong one.
/// </summary>
public class MafiaGameNewTimecodesRequestDto
{
    public int GameVideoId { get; set; }

    /// <summary>
    /// E-mail of the user who sent the correction.
    /// </summary>
    public string? Author { get; set; }

    /// <summary>
    /// Start of the game in the video, in seconds.
    /// </summary>
    public int? NewTimecodeStart { get; set; }

    /// <summary>
    /// End of the game in the video, in seconds.
    /// </summary>
    public int? NewTimecodeEnd { get; set; }

    public bool? WrongVideo { get; set; }
}
