namespace CalnoLix.WebUI.Constants;

/// <summary>
/// Holder of the site's URL constants; the callers alias Urls and use none of its members yet.
/// </summary>
public static class UrlConstants
{
    public static class Urls
    {
    }
}
