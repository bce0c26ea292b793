/*
 * Runs the PlikPlaski program in-process through its non-public static Main and checks the file it
 * writes: the name joins the dash-free tax number, the account and a yyyyMMdd date, and the
 * content is the hash.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace PlikPlaski.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty directory
        /// under the temp path.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// Main is reached by reflection because it is not public, and all arguments go in as one
        /// string array.
        /// </summary>
        private static void Run(params string[] args) =>
            Assembly.Load("PlikPlaski").GetType("PlikPlaski.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });

        [Fact]
        public void WritesHashToFileNamedByNipAccountAndDate()
        {
            // The arguments are tax number, account, round count, output directory and date, and
            // the dashes drop out of the file name.
            Run("123-456-32-18", "12345678901234567890123456", "5", _dir, "2020-01-31");
            // sha512sum applied five times by hand to 20200131123456321812345678901234567890123456
            Assert.Equal("d2a9985c055b75a1f5011a45138ecd69e00ded575b22ccb4839ece31bf4777c4cf0e32026bb9c2ce001df753538f9374006d07dc0bec84bca0bd7893a97b6a2d",
                File.ReadAllText(Path.Combine(_dir, "1234563218-12345678901234567890123456-20200131.txt")).Trim());
        }

        [Fact]
        public void UsesTodayWhenNoDateGiven()
        {
            Run("1234563218", "11", "1", _dir);
            Assert.True(File.Exists(Path.Combine(_dir, $"1234563218-11-{DateTime.Now:yyyyMMdd}.txt")));
        }

        [Fact]
        public void WritesNothingWithFewerThanFourArguments()
        {
            Assert.Null(Record.Exception(() => Run("1234563218", "11", "1")));
            // An empty directory shows that no output file was created.
            Assert.Empty(Directory.GetFileSystemEntries(_dir));
        }
    }
}
