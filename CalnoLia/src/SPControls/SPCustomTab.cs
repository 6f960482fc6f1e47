using System;
using System.Collections.Generic;
using CalnoLia.Interfaces;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace CalnoLia.SPControls
{
    /// <summary>
    /// This control allows to group together multiple child pages, where
    /// only one page is visible at a time.
    /// The child-pages are handled manually, meaning that the caller is responsible
    /// for adding and removing pages.
    /// </summary>
    public class SPCustomTab : UserControl, ITabCtl
    {
        /// <summary>
        /// Pairs a page with the button that selects it; the pair's position in m_tabPages is the
        /// tab index.
        /// </summary>
        private class ControlBtnPair
        {
            private Control m_Ctrl;
            private SPBtn m_Btn;
            public SPBtn Btn
            {
                get { return m_Btn; }
                set { m_Btn = value; }
            }
            public Control Ctrl {
                get { return m_Ctrl; }
                set { m_Ctrl = value; }
            }
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Name = "SPCustomTab";
            this.Size = new Size(150, 18);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// List order is tab order: SelectedIndex, the arrow keys and the button layout all index
        /// into it.
        /// </summary>
        private List<ControlBtnPair> m_tabPages = new List<ControlBtnPair>();
        public SPCustomTab()
        {
            InitializeComponent();
            // -1 means no tab is selected yet; OnGotFocus and the Down key check for it before
            // indexing.
            m_SelectedIndex = -1;
        }
        private void BuildNewBtn(SPBtn newBtn, int idx)
        {
            newBtn.Dock = DockStyle.Left;
            newBtn.Location = new Point(0, 0);
            // Name and TabIndex take the index at insertion time and are not renumbered when later
            // tabs are inserted in front.
            newBtn.Name = "TabBtn" + idx.ToString();
            newBtn.Size = new Size(70, 18);
            newBtn.TabIndex = idx;

            // tab stop = true needed so keypress events will reach us.
            newBtn.TabStop = true;
            newBtn.BrightSelect = true;
            newBtn.ListenToFocusEvents = false;
            newBtn.ResizeByText = true;
            newBtn.KeyDown += new KeyEventHandler(newBtn_KeyDown);
            
        }

        void newBtn_KeyDown(object sender, KeyEventArgs e)
        {
            //the focus reaches btn, and the enter key reaches it, but never gets to us... so here we forward the event
            OnKeyDown(e);
        }
        public event EventHandler SelectedIndexChanged;
        public event CancelEventHandler SelectedIndexChanging;

        /// <summary>
        /// index must be between 0 and TabsCount, or List.Insert throws
        /// ArgumentOutOfRangeException. A null tabPage throws on the first line. The selected tab
        /// stays selected (its index moves up when the new tab goes at or before it), and the index
        /// passed in is returned as is.
        /// </summary>
        public int AddTab(int index, string name, Bitmap image, Control tabPage)
        {
            // add the new tab & scroll button representing.

            // make new child page invisible until we select it.
            tabPage.Visible = false;

            // make new scroll button for this child page
            ControlBtnPair ctrlBtnPair = new ControlBtnPair();
            ctrlBtnPair.Ctrl = tabPage;
            ctrlBtnPair.Btn = new SPBtn();
            
            BuildNewBtn(ctrlBtnPair.Btn, index);

            // be 100% sure the new selection button is not selected yet.
            ctrlBtnPair.Btn.Selected = false;
            ctrlBtnPair.Btn.Clicked += new EventHandler(Btn_Clicked);
            // now pass any valid icon to the new scroll button.
            if (image != null)
            {
                ctrlBtnPair.Btn.PicBxIcon.Image = image;
                ctrlBtnPair.Btn.PicBxIcon.Visible = true;
            }

            // set button text lable.
            ctrlBtnPair.Btn.Text = name;
            m_tabPages.Insert(index, ctrlBtnPair);
            if (index <= m_SelectedIndex)
                m_SelectedIndex++;

            // Buttons are re-added last to first so that, docked Left, tab 0 sits at the left
            // edge.
            Controls.Clear();
            for (int i = m_tabPages.Count - 1; i >= 0;i-- )
            {
                Controls.Add(m_tabPages[i].Btn);
            }

            return index;
        }

        void Btn_Clicked(object sender, EventArgs e)
        {
            // The sender is matched by reference; a sender not in the list changes nothing.
            for (int i = 0; i < m_tabPages.Count; i++)
            {
                if (sender == m_tabPages[i].Btn)
                {
                    this.SelectedIndex = i;
                    return;
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            //we forward focus so we are not a focus stop (it would seem everything is if we don't forward)
            if (m_SelectedIndex >= 0)
            {
                // base.OnGotFocus is not called, so GotFocus subscribers are never notified. With
                // no selection (-1) focus stays on this control.
                m_tabPages[m_SelectedIndex].Btn.Focus();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            
            // Left and Right wrap around: with 3 tabs, Right from 2 goes to 0, and Left from 0 or
            // -1 goes to 2.
            if (e.KeyCode == Keys.Right)
            {
                if (m_SelectedIndex < TabsCount - 1)
                    SelectedIndex++;
                else
                    SelectedIndex = 0;
            }
            else if (e.KeyCode == Keys.Left)
            {
                if (m_SelectedIndex > 0)
                    SelectedIndex--;
                else
                    SelectedIndex = TabsCount - 1;
            }
            else if (e.KeyCode == Keys.Down)
            {
                // Down moves focus into the selected page's own controls; the page must already
                // have a Parent.
                if (SelectedIndex >= 0)
                {
                    Control page = m_tabPages[SelectedIndex].Ctrl;
                    page.Parent.SelectNextControl(page, true, true, true, true);
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                // Up moves focus to the control before this one in the form's tab order.
                this.TopLevelControl.SelectNextControl(this, false, true, true, true);
            }
                    
        }
        private int m_SelectedIndex;
        /// <summary>
        /// Gets or sets the index of the currently active tab.
        /// </summary>
        public int SelectedIndex
        {
            get { return m_SelectedIndex; }

            set
            {
                // Values below 0 or at or above TabsCount, and the current index, are ignored.
                // SelectedIndexChanged below still fires for them, and also after a cancelled
                // change.
                if (value >= 0 && value < m_tabPages.Count && value != m_SelectedIndex)
                {
                    //throw changing event first
                    CancelEventArgs e = new CancelEventArgs(false);
                    // A handler can set Cancel to keep the current tab and page.
                    if (SelectedIndexChanging != null)
                        SelectedIndexChanging(this, e);

                    //only do something to the controls if SelectedIndexChanging event isn't canceled
                    if (!e.Cancel)
                    {
                        //refresh the tab index
                        m_SelectedIndex = value;

                        // The new page is shown before the others are hidden.
                        m_tabPages[value].Btn.Selected = true;
                        m_tabPages[value].Ctrl.Visible = true;
                        for (int i = 0; i < m_tabPages.Count; i++)
                        {
                            if (i != value)
                            {
                                m_tabPages[i].Btn.Selected = false;
                                m_tabPages[i].Ctrl.Visible = false;
                            }
                        }
                    }
                }
                //throw anyway
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, new EventArgs());

            }
        }

        public int TabsCount
        {
            get
            {
                return m_tabPages.Count;
            }
        }

        #region ITabCtl Members

        /// <summary>
        /// Explicit implementation that forwards to Control.Height.
        /// </summary>
        int ITabCtl.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }

        #endregion
    }
}
