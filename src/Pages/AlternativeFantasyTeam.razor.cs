/*
 * Renders a fantasy-team page by building its render tree by hand in code. On initialization it
 * fills three lists from the test-data generators and then clears the loading flag.
 * BuildRenderTree then swaps a centered spinner for the full layout: a resource bar, a stats
 * sidebar, a center column drawn by three helper methods, and a card and artifact panel. Header
 * and stat values come from fixed property initializers. Each click callback routes back to a
 * handler on this page that writes a line to the console.
 */
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.FantasyLeague;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// The page overrides BuildRenderTree without calling the base version, so everything it outputs is
/// defined in this class.
/// </summary>
[Route("/fantasy-alt")]
public class AlternativeFantasyTeamPage : BaseViewPage
    {
        /// <summary>
        /// Attribute name added with no value to every element this page opens, and also written
        /// literally inside each static markup string. Stylesheet rules isolated by this attribute
        /// only reach elements that carry it, so the constant and those literals must change
        /// together.
        /// </summary>
        private const string ScopeId = "b-h4mgxmy49i";

        /// <summary>
        /// SVG path markup handed to MudIcon as its Icon parameter for the assign control; the next
        /// constant plays the same role for the ready button.
        /// </summary>
        private const string AssignIconPath = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
        private const string ReadyIconPath = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>";

        /// <summary>
        /// These values feed the resource bar, the left sidebar and the countdown, and nothing in
        /// this page changes them after construction.
        /// </summary>
        protected string TeamName { get; set; } = "SHADOW-BOSS_77";
        protected string OwnerTitle { get; set; } = "MASTER STRATEGIST, Lv. 35";
        protected int Coins { get; set; } = 4520;
        protected int Crystals { get; set; } = 385;
        protected int WinsAsMafia { get; set; } = 15;
        protected int WinrateAsMafia { get; set; } = 67;
        protected int OverallWinrate { get; set; } = 67;
        protected int TotalScore { get; set; } = 12500;
        protected int GlobalRank { get; set; } = 127;
        protected string RosterLockCountdown { get; set; } = "04:35:17";

        /// <summary>
        /// Null until OnInitializedAsync assigns them. The render helpers check for null before
        /// indexing, and the sidebar panel receives them as they are.
        /// </summary>
        protected List<PlayerFantasyCard>? PlayerCards { get; set; }
        protected List<CoachCard>? Coaches { get; set; }
        protected List<FantasyLeagueArtifactDto>? Artifacts { get; set; }

        /// <summary>
        /// Starts true, so any render that happens before initialization finishes shows only the
        /// spinner.
        /// </summary>
        protected bool IsLoading { get; set; } = true;

        protected void HandleShopClick()
        {
            Console.WriteLine("Shop button clicked");
        }

        protected void HandleCardClick(PlayerFantasyCard card)
        {
            Console.WriteLine($"Card clicked: {card.PlayerInfo.Name} (Rank: {card.Rank})");
        }

        protected void HandleCoachClick(CoachCard coach)
        {
            Console.WriteLine($"Coach clicked: {coach.Name} - {coach.Role} (Level {coach.Level})");
        }

        protected void HandleAssignRelayerClick()
        {
            Console.WriteLine("Assign Relayer button clicked");
        }

        protected void HandleReadyForTournamentClick()
        {
            Console.WriteLine("Ready For Tournament button clicked");
        }

        protected void HandleSidebarCardClick(PlayerFantasyCard card)
        {
            Console.WriteLine($"Sidebar card clicked: {card.PlayerInfo.Name} (Rank: {card.Rank})");
        }

        protected void HandleSidebarArtifactClick(FantasyLeagueArtifactDto artifact)
        {
            Console.WriteLine($"Sidebar artifact clicked: {artifact.ArtifactName} (Points: {artifact.Points})");
        }

        /// <summary>
        /// Awaits base initialization first, then loads the lists. The finally block clears
        /// IsLoading even if a generator throws, so the page leaves the spinner state while the
        /// exception still propagates.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            try
            {
                // Each assignment replaces the list outright; nothing is merged with earlier
                // contents.
                PlayerCards = TestData.AlternativeFantasyTestData.GenerateTestPlayerCards();
                Coaches = TestData.AlternativeFantasyTestData.GenerateTestCoaches();
                Artifacts = TestData.AlternativeFantasyTestData.GenerateTestArtifacts();
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Blazor diffs render trees by sequence number, so each number is fixed to its code
        /// location. This method uses 0–32, 47, 74 and 99–104, and the helpers use 33–46, 48–73 and
        /// 75–98. New frames need numbers not used anywhere else in this tree.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // The title text is passed as a ChildContent fragment whose builder continues the
            // numbering at 2.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "Alternative Fantasy Team | Mafia Fantasy League");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "alternative-fantasy-root");
            // AddAttribute with only a name appends a boolean attribute, which marks the root with
            // the scope attribute.
            builder.AddAttribute(6, ScopeId);

            if (IsLoading)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "d-flex justify-center align-center");
                builder.AddAttribute(9, "style", "height: 100vh;");
                builder.AddAttribute(10, ScopeId);
                builder.OpenComponent<MudProgressCircular>(11);
                builder.AddComponentParameter(12, "Indeterminate", true);
                builder.AddComponentParameter(13, "Size", Size.Large);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<TeamResourceBarComponent>(14);
                builder.AddComponentParameter(15, "TeamName", TeamName);
                builder.AddComponentParameter(16, "OwnerTitle", OwnerTitle);
                builder.AddComponentParameter(17, "Coins", Coins);
                builder.AddComponentParameter(18, "Crystals", Crystals);
                // The factory wraps the parameterless handler with this page as receiver, so the
                // child component can invoke it as an EventCallback.
                builder.AddComponentParameter(19, "OnShopClick", EventCallback.Factory.Create(this, HandleShopClick));
                builder.CloseComponent();

                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "main-layout-container");
                builder.AddAttribute(22, ScopeId);

                builder.OpenComponent<LeftSidebarComponent>(23);
                builder.AddComponentParameter(24, "WinsAsMafia", WinsAsMafia);
                builder.AddComponentParameter(25, "WinrateAsMafia", WinrateAsMafia);
                builder.AddComponentParameter(26, "OverallWinrate", OverallWinrate);
                builder.AddComponentParameter(27, "TotalScore", TotalScore);
                builder.AddComponentParameter(28, "GlobalRank", GlobalRank);
                builder.CloseComponent();
                builder.AddMarkupContent(29, "\n\n            ");

                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "center-content-area");
                builder.AddAttribute(32, ScopeId);

                // The three helpers append straight into the open center-content-area div, so each
                // must close every element it opens before returning, or later frames nest in the
                // wrong parent.
                RenderSquadSection(builder);
                builder.AddMarkupContent(47, "\n                \n                ");
                RenderCoachesSection(builder);
                builder.AddMarkupContent(74, "\n                \n                ");
                RenderCountdownSection(builder);

                builder.CloseElement();
                builder.AddMarkupContent(99, "\n\n            ");

                builder.OpenComponent<SidebarPanelComponent>(100);
                // The sidebar gets the whole lists, not just the first four cards shown in the
                // squad row.
                builder.AddComponentParameter(101, "AvailableCards", PlayerCards);
                builder.AddComponentParameter(102, "AvailableArtifacts", Artifacts);
                builder.AddComponentParameter(103, "OnCardClick", EventCallback.Factory.Create<PlayerFantasyCard>(this, HandleSidebarCardClick));
                builder.AddComponentParameter(104, "OnArtifactClick", EventCallback.Factory.Create<FantasyLeagueArtifactDto>(this, HandleSidebarArtifactClick));
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private void RenderSquadSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "squad-section fade-in-up");
            builder.AddAttribute(35, ScopeId);
            // Static header inserted as raw HTML; it carries the scope attribute literally because
            // raw markup does not pass through AddAttribute.
            builder.AddMarkupContent(36, "<div class=\"section-header-container\" b-h4mgxmy49i><h2 class=\"section-header-alt\" b-h4mgxmy49i><span class=\"rank-symbol legendary\" b-h4mgxmy49i>⭐</span>\n                            CURRENT SQUAD\n                            <span class=\"rank-symbol legendary\" b-h4mgxmy49i>⭐</span></h2></div>\n                    \n                    ");

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "player-cards-row");
            builder.AddAttribute(39, ScopeId);

            if (PlayerCards != null)
            {
                // Shows at most four cards: with six cards indices 0–3 render, with two only 0–1,
                // and an empty list leaves an empty row. Every iteration reuses sequence numbers
                // 40–46, and the diff tells the repeated frames apart by their order.
                for (int index = 0; index < Math.Min(4, PlayerCards.Count); index++)
                {
                    var card = PlayerCards[index];
                    // Only the first card is paired with an artifact, the first one in Artifacts.
                    // A null or empty Artifacts list yields null, and so does every later card.
                    var artifact = index == 0 ? Artifacts?.FirstOrDefault() : null;

                    builder.OpenElement(40, "div");
                    builder.AddAttribute(41, "class", "player-card-wrapper");
                    builder.AddAttribute(42, ScopeId);
                    builder.OpenComponent<MafiaStylePlayerCardComponent>(43);
                    builder.AddComponentParameter(44, "PlayerCard", card);
                    builder.AddComponentParameter(45, "Artifact", artifact);
                    builder.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create<PlayerFantasyCard>(this, HandleCardClick));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderCoachesSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "coaches-section fade-in-up");
            builder.AddAttribute(50, ScopeId);
            builder.AddMarkupContent(51, "<div class=\"section-header-container\" b-h4mgxmy49i><h3 class=\"section-header-alt coaches-header\" b-h4mgxmy49i>ТРЕНЕРСКИЙ ШТАБ</h3></div>\n                    \n                    ");

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "coaches-row");
            builder.AddAttribute(54, ScopeId);

            // Up to two coaches render. With none, the row still ends with the assign control
            // below.
            if (Coaches != null && Coaches.Count > 0)
            {
                for (int index = 0; index < Math.Min(2, Coaches.Count); index++)
                {
                    var coach = Coaches[index];

                    builder.OpenElement(55, "div");
                    builder.AddAttribute(56, "class", "coach-card-wrapper");
                    builder.AddAttribute(57, ScopeId);
                    builder.OpenComponent<CoachCardComponent>(58);
                    builder.AddComponentParameter(59, "Coach", coach);
                    builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<CoachCard>(this, HandleCoachClick));
                    // Every coach card is passed false here, because the page keeps no selection
                    // state.
                    builder.AddComponentParameter(61, "IsSelected", false);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }

            // The assign control is built inside coaches-row after the coach cards, as a div with
            // an onclick callback rather than a button element.
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "assign-relayer-wrapper");
            builder.AddAttribute(64, ScopeId);
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "assign-relayer-button");
            // The MouseEventArgs overload lets a parameterless handler be attached; the event
            // arguments are dropped.
            builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleAssignRelayerClick));
            builder.AddAttribute(68, ScopeId);
            builder.OpenComponent<MudIcon>(69);
            builder.AddComponentParameter(70, "Icon", AssignIconPath);
            builder.AddComponentParameter(71, "Class", "assign-icon");
            builder.CloseComponent();
            builder.AddMarkupContent(72, "\n                                ");
            builder.AddMarkupContent(73, "<span class=\"assign-text\" b-h4mgxmy49i>ASSIGN RELAYER</span>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderCountdownSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "countdown-section fade-in-up");
            builder.AddAttribute(77, ScopeId);

            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "countdown-timer glow-effect");
            builder.AddAttribute(80, ScopeId);
            builder.AddMarkupContent(81, "<div class=\"countdown-label\" b-h4mgxmy49i>ROSTER UNLOCKED! LOCKS IN :</div>\n                        ");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "countdown-value");
            builder.AddAttribute(84, ScopeId);
            // AddContent writes the countdown as encoded text, unlike the AddMarkupContent
            // strings, which go in as raw HTML. The value is the fixed string from the property,
            // and nothing here updates it over time.
            builder.AddContent(85, RosterLockCountdown);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(86, "\n                    \n                    ");

            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "ready-button-wrapper");
            builder.AddAttribute(89, ScopeId);
            builder.OpenElement(90, "button");
            builder.AddAttribute(91, "class", "ready-for-tournament-button");
            // Same wrapping as the assign control, but the target here is a real button element.
            builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleReadyForTournamentClick));
            builder.AddAttribute(93, ScopeId);
            builder.OpenComponent<MudIcon>(94);
            builder.AddComponentParameter(95, "Icon", ReadyIconPath);
            builder.AddComponentParameter(96, "Class", "ready-icon");
            builder.CloseComponent();
            builder.AddMarkupContent(97, "\n                            ");
            builder.AddMarkupContent(98, "<span class=\"ready-text\" b-h4mgxmy49i>READY FOR TOURNAMENT</span>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
