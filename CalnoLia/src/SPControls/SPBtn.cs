/*
 * Builds a button from a stretched background image, a link label, an icon and four thin panels
 * that frame the control while it is selected. Clicks, mouse-downs and lost focus on any child are
 * routed to the button itself, so callers see a single control. A click marks the button selected
 * and flashes a thick black frame. It then raises Clicked and starts a 300 ms timer, whose tick
 * restores the saved frame colour and normal thickness. Focus changes set and clear Selected
 * unless ListenToFocusEvents is off. SPRadioBtn is a check box that clears its sibling SPRadioBtns
 * when checked.
 */
namespace CalnoLia.SPControls
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [DesignTimeVisible(true)]
    public class SPBtn : UserControl
    {
        /// <summary>
        /// SELECT_THICK is the frame width restored after a click flash, CLICK_THICK is the width
        /// during the flash, and EXTRA_WIDTH is the fixed padding that MatchWidthToText adds.
        /// </summary>
        private const int SELECT_THICK = 2;
        private const int CLICK_THICK = 3;
        private const int EXTRA_WIDTH = 9;

        private ClickableImage m_PicBxBkGrnd;
        private LinkLabel m_LnkdLbl;
        private bool m_BrightSelect;
        private bool m_ResizeByText;
        private Timer m_clickTimer;
        /// <summary>
        /// This is set by OnClicked before the frame turns black and read back by the timer tick.
        /// </summary>
        private Color m_originalColor;
        private ClickableImage m_PicBxIcon;
        private Control m_UpControl;
        private Control m_DownControl;
        private IContainer components;
        private Panel m_PnlTop;
        private Panel m_PnlBtm;
        private Panel m_PnlRight;
        private Panel m_PnlLeft;
        private bool m_ListenToFocusEvents = true;
        private bool m_Selected;

        /// <summary>
        /// The Clicked accessors are synchronized, so they lock on this instance while handlers are
        /// added or removed.
        /// </summary>
        event EventHandler m_Clicked;
        public event EventHandler Clicked
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_Clicked += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_Clicked -= value; }
        }
        /// <summary>
        /// This hides Control.TextChanged. It is raised when the inner label's text changes, with
        /// this button as sender.
        /// </summary>
        public new event EventHandler TextChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_TxtChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_TxtChanged -= value; }
        }
        event EventHandler m_TxtChanged;
        /// <summary>
        /// This hides Control.MouseDown. It is raised when any of the three children is pressed,
        /// and the child, not the button, is passed as sender.
        /// </summary>
        public new event MouseEventHandler MouseDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_MouseDown += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_MouseDown -= value; }
        }
        event MouseEventHandler m_MouseDown;

        public SPBtn()
        {
            InitializeComponent();
            m_clickTimer = new Timer();
            m_clickTimer.Enabled = false;
            // The interval sets how long the black click frame stays before the tick restores it.
            m_clickTimer.Interval = 300;
            m_clickTimer.Tick += new EventHandler(m_clickTimer_Tick);
            // The label and both images share one click path, so a press anywhere on the button
            // behaves the same.
            m_LnkdLbl.Click += new EventHandler(OnClicked);
            m_PicBxBkGrnd.Clicked += new EventHandler(OnClicked);
            m_PicBxIcon.Clicked += new EventHandler(OnClicked);
            m_LnkdLbl.MouseDown += new MouseEventHandler(OnMouseDown);
            m_PicBxBkGrnd.MouseDown += new MouseEventHandler(OnMouseDown);
            m_PicBxIcon.MouseDown += new MouseEventHandler(OnMouseDown);
            // A child losing focus is treated as the whole button losing focus, which clears
            // Selected when focus events are honoured.
            m_LnkdLbl.LostFocus += new EventHandler(FocusLost);
            m_PicBxBkGrnd.LostFocus += new EventHandler(FocusLost);
            m_PicBxIcon.LostFocus += new EventHandler(FocusLost);
            m_LnkdLbl.TextChanged += new EventHandler(m_LnkdLbl_TextChanged);
        }

        void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (m_MouseDown != null)
                m_MouseDown(sender, e);
        }

        void m_LnkdLbl_TextChanged(object sender, EventArgs e)
        {
            if (m_TxtChanged != null)
                m_TxtChanged(this, e);
        }

        /// <summary>
        /// With a background image set, the label docks to the bottom under the stretched image.
        /// Without one, the image is hidden and the label fills the button. The label is hidden
        /// whenever its text is null or empty.
        /// </summary>
        private void SetImageAndLabelDock()
        {
            if (m_PicBxBkGrnd.Image != null)
            {
                m_PicBxBkGrnd.Visible = true;
                m_LnkdLbl.Dock = DockStyle.Bottom;
            }
            else
            {
                m_PicBxBkGrnd.Visible = false;
                m_LnkdLbl.Dock = DockStyle.Fill;
            }
            if (String.IsNullOrEmpty(m_LnkdLbl.Text))
                m_LnkdLbl.Visible = false;
            else
                m_LnkdLbl.Visible = true;
        }

        public Image BckGrndImage
        {
            get
            {
                return m_PicBxBkGrnd.Image;
            }
            set
            {
                m_PicBxBkGrnd.Image = value;
                SetImageAndLabelDock();

            }
        }

        public ClickableImage PicBxIcon
        {
            get { return m_PicBxIcon; }
        }

        string LabelText
        {
            set
            {
                m_LnkdLbl.Text = value;
                SetImageAndLabelDock();
            }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                m_LnkdLbl.Font = value;
            }
        }

        public ContentAlignment TextAlign
        {
            get { return m_LnkdLbl.TextAlign; }
            set { m_LnkdLbl.TextAlign = value; }
        }


        /// <summary>
        /// The label is updated before the width is measured. ResizeByText must already be true
        /// when Text is assigned, because setting ResizeByText alone does not resize the button.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                this.LabelText = value;
                if (ResizeByText)
                    MatchWidthToText();
            }
        }

        /// <summary>
        /// The colour is copied to the label and both images so that no child shows a different
        /// background.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                this.m_LnkdLbl.BackColor = value;
                this.m_PicBxBkGrnd.BackColor = value;
                this.m_PicBxIcon.BackColor = value;
            }
        }

        public bool BrightSelect
        {
            get { return m_BrightSelect; }
            set { m_BrightSelect = value; }
        }

        /// <summary>
        /// Kept in a field, since a panel's Visible reads false while the form or page is hidden;
        /// all four panels are kept in step. Deselecting an unselected button returns early, so
        /// BackColor is left alone. Selecting always reruns, which also takes focus.
        /// </summary>
        public bool Selected
        {
            get
            {
                return m_Selected;
            }
            set
            {
                if (!value && !m_Selected)
                    return;
                m_Selected = value;
                m_PnlBtm.Visible = value;
                m_PnlTop.Visible = value;
                m_PnlLeft.Visible = value;
                m_PnlRight.Visible = value;
                // With BrightSelect on, selecting lightens the background and deselecting restores
                // InactiveCaption, the designer's default back colour.
                if (BrightSelect && value == true)
                    BackColor = SystemColors.ControlLight;
                else if (BrightSelect && value == false)
                    BackColor = SystemColors.InactiveCaption;
                if (value)
                    this.Focus();
            }
        }

        public Color PanelsColor
        {
            // The bottom panel stands for all four, since the setter keeps them equal.
            get { return m_PnlBtm.BackColor; }
            set
            {
                m_PnlBtm.BackColor = value;
                m_PnlTop.BackColor = value;
                m_PnlLeft.BackColor = value;
                m_PnlRight.BackColor = value;
            }
        }

        /// <summary>
        /// Top and bottom strips take this value as height, and left and right strips take it as
        /// width, so the frame is the same thickness on all sides.
        /// </summary>
        public int PanelsSize
        {
            get { return m_PnlBtm.Height; }
            set
            {
                m_PnlBtm.Height = value;
                m_PnlTop.Height = value;
                m_PnlLeft.Width = value;
                m_PnlRight.Width = value;
            }
        }

        /// <summary>
        /// The timer is disabled first so each click flashes only once. Pending messages are then
        /// pumped before the frame returns to SELECT_THICK, whatever thickness it had before the
        /// click. For example, a frame at 2 becomes 3 on click and 2 on the tick.
        /// </summary>
        void m_clickTimer_Tick(object sender, EventArgs e)
        {
            m_clickTimer.Enabled = false;
            Application.DoEvents();
            this.PanelsColor = m_originalColor;
            this.PanelsSize = SELECT_THICK;
        }

        /// <summary>
        /// The current frame colour is saved before it turns black, so the tick can restore it; a
        /// press while the timer runs keeps the colour saved before it. The timer starts only after
        /// the Clicked handlers return.
        /// </summary>
        private void OnClicked(object sender, EventArgs e)
        {
            if (!m_clickTimer.Enabled)
                m_originalColor = this.PanelsColor;
            Selected = true;
            this.PanelsSize = CLICK_THICK;
            this.PanelsColor = Color.Black;
            if (m_Clicked != null)
                m_Clicked(this, e);
            m_clickTimer.Enabled = true;

        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first, so KeyDown subscribers see the key before the click is
            // raised.
            base.OnKeyDown(e);
            if (e.KeyData == Keys.Return || e.KeyData == Keys.Execute || e.KeyData == Keys.Play || e.KeyData == Keys.Return || e.KeyData == Keys.Select || e.KeyData == Keys.Space)
            {
                OnClicked(this, e);
            }

        }

        public Control DownControl
        {
            get { return m_DownControl; }
            set { m_DownControl = value; }
        }

        public Control UpControl
        {
            get { return m_UpControl; }
            set { m_UpControl = value; }
        }



        public bool ListenToFocusEvents
        {
            get { return m_ListenToFocusEvents; }
            set { m_ListenToFocusEvents = value; }
        }

        public bool ResizeByText
        {
            get
            {
                return m_ResizeByText;
            }
            set
            {
                m_ResizeByText = value;
            }
            
        }

        /// <summary>
        /// Selecting on focus also reruns the Selected setter's own Focus call and colour change.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (ListenToFocusEvents)
                Selected = true;
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (ListenToFocusEvents)
                Selected = false;
            base.OnLostFocus(e);
        }

        void FocusLost(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }

        /// <summary>
        /// Width is the measured text width times 1.1, plus the icon width (counted even when the
        /// icon is hidden), plus EXTRA_WIDTH. For example, text 50 px wide with a 16 px icon gives
        /// (int)(55 + 16) + 9 = 80.
        /// </summary>
        private void MatchWidthToText()
        {
            Graphics g = this.CreateGraphics();
            SizeF sz = g.MeasureString(this.Text, this.m_LnkdLbl.Font);
            g.Dispose();
            this.Width = (int)(sz.Width * 1.1 + m_PicBxIcon.Width) + EXTRA_WIDTH;
        }

        /// <summary>
        /// The click timer is not held in components, so it is disposed separately here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
                m_clickTimer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Children added later dock first. The top and bottom strips therefore span the full
        /// width, the side strips fit between them, the icon and label dock inside those, and the
        /// background image fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_LnkdLbl = new LinkLabel();
            this.m_PnlTop = new Panel();
            this.m_PnlBtm = new Panel();
            this.m_PnlRight = new Panel();
            this.m_PnlLeft = new Panel();
            this.m_PicBxBkGrnd = new ClickableImage();
            this.m_PicBxIcon = new ClickableImage();
            ((ISupportInitialize)(this.m_PicBxBkGrnd)).BeginInit();
            ((ISupportInitialize)(this.m_PicBxIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // m_LnkdLbl
            // 
            this.m_LnkdLbl.BackColor = Color.Transparent;
            this.m_LnkdLbl.Dock = DockStyle.Bottom;
            this.m_LnkdLbl.Font = new Font("Segoe Condensed", 10F, FontStyle.Bold);
            this.m_LnkdLbl.ForeColor = SystemColors.ControlText;
            this.m_LnkdLbl.Location = new Point(18, 6);
            this.m_LnkdLbl.Name = "m_LnkdLbl";
            this.m_LnkdLbl.Size = new Size(54, 14);
            this.m_LnkdLbl.TabIndex = 1;
            ((Control)this.m_LnkdLbl).TabStop = false;
            this.m_LnkdLbl.TextAlign = ContentAlignment.TopCenter;
            this.m_LnkdLbl.Visible = false;
            // 
            // m_PnlTop
            // 
            this.m_PnlTop.BackColor = Color.Black;
            this.m_PnlTop.Dock = DockStyle.Top;
            this.m_PnlTop.Location = new Point(0, 0);
            this.m_PnlTop.Name = "m_PnlTop";
            this.m_PnlTop.Size = new Size(74, 2);
            this.m_PnlTop.Visible = false;
            // 
            // m_PnlBtm
            // 
            this.m_PnlBtm.BackColor = Color.Silver;
            this.m_PnlBtm.Dock = DockStyle.Bottom;
            this.m_PnlBtm.Location = new Point(0, 20);
            this.m_PnlBtm.Name = "m_PnlBtm";
            this.m_PnlBtm.Size = new Size(74, 2);
            this.m_PnlBtm.Visible = false;
            // 
            // m_PnlRight
            // 
            this.m_PnlRight.BackColor = Color.Silver;
            this.m_PnlRight.Dock = DockStyle.Right;
            this.m_PnlRight.Location = new Point(72, 2);
            this.m_PnlRight.Name = "m_PnlRight";
            this.m_PnlRight.Size = new Size(2, 18);
            this.m_PnlRight.Visible = false;
            // 
            // m_PnlLeft
            // 
            this.m_PnlLeft.BackColor = Color.Silver;
            this.m_PnlLeft.Dock = DockStyle.Left;
            this.m_PnlLeft.Location = new Point(0, 2);
            this.m_PnlLeft.Name = "m_PnlLeft";
            this.m_PnlLeft.Size = new Size(2, 18);
            this.m_PnlLeft.Visible = false;
            // 
            // m_PicBxBkGrnd
            // 
            this.m_PicBxBkGrnd.Dock = DockStyle.Fill;
            this.m_PicBxBkGrnd.Location = new Point(18, 2);
            this.m_PicBxBkGrnd.Name = "m_PicBxBkGrnd";
            this.m_PicBxBkGrnd.Size = new Size(54, 4);
            this.m_PicBxBkGrnd.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // m_PicBxIcon
            // 
            this.m_PicBxIcon.Dock = DockStyle.Left;
            this.m_PicBxIcon.Location = new Point(2, 2);
            this.m_PicBxIcon.Name = "m_PicBxIcon";
            this.m_PicBxIcon.Size = new Size(16, 18);
            this.m_PicBxIcon.Visible = false;
            // 
            // SPBtn
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.InactiveCaption;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.Controls.Add(this.m_PicBxBkGrnd);
            this.Controls.Add(this.m_LnkdLbl);
            this.Controls.Add(this.m_PicBxIcon);
            this.Controls.Add(this.m_PnlLeft);
            this.Controls.Add(this.m_PnlRight);
            this.Controls.Add(this.m_PnlBtm);
            this.Controls.Add(this.m_PnlTop);
            this.Name = "SPBtn";
            this.Size = new Size(74, 22);
            ((ISupportInitialize)(this.m_PicBxBkGrnd)).EndInit();
            ((ISupportInitialize)(this.m_PicBxIcon)).EndInit();
            this.ResumeLayout(false);
        }
       
    }

    /// <summary>
    /// Only SPRadioBtns under the same Parent are cleared. Clearing a sibling re-enters its
    /// handler, but an unchecked box clears nothing, so the loop goes no further. A button without
    /// a parent clears nothing.
    /// </summary>
    public class SPRadioBtn : CheckBox
    {
        protected override void OnCheckStateChanged(EventArgs e)
        {
            base.OnCheckStateChanged(e);
            if (this.Checked && Parent != null)
            {
                foreach (Control ctl in Parent.Controls)
                {
                    SPRadioBtn ch = ctl as SPRadioBtn;
                    if (ch != null && ch != this)
                        ch.Checked = false;
                }
            }
        }
    }
}
