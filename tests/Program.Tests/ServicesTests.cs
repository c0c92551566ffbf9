/*
 * Tests the services that the first scene starts: the save store and its file, the stat manager's
 * accumulation and text formatting, the match settings cache and the singleton handling on reload.
 * Every test starts from the GameTest helpers; the save store writes game.sav under DataPath and
 * reads it back when the scene starts again.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ServicesTests : GameTest
    {
        [Fact]
        public void FirstSceneStartsTheServicesAndLogsTheMissingSave()
        {
            // Log collects the output produced while the scene starts; the test expects no save
            // file to exist yet.
            var log = Log(() => StartScene(Scenes.First));

            Assert.Contains("No old save file found", log);
            Assert.NotNull(SingletonBehaviour<StatManager>.Instance);
            Assert.NotNull(SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings);
            // Checked as well so that a start which throws but still creates the services fails
            // the test.
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SaveRoundTripsEveryTypeThroughItsFile()
        {
            StartScene(Scenes.First);
            Save.SetString("name", "red");
            Save.SetInt("goals", 42);
            Save.SetBool("muted", true);
            Save.SetFloat("volume", 1.5f);
            Assert.True(File.Exists(Path.Combine(DataPath, "game.sav")));

            // A new start reads the file back, also when a value is set before the save object has started.
            Restart();
            // This value is set before the scene starts, and after the start both it and the
            // file's older values are present, so loading the file does not drop values set
            // earlier.
            Save.SetInt("stuns", 1);
            StartScene(Scenes.First);
            Assert.Equal(1, Save.GetInt("stuns"));
            Assert.Equal("red", Save.GetString("name"));
            Assert.Equal(42, Save.GetInt("goals"));
            Assert.True(Save.GetBool("muted"));
            Assert.Equal(1.5f, Save.GetFloat("volume"));
            // The float is kept as text with six decimals, so 1.5f reads back as "1.500000"
            // through GetString while GetFloat parses it.
            Assert.Equal("1.500000", Save.GetString("volume"));
        }

        [Fact]
        public void SaveFallsBackToDefaultsOnMissingAndMalformedValues()
        {
            StartScene(Scenes.First);
            Save.SetString("broken", "not a number");

            // A missing key gives null, not an empty string.
            Assert.Null(Save.GetString("missing"));
            Assert.Equal(7, Save.GetInt("missing", 7));
            // With a default, both a missing key and unparseable text give the default; without
            // one, the parse error reaches the caller, as the next two lines show.
            Assert.Equal(7, Save.GetInt("broken", 7));
            Assert.Equal(2.5f, Save.GetFloat("broken", 2.5f));
            Assert.Throws<FormatException>(() => Save.GetInt("broken"));
            Assert.Throws<ArgumentNullException>(() => Save.GetBool("missing"));
        }

        [Fact]
        public void SaveDeleteRemovesTheFileAndEmptiesTheStore()
        {
            StartScene(Scenes.First);
            Save.SetInt("goals", 3);

            Save.Delete();

            Assert.False(File.Exists(Path.Combine(DataPath, "game.sav")));
            // GetInt falls back to its default, so 0 here shows the key is gone and not merely
            // zero.
            Assert.Equal(0, Save.GetInt("goals", 0));
        }

        [Fact]
        public void StatsAccumulateAndFormatByKeyPrefix()
        {
            StartScene(Scenes.First);
            var stats = SingletonBehaviour<StatManager>.Instance;

            stats.AddToCountStat("STAT_COUNT_GOALS", 2);
            stats.AddToCountStat("STAT_COUNT_GOALS", 3);
            stats.AddToDistanceStat("STAT_DISTANCE_RUN", 1000f);
            stats.AddToDistanceStat("STAT_DISTANCE_RUN", 234f);
            stats.AddToTimeStat("STAT_TIME_PLAYED", 90000f);

            // Counts add up: 2 + 3 = 5.
            Assert.Equal("5", stats.GetStatString("STAT_COUNT_GOALS"));
            // The distances sum to 1234, shown as 1.23km, so the total is divided by 1000 and kept
            // to two decimals.
            Assert.Equal("1.23km", stats.GetStatString("STAT_DISTANCE_RUN"));
            // Read as seconds, 90000 is one day and one hour, and the text shows only 01h:00m, so
            // the day part does not appear.
            Assert.Equal("01h:00m", stats.GetStatString("STAT_TIME_PLAYED"));
            // A key with no known prefix gives this fixed text instead of a value.
            Assert.Equal("Unknown Stat Type", stats.GetStatString("GOALS"));
        }

        [Fact]
        public void BestTimeKeepsTheLowestAndFormatsSecondsAndMinutes()
        {
            StartScene(Scenes.First);
            var stats = SingletonBehaviour<StatManager>.Instance;
            // A best time that was never set shows "???".
            Assert.Equal("???", stats.GetStatString("STAT_TIME_BEST_1"));

            stats.AddBestTimeLowestStat("STAT_TIME_BEST_1", 75.5f);
            stats.AddBestTimeLowestStat("STAT_TIME_BEST_1", 80f);
            // 75.5 shows as minutes, seconds and milliseconds, 01:15:500; the later 80 is higher
            // and is ignored.
            Assert.Equal("01:15:500", stats.GetStatString("STAT_TIME_BEST_1"));

            stats.AddBestTimeLowestStat("STAT_TIME_BEST_1", 5.25f);
            // The lower 5.25 replaces the best, and below a minute the minute field is left out:
            // 05:250.
            Assert.Equal("05:250", stats.GetStatString("STAT_TIME_BEST_1"));
        }

        [Fact]
        public void PowerOnTimeIsSavedWhenTheStartQuits()
        {
            // The start applies the project settings itself.
            Engine.Reset();
            // Main runs 60 frames and returns 0; a power-on time of about one second is then
            // expected in the save store after quitting.
            Assert.Equal(0, Example.Program.Main(new[] { Scenes.First, "--frames", "60" }));

            Assert.InRange(Save.GetFloat("STAT_TIME_POWERON", 0f), 0.95f, 1.05f);
        }

        [Fact]
        public void MatchSettingsStartAtTheDefaultsAndResetToThem()
        {
            StartScene(Scenes.First);
            var cache = SingletonBehaviour<MatchSettingsCache>.Instance;
            cache.MatchSettings.BallSize = BallSize.Twice;
            cache.MatchSettings.RoundLengthInSeconds = 90;

            cache.Reset();

            var now = DateTime.Now;
            // The expected ball depends on the date: inside the window built here, both ends
            // exclusive, the reset ball is the pumpkin.
            var halloween = now > new DateTime(now.Year, 10, 25) && now < new DateTime(now.Year, 11, 5);
            var settings = cache.MatchSettings;
            Assert.Equal(halloween ? BallOption.Pumpkin : BallOption.Baseball, settings.BallOption);
            Assert.Equal(BallSize.Default, settings.BallSize);
            Assert.Equal(TimeScale.Default, settings.TimeScale);
            Assert.Equal(GravityScale.Default, settings.GravityScale);
            Assert.Equal(NumberOfBalls.One, settings.NumberOfBalls);
            // The reset defaults are a 30-second round, five goals to win and no player slots.
            Assert.Equal(30, settings.RoundLengthInSeconds);
            Assert.Equal(5, settings.WinConditionNumOfGoals);
            Assert.Empty(settings.PlayerSlots);
        }

        [Fact]
        public void ReloadingTheFirstSceneKeepsTheFirstServicesAndDestroysTheCopies()
        {
            StartScene(Scenes.First);
            var save = SingletonBehaviour<Save>.Instance;

            // Starting the same scene again creates a second set of services.
            StartScene(Scenes.First);

            Assert.Same(save, SingletonBehaviour<Save>.Instance);
            // Unity's bool conversion is false for a destroyed object, so this shows the first
            // Save was kept and only the new copy removed.
            Assert.True(save);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Save>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GameObject>(), g => g.name == "Save");
        }
    }
}
