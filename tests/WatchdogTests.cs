/*
 * Starts two copies of ElmeNix.exe on one home. It checks that the second copy exits within 10
 * seconds while the first keeps waiting, and that the registry file under that home holds no
 * EulaShown value.
 */
using System.IO;
using Xunit;

[Collection("Handheld")]
public class WatchdogTests
{
    [Fact]
    public void SecondCopyEndsWhileFirstWaitsOnTheEula()
    {
        string home = Programs.NewHome();
        var first = Programs.Start("ElmeNix.exe", "", home);
        try
        {
            Assert.False(first.WaitForExit(3000), "the first copy shows the EULA and waits");
            var second = Programs.Start("ElmeNix.exe", "", home);
            Assert.True(second.WaitForExit(10000), "a second copy ends at once");
            Assert.False(first.HasExited);
            Assert.False(File.Exists(Path.Combine(home, ".mono/registry/CurrentUser/software/telterex/values.xml"))
                && File.ReadAllText(Path.Combine(home, ".mono/registry/CurrentUser/software/telterex/values.xml")).Contains("EulaShown"));
        }
        finally
        {
            // Kill ignores a process that has already ended.
            Programs.Kill(first);
        }
    }
}
