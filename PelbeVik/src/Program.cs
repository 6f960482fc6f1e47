/*
 * Main starts the engine only when AMIRunning returns zero for this module's file name. It then
 * subscribes to unknown-password notifications and starts a background thread that renames .ren
 * shortcuts to .lnk and moves first-install link folders. If the password check passes, it starts
 * the comm manager and polls two stop flags every 500 ms. Two static flags tell the password
 * handler whether it is running inside the first, startup check. The finally block runs on every
 * exit path, including crashes and the case where the engine was never started.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using Util;
using Comm;
using System.IO;
using System.Threading;
using FenneTia;

namespace PelbeVik
{
    class Program
    {
        /// <summary>
        /// Cleared, together with m_FirstPswdChck, only after the first password validity check
        /// succeeds; the handler tests it when choosing its message text.
        /// </summary>
        static bool m_SrvcLoading = true;
        /// <summary>
        /// While true, accepting the prompt also clears the adapter's preferred network list; once
        /// cleared, later prompts only ask and clear nothing.
        /// </summary>
        static bool m_FirstPswdChck = true;

        [DllImport("win.dll")]
        public static extern int AMIRunning(string _APName);

        [DllImport("win.dll")]
        public static extern void KillProcess(string _APName);

        static void Main(string[] args)
        {
            try
            {
                Util.MsgBox.ModuleName = "TelteRex";
                // Any nonzero result skips engine start and shutdown entirely and goes straight to
                // the finally block.
                if (AMIRunning(Assembly.GetExecutingAssembly().ManifestModule.Name) == 0)
                {
                    Thread.CurrentThread.Name = "MainT";
                    Engine.EngineStartErrors err = Engine.Start();
                    if (err == Engine.EngineStartErrors.NoError)
                    {
                        // Subscribed before CheckPasswordsValidity so that this first check can
                        // already raise the prompt handled below.
                        ZeroConfig.UnknownPasswordsDetected += new UnknownPasswordsDetectedDlgt(ZeroConfig_UnknownPasswordsDetected);

                        // The conversion runs in parallel with the password check and the main
                        // loop; nothing waits for it.
                        Util.Globals.StartThread(BuildFirstTimeOneTouch, "OTBld");
                        // When the check fails, the loop is skipped and execution falls through to
                        // the shutdown steps below.
                        if (ZeroConfig.CheckPasswordsValidity())
                        {
                            m_FirstPswdChck = false;
                            m_SrvcLoading = false;
                            Engine.Cmm.StartCMM();
                            // DoEvents processes pending Windows Forms messages for this thread
                            // between the 500 ms polls of the two stop flags.
                            while (true)
                            {
                                Thread.Sleep(500);
                                if (Engine.QuitService || Comm.ZeroConfig.ShouldStop)
                                {
                                    break;
                                }
                                Application.DoEvents();
                            }
                        }
                    }
                    else
                    {
                        // Error values other than these two show no message and go straight to
                        // shutdown.
                        switch (err)
                        {
                            case Engine.EngineStartErrors.WIFINotFound:
                                MsgBox.Warn("Wi-Fi card not found! If this device supports Wi-Fi, please try to activate it through comm manager.");
                                break;
                            case Engine.EngineStartErrors.ActivSync:
                                MsgBox.Warn("Please disconnect ActivSync and run TelteRex again.");
                                break;
                        }
                    }

                    // Reached after the loop ends, after a failed password check, or after any
                    // engine start error.
                    KillProcess("ElmeNix.exe");
                    Util.Log.EngineLog("Closing main program");
                    Engine.Stop();
                }
            }
            catch (Exception ex)
            {
                Util.Globals.CrashReport(ex, "PelbeVik");
            }
            finally
            {
                // These steps run even after a crash report, so the list restore and log closing
                // happen on every exit.
                Engine.RestoreOriginalList();
                Log.CloseAll();
                Globals.KillCurrProcess("Main", false);
            }
        }

        /// <summary>
        /// Returns false only when the dialog is shown and the user cancels it; when
        /// CheckForUnknownSpot returns false no dialog appears and the result is true.
        /// </summary>
        static bool ZeroConfig_UnknownPasswordsDetected(List<AccessPoint> unknownPswrds)
        {
            string text = @"For fastest and most reliable Wi-Fi, TelteRex needs to remove previously entered network keys. You can later re-enter the keys through TelteRex. Press OK to proceed or Cancel to exit TelteRex.";

            string msg;
            if (m_SrvcLoading)
            {
                msg = text;
            }
            else
            {
                msg = text;
            }

            if (Engine.CheckForUnknownSpot(unknownPswrds))
            {
                SpecialDialog dlg = new SpecialDialog();
                if (!dlg.ShowMsg(msg))
                {
                    return false;
                }

                // Clearing happens only during the startup check, before the flag is reset in
                // Main.
                if (m_FirstPswdChck)
                {
                    ZeroConfig.DirectClearPrefList(WiFiImpl.AdapterName);
                }
            }
            return true;
        }
        /// <summary>
        /// Renames each *.ren file in trgDir to the same name with .lnk, so "Mail.ren" becomes
        /// "Mail.lnk", skipping any file whose .lnk already exists. A failure on one file is
        /// swallowed so the rest still convert. With subDirs true it recurses into every
        /// subdirectory; if listing them throws, recursion stops at that level. A missing directory
        /// does nothing.
        /// </summary>
        static void ConvertRenToLnk(DirectoryInfo trgDir, bool subDirs)
        {
            if (trgDir.Exists)
            {
                FileInfo[] trgFiles = trgDir.GetFiles("*.ren");
                if (trgFiles != null)
                {
                    string newFullPath;
                    foreach (FileInfo trgFI in trgFiles)
                    {
                        try
                        {
                            newFullPath = Path.ChangeExtension(trgFI.FullName, ".lnk");
                            if (!File.Exists(newFullPath))
                            {
                                trgFI.MoveTo(newFullPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                if (subDirs)
                {
                    try
                    {
                        DirectoryInfo[] allSubDirs = trgDir.GetDirectories();
                        foreach (DirectoryInfo subDI in allSubDirs)
                        {
                            ConvertRenToLnk(subDI, subDirs);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Each of the three folders is converted in its own try block so a failure in one does not
        /// stop the next; the OneTouch folder is converted without subfolders, while the data
        /// folder and install path include them.
        /// </summary>
        static void BuildFirstTimeOneTouch()
        {
            //Convert ren links to lnk links (convert apps folder)
            DirectoryInfo firstAppsDI;
            try
            {
                firstAppsDI = new DirectoryInfo(BaseParams.InitCfg.OneTouchFolderFullPath);
                ConvertRenToLnk(firstAppsDI, false);
            }
            catch
            {
            }

            DirectoryInfo firstLinksDI;
            try
            {
                firstLinksDI = new DirectoryInfo(BaseParams.InitCfg.TelteRexDataFolderFullPath);
                ConvertRenToLnk(firstLinksDI, true);
            }
            catch
            {
            }

            //check program files\TelteRex for all ren and convert them
            DirectoryInfo programFilesDI;
            try
            {
                programFilesDI = new DirectoryInfo(BaseParams.InitCfg.TelteRexInstallPath);
                ConvertRenToLnk(programFilesDI, true);
            }
            catch
            {
            }

            //OneTouch guid links copy from the first installation to the data folder
            string strFirstLinkFolder = Globals.TelteRexDataPath("FirstLinks");
            // Each FirstLinks subfolder moves to Links under the same name unless that name
            // already exists there, in which case the FirstLinks copy is deleted and the existing
            // one is kept.
            string strLinkFolder = Globals.TelteRexDataPath("Links");
            DirectoryInfo firstLinksFolder = new DirectoryInfo(strFirstLinkFolder);
            try
            {
                if (firstLinksFolder.Exists)
                {
                    DirectoryInfo[] availLinks = firstLinksFolder.GetDirectories();
                    foreach (DirectoryInfo firstDI in availLinks)
                    {
                        try
                        {
                            DirectoryInfo curDI = new DirectoryInfo(Path.Combine(strLinkFolder, firstDI.Name));
                            if (!curDI.Exists)
                            {
                                // Creates the Links folder when it is missing, because MoveTo
                                // needs the destination's parent to exist.
                                curDI.Parent.Create();
                                firstDI.MoveTo(curDI.FullName);
                            }
                            else
                            {
                                firstDI.Delete(true);
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                // Signals other code waiting on this named auto-reset event that the links have
                // changed; it is skipped if reading FirstLinks throws, since both share one try
                // block.
                Util.EventWaitHandle refreshOTAppsEvent = new Util.EventWaitHandle(false, Util.EventResetMode.AutoReset, "RefreshOTAppsEventName");
                refreshOTAppsEvent.Set();
            }
            catch
            {
            }
        }
    }
}
