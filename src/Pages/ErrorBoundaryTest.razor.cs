using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Pages;

/// <summary>
/// Тестовая страница для проверки работы ErrorBoundary
/// </summary>
[Route("/error-boundary-test")]
public partial class ErrorBoundaryTest : ComponentBase
{
    /// <summary>
    /// The property is set to null! because the framework fills it by injection before any handler
    /// runs.
    /// </summary>
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    #region .NET Exceptions

    /// <summary>
    /// Выбрасывает NullReferenceException
    /// </summary>
    private void ThrowNullReferenceException()
    {
        string? nullString = null;
        // The null-forgiving operator only silences the compiler's nullable warning, so the
        // dereference still throws at runtime.
        var length = nullString!.Length; // NullReferenceException
    }

    /// <summary>
    /// Выбрасывает InvalidOperationException
    /// </summary>
    private void ThrowInvalidOperationException()
    {
        throw new InvalidOperationException("Эта операция недопустима в текущем состоянии приложения.");
    }

    /// <summary>
    /// Выбрасывает ArgumentException
    /// </summary>
    private void ThrowArgumentException()
    {
        throw new ArgumentException("Параметр 'playerId' имеет недопустимое значение.", "playerId");
    }

    /// <summary>
    /// Выбрасывает IndexOutOfRangeException
    /// </summary>
    private void ThrowIndexOutOfRangeException()
    {
        var array = new int[3];
        // The valid indices are 0 to 2, so index 10 is out of range.
        var value = array[10]; // IndexOutOfRangeException
    }

    /// <summary>
    /// Выбрасывает DivideByZeroException
    /// </summary>
    private void ThrowDivideByZeroException()
    {
        var numerator = 42;
        var denominator = 0;
        // Both operands are int, so this throws. With double operands it would yield Infinity and
        // throw nothing.
        var result = numerator / denominator; // DivideByZeroException
    }

    /// <summary>
    /// Выбрасывает пользовательское исключение
    /// </summary>
    private void ThrowCustomException()
    {
        throw new Exception("Произошла критическая ошибка при обработке данных турнира.");
    }

    /// <summary>
    /// Выбрасывает асинхронное исключение
    /// </summary>
    private async Task ThrowAsyncException()
    {
        // Throwing after an await makes the handler receive a faulted Task rather than a
        // synchronous exception.
        await Task.Delay(100); // Имитация асинхронной операции
        throw new InvalidOperationException("Ошибка при асинхронной загрузке данных игрока.");
    }

    /// <summary>
    /// Выбрасывает исключение с вложенным исключением
    /// </summary>
    private void ThrowNestedException()
    {
        try
        {
            throw new InvalidOperationException("Внутренняя ошибка при парсинге данных.");
        }
        catch (Exception innerEx)
        {
            // The original exception is passed as InnerException so the handler can show the whole
            // chain.
            throw new Exception("Не удалось загрузить статистику игрока.", innerEx);
        }
    }

    #endregion

    #region JavaScript Errors

    /// <summary>
    /// Вызывает TypeError в JavaScript
    /// </summary>
    private async Task ThrowJsTypeError()
    {
        // A synchronous throw inside eval comes back to .NET through the awaited interop call as a
        // JSException.
        await JSRuntime.InvokeVoidAsync("eval", 
            "undefined.someMethod()");
    }

    /// <summary>
    /// Вызывает ReferenceError в JavaScript
    /// </summary>
    private async Task ThrowJsReferenceError()
    {
        await JSRuntime.InvokeVoidAsync("eval", 
            "nonExistentVariable.doSomething()");
    }

    /// <summary>
    /// Вызывает SyntaxError в JavaScript
    /// </summary>
    private async Task ThrowJsSyntaxError()
    {
        await JSRuntime.InvokeVoidAsync("eval", 
            "function { invalid syntax }");
    }

    /// <summary>
    /// Вызывает кастомную ошибку в JavaScript
    /// </summary>
    private async Task ThrowJsCustomError()
    {
        await JSRuntime.InvokeVoidAsync("eval", 
            "throw new Error('Пользовательская JS ошибка')");
    }

    /// <summary>
    /// Вызывает неперехваченную Promise rejection
    /// </summary>
    private async Task ThrowJsUnhandledPromise()
    {
        await JSRuntime.InvokeVoidAsync("eval", 
            "Promise.reject(new Error('Unhandled promise rejection'))");
    }

    /// <summary>
    /// Вызывает ошибку в асинхронной JS функции
    /// </summary>
    private async Task ThrowJsAsyncError()
    {
        // setTimeout returns at once, so the interop call completes without error. The error fires
        // about 100 ms later, outside the call, and only a global JS handler can see it.
        await JSRuntime.InvokeVoidAsync("eval", 
            "setTimeout(() => { throw new Error('Async error in setTimeout'); }, 100)");
    }

    #endregion
}
