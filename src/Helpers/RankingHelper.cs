namespace CalnoLix.WebUI.Helpers;

public static class RankingHelper
{
    public class RankPrincipleLine
    {
        public string Id { get; set; } = string.Empty;

        public string Text { get; set; } = string.Empty;
    }
}
