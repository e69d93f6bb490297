/*
 * Tests the static Logger by routing its VMS output to a callback. The callback records each entry
 * as "error where message". Dispose points the Logger back at EnvironmentManager's log. The Logger
 * is static and shared, so this relies on parallel tests being disabled for the assembly. The last
 * test configures log4net to write to a temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORDABEX.Probe.Utils.Log;
using VideoOS.Platform;
using Xunit;

namespace Probe.Tests
{
    /// <summary>
    /// The logger that every part writes through.
    /// </summary>
    public class LoggerTests : IDisposable
    {
        private readonly List<string> _logged = new List<string>();

        public LoggerTests()
        {
            // The callback gets the error flag, a source tag and the formatted message.
            Logger.LogInMilestone(true, (error, where, message) => _logged.Add($"{error} {where} {message}"));
        }

        public void Dispose()
        {
            Logger.LogInMilestone(true, EnvironmentManager.Instance.Log);
        }

        [Fact]
        public void InfosAndErrorsReachTheCallbackWithTheirTagAndSource()
        {
            Logger.LogInfo(typeof(LoggerTests), "an info");
            Logger.LogError(typeof(LoggerTests), "an error");

            // Info is logged with the flag false and error with true. Each entry carries the tag
            // "ProbeDevice" and the type's full name before " - ".
            Assert.Equal(new[] { "False ProbeDevice Probe.Tests.LoggerTests - an info", "True ProbeDevice Probe.Tests.LoggerTests - an error" }, _logged);
        }

        [Fact]
        public void AnExceptionIsLoggedWithEachInnerMessage()
        {
            // Both messages must land in the single first entry, so inner exceptions are folded
            // into one log call.
            Logger.LogException(typeof(LoggerTests), new Exception("outer", new InvalidOperationException("inner")));

            Assert.Contains("Exception: outer", _logged[0]);
            Assert.Contains("Exception: inner", _logged[0]);
        }

        [Fact]
        public void Log4NetWritesToTheFileItsConfigurationNames()
        {
            // A fresh folder for each run, so the file holds only this test's output.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "test.log");
            string config = Path.Combine(folder, "log4net.config");
            File.WriteAllText(config, $@"<log4net>
  <appender name=""File"" type=""log4net.Appender.FileAppender"">
    <file value=""{file}"" />
    <layout type=""log4net.Layout.PatternLayout"" />
  </appender>
  <root>
    <level value=""ALL"" />
    <appender-ref ref=""File"" />
  </root>
</log4net>");

            // The file appender configured here is the one the next LogInfo reaches.
            Logger.InitializeLog4Net(typeof(LoggerTests).Assembly, new FileInfo(config));
            Logger.LogInfo(typeof(LoggerTests), "to the file");

            Assert.Contains("to the file", File.ReadAllText(file));
        }
    }
}
