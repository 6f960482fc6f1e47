/*
 * Wraps the form's AP ListView and recycles its ListViewItem objects through a pool sized to
 * APList.MaxAPListSize. Callers take rows from GetNew and then add or insert them. Clear empties
 * the view before handing every pooled item back with FreeAll. Each row's Tag holds an int index
 * into the sorted APList, and FindPosByTag maps that index back to a row.
 */
using System.Drawing;
using CalnoLia.Interfaces;
using System.Windows.Forms;

namespace SolleRio
{
	// own List view
	//-------------------------------------------------------------------------
	#region class MyListView
	class MyListView : Util.IObjCreatorEx
	{
		ListView m_ListView;
		Util.StatesObjPool m_ObjPool;

		public MyListView()
		{
			m_ListView = TelteRexFormLogic.UnqInst.APListView;
			m_ObjPool = new Util.StatesObjPool(APList.MaxAPListSize, this);
		}

		#region index [ ]
		public ListViewItem this[int index]
		{
			get
			{
				return m_ListView.Items[index];
			}
		}
		#endregion

		#region properties

		public bool Enabled
		{
			get { return m_ListView.Enabled; }
			set { m_ListView.Enabled = value; }
		}

		public System.Drawing.Color ForeColor
		{
			get { return m_ListView.ForeColor; }
			set { m_ListView.ForeColor = value; }
		}

		public System.Drawing.Color BackColor
		{
			get { return m_ListView.BackColor; }
			set { m_ListView.BackColor = value; }
		}
		#endregion

		/// <summary>
		/// Suspends layout and painting. Each call must be matched by EndUpdate, which undoes the
		/// two steps in reverse order.
		/// </summary>
		public void BeginUpdate()
		{
			m_ListView.SuspendLayout();
			m_ListView.BeginUpdate();
		}

		public void EndUpdate()
		{
			m_ListView.EndUpdate();
			m_ListView.ResumeLayout();
		}

		#region IObjCreatorEx implementation
		public object CreateNew()
		{
			return new ListViewItem();
		}
		#endregion

		/// <summary>
		/// A width of -2 asks the ListView to size each column automatically.
		/// </summary>
		public void SetMaxWidth()
		{
			foreach (System.Windows.Forms.ColumnHeader header in m_ListView.Columns)
			{
				header.Width = -2;
			}
		}

		#region properties

		public int Count
		{
			get { return m_ListView.Items.Count; }
		}

		public bool SingleSelect
		{
			get { return m_ListView.SelectedIndices.Count == 1; }
		}

		/// <summary>
		/// First selected row, or InvalidPos when nothing is selected.
		/// </summary>
		public int SelIndex
		{
			get
			{
				if (m_ListView.SelectedIndices.Count > 0)
				{
					return m_ListView.SelectedIndices[0];
				}
				return APList.InvalidPos;
			}
		}

		public bool NoSel
		{
			get
			{
				return m_ListView.SelectedIndices.Count == 0;
			}
		}
		#endregion

		/// <summary>
		/// Returns the row whose Tag equals _Tag, or _Tag itself when none matches. For example,
		/// tags 3,0,1,2 with _Tag 1 give row 2. Every Tag must be a boxed int, or the cast throws.
		/// </summary>
		public int FindPosByTag(int _Tag)
		{
			int result = _Tag;
			int i = 0;
			foreach (ListViewItem item in m_ListView.Items)
			{
				if ((int)item.Tag == _Tag)
				{
					result = i;
					break;
				}
				i++;
			}
			return result;
		}

		public void Clear()
		{
			m_ListView.Items.Clear();
			m_ObjPool.FreeAll();
		}

		public void Add(ListViewItem _ListViewItem)
		{
			m_ListView.Items.Add(_ListViewItem);
		}

		public void Insert(int _Pos, ListViewItem _ListViewItem)
		{
			m_ListView.Items.Insert(_Pos, _ListViewItem);
		}

		public ListViewItem GetNew()
		{
			ListViewItem NewItem = m_ObjPool.GetNew() as ListViewItem;
			// Pooled items keep earlier state, so selection, color, text and columns are reset.
			NewItem.Selected = false;
			NewItem.BackColor = TelteRexFormLogic.UnqInst.APListView.BackColor;
			NewItem.Text = string.Empty;
			NewItem.SubItems.Clear();
			return NewItem;
		}

		/// <summary>
		/// Removing first means _Pos counts rows without this item, which lets a row already in the
		/// list be moved.
		/// </summary>
		public void ReInsert(int _Pos, ListViewItem _ListViewItem)
		{
			m_ListView.Items.Remove(_ListViewItem);
			m_ListView.Items.Insert(_Pos, _ListViewItem);
		}
	}
	#endregion class MyListView
	//-------------------------------------------------------------------------
}
