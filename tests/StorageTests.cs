using System;
using System.IO;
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
        private readonly string savedRoot = StorageDevice.RootPath;

        public StorageTests()
        {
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

            storage.saveLevel(4, 30f, 0);
            storage.saveLevel(2, 50f, 0);
            storage.saveLevel(3, 10f, 2);

            SaveGameStorage reloaded = new SaveGameStorage();
            reloaded.Load();
            Assert.Equal(new[] { 4, 0, 3 }, reloaded.GameData.combos);
            Assert.Equal(new[] { 50f, 0f, 10f }, reloaded.GameData.timesRemaining);
            Assert.Equal(2, reloaded.GameData.lastLevelIndex);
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
            Assert.Empty(reloaded.GameData.combos);
        }
    }
}
