/*
 * Models one numbered button slot, stored as a folder named by its index under the links folder.
 * The folder holds a .lnk or .url shortcut plus an empty .prm file whose name encodes the
 * settings. Loading reads the folder: a shortcut marks the slot filled and names it, and the .prm
 * name, split on '^', supplies the app name, network wait mode and disconnect mode. Reindexing
 * needs a fixed order: MoveAllToCloneDir moves the whole links folder aside and strips the .prm
 * files, MoveToNewIndexFromCloneDir then moves one slot's folder back under NewIndex and rewrites
 * its params, and DeleteCloneDir removes what is left.
 */
using System;
using System.IO;

namespace OneTouch
{
    public enum EOTNetParams
    {
        OnlyWiFi,
        OnlyGPRS,
        GPRSThenWiFi,
        INetNotNeeded
    }

    public enum EDisconnectParams
    {
        DisconnectWiFi,
        AskMe,
        DoNothing
    }

    public class OTApp
    {
        private const string PrmsExtension = ".prm";
        private const string EmptySlotTxt = "Empty";
        /// <summary>
        /// An app name containing '^' is split into extra fields on load.
        /// </summary>
        private const char SeperatorSign = '^';
        private const char ExtensionSep = '.';

        /// <summary>
        /// Computed once, when the type is first used, from the configured data folder.
        /// </summary>
        private static readonly string OTAppCloneFolder = Path.Combine(Util.BaseParams.InitCfg.TelteRexDataFolderFullPath, "ClonedLinks");
        
        private string m_LnkName;
        private EOTNetParams m_WaitForInternet;
        private bool m_IsEmpty;
        /// <summary>
        /// OldIndex is the folder the data was loaded from; NewIndex is where moves and params
        /// writes go.
        /// </summary>
        private int m_OldIndex;
        private int m_NewIndex;
        private string m_AppName;
        private EDisconnectParams m_DisconnectWiFiOption = EDisconnectParams.DoNothing;

        public OTApp(int index)
        {
            LoadFromIndex(index);
        }

        /// <summary>
        /// Resets NewIndex as well, so any pending reindex target is lost.
        /// </summary>
        public void LoadFromIndex(int index)
        {
            m_OldIndex = index;
            m_NewIndex = index;
            Load(Path.Combine(Util.BaseParams.InitCfg.OneTouchLinksFolder, index.ToString()));
        }

        /// <summary>
        /// Example: "Mail^1^0.prm" gives AppName "Mail", OnlyGPRS and DisconnectWiFi. A number that
        /// does not parse leaves the previous value, and fields after the third are ignored.
        /// </summary>
        private void LoadParams(string fileName)
        {
            string prmFileName = Path.GetFileNameWithoutExtension(fileName);
            char[] seps = { SeperatorSign };
            string[] splitted = prmFileName.Split(seps);
            if (splitted != null)
            {
                for (int i = 0; i < splitted.Length; i++)
                {
                    switch (i)
                    {
                        #region Add more params here
                        case 3:
                            break;
                        #endregion

                        #region First Three Params
                        case 0:
                            this.AppName = splitted[0];
                            break;
                        case 1:
                            try
                            {
                                this.m_WaitForInternet = (EOTNetParams)int.Parse(splitted[1]);

                            }
                            catch { }
                            break;
                        case 2:
                            try
                            {
                                this.m_DisconnectWiFiOption = (EDisconnectParams)int.Parse(splitted[2]);

                            }
                            catch { }
                            break;
                            #endregion
                    }
                }
            }
        }

        private void Load(string dir)
        {
            // A missing or empty folder therefore loads as an empty slot. The network and
            // disconnect fields are not reset, so reloading the same object keeps their earlier
            // values.
            m_IsEmpty = true;
            m_LnkName = string.Empty;
            m_AppName = string.Empty;
            DirectoryInfo dirInfo = new DirectoryInfo(dir);

            if (!dirInfo.Exists)
                return;
            FileInfo[] files = dirInfo.GetFiles();

            if (files == null || files.Length == 0)
                return;

            foreach (FileInfo fInfo in files)
            {
                bool isLnkFile = fInfo.Extension == ".lnk";
                bool isUrlFile = fInfo.Extension == ".url";
                bool isPRMFile = fInfo.Extension == PrmsExtension;

                // With several shortcuts, the last one returned by GetFiles sets LnkName.
                if (isLnkFile || isUrlFile)
                {
                    m_LnkName = fInfo.Name;

                    // A .prm name always ends up winning: if the .prm is read first, this check
                    // skips the shortcut's name, and if it is read later, LoadParams overwrites
                    // the name.
                    if (m_AppName == string.Empty)
                        this.AppName = Path.GetFileNameWithoutExtension(m_LnkName);

                    m_IsEmpty = false;
                }
                else if (isPRMFile)
                {
                    LoadParams(fInfo.Name);
                }


            }
        }

