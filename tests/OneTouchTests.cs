/*
 * Drives OneTouch's button forms in this process against a temporary data folder and device
 * folder, then checks the files they leave under Links. The constructor points the config
 * singleton's app-data folder and Globals' private data-folder field at the temporary folder
 * through reflection and clears Links, so each test starts with no slots; Dispose puts both
 * settings back. Tests seed slots with Slot, act on controls found by name with Find or on
 * protected handlers through reflection, and read results back with Names. Open pumps the message
 * loop until the chooser's list-filling thread ends, so later steps see a filled list.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OneTouch;
using Util;
using Xunit;

// OneTouch's forms driven in this process: the data folder and the device are the test's own.
[Collection("Handheld")]
public class OneTouchTests : IDisposable
{
    // One data folder for the process: OTApp keeps its clone folder from the first use.
    static readonly string Data = Path.Combine(Path.GetTempPath(), "onetouch-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// In these tests a slot is a numbered subfolder here holding one link or .url file and one
    /// .prm file.
    /// </summary>
    static readonly string Links = Path.Combine(Data, "TelteRex", "Links");
    /// <summary>
    /// This private static field is shared by every test in the process, so the constructor saves
    /// it and Dispose restores it.
    /// </summary>
    static readonly FieldInfo DataFolder = typeof(Globals).GetField("TelteRexDataFolder", BindingFlags.NonPublic | BindingFlags.Static);
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own device folder.
    /// </summary>
    readonly string m_Device = Path.Combine(Data, "device-" + Guid.NewGuid().ToString("N"));
    readonly string m_OldAppData, m_OldDataFolder;

    static BaseParams.InitCfg Cfg
    {
        // Reaches the singleton through its non-public UniqueInstance property; the tests change
        // its m_AppDataFolder field in place.
        get { return (BaseParams.InitCfg)typeof(GenericSingleton<BaseParams.InitCfg>).GetProperty("UniqueInstance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
    }

    public OneTouchTests()
    {
        // Environment variables are process-wide, so each test sets both before it builds any
        // form.
        Environment.SetEnvironmentVariable("HANDHELD_DIR", m_Device);
        Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
        // The old values are kept so Dispose can restore them.
        m_OldAppData = Cfg.m_AppDataFolder;
        m_OldDataFolder = (string)DataFolder.GetValue(null);
        Cfg.m_AppDataFolder = Data;
        DataFolder.SetValue(null, Path.Combine(Data, "TelteRex"));
        // Directory.Delete throws on a folder that does not exist, hence the check.
        if (Directory.Exists(Links))
        {
            Directory.Delete(Links, true);
        }
    }

    public void Dispose()
    {
        // Only the settings are restored; the folders written on disk stay.
        Cfg.m_AppDataFolder = m_OldAppData;
        DataFolder.SetValue(null, m_OldDataFolder);
    }

    [Fact]
    public void ButtonsAreListedEditedOrganizedSavedAndHelped()
    {
        // Slots 0 and 2 hold .lnk files and slot 1 a .url; slot 3 is not created, so the list
        // shows it as Empty.
        Slot(0, "Calculator.lnk", "25#\"\\Windows\\calc.exe\"", "Calc^3^2.prm");
        Slot(1, "Example.url", "[InternetShortcut]\r\nURL=http://www.example.org/\r\n", "Example^0^2.prm");
        Slot(2, "Mail.lnk", "25#\"\\Windows\\tmail.exe\"", "Mail^0^2.prm");
        ControlForm form = new ControlForm();
        form.Show();
        ListView list = Find<OptionsPanel>(form, "OptionsPanel").AppsListView;
        Assert.Equal(new[] { "Calc", "Example", "Mail", "Empty" }, list.Items.Cast<ListViewItem>().Take(4).Select(i => i.Text));
        // The .url slot has an image, and the empty slot has none (-1).
        Assert.True(list.Items[1].ImageIndex >= 0 && list.Items[3].ImageIndex == -1);

        form.ShowAppOptionsPanel(0);
        // The '/' in this name shows up as '_' in the saved .prm name.
        Find<TextBox>(form, "TextBoxName").Text = "My/Calc";
        Find<ComboBox>(form, "ComboBoxNetwork").SelectedIndex = (int)EOTNetParams.OnlyGPRS;
        Find<Button>(form, "ButtonEdit").PerformClick();
        Find<Button>(form, "ButtonEdit").PerformClick();
        ControlPanel organize = Find<ControlPanel>(form, "ControlPanel");
        // Tap points are measured from the organize list's top and right edges.
        int top = organize.AppsListView.Top + 2 + 5, right = organize.AppsListView.Right;
        // These taps and the delete click lead to the layout asserted below: Example in slot 0,
        // the renamed calculator in slot 1, slot 2 gone.
        Tap(organize, right + 40, top + 34);
        Tap(organize, 10, top + 68);
        Find<Button>(form, "ButtonDelete").PerformClick();
        Find<Button>(form, "ButtonClose").PerformClick();

        // Ordinal order puts "Example.url" first because '.' sorts before '^'.
        Assert.Equal(new[] { "Example.url", "Example^0^2.prm" }, Names(Path.Combine(Links, "0")));
        // The .lnk file keeps its name while the .prm file takes the edited name.
        Assert.Equal(new[] { "Calculator.lnk", "My_Calc^1^2.prm" }, Names(Path.Combine(Links, "1")));
        Assert.False(Directory.Exists(Path.Combine(Links, "2")));
        Assert.True(File.Exists(Path.Combine(m_Device, "events", "RefreshOTAppsEventName")));

        // Help pages are copied from the test binaries' folder so the help panel has a page to
        // show.
        Directory.CreateDirectory(Path.Combine(Data, "TelteRex", "help"));
        foreach (string page in Directory.GetFiles(Path.Combine(Programs.Bin, "help")))
        {
            File.Copy(page, Path.Combine(Data, "TelteRex", "help", Path.GetFileName(page)), true);
        }
        // A new form reloads the slots from disk and shows the saved order.
        form = new ControlForm();
        form.Show();
        list = Find<OptionsPanel>(form, "OptionsPanel").AppsListView;
        Assert.Equal(new[] { "Example", "My_Calc", "Empty" }, list.Items.Cast<ListViewItem>().Take(3).Select(i => i.Text));
        Find<Button>(form, "ButtonHelp").PerformClick();
        Assert.StartsWith("One Touch buttons", Find<HelpPanel>(form, "HelpPanel").WebBrowse.Controls[0].Text);
        form.Dispose();
    }

    [Fact]
    public void ChooserWritesAnApplicationTheServiceReadsAndTypedAddresses()
    {
        // The test selects this program as the chooser's item 0.
        string exe = Path.Combine(m_Device, "Windows", "Start Menu", "Programs", "Notes.exe");
        Directory.CreateDirectory(Path.GetDirectoryName(exe));
        File.WriteAllText(exe, "MZ");
        ListView apps = Find<ListView>(Open(2), "m_AppsList");
        apps.Items[0].Selected = true;
        // Raises ItemActivate through the protected OnItemActivate, which makes the chooser write
        // slot 2.
        typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(apps, new object[] { EventArgs.Empty });

        // Element 0 is slot 2 because Links was cleared and slot 2 is the only slot on disk.
        Array read = (Array)typeof(telterex.cl.ReqConnect).GetMethod("GetOneTouchData", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        telterex.cl.OneTouchBtnData btn = (telterex.cl.OneTouchBtnData)read.GetValue(0);
        Assert.Equal(2, btn.Index);
        Assert.Equal("Notes.lnk", btn.LinkName);
        Assert.Equal("\"" + exe + "\"", btn.LinkData);
        Assert.Equal("Notes^0^2.prm", btn.PrmFileName);
        // An application whose name has no extension.
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(exe), "Tool"), "#!/bin/sh");
        // The link is named after the file plus ".lnk".
        apps = Find<ListView>(Open(5), "m_AppsList");
        apps.Items.Cast<ListViewItem>().Single(i => i.Text == "Tool").Selected = true;
        typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(apps, new object[] { EventArgs.Empty });
        Assert.Equal(new[] { "Tool.lnk", "Tool^0^2.prm" }, Names(Path.Combine(Links, "5")));

        AddUrl(3, "Title", "example");
        Assert.Equal("http://www.example.com", Globals.ReadUrlFromFile(new FileInfo(Path.Combine(Links, "3", "example.url"))));
        // Here the title names both files, with ':' and '/' turned into '_'.
        AddUrl(4, "My:Site/1", "www.site.example");
        Assert.Equal(new[] { "My_Site_1.url", "My_Site_1^0^2.prm" }, Names(Path.Combine(Links, "4")));

        // Opening with slot -1 and closing leaves slots 2 to 5 as they were.
        Open(-1).Close();
        Assert.Equal(new[] { "2", "3", "4", "5" }, Names(Links));
    }

    static void AddUrl(int slot, string name, string address)
    {
        // Open returns only after the listing thread ends, before the text boxes are filled.
        ChooseAppForm chooser = Open(slot);
        Find<TextBox>(chooser, "TextBoxUrlName").Text = name;
        Find<TextBox>(chooser, "TextBoxUrl").Text = address;
        typeof(OpenSaveDlg).GetMethod("OnAddUrl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<OpenSaveDlg>(chooser, "m_opnSvDlg"), new object[] { null, EventArgs.Empty });
    }

    /// <summary>A chooser on screen once its worker has listed the applications (closing stops the worker).</summary>
    static ChooseAppForm Open(int slot)
    {
        ChooseAppForm chooser = new ChooseAppForm(slot);
        chooser.Show();
        // The worker is read from the dialog's private field; DoEvents keeps the form's message
        // loop running while the loop polls every 20 ms.
        Thread worker = (Thread)typeof(OpenSaveDlg).GetField("m_FillListThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<OpenSaveDlg>(chooser, "m_opnSvDlg"));
        while (worker.IsAlive)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return chooser;
    }

    static void Slot(int index, string link, string linkText, string prm)
    {
        string dir = Path.Combine(Links, index.ToString());
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, link), linkText);
        File.WriteAllText(Path.Combine(dir, prm), "");
    }

    static string[] Names(string dir)
    {
        // Entries are sorted ordinally so the array comparisons do not depend on file system
        // order; a missing folder throws.
        return Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }

    static T Find<T>(Control form, string name) where T : Control
    {
        // Searches all descendants; an unknown name throws IndexOutOfRangeException on [0], and a
        // wrong type throws InvalidCastException.
        return (T)form.Controls.Find(name, true)[0];
    }

    /// <summary>A tap on the organize panel's painted icons: the panel's MouseUp.</summary>
    static void Tap(Control panel, int x, int y)
    {
        // Calls the protected OnMouseUp overload that takes MouseEventArgs, with one left click at
        // (x, y).
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MouseEventArgs) }, null)
            .Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
    }
}
