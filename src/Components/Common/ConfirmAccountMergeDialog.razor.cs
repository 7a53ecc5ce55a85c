/*
 * Runs a two-step confirmation dialog for merging two accounts, built directly with a render tree
 * builder inside a MudBlazor dialog. The nullable keepCurrent field holds the only state. Null
 * draws the choice step, which shows both accounts' data counts. A true or false value draws the
 * confirmation step, which marks one account as kept and the other as deleted. The choice buttons
 * set the field, Back clears it, Cancel dismisses the dialog, and Confirm closes it with the
 * chosen value as an Ok result.
 */
using CalnoLix.Models.DTOs.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Диалог подтверждения объединения двух аккаунтов.
/// Шаг 1: выбор одного из двух профилей, данные которого оставить на сайте (другой будет удалён безвозвратно).
/// Шаг 2: показ выбранного варианта и кнопка подтверждения. Возвращает true, если сохраняем текущий аккаунт.
/// </summary>
public class ConfirmAccountMergeDialog : BaseViewComponent
{
    /// <summary>
    /// Выбор пользователя: true — оставить текущий аккаунт, false — оставить другой.
    /// На шаге выбора null.
    /// </summary>
    private bool? keepCurrent;

    /// <summary>
    /// Экземпляр диалога.
    /// </summary>
    [CascadingParameter]
    private IMudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// Превью объединения: группы данных текущего и второго аккаунта.
    /// </summary>
    [Parameter]
    public AccountMergePreviewDto Preview { get; set; }

    /// <summary>
    /// Falls back to a fresh empty list when Preview or its list is null, so the render helpers can
    /// read Count without a null check. In that case a new list is built on each access.
    /// </summary>
    private List<AccountDataItemDto> CurrentData => Preview?.CurrentAccountData ?? new List<AccountDataItemDto>();
    private List<AccountDataItemDto> OtherData => Preview?.OtherAccountData ?? new List<AccountDataItemDto>();

    /// <summary>
    /// Имя для отображения текущего аккаунта (Display Name; при отсутствии — почта).
    /// </summary>
    private string CurrentDisplay => Display(Preview?.CurrentAccountDisplayName, Preview?.CurrentAccountEmail);

    /// <summary>
    /// Имя для отображения второго аккаунта (Display Name; при отсутствии — почта).
    /// </summary>
    private string OtherDisplay => Display(Preview?.OtherAccountDisplayName, Preview?.OtherAccountEmail);

