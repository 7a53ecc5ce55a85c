/*
 * Builds a premium subscription dialog in code: a header, current features from
 * PremiumSubscriptionFeatureCatalog split into two columns, planned features, four period cards
 * and a pay button. A card click stores its index in selectedOption, and every later price lookup
 * reads that field: the card highlight, the button amount and the months sent to the server. The
 * button runs Subscribe, which closes this dialog and opens the base class's donate dialog with
 * SubscribeCurrentUser as its submit callback. On a confirmed result Subscribe opens the theme
 * dialog, removes the cached user and reloads the page.
 */
using Blazored.LocalStorage;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PaidRequests;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common
{
    /// <summary>
    /// Members used here but not declared in this class come from BaseViewComponent: CurrentUser,
    /// CurrentBreakpoint, Snackbar, NavManager, JsRuntime, HttpClient, OpenDonateDialog and
    /// OpenThemeDialog.
    /// </summary>
    public class SubscriptionInfoDialog : BaseViewComponent
    {
        /// <summary>
        /// SVG path markup passed to MudIcon's Icon parameter, which takes raw path strings. This
        /// one appears on each current feature row.
        /// </summary>
        private const string FeatureIconPath = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
        /// <summary>
        /// Same format as above; it appears on each planned feature row.
        /// </summary>
        private const string FutureIconPath = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zM12 20c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/><path d=\"M12.5 7H11v6l5.25 3.15.75-1.23-4.5-2.67z\"/>";
        /// <summary>
        /// Same format as above; it is drawn inside the button that leads to the feature showcase
        /// page.
        /// </summary>
        private const string OpenInNewIconPath = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 19H5V5h7V3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2v-7h-2v7zM14 3v2h3.59l-9.83 9.83 1.41 1.41L19 6.41V10h2V3h-7z\"/>";

        /// <summary>
        /// Supplied when this component is shown through MudBlazor's dialog service and may be null
        /// otherwise, so each Close call is guarded.
        /// </summary>
        [CascadingParameter] IMudDialogInstance? MudDialog { get; set; }
        /// <summary>
        /// Used only after a confirmed payment, to remove the cached currentUser entry before the
        /// page reloads.
        /// </summary>
        [Inject] ILocalStorageService localStorage { get; set; }

        /// <summary>
        /// Set in OnInitializedAsync and passed to the MudDialog on each render.
        /// </summary>
        private DialogOptions Options { get; set; }

        /// <summary>
        /// Period names indexed in step with pricingOptions. The card loop reads tickLabels[index]
        /// for every pricingOptions index, so both label arrays need at least as many entries as
        /// pricingOptions.
        /// </summary>
        private readonly string[] tickLabels = new string[4] { "1 месяц", "3 месяца", "6 месяцев", "12 месяцев" };
        /// <summary>
        /// Shorter names, used when CurrentBreakpoint is Sm or smaller.
        /// </summary>
        private readonly string[] tickLabelsShort = new string[4] { "1 мес", "3 мес", "6 мес", "12 мес" };
        /// <summary>
        /// Months is added to the subscription end date. Price is the whole-euro total that is
        /// shown and sent to the donate dialog. Details is read only by GetPriceDetails; the
        /// per-month figure on each card is computed from Price and Months instead.
        /// </summary>
        private readonly (int Months, int Price, string Details)[] pricingOptions =
        [
            (1, 6, "1 месяц - 6€/мес"),
            (3, 16, "3 месяца - 5.33€/мес"),
            (6, 30, "6 месяцев - 5€/мес"),
            (12, 55, "12 месяцев - 4.58€/мес"),
        ];

        /// <summary>
        /// Index into pricingOptions for the chosen period. It starts at the one-month entry and
        /// changes only on a card click, which sets it to that card's index, so it stays in range.
        /// </summary>
        private int selectedOption = 0;
        /// <summary>
        /// Number of current features in the left column, rounded up so an odd count puts the extra
        /// item on the left. For example, 5 features give (5+1)/2 = 3 left and 2 right, 4 give 2
        /// and 2, and 0 gives 0 with both columns empty.
        /// </summary>
        private int CurrentFeatureColumnBreakIndex => (PremiumSubscriptionFeatureCatalog.CurrentFeatures.Count + 1) / 2;

        /// <summary>
        /// The tree is written directly with RenderTreeBuilder. Each sequence number is tied to its
        /// call site, and calls inside loops reuse the same number on every pass so the diff can
        /// match frames between renders. A newly added call needs its own unused number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "Options", Options);
            builder.AddComponentParameter(2, "Class", "no-padding-dialog force-wide-dialog");
            // Each nested lambda is a RenderFragment. It runs when the receiving component renders
            // its child content, not at the point where it is created here.
            builder.AddAttribute(3, "DialogContent", (RenderFragment)(dialogContent =>
            {
                dialogContent.OpenComponent<MudStack>(4);
                dialogContent.AddComponentParameter(5, "Spacing", 3);
                dialogContent.AddComponentParameter(6, "Class", "subscription-info-dialog-1");
                dialogContent.AddAttribute(7, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<MudStack>(8);
                    body.AddComponentParameter(9, "Spacing", 2);
                    body.AddComponentParameter(10, "AlignItems", (AlignItems?)AlignItems.Center);
                    body.AddComponentParameter(11, "Class", "dialog-header");
                    body.AddAttribute(12, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudText>(13);
                        header.AddComponentParameter(14, "Typo", Typo.h4);
                        header.AddComponentParameter(15, "Class", "premium-title");
                        header.AddAttribute(16, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(17, "✨ Премиум подписка ✨")));
                        header.CloseComponent();
                        // Whitespace text nodes like this sit between sibling elements as plain
                        // text content and can affect inline spacing.
                        header.AddMarkupContent(18, "\n                ");
                        header.OpenComponent<MudText>(19);
                        header.AddComponentParameter(20, "Typo", Typo.body2);
                        header.AddComponentParameter(21, "Class", "premium-description");
                        header.AddAttribute(22, "ChildContent", (RenderFragment)(description => description.AddMarkupContent(23, "\n                    Разблокируй премиум-функции и поддержи проект!\n                ")));
                        header.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.AddMarkupContent(24, "\n\n            ");

                    // The features section is a grid: current features in a wide item, planned
                    // features in a narrow one.
                    body.OpenComponent<MudStack>(25);
                    body.AddComponentParameter(26, "Spacing", 2);
                    body.AddComponentParameter(27, "Class", "features-section");
                    body.AddAttribute(28, "ChildContent", (RenderFragment)(featuresSection =>
                    {
                        featuresSection.OpenComponent<MudGrid>(29);
                        featuresSection.AddComponentParameter(30, "Class", "features-container");
                        featuresSection.AddAttribute(31, "ChildContent", (RenderFragment)(featuresGrid =>
                        {
                            // Takes 8 of 12 grid columns from md up and the full width below md.
                            featuresGrid.OpenComponent<MudItem>(32);
                            featuresGrid.AddComponentParameter(33, "xs", 12);
                            featuresGrid.AddComponentParameter(34, "md", 8);
                            featuresGrid.AddAttribute(35, "ChildContent", (RenderFragment)(currentItem =>
                            {
                                currentItem.OpenComponent<MudStack>(36);
                                currentItem.AddComponentParameter(37, "Spacing", 1);
                                currentItem.AddComponentParameter(38, "Class", "features-list");
                                currentItem.AddAttribute(39, "ChildContent", (RenderFragment)(featuresList =>
                                {
                                    // A plain HTML button makes the section title clickable; it
                                    // leads out of this dialog to the showcase page.
                                    featuresList.OpenElement(40, "button");
                                    featuresList.AddAttribute(41, "type", "button");
                                    featuresList.AddAttribute(42, "class", "section-title section-title--btn");
                                    // Bound with this component as the receiver, so the handler
                                    // runs through this component's event handling.
                                    featuresList.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenFeatureShowcaseAsync));
                                    featuresList.OpenComponent<MudIcon>(44);
                                    featuresList.AddComponentParameter(45, "Icon", OpenInNewIconPath);
                                    featuresList.AddComponentParameter(46, "Size", Size.Small);
                                    featuresList.AddComponentParameter(47, "Class", "section-title__icon");
                                    featuresList.CloseComponent();
                                    featuresList.AddMarkupContent(48, "\n                                Доступные функции\n                            ");
                                    featuresList.CloseElement();
                                    featuresList.AddMarkupContent(49, "\n                            ");

                                    featuresList.OpenComponent<MudGrid>(50);
                                    featuresList.AddAttribute(51, "ChildContent", (RenderFragment)(columns =>
                                    {
                                        // Each column is half width from sm up and full width on
                                        // xs, where the right list falls below the left one.
                                        columns.OpenComponent<MudItem>(52);
                                        columns.AddComponentParameter(53, "xs", 12);
                                        columns.AddComponentParameter(54, "sm", 6);
                                        columns.AddAttribute(55, "ChildContent", (RenderFragment)(leftColumn =>
                                        {
                                            leftColumn.OpenComponent<MudStack>(56);
                                            leftColumn.AddComponentParameter(57, "Spacing", 1);
                                            leftColumn.AddAttribute(58, "ChildContent", (RenderFragment)(leftList =>
                                            {
                                                // Take here and Skip in the right column use the
                                                // same break index, so the list is split with no
                                                // overlap and no gap. Both must keep using
                                                // CurrentFeatureColumnBreakIndex.
                                                foreach (var feature in PremiumSubscriptionFeatureCatalog.CurrentFeatures.Take(CurrentFeatureColumnBreakIndex))
                                                {
                                                    // Sequence 59 is reused for every feature in this
                                                    // loop. Without keys, rows are matched by position,
                                                    // so inserting a feature re-renders the rows after
                                                    // it.
                                                    leftList.OpenComponent<MudStack>(59);
                                                    leftList.AddComponentParameter(60, "Row", true);
                                                    leftList.AddComponentParameter(61, "AlignItems", (AlignItems?)AlignItems.Center);
                                                    leftList.AddComponentParameter(62, "Spacing", 2);
                                                    leftList.AddComponentParameter(63, "Class", "feature-item");
                                                    leftList.AddAttribute(64, "ChildContent", (RenderFragment)(featureItem =>
                                                    {
                                                        featureItem.OpenComponent<MudIcon>(65);
                                                        featureItem.AddComponentParameter(66, "Icon", FeatureIconPath);
                                                        featureItem.AddComponentParameter(67, "Class", "feature-icon");
                                                        featureItem.AddComponentParameter(68, "Size", Size.Small);
                                                        featureItem.CloseComponent();
                                                        featureItem.AddMarkupContent(69, "\n                                                ");
                                                        featureItem.OpenComponent<MudText>(70);
                                                        featureItem.AddComponentParameter(71, "Typo", Typo.body2);
                                                        featureItem.AddComponentParameter(72, "Style", "text-align: left;");
                                                        // feature is a foreach variable, which C# creates
                                                        // fresh for each iteration, so each lambda renders
                                                        // its own entry.
                                                        featureItem.AddAttribute(73, "ChildContent", (RenderFragment)(text => text.AddContent(74, feature)));
                                                        featureItem.CloseComponent();
                                                    }));
                                                    leftList.CloseComponent();
                                                }
                                            }));
                                            leftColumn.CloseComponent();
                                        }));
                                        columns.CloseComponent();
                                        columns.AddMarkupContent(75, "\n\n                                ");

                                        columns.OpenComponent<MudItem>(76);
                                        columns.AddComponentParameter(77, "xs", 12);
                                        columns.AddComponentParameter(78, "sm", 6);
                                        columns.AddAttribute(79, "ChildContent", (RenderFragment)(rightColumn =>
                                        {
                                            rightColumn.OpenComponent<MudStack>(80);
                                            rightColumn.AddComponentParameter(81, "Spacing", 1);
                                            rightColumn.AddAttribute(82, "ChildContent", (RenderFragment)(rightList =>
                                            {
                                                // Skip starts right after the last item the left
                                                // column took.
                                                foreach (var feature in PremiumSubscriptionFeatureCatalog.CurrentFeatures.Skip(CurrentFeatureColumnBreakIndex))
                                                {
                                                    rightList.OpenComponent<MudStack>(83);
                                                    rightList.AddComponentParameter(84, "Row", true);
                                                    rightList.AddComponentParameter(85, "AlignItems", (AlignItems?)AlignItems.Center);
                                                    rightList.AddComponentParameter(86, "Spacing", 2);
                                                    rightList.AddComponentParameter(87, "Class", "feature-item");
                                                    rightList.AddAttribute(88, "ChildContent", (RenderFragment)(featureItem =>
                                                    {
                                                        featureItem.OpenComponent<MudIcon>(89);
                                                        featureItem.AddComponentParameter(90, "Icon", FeatureIconPath);
                                                        featureItem.AddComponentParameter(91, "Class", "feature-icon");
                                                        featureItem.AddComponentParameter(92, "Size", Size.Small);
                                                        featureItem.CloseComponent();
                                                        featureItem.AddMarkupContent(93, "\n                                                ");
                                                        featureItem.OpenComponent<MudText>(94);
                                                        featureItem.AddComponentParameter(95, "Typo", Typo.body2);
                                                        featureItem.AddComponentParameter(96, "Style", "text-align: left;");
                                                        featureItem.AddAttribute(97, "ChildContent", (RenderFragment)(text => text.AddContent(98, feature)));
                                                        featureItem.CloseComponent();
                                                    }));
                                                    rightList.CloseComponent();
                                                }
                                            }));
                                            rightColumn.CloseComponent();
                                        }));
                                        columns.CloseComponent();
                                    }));
                                    featuresList.CloseComponent();
                                }));
                                currentItem.CloseComponent();
                            }));
                            featuresGrid.CloseComponent();
                            featuresGrid.AddMarkupContent(99, "\n\n                    ");

                            // Planned features take the other 4 of 12 columns from md up, beside
                            // the 8 used by current features; on xs both items are full width and
                            // stack.
                            featuresGrid.OpenComponent<MudItem>(100);
                            featuresGrid.AddComponentParameter(101, "xs", 12);
                            featuresGrid.AddComponentParameter(102, "md", 4);
                            featuresGrid.AddAttribute(103, "ChildContent", (RenderFragment)(plannedItem =>
                            {
                                plannedItem.OpenComponent<MudStack>(104);
                                plannedItem.AddComponentParameter(105, "Spacing", 1);
                                plannedItem.AddComponentParameter(106, "Class", "future-features-list");
                                plannedItem.AddAttribute(107, "ChildContent", (RenderFragment)(plannedList =>
                                {
                                    plannedList.OpenComponent<MudText>(108);
                                    plannedList.AddComponentParameter(109, "Typo", Typo.subtitle1);
                                    plannedList.AddComponentParameter(110, "Class", "section-title future-title");
                                    plannedList.AddAttribute(111, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(112, "В разработке")));
                                    plannedList.CloseComponent();

                                    // Planned features are not split into columns; all of them go
                                    // into one list.
                                    foreach (var feature in PremiumSubscriptionFeatureCatalog.PlannedFeatures)
                                    {
                                        plannedList.OpenComponent<MudStack>(113);
                                        plannedList.AddComponentParameter(114, "Row", true);
                                        plannedList.AddComponentParameter(115, "AlignItems", (AlignItems?)AlignItems.Center);
                                        plannedList.AddComponentParameter(116, "Spacing", 2);
                                        plannedList.AddComponentParameter(117, "Class", "feature-item future-item");
                                        plannedList.AddAttribute(118, "ChildContent", (RenderFragment)(featureItem =>
                                        {
                                            featureItem.OpenComponent<MudIcon>(119);
                                            featureItem.AddComponentParameter(120, "Icon", FutureIconPath);
                                            featureItem.AddComponentParameter(121, "Class", "feature-icon future-icon");
                                            featureItem.AddComponentParameter(122, "Size", Size.Small);
                                            featureItem.CloseComponent();
                                            featureItem.AddMarkupContent(123, "\n                                    ");
                                            featureItem.OpenComponent<MudText>(124);
                                            featureItem.AddComponentParameter(125, "Typo", Typo.body2);
                                            featureItem.AddComponentParameter(126, "Style", "text-align: left;");
                                            featureItem.AddAttribute(127, "ChildContent", (RenderFragment)(text => text.AddContent(128, feature)));
                                            featureItem.CloseComponent();
                                        }));
                                        plannedList.CloseComponent();
                                    }
                                }));
                                plannedItem.CloseComponent();
                            }));
                            featuresGrid.CloseComponent();
                        }));
                        featuresSection.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.AddMarkupContent(129, "\n            \n            ");

                    // The pricing section holds a title and then a row of period cards spread with
                    // space between them.
                    body.OpenComponent<MudStack>(130);
                    body.AddComponentParameter(131, "Spacing", 2);
                    body.AddComponentParameter(132, "Class", "pricing-section");
                    body.AddAttribute(133, "ChildContent", (RenderFragment)(pricing =>
                    {
                        pricing.OpenComponent<MudText>(134);
                        pricing.AddComponentParameter(135, "Typo", Typo.subtitle1);
                        pricing.AddComponentParameter(136, "Class", "section-title");
                        pricing.AddAttribute(137, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(138, "Выберите период")));
                        pricing.CloseComponent();
                        pricing.AddMarkupContent(139, "\n                \n                ");

                        pricing.OpenComponent<MudStack>(140);
                        pricing.AddComponentParameter(141, "Row", true);
                        pricing.AddComponentParameter(142, "Spacing", 2);
                        pricing.AddComponentParameter(143, "Class", "period-buttons");
                        pricing.AddComponentParameter(144, "Justify", (Justify?)Justify.SpaceBetween);
                        pricing.AddAttribute(145, "ChildContent", (RenderFragment)(periods =>
                        {
                            // One card per pricing option; its label, discount chip and price all
                            // come from the same index.
                            for (int i = 0; i < pricingOptions.Length; i++)
                            {
                                // Copied into a fresh variable because the click handler and every
                                // RenderFragment below run after the loop ends. Capturing i itself
                                // would see its final value, pricingOptions.Length, and index past
                                // the arrays.
                                int index = i;
                                periods.OpenComponent<MudPaper>(146);
                                // The chosen card gets the extra selected class; the trailing
                                // space on the other cards is harmless in a class list.
                                periods.AddComponentParameter(147, "Class", "period-card " + (selectedOption == index ? "selected" : ""));
                                // Only sets selectedOption. The re-render after the event then
                                // moves the selected class and updates the amount on the pay
                                // button.
                                periods.AddComponentParameter(148, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { selectedOption = index; }));
                                periods.AddAttribute(149, "ChildContent", (RenderFragment)(card =>
                                {
                                    card.OpenComponent<MudStack>(150);
                                    card.AddComponentParameter(151, "Spacing", 1);
                                    card.AddComponentParameter(152, "AlignItems", (AlignItems?)AlignItems.Center);
                                    card.AddAttribute(153, "ChildContent", (RenderFragment)(cardContent =>
                                    {
                                        // The first option has no chip; the discounts on the
                                        // others are measured against it.
                                        if (index > 0)
                                        {
                                            cardContent.OpenComponent<MudChip<string>>(154);
                                            cardContent.AddComponentParameter(155, "Size", (Size?)Size.Small);
                                            cardContent.AddComponentParameter(156, "Class", "discount-chip");
                                            cardContent.AddAttribute(157, "ChildContent", (RenderFragment)(discount =>
                                            {
                                                // Fixed text per index. Against 6€ a month: 16 for 3
                                                // months against 18 is about 11% less, 30 against 36
                                                // is about 17%, and 55 against 72 is about 23.6%,
                                                // written as -23%.
                                                if (index == 1)
                                                    discount.AddContent(158, "-11%");
                                                if (index == 2)
                                                    discount.AddContent(159, "-17%");
                                                if (index == 3)
                                                    discount.AddContent(160, "-23%");
                                            }));
                                            cardContent.CloseComponent();
                                        }

                                        cardContent.OpenComponent<MudText>(161);
                                        cardContent.AddComponentParameter(162, "Typo", Typo.body1);
                                        cardContent.AddComponentParameter(163, "Class", "period-label");
                                        cardContent.AddAttribute(164, "ChildContent", (RenderFragment)(label =>
                                            label.AddContent(165, CurrentBreakpoint <= Breakpoint.Sm ? tickLabelsShort[index] : tickLabels[index])));
                                        cardContent.CloseComponent();
                                        cardContent.AddMarkupContent(166, "\n                                ");

                                        cardContent.OpenComponent<MudText>(167);
                                        cardContent.AddComponentParameter(168, "Typo", Typo.h6);
                                        cardContent.AddComponentParameter(169, "Class", "period-price");
                                        cardContent.AddAttribute(170, "ChildContent", (RenderFragment)(price =>
                                        {
                                            // The total for the whole period, not a monthly
                                            // amount.
                                            price.AddContent(171, pricingOptions[index].Price);
                                            price.AddMarkupContent(172, "€");
                                        }));
                                        cardContent.CloseComponent();
                                        cardContent.AddMarkupContent(173, "\n                                ");

                                        cardContent.OpenComponent<MudText>(174);
                                        cardContent.AddComponentParameter(175, "Typo", Typo.caption);
                                        cardContent.AddComponentParameter(176, "Class", "period-details");
                                        cardContent.AddAttribute(177, "ChildContent", (RenderFragment)(details =>
                                            details.AddContent(178, $"{Math.Round((double)pricingOptions[index].Price / pricingOptions[index].Months, 2):F2}€/мес")));
                                        cardContent.CloseComponent();
                                    }));
                                    card.CloseComponent();
                                }));
                                periods.CloseComponent();
                            }
                        }));
                        pricing.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.AddMarkupContent(179, "\n            \n            ");

                    body.OpenComponent<MudButton>(180);
                    body.AddComponentParameter(181, "Variant", Variant.Filled);
                    body.AddComponentParameter(182, "Color", Color.Primary);
                    body.AddComponentParameter(183, "Size", Size.Large);
                    body.AddComponentParameter(184, "Class", "premium-button-dialog");
                    // Subscribe is the only path from this dialog to payment.
                    body.AddComponentParameter(185, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Subscribe));
                    body.AddComponentParameter(186, "FullWidth", true);
                    body.AddAttribute(187, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddMarkupContent(188, "\n                Поддержать на ");
                        // Reads selectedOption on every render, so the amount follows the chosen
                        // card.
                        button.AddContent(189, GetPrice());
                        button.AddMarkupContent(190, "€\n            ");
                    }));
                    body.CloseComponent();
                }));
                dialogContent.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Turns off the header and close button, so the dialog shows only the content built in
        /// BuildRenderTree, centered and at full width.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Options = new DialogOptions
            {
                CloseButton = false,
                FullWidth = true,
                Position = DialogPosition.Center,
                NoHeader = true
            };
        }

        /// <summary>
        /// Price of the chosen period. selectedOption only ever holds a card index, so the lookup
        /// stays in bounds.
        /// </summary>
        private int GetPrice()
        {
            return pricingOptions[selectedOption].Price;
        }

        /// <summary>
        /// Details text of the chosen period.
        /// </summary>
        private string GetPriceDetails()
        {
            return pricingOptions[selectedOption].Details;
        }

        /// <summary>
        /// The order is fixed: check the user, close this dialog, wait for the donate dialog, then
        /// on success open the theme dialog, clear the cache, navigate and reload.
        /// </summary>
        private async Task Subscribe()
        {
            // With no user, the method stops before any dialog opens and shows an error snackbar
            // instead.
            if (CurrentUser is null)
            {
                Snackbar.Add("Не получается определить текущего пользователя, попробуйте залогинится на сайт заново. Если не получилось - напишите https://t.me/project_support_example.", Severity.Error);
                return;
            }

            // Closing the dialog does not end this method. The awaited calls below still run, and
            // fields such as selectedOption keep their values for the callback.
            MudDialog?.Close();

            // priceValue is the total for the chosen period. SubscribeCurrentUser is passed as
            // onSubmitAsync; the donate dialog decides when to call it and with which PaymentType,
            // and gets its bool back.
            var result = await OpenDonateDialog(
                priceValue: pricingOptions[selectedOption].Price,
                title: "Поддержать проект",
                description: "Спасибо за вашу поддержку! Выберите удобный способ перевода.",
                subDescription: "Выполните оплату самостоятельно, после чего нажмите Я ЗАПЛАТИЛ внизу окна.",
                onSubmitAsync: paymentType => SubscribeCurrentUser(paymentType));

            // Continues only when the donate dialog returned a result that is not canceled and
            // carries data. A null result, a cancel or missing data ends the method with nothing
            // changed on the client.
            if (result is not null && !result.Canceled && result.Data is not null)
            {
                // Awaited, so the cache removal and reload wait until the theme dialog returns.
                await OpenThemeDialog();

                // Drops the cached currentUser entry so the copy stored before the subscription is
                // gone when the page reloads.
                await localStorage.RemoveItemAsync("currentUser");
                // Removes the #support fragment from the current address with a client-side
                // navigation, so the reload below loads the address without it.
                NavManager.NavigateTo(NavManager.Uri.Replace("#support", ""), forceLoad: false);
                // A full browser reload through JS interop, made after the navigation has set the
                // address.
                await JsRuntime.InvokeVoidAsync("location.reload");
            }
        }

        /// <summary>
        /// Closes this dialog if it is hosted in one, then goes to /premium without a full page
        /// load. Nothing is awaited; the completed task only fits the async handler shape.
        /// </summary>
        private Task OpenFeatureShowcaseAsync()
        {
            if (MudDialog is not null)
                MudDialog.Close();

            NavManager.NavigateTo("/premium", forceLoad: false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Submit callback for the donate dialog. It returns true only when the server call reports
        /// success. A missing user, a false result or any exception gives false; the last two also
        /// show an error snackbar.
        /// </summary>
        private async Task<bool> SubscribeCurrentUser(PaymentType paymentType)
        {
            if (CurrentUser is null)
            {
                return false;
            }

            try
            {
                // Starts from the current end date if it is still in the future, so remaining time
                // is kept. A past or missing end date starts from the current UTC time.
                var now = CurrentUser.SubscriptionFinishDate is DateTime currentFinishDate && currentFinishDate > DateTime.UtcNow
                    ? currentFinishDate
                    : DateTime.UtcNow;
                // Adds the chosen months and one extra day. With 10 days left and the 3-month
                // option, the new end is the old end plus 3 months plus 1 day. AddMonths clamps to
                // the last day of a shorter month.
                var subscriptionFinishDate = now.AddMonths(pricingOptions[selectedOption].Months).AddDays(1);
                // Sends the user's email, the new end date and the payment type. The bool result
                // decides both the snackbar and the value returned to the donate dialog.
                var result = await HttpClient.SubscribeUser(CurrentUser.Email, subscriptionFinishDate, paymentType);
                if (!result)
                    Snackbar.Add("Не удалось подтвердить премиум-подписку. Попробуйте ещё раз или напишите https://t.me/project_support_example.", Severity.Error);

                return result;
            }
            catch
            {
                // Any exception from the request is caught here and reported like a false result,
                // so the donate dialog receives false rather than an exception.
                Snackbar.Add("Не удалось подтвердить премиум-подписку. Попробуйте ещё раз или напишите https://t.me/project_support_example.", Severity.Error);
                return false;
            }
        }
    }
}
