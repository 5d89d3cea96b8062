using System;
using System.IO;
using System.Collections.Generic;
using ServerPluginSystem;
using Xunit;

namespace IxvirenServer.Tests
{
    public class PluginSystemTests
    {
        [Fact]
        public void GetPlugins_FindsTheQueueServerInAFolder()
        {
            List<IServer> plugins = Functions.GetPlugins<IServer>(TestProgram.PluginFolder);
            Assert.Equal("Ixviren Queue Server", Assert.Single(plugins).Name);
        }

        [Fact]
        public void CreateFolderIfNotExist_MakesTheFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Files");
            Functions.CreateFolderIfNotExist(dir);
            Assert.True(Directory.Exists(dir));
        }

        [Fact]
        public void LoadSettings_WritesDefaultsWhenMissingAndReadsAnEditedFileBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            ServerSettings defaults = new ServerSettings { Port = 1234 };
            Assert.Same(defaults, Functions.LoadSettings(path, defaults));
            Assert.Contains("<Port>1234</Port>", File.ReadAllText(path));

            File.WriteAllText(path, File.ReadAllText(path).Replace("<MaxConnectionsPerIP>50<", "<MaxConnectionsPerIP>7<"));
            ServerSettings read = (ServerSettings)Functions.LoadSettings(path, new ServerSettings());
            Assert.Equal(1234, read.Port);
            Assert.Equal(7, read.MaxConnectionsPerIP);
        }

        [Fact]
        public void FindSettings_FindsByNameElseNull()
        {
            ServerSettings settings = new ServerSettings();
            settings.Settings.Add(new CustomSetting { Name = "Motd", Value = "hello" });
            Assert.Equal("hello", settings.FindSettings("Motd").Value);
            Assert.Null(settings.FindSettings("Other"));
            Assert.Null(settings.FindSettings(""));
        }

        [Fact]
        public void IntToHex_PadsToTwoDigits()
        {
            Assert.Equal("05", Functions.IntToHex(5));
            Assert.Equal("ff", Functions.IntToHex(255));
        }
    }
}
