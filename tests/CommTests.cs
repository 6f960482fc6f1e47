/*
 * Runs the handheld communication layer against a fresh temp device folder named in HANDHELD_DIR,
 * with a spots.txt of three access points. One test checks how WiFiImpl.Scan turns each line into
 * an APInfo. Another checks that ZeroConfig's static event reports a saved key the product did not
 * connect with, and that the list can then be cleared. The third checks that SmartList's readers
 * wait while another thread holds the list's lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Comm;
using Xunit;

// Every test class that points HANDHELD_DIR at its own device joins this collection, so they never run at once.
[Collection("Handheld")]
public class CommTests
{
    public CommTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "comm-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("HANDHELD_DIR", dir);
        // The first line starts with '#' and is not counted, so Scan gives three spots; -45, -75
        // and -90 dBm give Strong, Low and Poor.
        File.WriteAllLines(Path.Combine(dir, "spots.txt"), new string[] {
            "# SSID, MAC, dBm, security, key, hidden",
            "Home, 00-11-22-33-44-55, -45, WPA, secret123, 0",
            "Cafe, 00-11-22-33-44-66, -75, open, , 0",
            "Old, 00-11-22-33-44-77, -90, WEP, abcde, 1" });
    }

    [Fact]
    public void ScanGivesStrengthLockAndName()
    {
        List<APInfo> aps = WiFiImpl.Scan();
        Assert.Equal(3, aps.Count);
        Assert.Equal("Home", aps[0].Name);
        Assert.Equal(StrengthType.Strong, aps[0].StrengthType);
        Assert.True(aps[0].Locked && !aps[0].IsWEP && aps[0].IsStrong());
        Assert.Equal(StrengthType.Low, aps[1].StrengthType);
        Assert.False(aps[1].Locked);
        Assert.True(aps[1].CanBeAccessed);
        Assert.True(aps[2].Hidden && aps[2].IsWEP && !aps[2].CanBeAccessed);
        Assert.Equal(StrengthType.Poor, aps[2].StrengthType);
        // Equals against a byte array compares the MAC, here 00-11-22-33-44-55 from the first spot
        // line.
        Assert.True(aps[0].Equals(new byte[] { 0, 0x11, 0x22, 0x33, 0x44, 0x55 }));
    }

    [Fact]
    public void UnknownSavedKeyIsReportedAndCleared()
    {
        // No preferred.txt has been written yet, so the list starts empty.
        List<APInfo> prefs = ZeroConfig.GetPrefList(WiFiImpl.AdapterName);
        Assert.Empty(prefs);
        // The user's own saved network, and one the product connected with.
        File.WriteAllText(Path.Combine(Environment.GetEnvironmentVariable("HANDHELD_DIR"), "preferred.txt"), "Office\tkey1\n");
        APInfo home = WiFiImpl.Scan()[0];
        home.Password = "secret123";
        Assert.True(WiFiImpl.Connect(home));

        List<AccessPoint> reported = null;
        UnknownPasswordsDetectedDlgt handler = delegate(List<AccessPoint> _List) { reported = _List; return true; };
        ZeroConfig.UnknownPasswordsDetected += handler;
        try
        {
            // Only Office is reported: it was written straight to preferred.txt, while Home was
            // saved through Connect.
            Assert.True(ZeroConfig.CheckPasswordsValidity());
            Assert.Single(reported);
            Assert.Equal("Office", reported[0].Name);

            Assert.True(ZeroConfig.DirectClearPrefList(WiFiImpl.AdapterName));
            Assert.Empty(ZeroConfig.GetPrefList(WiFiImpl.AdapterName));
        }
        finally
        {
            // The event is static, so the handler is removed even when an assertion fails, lest it
            // fire in later tests.
            ZeroConfig.UnknownPasswordsDetected -= handler;
        }
    }

    class APCreator : Util.IObjCreator
    {
        public Util.BaseObj CreateNew()
        {
            return new APInfo();
        }
    }

    [Fact]
    public void TheSpotListIsReadOnlyWhileNoThreadChangesIt()
    {
        Util.SmartList list = new Util.SmartList(4, new APCreator());
        APInfo home = WiFiImpl.Scan()[0];
        ((APInfo)list.GetNew()).Update(home);
        object found = null, foundBySsid = null, copy = null;
        List<Thread> readers = new List<Thread>();
        // A thread changing the list holds it, as GetNew, Remove and RemoveInvalid do.
        lock (list)
        {
            foreach (ThreadStart read in new ThreadStart[] {
                delegate { found = list.Find(new byte[] { 0, 0x11, 0x22, 0x33, 0x44, 0x55 }); },
                delegate { foundBySsid = list.FindBySsid("Home"); },
                delegate { copy = list.Clone(); } })
            {
                Thread reader = new Thread(read);
                reader.Start();
                readers.Add(reader);
                // Join(300) returning false shows the reader is still blocked on the lock this
                // thread holds; each reader is checked before the next starts.
                Assert.False(reader.Join(300), "a reader waits until the list is no longer changed");
            }
        }
        // Once the lock is released every reader finishes; Find and FindBySsid both return the
        // list's own item, not a copy.
        readers.ForEach(delegate(Thread _Reader) { _Reader.Join(); });
        Assert.Same(list[0], found);
        Assert.Same(list[0], foundBySsid);
        Assert.Single((System.Collections.ArrayList)copy);
    }
}
