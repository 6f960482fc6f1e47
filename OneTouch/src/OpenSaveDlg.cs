/*
 * A two-tab chooser. One tab lists files found under the Programs folder's parent and the OneTouch
 * folder. The other browses Internet Favorites as a tree that fills on expand, and lets the user
 * type a new URL. The list is filled on a worker thread that hands each item to the UI thread with
 * Invoke. Every choice is stored in SelectedFilePath, or in UrlAdded, UrlAddr and UrlName, before
 * ExitEvnt is raised, so the host can read these properties from its handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using OpenNETCF;
using Util;

namespace OneTouch
{
    public class OpenSaveDlg : System.Windows.Forms.UserControl
    {
        #region Fields
        private const string DefUrlName = "Title";
        private const string DefUrl = "Web Site Address";
        private Thread m_FillListThread;
        private AddObjectToListDlgt m_AddObjectToListFunc;
        /// <summary>
        /// Its text becomes the placeholder child under each folder node, so the folder shows an
        /// expander before it is read.
        /// </summary>
        private static FavoriteNode m_BlankNode = new FavoriteNode("..\\");
        private FavoriteNode m_root = new FavoriteNode("Favorites");
        private String m_SelectedFilePath = string.Empty;
        /// <summary>
        /// Maps upper-cased file paths to indexes in m_TreeImgList, so each file's icon is added
        /// only once. Index 0 is the resource icon used as the fallback.
        /// </summary>
        private Dictionary<string, int> m_FileToImgIdx = new Dictionary<string, int>();
        private System.Windows.Forms.Panel m_pnlMdl;
        private System.Windows.Forms.ImageList m_TreeImgList;

        //components
        private System.ComponentModel.IContainer components;
        private Microsoft.WindowsCE.Forms.InputPanel KeyboardPanel;
        // Controls
        private System.Windows.Forms.TabControl m_tabCtrlMain;
        private System.Windows.Forms.TabPage m_tabPageList;
        private System.Windows.Forms.ListView m_AppsList;
        private System.Windows.Forms.TabPage m_tabPageTree;
        private System.Windows.Forms.Label LabelNoFavs;
        private System.Windows.Forms.Button ButtonAdd;
        private System.Windows.Forms.TextBox TextBoxUrl;
        private System.Windows.Forms.TextBox TextBoxUrlName;
        private System.Windows.Forms.TreeView m_FavoritesTree;

        private System.Windows.Forms.Button m_BtnHelp;
        #endregion

        /// <summary>
        /// Set only by OnAddUrl. When true, UrlAddr and UrlName hold the result.
        /// </summary>
        bool m_UrlAdded = false;
        public string SelectedFilePath
        {
            get { return m_SelectedFilePath; }
            set { m_SelectedFilePath = value; }
        }
        public bool UrlAdded
        {
            get { return m_UrlAdded; }
        }
        string m_UrlAddr = string.Empty;
        public string UrlAddr
        {
            get { return m_UrlAddr; }
        }

        string m_UrlName = string.Empty;
        public string UrlName
        {
            get { return m_UrlName; }
        }

        #region Construction & Destruction
        public OpenSaveDlg()
        {
            InitializeComponent();

            // The root points at the device Favorites folder and is filled at once. Deeper folders
            // are filled when they are expanded.
            m_root.FullPath = OpenNETCF.Environment2.GetFolderPath(OpenNETCF.Environment2.SpecialFolder.Favorites);
            m_root.ImageIndex = 0;
            m_FavoritesTree.Nodes.Add(m_root);

            FillNode(m_root);
            // With no favorites, the tree is hidden and the no-favorites label is shown in its
            // place.
            bool isEmpty = m_root.Nodes.Count == 0;
            m_FavoritesTree.Visible = !isEmpty;
            LabelNoFavs.Visible = isEmpty;

            m_root.Expand();
            m_FavoritesTree.SelectedNode = m_root;
            // These handlers are attached only after the initial Expand and selection, so those
            // two calls neither refill the root nor toggle it.
            m_FavoritesTree.AfterSelect += new TreeViewEventHandler(TreeSelectChanged);
            m_FavoritesTree.AfterExpand += new TreeViewEventHandler(TreeItemExpanded);

            // The column leaves 22 pixels of the list's width. At the designed width of 234 that
            // gives 234 - 22 = 212.
            m_AppsList.Columns.Add("Choose Application", m_AppsList.Width - 22, HorizontalAlignment.Center);

            m_AddObjectToListFunc = AddObjectToListFunc;
            // The worker invokes onto this control, so it starts once the control's window exists
            // (the handheld made the window with the control).
            HandleCreated += delegate { ActivateFillListThrd(); };

            TextBoxUrlName.Text = DefUrlName;
            TextBoxUrl.Text = DefUrl;
        }

        private void ActivateFillListThrd()
        {
            // Layout stays suspended until the worker's null marker reaches AddObjectToListFunc.
            m_AppsList.Items.Clear();
            m_AppsList.SuspendLayout();
            Thread.Sleep(250);
            m_FillListThread = new Thread(new ThreadStart(FillListTab));
            m_FillListThread.Start();        
        }

        #endregion

        #region EventHandling
        private void ListOKClicked()
        {
            m_SelectedFilePath = string.Empty;
            if (m_AppsList.SelectedIndices != null)
            {
                // The Tag holds the full file path set in AddFileToList.
                m_SelectedFilePath = m_AppsList.Items[m_AppsList.SelectedIndices[0]].Tag as string;
            }
            DoExit();
        }

        private void OnAppSelect(object sender, EventArgs e)
        {
            Thread.Sleep(200);
            ListOKClicked();
        }

        /// <summary>
        /// Runs on m_FillListThread. It scans the parent of the Programs folder first, then the
        /// OneTouch folder, each recursively.
        /// </summary>
        public void FillListTab()
        {
            DirectoryInfo di = new DirectoryInfo(OpenNETCF.Environment2.GetFolderPath(OpenNETCF.Environment2.SpecialFolder.Programs));
            FillList(di.Parent);
            di = new DirectoryInfo(BaseParams.InitCfg.OneTouchFolderFullPath);
            FillList(di);
        }
        private void AddFileToList(FileInfo fInf)
        {
            ListViewItem li = new ListViewItem(
                fInf.Name.Replace(".lnk", string.Empty).Replace(".htm", string.Empty).Replace(".exe", string.Empty));
            li.Tag = fInf.FullName;
            // Runs on the worker thread. The item is passed to the UI thread, which owns the list
            // and the icons.
            this.Invoke(m_AddObjectToListFunc, new object[] { m_AppsList, li });
        }
        private void FillList(DirectoryInfo dirInf)
        {
            // Any I/O error ends this directory's scan silently, skipping its remaining files and
            // subfolders.
            try
            {
                FileInfo[] fileInfs = dirInf.GetFiles();
                if (fileInfs != null)
                {
                    foreach (FileInfo fInf in fileInfs)
                    {
                        AddFileToList(fInf);
                    }
                }

                DirectoryInfo[] dirInfs = dirInf.GetDirectories();
                if (dirInfs != null)
                {
                    foreach (DirectoryInfo dInf in dirInfs)
                    {
                        FillList(dInf);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // A null item is sent after every directory, nested ones included, so ResumeLayout
                // runs once per directory visited and not only at the very end.
                this.Invoke(m_AddObjectToListFunc, new object[] { m_AppsList, null });
            }
        }

        /// <summary>
        /// A non-null item is added to the list with its icon. Null is the end marker that resumes
        /// layout.
        /// </summary>
        private void AddObjectToListFunc(ListView lst, ListViewItem newItm)
        {
            if (newItm != null)
            {
                // The icon lookup happens here on the UI thread because GetImageIndex adds to the
                // shared image list and its cache.
                newItm.ImageIndex = GetImageIndex((string)newItm.Tag);
                lst.Items.Add(newItm);
            }
            else
            {
                lst.ResumeLayout();
            }
        }
        #endregion

        #region Component Designer generated code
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


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenSaveDlg));
            this.m_pnlMdl = new System.Windows.Forms.Panel();
            this.m_tabCtrlMain = new System.Windows.Forms.TabControl();
            this.m_tabPageList = new System.Windows.Forms.TabPage();
            this.m_AppsList = new System.Windows.Forms.ListView();
            this.m_TreeImgList = new System.Windows.Forms.ImageList();
            this.m_tabPageTree = new System.Windows.Forms.TabPage();
            this.LabelNoFavs = new System.Windows.Forms.Label();
            this.ButtonAdd = new System.Windows.Forms.Button();
            this.TextBoxUrl = new System.Windows.Forms.TextBox();
            this.TextBoxUrlName = new System.Windows.Forms.TextBox();
            this.m_FavoritesTree = new System.Windows.Forms.TreeView();
            this.KeyboardPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.m_BtnHelp = new System.Windows.Forms.Button();
            this.m_pnlMdl.SuspendLayout();
            this.m_tabCtrlMain.SuspendLayout();
            this.m_tabPageList.SuspendLayout();
            this.m_tabPageTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_pnlMdl
            // 
            this.m_pnlMdl.Controls.Add(this.m_tabCtrlMain);
            this.m_pnlMdl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlMdl.Location = new System.Drawing.Point(0, 0);
            this.m_pnlMdl.Name = "m_pnlMdl";
            this.m_pnlMdl.Size = new System.Drawing.Size(234, 282);
            // 
            // m_tabCtrlMain
            // 
            this.m_tabCtrlMain.Controls.Add(this.m_tabPageList);
            this.m_tabCtrlMain.Controls.Add(this.m_tabPageTree);
            this.m_tabCtrlMain.Dock = System.Windows.Forms.DockStyle.None;
            this.m_tabCtrlMain.Location = new System.Drawing.Point(0, 0);
            this.m_tabCtrlMain.Name = "m_tabCtrlMain";
            this.m_tabCtrlMain.SelectedIndex = 0;
            this.m_tabCtrlMain.Size = new System.Drawing.Size(234, 282);
            this.m_tabCtrlMain.TabIndex = 1;
            // 
            // m_tabPageList
            // 
            this.m_tabPageList.Controls.Add(this.m_AppsList);
            this.m_tabPageList.Location = new System.Drawing.Point(0, 0);
            this.m_tabPageList.Name = "m_tabPageList";
            this.m_tabPageList.Size = new System.Drawing.Size(234, 259);
            this.m_tabPageList.Text = "Applications";
            // 
            // m_AppsList
            // 
            this.m_AppsList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.m_AppsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_AppsList.FullRowSelect = true;
            this.m_AppsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_AppsList.LargeImageList = this.m_TreeImgList;
            this.m_AppsList.Location = new System.Drawing.Point(0, 0);
            this.m_AppsList.Name = "m_AppsList";
            this.m_AppsList.Size = new System.Drawing.Size(234, 259);
            this.m_AppsList.SmallImageList = this.m_TreeImgList;
            this.m_AppsList.TabIndex = 0;
            this.m_AppsList.View = System.Windows.Forms.View.Details;
            this.m_AppsList.ItemActivate += new System.EventHandler(this.OnAppSelect);
            // 
            // m_TreeImgList
            // 
            this.m_TreeImgList.ImageSize = new System.Drawing.Size(32, 32);
            this.m_TreeImgList.Images.Clear();
            this.m_TreeImgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            // 
            // m_tabPageTree
            // 
            this.m_tabPageTree.Controls.Add(this.LabelNoFavs);
            this.m_tabPageTree.Controls.Add(this.ButtonAdd);
            this.m_tabPageTree.Controls.Add(this.TextBoxUrl);
            this.m_tabPageTree.Controls.Add(this.TextBoxUrlName);
            this.m_tabPageTree.Controls.Add(this.m_FavoritesTree);
            this.m_tabPageTree.Location = new System.Drawing.Point(0, 0);
            this.m_tabPageTree.Name = "m_tabPageTree";
            this.m_tabPageTree.Size = new System.Drawing.Size(226, 256);
            this.m_tabPageTree.Text = "Links";
            // 
            // LabelNoFavs
            // 
            this.LabelNoFavs.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.LabelNoFavs.Location = new System.Drawing.Point(7, 73);
            this.LabelNoFavs.Name = "LabelNoFavs";
            this.LabelNoFavs.Size = new System.Drawing.Size(220, 37);
            this.LabelNoFavs.Text = "You have no Internet Favorites";
            // 
            // ButtonAdd
            // 
            this.ButtonAdd.Enabled = false;
            this.ButtonAdd.Location = new System.Drawing.Point(208, 27);
            this.ButtonAdd.Name = "ButtonAdd";
            this.ButtonAdd.Size = new System.Drawing.Size(25, 21);
            this.ButtonAdd.TabIndex = 3;
            this.ButtonAdd.Text = " +";
            this.ButtonAdd.Click += new System.EventHandler(this.OnAddUrl);
            // 
            // TextBoxUrl
            // 
            this.TextBoxUrl.Location = new System.Drawing.Point(0, 27);
            this.TextBoxUrl.Name = "TextBoxUrl";
            this.TextBoxUrl.ReadOnly = true;
            this.TextBoxUrl.Size = new System.Drawing.Size(206, 21);
            this.TextBoxUrl.TabIndex = 2;
            this.TextBoxUrl.GotFocus += new System.EventHandler(this.OnUrlFocus);
            this.TextBoxUrl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyDown);
            this.TextBoxUrl.LostFocus += new System.EventHandler(this.OnUrlLostFocus);
            // 
            // TextBoxUrlName
            // 
            this.TextBoxUrlName.Location = new System.Drawing.Point(0, 0);
            this.TextBoxUrlName.Name = "TextBoxUrlName";
            this.TextBoxUrlName.ReadOnly = true;
            this.TextBoxUrlName.Size = new System.Drawing.Size(233, 21);
            this.TextBoxUrlName.TabIndex = 1;
            this.TextBoxUrlName.GotFocus += new System.EventHandler(this.OnUrlNameFocus);
            this.TextBoxUrlName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyDown);
            this.TextBoxUrlName.LostFocus += new System.EventHandler(this.OnUrlNameLostFocus);
            // 
            // m_FavoritesTree
            // 
            this.m_FavoritesTree.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_FavoritesTree.ImageIndex = 0;
            this.m_FavoritesTree.ImageList = this.m_TreeImgList;
            this.m_FavoritesTree.Indent = 35;
            this.m_FavoritesTree.Location = new System.Drawing.Point(0, 51);
            this.m_FavoritesTree.Name = "m_FavoritesTree";
            this.m_FavoritesTree.SelectedImageIndex = 0;
            this.m_FavoritesTree.Size = new System.Drawing.Size(226, 205);
            this.m_FavoritesTree.TabIndex = 0;
            // 
            // m_BtnHelp
            // 
            this.m_BtnHelp.Location = new System.Drawing.Point(117, 261);
            this.m_BtnHelp.Name = "m_BtnHelp";
            this.m_BtnHelp.Size = new System.Drawing.Size(73, 19);
            this.m_BtnHelp.TabIndex = 1;
            this.m_BtnHelp.Text = "Help";
            this.m_BtnHelp.Click += new System.EventHandler(this.m_BtnHelp_Click);
            // 
            // OpenSaveDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_BtnHelp);
            this.Controls.Add(this.m_pnlMdl);
            this.Name = "OpenSaveDlg";
            this.Size = new System.Drawing.Size(234, 282);
            this.m_pnlMdl.ResumeLayout(false);
            this.m_tabCtrlMain.ResumeLayout(false);
            this.m_tabPageList.ResumeLayout(false);
            this.m_tabPageTree.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #region TreeView Management

        private void m_BtnHelp_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                // Opens the help page through the shell, so the registered viewer handles the .htm
                // file. Any failure shows a message instead.
                process.StartInfo = new System.Diagnostics.ProcessStartInfo(Globals.TelteRexDataPath("help\\OTChoose.htm"), null);
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
            catch
            {
                MsgBox.Show("Could not open help file");
            }
        }

        private void FillNode(FavoriteNode node)
        {
            // Clearing removes the placeholder child or any earlier contents, so each expand
            // re-reads the folder from disk.
            node.Nodes.Clear();
            DirectoryInfo parentDi = new DirectoryInfo(node.FullPath);
            if (parentDi.Exists)
            {
                try
                {
                    // Folders are added before files. Each folder gets one placeholder child so it
                    // can be expanded and filled later by TreeItemExpanded.
                    DirectoryInfo[] diArr = parentDi.GetDirectories();
                    if (diArr != null)
                    {
                        foreach (DirectoryInfo di in diArr)
                        {
                            FavoriteNode newNode = new FavoriteNode(di.FullName);
                            newNode.Nodes.Add(new FavoriteNode(m_BlankNode.Text));
                            newNode.ForeColor = Color.Goldenrod;
                            newNode.ImageIndex = 0;
                            node.Nodes.Add(newNode);
                        }
                    }
                    
                    FileInfo[] fileInfs = parentDi.GetFiles();
                    if (fileInfs != null)
                    {
                        foreach (FileInfo fInf in fileInfs)
                        {
                            FavoriteNode newNode = new FavoriteNode(fInf.FullName);
                            newNode.ForeColor = Color.Blue;

                            // The file's shell icon is used for both the normal and the selected
                            // state.
                            newNode.ImageIndex = GetImageIndex(fInf.FullName);
                            newNode.SelectedImageIndex = newNode.ImageIndex;
                            node.Nodes.Add(newNode);
                        }
                    }
            }
            catch (Exception)
            {
            }
            }
            Application.DoEvents();
        }
        public System.Drawing.Image GetImage(string _FileName)
        {
            return m_TreeImgList.Images[GetImageIndex(_FileName)];
        }

        /// <summary>
        /// Paths are looked up upper-cased, so paths that differ only in case share one entry. On a
        /// miss, the shell icon is appended and its new index cached. If no icon is found, 0 is
        /// cached, so the lookup is not repeated for that path.
        /// </summary>
        public int GetImageIndex(string _FileName)
        {
            if (m_FileToImgIdx.ContainsKey(_FileName.ToUpper()))
            {
                return m_FileToImgIdx[_FileName.ToUpper()];
            }
            else
            {
                Icon ic = ShellIcon.GetAdjustedIcon(_FileName);
                int iIdx = 0;
                if (ic != null)
                {
                    m_TreeImgList.Images.Add(ic);
                    iIdx = m_TreeImgList.Images.Count - 1;
                }
                m_FileToImgIdx[_FileName.ToUpper()] = iIdx;
                return iIdx;
            }
        }

        private void TreeSelectChanged(object sender, TreeViewEventArgs e)
        {
            FavoriteNode fn = e.Node as FavoriteNode;
            // A folder toggles open or shut and the selection is cleared, so the same folder can
            // be selected again. Any other node is taken as the choice.
            if (Directory.Exists(fn.FullPath))
            {
                fn.Toggle();
                m_FavoritesTree.SelectedNode = null;
            }
            else
            {
                TreeOkClicked();
            }
        }

        private void TreeOkClicked()
        {
            FavoriteNode fn = m_FavoritesTree.SelectedNode as FavoriteNode;
            // With no selected node, SelectedFilePath keeps its earlier value when ExitEvnt is
            // raised.
            if (fn != null)
            {
                m_SelectedFilePath = fn.FullPath;
            }
            DoExit();
        }

        private void TreeItemExpanded(object sender, TreeViewEventArgs e)
        {
            FavoriteNode fn = e.Node as FavoriteNode;
            if (fn != null)
            {
                this.SuspendLayout();
                FillNode(fn);
                this.ResumeLayout();
            }
        }
        #endregion

       
        #region "Link to URL"
        #region URL_TextBoxEvents
        private void OnUrlNameFocus(object sender, EventArgs e)
        {
            KeyboardPanel.Enabled = true;
            TextBoxUrlName.ReadOnly = false;
            // The placeholder is cleared on entry and restored on leave if the box is left empty.
            // ReadOnly starts true and is lifted on focus.
            if (TextBoxUrlName.Text == DefUrlName)
            {
                TextBoxUrlName.Text = string.Empty;
            }
        }

        private void OnUrlNameLostFocus(object sender, EventArgs e)
        {
            KeyboardPanel.Enabled = false;
            if (TextBoxUrlName.Text == string.Empty)
            {
                TextBoxUrlName.ReadOnly = true;
                TextBoxUrlName.Text = DefUrlName;
            }
        }

        private void OnUrlFocus(object sender, EventArgs e)
        {
            KeyboardPanel.Enabled = true;
            TextBoxUrl.ReadOnly = false;
            if (TextBoxUrl.Text == DefUrl)
            {
                TextBoxUrl.Text = string.Empty;
            }
        }

        private void OnAddUrl(object sender, EventArgs e)
        {
            // The add happens only when the URL box holds typed text. Otherwise the button state
            // is just refreshed.
            if (TextBoxUrl.Text != string.Empty && TextBoxUrl.Text != DefUrl)
            {
                m_UrlAdded = true;
                m_UrlAddr = TextBoxUrl.Text;
                if(m_UrlAddr.IndexOf(".") == -1)
                {
                    m_UrlName = m_UrlAddr;
                    m_UrlAddr = "http://www."+m_UrlAddr+".com";
                }
                else
                {
                    // The name keeps the text with its invalid file characters replaced, and an
                    // unusable name falls back to "Link".
                    string name = Globals.RemoveInvalidFileChars(TextBoxUrlName.Text);
                    if (name != string.Empty)
                    {
                        m_UrlName = name;
                    }
                    else
                    {
                        m_UrlName = "Link";
                    }
                }
                DoExit();
            }
            else
            {
                EnableAddButton();
            }
        }

        private void OnKeyDown(object sender, KeyPressEventArgs e)
        {
            // KeyPress fires before the typed character reaches the box, so this check sees the
            // text as it stood before the key.
            EnableAddButton();
        }

        private void OnUrlLostFocus(object sender, EventArgs e)
        {
            KeyboardPanel.Enabled = false;
            if (TextBoxUrl.Text == string.Empty)
            {
                TextBoxUrl.ReadOnly = true;
                TextBoxUrl.Text = DefUrl;
            }
            EnableAddButton();
        }

        private void EnableAddButton()
        {
            // Enabled for any text except the placeholder, an empty box included. OnAddUrl checks
            // for emptiness again.
            ButtonAdd.Enabled = TextBoxUrl.Text != DefUrl;
        }
        #endregion
        #endregion
        #region ExitEvent
        public event ExitDlgt ExitEvnt;
        /// <summary>
        /// With no subscriber, the choice is recorded but nobody is notified.
        /// </summary>
        private void DoExit()
        {
            if (ExitEvnt != null)
                ExitEvnt();
        }
        #endregion
        public void StopAllThreads()
        {
            // m_FillListThread is set only once HandleCreated has started the worker, so this must
            // not be called before then.
            m_FillListThread.Abort();
        }
    }
}
