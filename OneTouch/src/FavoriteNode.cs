/*
 * A tree node that shows a file's name without its extension, while keeping the full path. For
 * example, C:\Fav\Site.url displays as "Site".
 */
using System.IO;
using System.Windows.Forms;

namespace OneTouch
{
    public class FavoriteNode : TreeNode
    {
        string m_FullPath;

        public FavoriteNode(string _FullPath): base(Path.GetFileNameWithoutExtension(_FullPath))
        {
            m_FullPath = _FullPath;
        }

        /// <summary>
        /// Setting this does not change the node's displayed text.
        /// </summary>
        public string FullPath
        {
            get
            {
                return m_FullPath;
            }

            set
            {
                m_FullPath = value;
            }
        }


    }
}
