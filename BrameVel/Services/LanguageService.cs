using System;
using BrameVel.Contracts;

namespace BrameVel.Services
{
    /// <summary>
    /// Raises LanguageChanged when the user picks another language.
    /// </summary>
    public class LanguageService : ILanguage
    {
        public event Action LanguageChanged;

        public void ChangeLanguage()
        {
            LanguageChanged?.Invoke();
        }
    }
}
