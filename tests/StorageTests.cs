/*
 * Tests that SaveGameStorage keeps per-level bests on disk, that trial mode or a dismissed storage
 * selector keeps anything from being written, and that a malformed settings file fails to load but
 * can be written again. Each test gets a fresh StorageDevice.RootPath, and Dispose restores that
 * root and sets trial mode back to true.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace DordeRa.Tests
{
    /// <summary>
    /// SaveGameStorage's save file, written and read back through the storage stand-in's folder.
    /// </summary>
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore the shared static root.
        /// </summary>
        private readonly string savedRoot = StorageDevice.RootPath;

        public StorageTests()
        {
            // A GUID-named folder is not created here, so the dismissed-selector test can check
            // that it never appears.
            StorageDevice.RootPath = Path.Combine(Path.GetTempPath(), "dordera-storage-" + Guid.NewGuid());
        }

        public void Dispose()
        {
            Guide.IsTrialMode = true;
            StorageDevice.RootPath = savedRoot;
        }

        [Fact]
        public void SaveLevelKeepsTheBestOfEachGrowsTheArraysAndReadsBack()
        {
            Guide.IsTrialMode = false;
            SaveGameStorage storage = new SaveGameStorage();
            storage.Load();
            Assert.Equal(-1, storage.GameData.lastLevelIndex);

            // The third argument is the level index. Level 0 is saved twice: the reload expects
            // combo 4 from the first call but time 50 from the second, so each value keeps its own
            // best. Level 2 grows both arrays to three entries, leaving level 1 at zero.
            storage.saveLevel(4, 30f, 0);
            storage.saveLevel(2, 50f, 0);
            storage.saveLevel(3, 10f, 2);

            // A new instance, so the values come from disk.
            SaveGameStorage reloaded = new SaveGameStorage();
            reloaded.Load();
            Assert.Equal(new[] { 4, 0, 3 }, reloaded.GameData.combos);
            Assert.Equal(new[] { 50f, 0f, 10f }, reloaded.GameData.timesRemaining);
            Assert.Equal(2, reloaded.GameData.lastLevelIndex);
        }

        [Fact]
        public void DismissedStorageSelectorLeavesDefaultsToPlayWithAndSavesNothing()
        {
            Guide.IsTrialMode = false;
            SaveGameStorage storage = new SaveGameStorage();
            // A GuideResult with null fields, passed through reflection, stands for the player
            // closing the selector.
            object dismissed = Activator.CreateInstance(typeof(Guide).GetNestedType("GuideResult", BindingFlags.NonPublic), new object[] { null, null });
            typeof(SaveGameStorage).GetMethod("asynchLoadData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(storage, new[] { dismissed });

            storage.saveLevel(4, 30f, 0);

            Assert.Equal(new[] { 4 }, storage.GameData.combos);
            Assert.False(Directory.Exists(StorageDevice.RootPath));
        }

        [Fact]
        public void MalformedSettingsFileFailsToLoadAndIsWrittenAnew()
        {
            Directory.CreateDirectory(StorageDevice.RootPath);
            string file = Path.Combine(StorageDevice.RootPath, "Settings.xml");
            // Well-formed XML with the wrong root element.
            File.WriteAllText(file, "<Other/>");

            Assert.ThrowsAny<InvalidOperationException>(() => Settings.Load(file));
            new Settings().Save(file);
            Assert.Equal(Keys.P, Settings.Load(file).Player1Start);
        }

        [Fact]
        public void TrialModeSavesNothing()
        {
            SaveGameStorage storage = new SaveGameStorage();
            storage.Load();

            storage.saveLevel(4, 30f, 0);

            SaveGameStorage reloaded = new SaveGameStorage();
            reloaded.Load();
            Assert.Equal(-1, reloaded.GameData.lastLevelIndex);
            // Nothing was written, so the defaults are back.
            Assert.Empty(reloaded.GameData.combos);
        }
    }
}
