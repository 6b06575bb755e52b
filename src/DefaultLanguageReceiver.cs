using UnityEngine;

/// <summary>
/// Default language receiver.
/// </summary>
public sealed class DefaultLanguageReceiver : ILanguageReceiver
{
    /// <summary>
    /// Current language, receive it from Application.systemLanguage.
    /// </summary>
    public SystemLanguage Language => Application.systemLanguage;
}
