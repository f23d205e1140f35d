/*
 * xUnit tests that drive StorageManager against the real store file rather than a copy. Round
 * trips write through one manager and read back through a fresh one. Version checks read the
 * Version element straight from the saved XML, so they test the file and not only memory. Cases
 * cover saved values, member value rules and change events, first start, raising an older store,
 * and damaged, empty or nil files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using LocalStorage.StorageMembers;
using LocalStorage.StorageMembers.BaseMember;
using LocalStorage.StorageMembers.Hrlpers;
using Xunit;

namespace LocalStorage.Tests
{
    /// <summary>
    /// The store file has one place on a machine: all tests stay in this class, and each starts
    /// with no store file.
    /// </summary>
    public class StorageManagerTests
    {
        /// <summary>
        /// The path comes from a throwaway manager, so the tests touch exactly the file the code
        /// under test uses.
        /// </summary>
        private readonly string _file = new StorageManager().FullStoragePath;

        public StorageManagerTests()
        {
            // The directory is made first because File.Delete throws when the directory is
            // missing, though not when only the file is.
            Directory.CreateDirectory(StorageManager.StoragePath);
            File.Delete(_file);
        }

        private int FileVersion()
        {
            // Casting the element to int throws when Version is absent, so a file without it fails
            // the test instead of comparing.
            return (int)XElement.Load(_file).Element("Version");
        }

        [Fact]
        public void SavedValuesAreReadBackByInitialize()
        {
            var first = new StorageManager();
            first.Initialize();
            var time = new DateTime(2026, 12, 13, 10, 30, 0);
            first.Storage.Settings.SetValue(StorageKeys.SettingsBackup, "backup");
            first.Storage.Settings.SetValue(StorageKeys.LastBackupSettingsTime, time);
            first.Storage.AfterStart.SetValue(StorageKeys.LastExitCode, 7);
            first.Storage.AfterStart.SetValue("Started", true);
            first.Storage.ZalletiaImages.Images = new List<ImageInfo>
            {
                new ImageInfo { Name = "a", FileName = "a.png", FileHash = "h1" },
                new ImageInfo { Name = "b", FileName = "b.png", FileHash = "h2" }
            };
            first.Storage.ZalletiaImages.NextUpdateTime = time.AddDays(1);
            first.Save();

            // A second manager holds nothing in memory, so every assertion below must be met by
            // values read back from the file.
            var second = new StorageManager();
            Assert.True(second.Initialize());
            var storage = second.Storage;
            Assert.Equal("backup", storage.Settings.GetValue<string>(StorageKeys.SettingsBackup));
            Assert.Equal(time, storage.Settings.Value<DateTime>(StorageKeys.LastBackupSettingsTime));
            Assert.Equal(7, storage.AfterStart.Value<int>(StorageKeys.LastExitCode));
            Assert.Equal(true, storage.AfterStart.Value<bool>("Started"));
            // ConvertAll keeps list order, so this also checks that the images come back in the
            // order they were saved.
            Assert.Equal(new[] { "a.png", "b.png" }, storage.ZalletiaImages.Images.ConvertAll(i => i.FileName));
            Assert.Equal("h2", storage.ZalletiaImages.Images[1].FileHash);
            Assert.Equal(time.AddDays(1), storage.ZalletiaImages.NextUpdateTime);
        }

        [Fact]
        public void MemberValueRules()
        {
            var member = new Settings();
            var changes = new List<string>();
            member.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

            string absent;
            Assert.Null(member.GetValue<string>("absent"));
            Assert.False(member.ValueFor("absent", out absent));
            Assert.Null(member.Value<int>("absent"));

            member.SetValue("key", "text");
            // A string stored under the key reads as null through Value<int> rather than throwing.
            Assert.Null(member.Value<int>("key"));
            member.SetValue("key", 5);
            Assert.Equal(5, member.Value<int>("key"));
            // Each SetValue raised one PropertyChanged named "Properties", even when it replaced
            // an existing key.
            Assert.Equal(new[] { "Properties", "Properties" }, changes);

            member.RemoveValue("key");
            Assert.Null(member.Value<int>("key"));
            member.RemoveValue("key");
            // A count of 3 means exactly one of the two removals raised an event.
            Assert.Equal(3, changes.Count);
        }

        [Fact]
        public void FirstStartCreatesStoreAtCurrentVersion()
        {
            // Removing the directory as well checks that Initialize creates both the directory and
            // the file.
            if (Directory.Exists(StorageManager.StoragePath))
                Directory.Delete(StorageManager.StoragePath);
            var manager = new StorageManager();
            Assert.True(manager.Initialize());

            Assert.True(File.Exists(_file));
            Assert.Equal(Storage.CurrentVersion, manager.Storage.Version);
            Assert.Equal(Storage.CurrentVersion, FileVersion());
        }

        [Fact]
        public void OlderStoreIsRaisedToCurrentVersionKeepingValues()
        {
            // Saving a store marked version 2 gives Initialize an older file to raise; the value
            // set below must survive that step.
            var old = new StorageManager { Storage = new Storage { Version = 2 } };
            old.Storage.Settings.SetValue(StorageKeys.SettingsBackup, "kept");
            old.Save();

            var manager = new StorageManager();
            manager.Initialize();

            Assert.Equal(Storage.CurrentVersion, manager.Storage.Version);
            Assert.Equal("kept", manager.Storage.Settings.GetValue<string>(StorageKeys.SettingsBackup));
            // The raised version must also be written back to the file, not only held in memory.
            Assert.Equal(Storage.CurrentVersion, FileVersion());
        }

        [Theory]
        [InlineData("this is not xml")]
        [InlineData("")]
        public void DamagedStoreIsReplaced(string content)
        {
            File.WriteAllText(_file, content);

            var manager = new StorageManager();
            manager.Initialize();

            Assert.Equal(Storage.CurrentVersion, manager.Storage.Version);
            Assert.Equal(Storage.CurrentVersion, FileVersion());
        }

        [Fact]
        public void LoadWithoutStoreGivesCurrentVersion()
        {
            // Load is called without Initialize and with no file, yet it must return the current
            // version and leave a file at that version.
            var storage = new StorageManager().Load();

            Assert.Equal(Storage.CurrentVersion, storage.Version);
            Assert.Equal(Storage.CurrentVersion, FileVersion());
        }

        [Fact]
        public void NilStoreIsReplacedByDefaultStore()
        {
            // This file is well-formed XML whose root is marked nil, unlike the damaged cases
            // above.
            File.WriteAllText(_file, "<Storage xsi:nil=\"true\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" />");

            var manager = new StorageManager();
            manager.Initialize();

            Assert.Equal(Storage.CurrentVersion, manager.Storage.Version);
        }
    }
}
