/*
 * Turns off parallel test runs for the assembly, since the tests share static game state, and
 * checks that the Language preference picks English when unset or 0 and Russian when 1.
 */
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class StringsTests
    {
        [Fact]
        public void LanguagePreferencePicksEnglishOrRussian()
        {
            Host.Reset();
            Assert.Equal("Loading", Strings.loading);
            PlayerPrefs.SetInt("Language", 0);
            Assert.Equal("Loading", Strings.loading);
            PlayerPrefs.SetInt("Language", 1);
            Assert.Equal("Загрузка", Strings.loading);
        }
    }
}
