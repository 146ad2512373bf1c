using System;

namespace BrameVel.Contracts
{
    /// <summary>
    /// Tells listeners that the user picked another language, so they can reload their texts.
    /// </summary>
    public interface ILanguage
    {
        event Action LanguageChanged;

        void ChangeLanguage();
    }
}
