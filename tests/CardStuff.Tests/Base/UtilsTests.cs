/*
 * Checks small helpers: language-dependent Roman numerals, named placeholder formatting, a hash
 * that stays the same across runs, immutable run statistics and their JSON form, seeded room
 * names, and value equality of accessibility options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base.Utils;
using Base.Utils.NameGen;
using MagicMau.ProceduralNameGenerator;
using Newtonsoft.Json;
using Xunit;

namespace CardStuff.Tests.Base
{
    public class UtilsTests
    {
        [Fact]
        public void RomanNumeralsFollowTheLanguage()
        {
            // English gives subtractive numerals such as CM and XC; 0 gives an empty string,
            // Japanese gives plain digits, and 4000 is out of range.
            Assert.Equal("MCMXCIV", RomanNumerals.To(1994, false, "en"));
            Assert.Equal("X1V", RomanNumerals.To(14, true, "de"));
            Assert.Equal("", RomanNumerals.To(0, false, "en"));
            Assert.Equal("12", RomanNumerals.To(12, false, "ja"));
            Assert.Throws<ArgumentOutOfRangeException>(() => RomanNumerals.To(4000, false, "en"));
        }

        [Fact]
        public void FormatterFillsKnownNamesAndKeepsOthers()
        {
            // Named values replace their placeholders, while {x} and {a}, which have no value,
            // stay as written.
            Assert.Equal("Deal 3 to Orc{x}!", "Deal {dmg} to {target}{x}!".MyFormat(("dmg", 3), ("target", "Orc")));
            Assert.Equal("{a}", "{a}".MyFormat(new Dictionary<string, object>()));
        }

        [Fact]
        public void DeterministicHashIsFixed()
        {
            // A fixed value, unlike string.GetHashCode, which .NET randomizes per process; the
            // result also depends on character order.
            Assert.Equal(60463434, "Hello".GetDeterministicHashCode());
            Assert.NotEqual("ab".GetDeterministicHashCode(), "ba".GetDeterministicHashCode());
        }

        [Fact]
        public void RunStatsCountWithoutChangingTheOldValue()
        {
            var start = new DungeonRunStatsV1();
            // Each call returns a new value and leaves the one it was called on unchanged; AddUndo
            // followed by RemoveUndo cancel out.
            var stats = start.AddRunningCollectedGold(5).AddRunningCollectedGold(3).AddUndo().RemoveUndo().AddBacktrack();
            Assert.Equal(0, start.RunningGold);
            Assert.Equal((8, 0, 1, 0), (stats.RunningGold, stats.Undos, stats.Backtracks, stats.OpenedChests));

            var json = JsonConvert.SerializeObject(stats);
            // The JSON has no RunningGold key yet reads back 8, and an object whose Stats member
            // holds chestsOpened reads as OpenedChests.
            Assert.DoesNotContain("RunningGold", json);
            Assert.Equal(8, JsonConvert.DeserializeObject<DungeonRunStatsV1>(json).RunningGold);
            Assert.Equal(2, JsonConvert.DeserializeObject<DungeonRunStatsV1>("{\"Stats\":{\"chestsOpened\":2}}").OpenedChests);
        }

        [Fact]
        public void RoomNamesComeFromTheSeed()
        {
            // The same seed gives the same name: an adjective followed by a room word from the
            // training lists.
            var name = RandomRoomNameGenerator.Generate(42);
            Assert.Equal(name, RandomRoomNameGenerator.Generate(42));
            var words = name.Split(' ');
            Assert.Contains(words[0], TrainingData.Adjectives);
            Assert.Contains(words[1], TrainingData.Rooms);
            // 20 seeds must give more than 5 different names.
            Assert.True(Enumerable.Range(0, 20).Select(RandomRoomNameGenerator.Generate).Distinct().Count() > 5);
        }

        [Fact]
        public void AccessibilityOptionsCompareByValue()
        {
            // == compares by value, so a fresh instance equals Default and one changed field makes
            // them differ.
            Assert.True(new RunAccessibilityOptions() == RunAccessibilityOptions.Default);
            var ao = new RunAccessibilityOptions { LessMonstersInDeck = 2 };
            Assert.True(ao != RunAccessibilityOptions.Default);
            Assert.Equal(ao, JsonConvert.DeserializeObject<RunAccessibilityOptions>(JsonConvert.SerializeObject(ao)));
        }
    }
}
