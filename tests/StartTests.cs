using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartLoadsTheTextsOfTheSavedLanguage()
        {
            Start.Boot();

            Assert.Equal("New game", MonoSingleton<LanguageManager>.Instance.GetText("NEW_GAME"));
            Assert.Equal(LanguageManager.Language.ENG, MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language);
        }
    }
}