        /// <summary>
        /// Recursively deletes .prm files in this folder and in all its subfolders. Errors are
        /// swallowed for each file and for each folder, so one failure does not stop the rest.
        /// </summary>
        private static void DeleteAllFilesWithExtension(DirectoryInfo  deleteFrom, string extension)
        {
            try
            {
                FileInfo[] files = deleteFrom.GetFiles("*" + PrmsExtension);
                if (files != null)
                {
                    foreach (FileInfo file in files)
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch { }
                    }
                }
                DirectoryInfo[] dirInfos = deleteFrom.GetDirectories();
                if (dirInfos != null)
                {
                    foreach (DirectoryInfo dir in dirInfos)
                    {
                        DeleteAllFilesWithExtension(dir, extension);
                    }
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Param files are removed after the move because they are regenerated for each new index.
        /// Returns false, with the slots left as they were, when the move fails.
        /// </summary>
        public static bool MoveAllToCloneDir()
        {
            try
            {
                // Directory.Move throws if the clone folder already exists, so a clone folder left
                // over from an earlier run makes this return false.
                Directory.Move(Util.BaseParams.InitCfg.OneTouchLinksFolder, OTAppCloneFolder);
                DirectoryInfo currDir = new DirectoryInfo(OTAppCloneFolder);
                DeleteAllFilesWithExtension(currDir, PrmsExtension);
            }
            catch { return false; }
            return true;
        }

        public static void DeleteCloneDir()
        {
            try
            {
                // Recursive; errors, including a missing folder, are ignored.
                Directory.Delete(OTAppCloneFolder, true);
            }
            catch { }
        }

        /// <summary>
        /// Only non-empty slots are moved back; the move target is the folder for NewIndex. A slot
        /// that could not be moved gets no params file.
        /// </summary>
        public void MoveToNewIndexFromCloneDir()
        {
            if (!this.IsEmpty)
            {
                try
                {
                    // MoveAllToCloneDir moved the links folder itself away, so it is recreated
                    // here first; the call does nothing if the folder already exists.
                    Directory.CreateDirectory(Util.BaseParams.InitCfg.OneTouchLinksFolder);
                    string clonedLinkFullPath = Path.Combine(OTAppCloneFolder, this.OldIndex.ToString());
                    // Throws if NewDir already exists or the cloned folder is missing.
                    Directory.Move(clonedLinkFullPath, this.NewDir);
                }
                catch { return; }

                this.GeneratePrmsFile();
            }
        }
        /// <summary>
        /// Example: AppName "Mail", OnlyGPRS (1) and DoNothing (2) give an empty file named
        /// "Mail^1^2.prm"; only the name carries data. An existing file with that name is kept, and
        /// other files in the folder are left untouched. An empty slot writes "Empty^…", because
        /// AppName returns the empty-slot text.
        /// </summary>
        public void GeneratePrmsFile()
        {
            try
            {
                Directory.CreateDirectory(this.NewDir);

                string toCreate = this.AppName + SeperatorSign + ((int)m_WaitForInternet).ToString() + SeperatorSign + ((int)m_DisconnectWiFiOption).ToString() + PrmsExtension;
                string fullPath = Path.Combine(this.NewDir, toCreate);

                if (!File.Exists(fullPath))
                {
                    FileStream newParamFile = File.Create(fullPath);
                    if (newParamFile != null)
                        newParamFile.Close();
                }
            }
            catch { }
        }
        
        #region Properties
        public string LnkName
        {
            get
            {
                return this.m_LnkName;
            }
            set
            {
                this.m_LnkName = value;
            }
        }

        /// <summary>
        /// Built from OldDir, so after a move it still points at the old location until the object
        /// is reloaded. Load sets LnkName to an empty string, so for an empty slot this returns the
        /// slot folder path itself.
        /// </summary>
        public string LnkFullPath
        {
            get
            {
                if (this.LnkName != null)
                {
                    return Path.Combine(this.OldDir, this.LnkName);
                }

                return null;
            }
        }
        public EDisconnectParams DisconnectWiFiOption
        {
            get
            {
                return this.m_DisconnectWiFiOption;
            }
            set
            {
                this.m_DisconnectWiFiOption = value;
            }
        }

        public EOTNetParams WaitForInternet
        {
            get
            {
                return this.m_WaitForInternet;
            }
            set
            {
                this.m_WaitForInternet = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return this.m_IsEmpty;
            }
            set
            {
                this.m_IsEmpty = value;
            }
        }

        /// <summary>
        /// Set only by LoadFromIndex.
        /// </summary>
        public int OldIndex
        {
            get
            {
                return this.m_OldIndex;
            }
        }

        public int NewIndex
        {
            get
            {
                return this.m_NewIndex;
            }
            set
            {
                this.m_NewIndex = value;
            }
        }

        public string OldDir
        {
            get
            {
                return Path.Combine(Util.BaseParams.InitCfg.OneTouchLinksFolder, OldIndex.ToString());
            }
        }

        public string NewDir
        {
            get
            {
                return Path.Combine(Util.BaseParams.InitCfg.OneTouchLinksFolder, NewIndex.ToString());
            }
        }

        /// <summary>
        /// Returns "Empty" whenever IsEmpty is true, whatever name is stored; the setter still
        /// stores the value.
        /// </summary>
        public string AppName
        {
            get
            {
                if (!this.IsEmpty)
                    return this.m_AppName;
                return EmptySlotTxt;
            }
            set
            {
                this.m_AppName = value;
            }
        }
        #endregion
    }
}
