// The stand-in's community data: quiz leagues, questions and suggestions, pairwise polls and
// their votes, tier lists and each user's placements. Seeded under the community keys of seed.json.
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.DTOs.Quiz;
using CalnoLix.Models.DTOs.TierList;

namespace CalnoLix.Api;

public partial class Store
{
    public List<QuizLeagueRecord> QuizLeagues { get; set; } = new();

    public List<PairwisePollRecord> PairwisePolls { get; set; } = new();

    public List<TierListRecord> TierLists { get; set; } = new();

    public class QuizLeagueRecord
    {
        public QuizLeagueDto League { get; set; } = new();
        public List<QuizQuestionDto> Questions { get; set; } = new();
        public List<QuizSuggestedQuestionDto> Suggestions { get; set; } = new();
    }

    public class PairwisePollRecord
    {
        public PairwisePollDto Poll { get; set; } = new();
        /// <summary>The players of the pool, fixed when the poll is saved.</summary>
        public List<int> PlayerIds { get; set; } = new();
        public List<PairwiseVote> Votes { get; set; } = new();
        /// <summary>Players a user said they don't know: e-mail → ids.</summary>
        public Dictionary<string, List<int>> Unknown { get; set; } = new();
    }

    public class PairwiseVote
    {
        public string Email { get; set; } = string.Empty;
        public int WinnerPlayerId { get; set; }
        public int LoserPlayerId { get; set; }
        public DateTime AtUtc { get; set; }
    }

    public class TierListRecord
    {
        public TierListDto TierList { get; set; } = new();
        public List<TierListTierDto> Tiers { get; set; } = new();
        public List<int> PlayerIds { get; set; } = new();
        public List<TierListSession> Sessions { get; set; } = new();
    }

    /// <summary>One user's placements in a tier list; its id is the shared-link id.</summary>
    public class TierListSession
    {
        public int Id { get; set; }
        public string Email { get; set; } = string.Empty;
        public List<TierListPlacementDto> Placements { get; set; } = new();
    }
}