    /// <summary>
    /// Рендерит диалог: заголовок, шаг выбора или шаг подтверждения и кнопки действий.
    /// </summary>
    /// <param name="__builder">Построитель дерева отрисовки.</param>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The dialog gets three fragments (title, content and actions), and each one reads
        // keepCurrent. A single re-render therefore moves every part of the dialog to the same
        // step together.
        __builder.OpenComponent<MudDialog>(0);
        __builder.AddComponentParameter(1, "TitleClass", "confirm-merge-title");
        __builder.AddComponentParameter(2, "ContentClass", "confirm-merge-content");
        __builder.AddComponentParameter(3, "ActionsClass", "confirm-merge-actions");
        __builder.AddAttribute(4, "TitleContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<MudStack>(5);
            __builder2.AddComponentParameter(6, "Row", true);
            __builder2.AddComponentParameter(7, "Spacing", 1);
            __builder2.AddComponentParameter(8, "AlignItems", AlignItems.Center);
            __builder2.AddComponentParameter(9, "Justify", Justify.FlexStart);
            __builder2.AddAttribute(10, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudIcon>(11);
                // Null means the choice step, shown with a swap icon in warning colour. Any chosen
                // value switches the title to a delete icon in error colour.
                __builder3.AddComponentParameter(12, "Icon", keepCurrent == null ? Icons.Material.Filled.SwapHoriz : Icons.Material.Filled.DeleteForever);
                __builder3.AddComponentParameter(13, "Color", keepCurrent == null ? MudBlazor.Color.Warning : MudBlazor.Color.Error);
                __builder3.AddComponentParameter(14, "Size", Size.Large);
                __builder3.CloseComponent();
                __builder3.OpenComponent<MudText>(15);
                __builder3.AddComponentParameter(16, "Typo", Typo.h6);
                __builder3.AddAttribute(17, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    // The title text follows the same null check as the icon, so the title and the
                    // body always show the same step.
                    __builder4.AddContent(18, keepCurrent == null ? "Выбор аккаунта" : "Подтверждение");
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.AddAttribute(19, "DialogContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenElement(20, "div");
            __builder2.AddAttribute(21, "class", "confirm-merge-dialog");
            // The two branches use disjoint sequence numbers, so when the step changes the
            // renderer matches the old and new content as different frames rather than as one
            // frame to update.
            if (keepCurrent == null)
            {
                __builder2.OpenComponent<MudAlert>(22);
                __builder2.AddComponentParameter(23, "Severity", Severity.Warning);
                __builder2.AddComponentParameter(24, "Dense", true);
                __builder2.AddComponentParameter(25, "Class", "confirm-merge-intro");
                __builder2.AddAttribute(26, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // Fixed texts are added as raw markup. Names and counts taken from Preview go
                    // through AddContent instead, which renders them as encoded text.
                    __builder3.AddMarkupContent(27, "На сайте найдено два профиля с данными. Выберите, какой оставить. Данные сайта из второго профиля (подписка, фентези-команды, избранные игроки и др.) будут удалены безвозвратно.");
                }));
                __builder2.CloseComponent();
                __builder2.OpenComponent<MudStack>(28);
                __builder2.AddComponentParameter(29, "Spacing", 3);
                __builder2.AddComponentParameter(30, "Class", "mt-3");
                __builder2.AddAttribute(31, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudPaper>(32);
                    __builder3.AddComponentParameter(33, "Outlined", true);
                    __builder3.AddComponentParameter(34, "Class", "pa-3");
                    __builder3.AddAttribute(35, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudText>(36);
                        __builder4.AddComponentParameter(37, "Typo", Typo.subtitle2);
                        __builder4.AddComponentParameter(38, "Class", "mb-2");
                        __builder4.AddAttribute(39, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            // The heading is the display name, or the email when the name is
                            // blank, as chosen by Display.
                            __builder5.AddContent(40, CurrentDisplay);
                        }));
                        __builder4.CloseComponent();
                        // The data list is inserted as a nested fragment. An account with no items
                        // shows the "no data" caption instead of an empty block.
                        __builder4.AddContent(41, RenderData(CurrentData));
                        __builder4.OpenComponent<MudButton>(42);
                        __builder4.AddComponentParameter(43, "Color", MudBlazor.Color.Success);
                        __builder4.AddComponentParameter(44, "Variant", Variant.Filled);
                        __builder4.AddComponentParameter(45, "FullWidth", true);
                        __builder4.AddComponentParameter(46, "StartIcon", Icons.Material.Filled.CheckCircle);
                        __builder4.AddComponentParameter(47, "Class", "mt-2");
                        // The lambda fixes the argument, so this button always records the choice
                        // to keep the current account. The second card's button records the other
                        // choice.
                        __builder4.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectAccount(true)));
                        __builder4.AddAttribute(49, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(50, "Оставить этот");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.OpenComponent<MudPaper>(51);
                    __builder3.AddComponentParameter(52, "Outlined", true);
                    __builder3.AddComponentParameter(53, "Class", "pa-3");
                    __builder3.AddAttribute(54, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudText>(55);
                        __builder4.AddComponentParameter(56, "Typo", Typo.subtitle2);
                        __builder4.AddComponentParameter(57, "Class", "mb-2");
                        __builder4.AddAttribute(58, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddContent(59, OtherDisplay);
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddContent(60, RenderData(OtherData));
                        __builder4.OpenComponent<MudButton>(61);
                        __builder4.AddComponentParameter(62, "Color", MudBlazor.Color.Success);
                        // Both cards' buttons use the same success colour. Only the filled versus
                        // outlined variant sets the current account's button apart.
                        __builder4.AddComponentParameter(63, "Variant", Variant.Outlined);
                        __builder4.AddComponentParameter(64, "FullWidth", true);
                        __builder4.AddComponentParameter(65, "StartIcon", Icons.Material.Filled.CheckCircle);
                        __builder4.AddComponentParameter(66, "Class", "mt-2");
                        __builder4.AddComponentParameter(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectAccount(false)));
                        __builder4.AddAttribute(68, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(69, "Оставить этот");
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }
            else
            {
                // The confirmation step raises the alert to error severity, because confirming
                // from here deletes the other account's data.
                __builder2.OpenComponent<MudAlert>(70);
                __builder2.AddComponentParameter(71, "Severity", Severity.Error);
                __builder2.AddComponentParameter(72, "Dense", true);
                __builder2.AddComponentParameter(73, "Class", "confirm-merge-intro");
                __builder2.AddAttribute(74, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddMarkupContent(75, "Это действие необратимо. Проверьте, данные какого профиля на сайте сохранятся, а какого — будут удалены безвозвратно.");
                }));
                __builder2.CloseComponent();
                __builder2.OpenComponent<MudStack>(76);
                __builder2.AddComponentParameter(77, "Spacing", 3);
                __builder2.AddComponentParameter(78, "Class", "mt-3");
                __builder2.AddAttribute(79, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // Here keepCurrent is not null, so exactly one of the two comparisons is true.
                    // For example, a choice of false marks the current account's block as
                    // discarded and the other account's block as kept.
                    __builder3.AddContent(80, RenderConfirmBlock(CurrentDisplay, CurrentData, keepCurrent == true));
                    __builder3.AddContent(81, RenderConfirmBlock(OtherDisplay, OtherData, keepCurrent == false));
                }));
                __builder2.CloseComponent();
            }
            __builder2.CloseElement();
        }));
        __builder.AddAttribute(82, "DialogActions", (RenderFragment)(__builder2 =>
        {
            // In the choice step only Cancel is offered. The early return stops the fragment
            // before Back and Confirm, so Confirm can never be clicked while keepCurrent is null.
            if (keepCurrent == null)
            {
                __builder2.OpenComponent<MudButton>(83);
                __builder2.AddComponentParameter(84, "Color", MudBlazor.Color.Default);
                __builder2.AddComponentParameter(85, "Variant", Variant.Outlined);
                __builder2.AddComponentParameter(86, "StartIcon", Icons.Material.Filled.Close);
                __builder2.AddComponentParameter(87, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                __builder2.AddAttribute(88, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.AddMarkupContent(89, "Отмена");
                }));
                __builder2.CloseComponent();
                return;
            }
            __builder2.OpenComponent<MudButton>(90);
            __builder2.AddComponentParameter(91, "Color", MudBlazor.Color.Default);
            __builder2.AddComponentParameter(92, "Variant", Variant.Text);
            __builder2.AddComponentParameter(93, "StartIcon", Icons.Material.Filled.ArrowBack);
            // Back leaves the dialog open and returns to the choice step. The confirmation step
            // has no cancel button, so the user leaves it only through Back or Confirm.
            __builder2.AddComponentParameter(94, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
            __builder2.AddAttribute(95, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.AddMarkupContent(96, "Назад");
            }));
            __builder2.CloseComponent();
            __builder2.OpenComponent<MudButton>(97);
            __builder2.AddComponentParameter(98, "Color", MudBlazor.Color.Error);
            __builder2.AddComponentParameter(99, "Variant", Variant.Filled);
            __builder2.AddComponentParameter(100, "StartIcon", Icons.Material.Filled.DeleteForever);
            // Confirm closes the dialog with the stored choice. It is only reachable after a
            // choice button has set keepCurrent.
            __builder2.AddComponentParameter(101, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
            __builder2.AddAttribute(102, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.AddMarkupContent(103, "Подтвердить объединение");
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Возвращает Display Name, а если он пуст — почту (или пустую строку).
    /// </summary>
    /// <param name="displayName">Display Name.</param>
    /// <param name="email">Почта.</param>
    /// <returns>Имя для отображения.</returns>
    private static string Display(string displayName, string email)
    {
        // A display name that is null, empty or only whitespace falls back to the email. If the
        // email is also null the result is an empty string, so the headings never receive null.
        // For example, a name of "  " with an email set shows the email.
        return string.IsNullOrWhiteSpace(displayName) ? email ?? string.Empty : displayName;
    }

    /// <summary>
    /// Рендерит блок с подтверждением объединения. isKept — данные этого аккаунта остаются, иначе будут удалены.
    /// </summary>
    /// <param name="display">Имя аккаунта.</param>
    /// <param name="data">Данные аккаунта.</param>
    /// <param name="isKept">Сохраняется ли аккаунт.</param>
    /// <returns>Фрагмент отрисовки.</returns>
    private RenderFragment RenderConfirmBlock(string display, List<AccountDataItemDto> data, bool isKept)
    {
        // Returns a closure over the arguments, and nothing is drawn until the fragment is added
        // to a parent. Its sequence numbers are local to this fragment, so they may overlap the
        // dialog's own numbers.
        return __builder =>
        {
            __builder.AddMarkupContent(0, "\n            ");
            __builder.OpenComponent<MudPaper>(1);
            __builder.AddComponentParameter(2, "Outlined", true);
            // The card's CSS class, icon, colour and status text all follow isKept, so one method
            // draws both the kept card and the discarded card.
            __builder.AddComponentParameter(3, "Class", isKept ? "pa-3 confirm-merge-card-kept" : "pa-3 confirm-merge-card-discarded");
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<MudStack>(5);
                __builder2.AddComponentParameter(6, "Row", true);
                __builder2.AddComponentParameter(7, "Spacing", 1);
                __builder2.AddComponentParameter(8, "AlignItems", AlignItems.Center);
                __builder2.AddComponentParameter(9, "Class", "mb-1");
                __builder2.AddAttribute(10, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudIcon>(11);
                    __builder3.AddComponentParameter(12, "Icon", isKept ? Icons.Material.Filled.CheckCircle : Icons.Material.Filled.DeleteForever);
                    __builder3.AddComponentParameter(13, "Color", isKept ? MudBlazor.Color.Success : MudBlazor.Color.Error);
                    __builder3.AddComponentParameter(14, "Size", Size.Small);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(15, "\n                    ");
                    __builder3.OpenComponent<MudText>(16);
                    __builder3.AddComponentParameter(17, "Typo", Typo.subtitle2);
                    __builder3.AddComponentParameter(18, "Color", isKept ? MudBlazor.Color.Success : MudBlazor.Color.Error);
                    __builder3.AddAttribute(19, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.AddContent(20, isKept ? "Данные сайта сохранятся" : "Данные сайта будут удалены");
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(21, "\n                ");
                __builder2.OpenComponent<MudText>(22);
                __builder2.AddComponentParameter(23, "Typo", Typo.body2);
                __builder2.AddComponentParameter(24, "Class", "mb-2");
                __builder2.AddAttribute(25, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(26, "b");
                    __builder3.AddContent(27, display);
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
                // The warning caption appears only on the discarded card, and only when that
                // account has items. A discarded account with no data just shows the "no data"
                // caption from RenderData.
                if (!isKept && data.Count > 0)
                {
                    __builder2.OpenComponent<MudText>(28);
                    __builder2.AddComponentParameter(29, "Typo", Typo.caption);
                    __builder2.AddComponentParameter(30, "Class", "mb-1");
                    __builder2.AddAttribute(31, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.AddMarkupContent(32, "Будут удалены эти данные сайта:");
                    }));
                    __builder2.CloseComponent();
                }
                __builder2.AddContent(33, RenderData(data));
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(34, "\n        ");
        };
    }

    /// <summary>
    /// Рендерит список данных аккаунта (или "Данных нет."), как в шаге выбора.
    /// </summary>
    /// <param name="data">Данные аккаунта.</param>
    /// <returns>Фрагмент отрисовки.</returns>
    private RenderFragment RenderData(List<AccountDataItemDto> data)
    {
        return __builder =>
        {
            // Each item reuses the same sequence numbers on every pass of the loop. Items carry no
            // key, so on re-render they are matched by position.
            if (data.Count > 0)
            {
                foreach (var item in data)
                {
                    __builder.OpenComponent<MudText>(0);
                    __builder.AddComponentParameter(1, "Typo", Typo.body2);
                    __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
                    {
                        // The storage name is translated to a readable label, then the count is
                        // written in bold after a colon.
                        __builder2.AddContent(3, GetStorageLabel(item.Storage));
                        __builder2.AddContent(4, ": ");
                        __builder2.OpenElement(5, "b");
                        __builder2.AddContent(6, item.Count);
                        __builder2.CloseElement();
                    }));
                    __builder.CloseComponent();
                }
            }
            else
            {
                __builder.OpenComponent<MudText>(7);
                __builder.AddComponentParameter(8, "Typo", Typo.caption);
                __builder.AddAttribute(9, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.AddMarkupContent(10, "Данных нет.");
                }));
                __builder.CloseComponent();
            }
        };
    }

    /// <summary>
    /// Преобразует имя хранилища в название, понятное пользователю.
    /// </summary>
    /// <param name="storage">Имя хранилища.</param>
    /// <returns>Отображаемое название.</returns>
    private static string GetStorageLabel(string storage)
    {
        // Known storage names map to fixed Russian labels. Any other value, including null, is
        // returned unchanged, so an unlisted storage still appears under its raw name.
        switch (storage)
        {
            case "dyn.MafiaPlayerFavourites":
                return "Избранные игроки";
            case "fantasy.FantasyLeagueUser":
                return "Фэнтези-лиги";
            case "quiz.QuizAnswer":
                return "Ответы в викторинах";
            case "dyn.MafiaPlayerCustomization":
                return "Кастомизация профиля";
            case "dyn.UserCreditLedger":
                return "Кредитный журнал";
            case "PaidRequests":
                return "Платные запросы";
            case "UsersAccess (subscription)":
                return "Подписка";
            default:
                return storage;
        }
    }

    /// <summary>
    /// Переходит ко второму шагу: показ выбранного варианта и кнопка подтверждения.
    /// </summary>
    /// <param name="keepCurrentChoice">true — оставить текущий аккаунт, false — оставить другой.</param>
    private void SelectAccount(bool keepCurrentChoice)
    {
        // The callback is created with this component as its receiver, so the component re-renders
        // after the handler runs; the title is drawn by the dialog instance, which re-renders on its
        // own call. A non-null value switches the title, the content and the actions to the
        // confirmation step.
        keepCurrent = keepCurrentChoice;
        MudDialog?.StateHasChanged();
    }

    /// <summary>
    /// Возвращается к первому шагу (выбор аккаунта).
    /// </summary>
    private void Back()
    {
        keepCurrent = null;
        // Setting the field back to null returns the title, content and actions to the choice
        // step, and the previous choice is forgotten.
        MudDialog?.StateHasChanged();
    }

    /// <summary>
    /// Подтверждает объединение с выбранным вариантом.
    /// </summary>
    private void Confirm()
    {
        // The dialog result carries true when the current account is kept and false when the other
        // one is. The null-conditional call does nothing if no dialog instance was cascaded.
        MudDialog?.Close(DialogResult.Ok(keepCurrent.Value));
    }

    /// <summary>
    /// Отменяет объединение.
    /// </summary>
    private void Cancel()
    {
        // Cancelling produces a cancelled dialog result, which is distinct from an Ok result
        // carrying false. The caller can therefore tell "no merge" apart from "keep the other
        // account".
        MudDialog?.Cancel();
    }
}
