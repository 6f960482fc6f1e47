/*
 * Lets the user pick a file, shortcut or URL for one numbered button slot, and saves that choice
 * into the slot's folder when the form closes. The constructor stores the slot index and hooks
 * both the embedded picker's exit event and the form's Closing event. The Close button and the
 * picker's exit event both stop the picker's threads and call Close, which raises Closing. On
 * closing, SetActiveBtn rebuilds the slot folder with a .url file, a copied shortcut or a new .lnk
 * shortcut, and writes a params file through OTApp. It then sets a named event called
 * "RefreshOTAppsEventName".
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


namespace OneTouch
{
    public class ChooseAppForm : System.Windows.Forms.Form
	{
        private OpenSaveDlg m_opnSvDlg;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stays -1 unless the constructor receives a slot index; with a negative value, closing
        /// saves nothing.
        /// </summary>
        private int m_ActiveBtn = -1;
        private Button CancelButton;
        private Button m_btnInvite;

        public ChooseAppForm(int btnIdx)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            m_ActiveBtn = btnIdx;
            m_opnSvDlg.ExitEvnt += new ExitDlgt(m_opnSvDlg_ExitEvnt);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
		}

        /// <summary>
        /// Reads the whole source into one buffer sized by its length, then writes it out; the
        /// target is created or overwritten. The finally block closes whichever streams were opened
        /// if an exception occurs part way, and closing an already closed stream again has no
        /// effect.
        /// </summary>
        public static void Copy(string sourceFile, string targetFile)
        {
            FileStream streamSource = null;
            FileStream streamDestination = null;

            try
            {
                streamSource = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                streamDestination = new FileStream(targetFile, FileMode.Create, FileAccess.Write);
                int buffSize = (int)streamSource.Length;

                byte[] buffer = new byte[buffSize];
                streamSource.Read(buffer, 0, buffSize);
                streamSource.Close();

                streamDestination.Write(buffer, 0, buffSize);
                streamDestination.Close();

            }
            finally
            {
                if (streamSource != null)
                    streamSource.Close();

                if (streamDestination != null)
                    streamDestination.Close();
            }
        }

        /// <summary>
        /// Wraps the path in double quotes unless it already starts with one, e.g. C:\Program
        /// Files\a.exe becomes "C:\Program Files\a.exe" before it is passed to SHCreateShortcut.
        /// </summary>
        private string AddQuotes(string toAdd)
        {
            if (!toAdd.StartsWith("\""))
                toAdd = '"' + toAdd + '"';

            return toAdd;
        }

        /// <summary>
        /// Strips leading and trailing quotes and spaces, undoing AddQuotes.
        /// </summary>
        private string RemoveQuotes(string toRemove)
        {
            toRemove = toRemove.TrimStart('"', ' ');
            toRemove = toRemove.TrimEnd('"', ' ');

            return toRemove;
        }

        /// <summary>
        /// Deletes and recreates the slot folder first, so the slot never keeps files from an
        /// earlier choice; the errors that are ignored include deleting a folder that does not
        /// exist yet.
        /// </summary>
        private void SetActiveBtn(int btnIdx)
        {
            DirectoryInfo currLinkInfo = new DirectoryInfo(Path.Combine(Util.BaseParams.InitCfg.OneTouchLinksFolder, btnIdx.ToString()));

            try { currLinkInfo.Delete(true); }
            catch { }

            try { Directory.CreateDirectory(currLinkInfo.FullName); }
            catch { }
            try
            {
                // A URL wins over any selected file. OTApp is built after the .url file is
                // written, so Load already finds it; setting IsEmpty explicitly keeps AppName from
                // returning the empty-slot text even if that write failed silently.
                if (m_opnSvDlg.UrlAdded)
                {
                    GenerateUrlFile(currLinkInfo.FullName);

                    OTApp app = new OTApp(btnIdx);
                    app.AppName = m_opnSvDlg.UrlName;
                    app.DisconnectWiFiOption = EDisconnectParams.DoNothing;
                    app.IsEmpty = false;
                    app.WaitForInternet = EOTNetParams.OnlyWiFi;
                    
                    app.GeneratePrmsFile();

                }
                else
                {
                   
                    // Stays empty when nothing was picked, and the slot folder is then removed
                    // below.
                    string selectedFilePath    = string.Empty;

                    //Getting the selected file
                    if (m_opnSvDlg.SelectedFilePath != "")
                    {
                        selectedFilePath = m_opnSvDlg.SelectedFilePath;

                        FileInfo selectedInfo = new FileInfo(selectedFilePath);

                        // The comparison is exact and case-sensitive, so ".LNK" takes the branch
                        // that creates a new shortcut.
                        if (selectedInfo.Extension == ".lnk" || selectedInfo.Extension == ".url")
                        {
                            selectedFilePath = Path.Combine(currLinkInfo.FullName, selectedInfo.Name);
                            Copy(selectedInfo.FullName, selectedFilePath);
                        }
                        else
                        {
                            //Generating a .lnk file in the OT Link Dir
                            string targetPath = selectedFilePath;
                            
                            // Example: C:\Apps\game.exe produces <slot folder>\game.lnk, which
                            // points at "C:\Apps\game.exe".
                            selectedFilePath = Path.Combine(currLinkInfo.FullName, selectedInfo.Name);
                            selectedFilePath = Path.ChangeExtension(selectedFilePath, ".lnk");
                            targetPath = AddQuotes(targetPath);

                            Win32.SHCreateShortcut(selectedFilePath, targetPath);
                        }
                        // From here on, this value is only checked for emptiness.
                        selectedFilePath = RemoveQuotes(selectedFilePath);
                    }

                    // Loads the folder just written, so the params file is named after the
                    // shortcut's file name, with default network and disconnect values. If nothing
                    // was picked, the name is "Empty^0^2.prm".
                    OTApp app = new OTApp(btnIdx);
                    app.GeneratePrmsFile();

                    // Removes the folder together with the params file just written, so the slot
                    // reloads as empty.
                    if (selectedFilePath == string.Empty)
                        currLinkInfo.Delete(true);
                }
            }
            catch (Exception)
            {
                // Any failure shows this one message, and files written up to that point stay in
                // the folder.
                Util.MsgBox.Show("Could not save the button");
            }
        }

        /// <summary>
        /// Writes a two-line internet shortcut named after UrlName, e.g. "News" becomes
        /// &lt;folder&gt;\News.url containing "URL=" plus the address. Write errors are swallowed,
        /// so the caller carries on either way.
        /// </summary>
        private void GenerateUrlFile(string _FolderPath)
        {
            string urlFullName = Path.Combine(_FolderPath, m_opnSvDlg.UrlName);
            urlFullName += ".url";
            StreamWriter wr = null;
            try
            {
                wr = new StreamWriter(urlFullName);
                wr.WriteLine("[InternetShortcut]");
                wr.WriteLine("URL=" + m_opnSvDlg.UrlAddr);
            }
            catch (Exception)
            {
                
            }
            finally
            {
                if (wr != null)
                    wr.Close();
            }
        }
      
        /// <summary>
        /// Runs on every close path. Threads are stopped before the slot is saved.
        /// </summary>
        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_opnSvDlg.StopAllThreads();

            if (m_ActiveBtn > -1)
            {
                SetActiveBtn(m_ActiveBtn);

                // Named and auto-reset, so setting it releases one thread waiting on that name, in
                // this process or another, and then resets.
                Util.EventWaitHandle evnt = new Util.EventWaitHandle(false, Util.EventResetMode.AutoReset, "RefreshOTAppsEventName");
                evnt.Set();
            }
        }
        
        #region Events Handling

        /// <summary>
        /// Close raises Closing, so Form_Closing runs afterwards and calls StopAllThreads a second
        /// time.
        /// </summary>
        void m_opnSvDlg_ExitEvnt()
        {
            m_opnSvDlg.StopAllThreads();
            this.Close();
        }

        private void OnCancel(object sender, System.EventArgs e)
        {
            m_opnSvDlg.StopAllThreads();
            this.Close();
        }
        #endregion

        private void m_btnInvite_Click(object sender, EventArgs e)
        {
            Util.Globals.SendInviteSms();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CancelButton = new System.Windows.Forms.Button();
            this.m_opnSvDlg = new OpenSaveDlg();
            this.m_btnInvite = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(3, 6);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 2;
            this.CancelButton.Text = "Close";
            this.CancelButton.Click += new System.EventHandler(this.OnCancel);
            // 
            // m_opnSvDlg
            // 
            this.m_opnSvDlg.Location = new System.Drawing.Point(3, 35);
            this.m_opnSvDlg.Name = "m_opnSvDlg";
            this.m_opnSvDlg.SelectedFilePath = "";
            this.m_opnSvDlg.Size = new System.Drawing.Size(234, 282);
            this.m_opnSvDlg.TabIndex = 0;
            // 
            // m_btnInvite
            // 
            this.m_btnInvite.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnInvite.Location = new System.Drawing.Point(162, 6);
            this.m_btnInvite.Name = "m_btnInvite";
            this.m_btnInvite.Size = new System.Drawing.Size(75, 23);
            this.m_btnInvite.TabIndex = 3;
            this.m_btnInvite.Text = "Invite";
            this.m_btnInvite.Click += new System.EventHandler(this.m_btnInvite_Click);
            // 
            // ChooseAppForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.m_btnInvite);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.m_opnSvDlg);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "ChooseAppForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
        #endregion
	}
}
