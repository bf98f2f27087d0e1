/*
 * Provides a collapsible, resizable tile with a header and a body panel, placed in a tray.
 * Clicking the header, title, icon or minimize button toggles it between expanded and collapsed,
 * and a collapsed tile keeps one pixel of body height. Dragging the header starts a drag-drop
 * carrying the inspector's key, and dragging the size grip changes its height down to MinHeight;
 * each size change raises ResizeNotification with the key. Colours come from the manager's
 * inspector data, which SetInspectorManager has to supply before the highlight and grip handlers
 * run. Heights are held scaled by the last ScaleControl factor and are written to and read from
 * XML in unscaled form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using Dorviza.Localization;

namespace Dorviza.InspectorManagement
{
    /// <summary>
    /// Carries the key of the inspector whose height changed.
    /// </summary>
    public class InspectorResizedEventArgs : EventArgs
    {

        private string _key;

        public InspectorResizedEventArgs(string key)
        {
            _key = key;
        }

        public string Key
        {
            get { return _key; }
        }
    }

    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public class ucInspector : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Raised with the inspector's key after expand, collapse and each grip drag step; it is
        /// invoked directly, so a handler has to be attached before any of these happen.
        /// </summary>
        public event InspectorResizedNotice ResizeNotification;
        Dorviza.Localization.LocalizedStrings loc_strings = 
                                  new Dorviza.Localization.LocalizedStrings("Dorviza.InspectorManagement.ucInspectorStrings");
        private bool _minimized;
        private bool _isSizable;
        /// <summary>
        /// Body height in scaled pixels, restored by Expand; Collapse refreshes it from the body
        /// panel.
        /// </summary>
        private int _bodyHeight = 100;
        private ucInspectorTray _parentTray;
        private string _key = "";
        private int _minHeight = 100;
        InspectorManager _manager;
        /// <summary>
        /// Set by a left press on the header; cleared when a drag starts or when the body toggles.
        /// </summary>
        bool _mousedown = false;
        Point _mousePosition;
        bool _isUnique = true;
        bool _isSizing;
        /// <summary>
        /// Height and screen point at the start of a grip drag, the base for every new height
        /// during that drag.
        /// </summary>
        int _sizeStartHeight;
        Point _sizeStartPoint = new Point(0, 0);
        /// <summary>
        /// Header base colour that NormalizeHeader restores.
        /// </summary>
        Color _origBaseColor;
        /// <summary>
        /// Factors from the last ScaleControl call, used to convert between stored (scaled) and
        /// unscaled heights.
        /// </summary>
        float _heightScale = 1.0f;
        float _widthScale = 1.0f;

        /// <summary>
        /// Created on the first BlinkHeader call and reused after that.
        /// </summary>
        System.Windows.Forms.Timer m_blinkTimer;

        #region Control Declarations

        public Dorviza.BasicControls.DorvizaPanel panBody;
        private Dorviza.BasicControls.DorvizaPanel panHeader;
        private System.Windows.Forms.Label labTitle;
        private System.Windows.Forms.PictureBox picIcon;
        private Infragistics.Win.Misc.UltraButton butMinimize;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel panSizeGrip;
        private Infragistics.Win.Misc.UltraButton butClose;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        #endregion

        public ucInspector()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Default key until one is set or read from XML.
            _key = "unassigned";
            _origBaseColor = SystemColors.Control;
            // Image 3 is the expanded-state icon, matching Expand; image 4 is the one Collapse
            // uses.
            picIcon.Image = imageList1.Images[3];

            SetToolTips();
        }

        public ucInspector(InspectorManager manager) : this()
        {
            SetInspectorManager(manager);
        }

        protected override void Dispose(bool disposing)
        {
            // Any exception raised while disposing is swallowed.
            try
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
            catch {}
        }

        #region Designer Code Container

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Dorviza.BasicControls.PaintSettings paintSettings1 = new Dorviza.BasicControls.PaintSettings();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ucInspector ) );
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Dorviza.BasicControls.PaintSettings paintSettings2 = new Dorviza.BasicControls.PaintSettings();
            this.panHeader = new Dorviza.BasicControls.DorvizaPanel();
            this.butClose = new Infragistics.Win.Misc.UltraButton();
            this.imageList1 = new System.Windows.Forms.ImageList( this.components );
            this.butMinimize = new Infragistics.Win.Misc.UltraButton();
            this.labTitle = new System.Windows.Forms.Label();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.panBody = new Dorviza.BasicControls.DorvizaPanel();
            this.panSizeGrip = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
            this.panHeader.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.picIcon ) ).BeginInit();
            this.panBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panHeader
            // 
            this.panHeader.BackColor = System.Drawing.SystemColors.Control;
            this.panHeader.Controls.Add( this.butClose );
            this.panHeader.Controls.Add( this.butMinimize );
            this.panHeader.Controls.Add( this.labTitle );
            this.panHeader.Controls.Add( this.picIcon );
            resources.ApplyResources( this.panHeader, "panHeader" );
            this.panHeader.Name = "panHeader";
            paintSettings1.BaseColor = System.Drawing.SystemColors.Control;
            paintSettings1.BorderWidth = 1;
            paintSettings1.FallColor = System.Drawing.SystemColors.ControlDarkDark;
            paintSettings1.GradientColor = System.Drawing.SystemColors.ControlDark;
            paintSettings1.HighlightAlpha = ( (byte)( 35 ) );
            paintSettings1.RaiseColor = System.Drawing.SystemColors.ControlDarkDark;
            paintSettings1.Rotation = 90F;
            paintSettings1.ShowBorderBottom = false;
            paintSettings1.ShowBorderLeft = false;
            paintSettings1.ShowBorderRight = false;
            paintSettings1.ShowBorderTop = false;
            paintSettings1.ShowGradient = false;
            paintSettings1.ShowHighlight = false;
            this.panHeader.PaintSettings = paintSettings1;
            this.panHeader.Click += new System.EventHandler( this.HeaderMinimizeEvent );
            this.panHeader.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler( this.Header_GiveFeedback );
            this.panHeader.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler( this.Header_QueryContinueDrag );
            this.panHeader.MouseDown += new System.Windows.Forms.MouseEventHandler( this.Header_MouseDown );
            this.panHeader.MouseMove += new System.Windows.Forms.MouseEventHandler( this.Header_MouseMove );
            // 
            // butClose
            // 
            resources.ApplyResources( this.butClose, "butClose" );
            appearance1.Image = 0;
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.butClose.Appearance = appearance1;
            this.butClose.BackColorInternal = System.Drawing.Color.Transparent;
            this.butClose.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.butClose.ImageList = this.imageList1;
            this.butClose.Name = "butClose";
            this.butClose.ShowFocusRect = false;
            this.butClose.ShowOutline = false;
            this.toolTip1.SetToolTip( this.butClose, resources.GetString( "butClose.ToolTip" ) );
            this.butClose.Click += new System.EventHandler( this.butClose_Click );
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "imageList1.ImageStream" ) ) );
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName( 0, "" );
            this.imageList1.Images.SetKeyName( 1, "" );
            this.imageList1.Images.SetKeyName( 2, "" );
            this.imageList1.Images.SetKeyName( 3, "" );
            this.imageList1.Images.SetKeyName( 4, "" );
            // 
            // butMinimize
            // 
            resources.ApplyResources( this.butMinimize, "butMinimize" );
            appearance2.Image = 1;
            appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance2.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.butMinimize.Appearance = appearance2;
            this.butMinimize.BackColorInternal = System.Drawing.Color.Transparent;
            this.butMinimize.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.butMinimize.ImageList = this.imageList1;
            this.butMinimize.Name = "butMinimize";
            this.butMinimize.ShowFocusRect = false;
            this.butMinimize.ShowOutline = false;
            this.butMinimize.Click += new System.EventHandler( this.HeaderMinimizeEvent );
            // 
            // labTitle
            // 
            resources.ApplyResources( this.labTitle, "labTitle" );
            this.labTitle.BackColor = System.Drawing.Color.Transparent;
            this.labTitle.Name = "labTitle";
            this.labTitle.Click += new System.EventHandler( this.HeaderMinimizeEvent );
            this.labTitle.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler( this.Header_GiveFeedback );
            this.labTitle.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler( this.Header_QueryContinueDrag );
            this.labTitle.MouseDown += new System.Windows.Forms.MouseEventHandler( this.Header_MouseDown );
            this.labTitle.MouseMove += new System.Windows.Forms.MouseEventHandler( this.Header_MouseMove );
            // 
            // picIcon
            // 
            this.picIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources( this.picIcon, "picIcon" );
            this.picIcon.Name = "picIcon";
            this.picIcon.TabStop = false;
            this.picIcon.Click += new System.EventHandler( this.HeaderMinimizeEvent );
            // 
            // panBody
            // 
            this.panBody.Controls.Add( this.panSizeGrip );
            resources.ApplyResources( this.panBody, "panBody" );
            this.panBody.Name = "panBody";
            paintSettings2.BaseColor = System.Drawing.SystemColors.Control;
            paintSettings2.BorderWidth = 1;
            paintSettings2.FallColor = System.Drawing.SystemColors.ControlDarkDark;
            paintSettings2.GradientColor = System.Drawing.SystemColors.ControlDark;
            paintSettings2.HighlightAlpha = ( (byte)( 35 ) );
            paintSettings2.RaiseColor = System.Drawing.SystemColors.ControlDarkDark;
            paintSettings2.Rotation = 90F;
            paintSettings2.ShowBorderBottom = false;
            paintSettings2.ShowBorderLeft = false;
            paintSettings2.ShowBorderRight = false;
            paintSettings2.ShowBorderTop = false;
            paintSettings2.ShowGradient = false;
            paintSettings2.ShowHighlight = false;
            this.panBody.PaintSettings = paintSettings2;
            // 
            // panSizeGrip
            // 
            this.panSizeGrip.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources( this.panSizeGrip, "panSizeGrip" );
            this.panSizeGrip.Name = "panSizeGrip";
            this.panSizeGrip.MouseDown += new System.Windows.Forms.MouseEventHandler( this.panSizeGrip_MouseDown );
            this.panSizeGrip.MouseEnter += new System.EventHandler( this.panSizeGrip_MouseEnter );
            this.panSizeGrip.MouseLeave += new System.EventHandler( this.panSizeGrip_MouseLeave );
            this.panSizeGrip.MouseMove += new System.Windows.Forms.MouseEventHandler( this.panSizeGrip_MouseMove );
            this.panSizeGrip.MouseUp += new System.Windows.Forms.MouseEventHandler( this.panSizeGrip_MouseUp );
            // 
            // ucInspector
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add( this.panBody );
            this.Controls.Add( this.panHeader );
            this.Name = "ucInspector";
            this.panHeader.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.picIcon ) ).EndInit();
            this.panBody.ResumeLayout( false );
            this.ResumeLayout( false );
        }
        #endregion

        #region Event Handlers

        private void Header_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
        {
        }

        private void Header_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
        {
        }

        /// <summary>
        /// The header panel, title, icon and minimize button all share this handler.
        /// </summary>
        private void HeaderMinimizeEvent(object sender, System.EventArgs e)
        {
            ToggleBody();
        }

        private void butClose_Click(object sender, System.EventArgs e)
        {
            // The tray performs the removal, so a parent tray is required.
            _parentTray.RemoveInspector(this);
        }
        #endregion

        #region Overriden Control Methods
        /// <summary>
        /// Expands a collapsed inspector first so the full height, body included, is scaled, then
        /// collapses it again. The factor is stored, and the body and minimum heights are
        /// multiplied by it through the Unscaled setters; for example, a body of 100 at factor 1.25
        /// becomes 125.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            bool wasMinimized = false;
            if (_minimized)
            {
                Expand();
                wasMinimized = true;
                OnLayout(new System.Windows.Forms.LayoutEventArgs(null,null));
            }
            
            base.ScaleControl (factor, specified);

            if (wasMinimized)
            {
                Collapse();
                OnLayout(new System.Windows.Forms.LayoutEventArgs(null, null));
            }

            // Keeps only the latest factor, not a product of earlier ones.
            _heightScale = factor.Height;
            _widthScale = factor.Width;
            UnscaledBodyHeight = _bodyHeight;
            UnscaledMinHeight = MinHeight;
        }

        #endregion

        #region Public Methods
        public void SetInspectorManager(InspectorManager inspectorManager)
        {
            _manager = inspectorManager;
            // Header and body take new PaintSettings built from the manager's data.
            panHeader.PaintSettings = new Dorviza.BasicControls.PaintSettings(_manager.InspectorData.InspectorHeader);
            panBody.PaintSettings = new Dorviza.BasicControls.PaintSettings(_manager.InspectorData.InspectorBody);
            panSizeGrip.BackColor = _manager.InspectorData.InspectorBody.BaseColor;
            // Recorded so that NormalizeHeader can undo HighlightHeader.
            _origBaseColor = panHeader.PaintSettings.BaseColor;
        }

        public void RaiseResizeNotification()
        {
            ResizeNotification(this, new InspectorResizedEventArgs(_key));
        }

        public void ToggleBody()
        {
            // Clears a pending header press so that the click that toggles cannot go on to start a
            // drag.
            _mousedown = false;
            if (_minimized)
                Expand();
            else
                Collapse();
        }

        public void Expand()
        {
            if (_minimized)
            {
                // Adds back the body height less the pixel left showing; for example, a 21-pixel
                // collapsed tile with a stored body of 100 grows to 120.
                this.Height += _bodyHeight - 1;
                butMinimize.Appearance.Image = 1;
                picIcon.Image = imageList1.Images[3];
                _minimized = false;
                SetToolTips();
                RaiseResizeNotification();
            }
        }

        public void Collapse()
        {
            if (!_minimized)
            {
                // Captures the current body height first so Expand can restore it, and one pixel
                // of body stays; for example, height 120 with a body of 100 becomes 21.
                _bodyHeight = panBody.Height;
                this.Height -= _bodyHeight - 1;
                butMinimize.Appearance.Image = 2;
                picIcon.Image = imageList1.Images[4];
                _minimized = true;
                SetToolTips();
                RaiseResizeNotification();
            }
        }

        public bool IsVisible()
        {
            // False when no tray holds the inspector; otherwise the tray decides.
            return (_parentTray != null) && (_parentTray.IsInspectorVisible(this));
        }

        /// <summary>
        /// Highlights the header for secondsInterval seconds when highlightHeader is set, then asks
        /// the tray to show the tile.
        /// </summary>
        public bool ForceShow(bool highlightHeader, float secondsInterval)
        {
            if (highlightHeader)
                BlinkHeader(secondsInterval);
            return ForceShow();
        }

        public bool ForceShow()
        {
            // Returns false without a tray; otherwise it reports the tray's result.
            return (_parentTray != null) && (_parentTray.ShowInspector(this));
        }

        public void ScrollIntoView()
        {
            if (_parentTray != null)
                _parentTray.ScrollControlIntoView(this);
        }
        #endregion

        #region Public Properties
        public ucInspectorTray ParentTray
        {
            set { _parentTray = value; }
            get { return _parentTray; }
        }

        public bool IsUnique
        {
            set { _isUnique = value; }
            get { return _isUnique;  }
        }

        public bool IsMinimized
        {
            get { return _minimized; }
        }

        public string Key
        {
            set { _key = value; }
            get { return _key;	}
        }

        public string Caption
        {
            set { labTitle.Text = value; }
            get { return labTitle.Text;	}
        }

        public bool IsSizable
        {
            set { _isSizable = value;
                  panSizeGrip.Visible = _isSizable;
                }
            get { return _isSizable; }
        }

        public int MinHeight
        {
            set { _minHeight = value; }
            get { return _minHeight; }
        }

        /// <summary>
        /// Setters multiply by the current height scale and getters divide by it, rounding; for
        /// example, with scale 1.25 an unscaled 80 is stored as 100 and reads back as 80.
        /// </summary>
        public int UnscaledBodyHeight
        {
            set { _bodyHeight = (int)Math.Round(value * _heightScale); }
            get { return (int)Math.Round(_bodyHeight / _heightScale); }
        }

        public int UnscaledMinHeight
        {
            set { _minHeight = (int)Math.Round(value * _heightScale); }
            get { return (int)Math.Round(_minHeight / _heightScale); }
        }

        /// <summary>
        /// Same conversion, applied to the control's actual Height.
        /// </summary>
        public int UnscaledHeight
        {
            set { Height = (int)Math.Round(value * _heightScale); }
            get { return (int)Math.Round(this.Height / _heightScale); }
        }
        #endregion

        #region Tool Tips
        /// <summary>
        /// Rebuilds every tooltip from localized text for the current state; the minimize button
        /// gets an empty tip while it is hidden.
        /// </summary>
        private void SetToolTips()
        {
            toolTip1.RemoveAll();
            toolTip1.SetToolTip(butClose, loc_strings.LS("butClose.ToolTip"));
            if (_minimized)
            {
                toolTip1.SetToolTip(picIcon, loc_strings.LS("picIcon.ToolTip.Collapsed"));
                if (butMinimize.Visible)
                        toolTip1.SetToolTip(butMinimize, loc_strings.LS("butMinimize.ToolTip.Collapsed"));
                    else
                        toolTip1.SetToolTip(butMinimize,"");
                toolTip1.SetToolTip(panHeader,loc_strings.LS("panHeader.ToolTip.Collapsed"));
                toolTip1.SetToolTip(labTitle,loc_strings.LS("labTitle.ToolTip.Collapsed"));
            }
            else
            {
                toolTip1.SetToolTip(picIcon,loc_strings.LS("picIcon.ToolTip.Expanded"));
                if (butMinimize.Visible)
                        toolTip1.SetToolTip(butMinimize,	loc_strings.LS("butMinimize.ToolTip.Expanded"));
                    else
                        toolTip1.SetToolTip(butMinimize,"");
                toolTip1.SetToolTip(panHeader,loc_strings.LS("panHeader.ToolTip.Expanded"));
                toolTip1.SetToolTip(labTitle,loc_strings.LS("labTitle.ToolTip.Expanded"));
            }
       }
        #endregion

        #region Header Highlighting
        public void HighlightHeader()
        {
            // Needs a manager; the header keeps this colour until NormalizeHeader runs.
            panHeader.PaintSettings.BaseColor = _manager.InspectorData.InspectorHighlight;
        }

        public void NormalizeHeader()
        {
            panHeader.PaintSettings.BaseColor = _origBaseColor;
        }

        /// <summary>
        /// Fires once per blink: it restores the header colour and stops the timer.
        /// </summary>
        void BlinkEventProcessor(object sender, System.EventArgs myEventArgs)
        {
            NormalizeHeader();
            m_blinkTimer.Stop();
        }

        public void BlinkHeader(float secondsInterval)
        {
            HighlightHeader();
            StartBlinkTimer(secondsInterval);
        }

        /// <summary>
        /// The interval is set only when the timer is created, so later calls restart it with the
        /// first call's interval; for example, 1.5 seconds gives 1500 ms. A running blink is
        /// stopped and restarted, which extends the highlight.
        /// </summary>
        private void StartBlinkTimer(float secondsInterval)
        {
            if (m_blinkTimer == null)
            {
                m_blinkTimer = new System.Windows.Forms.Timer();
                m_blinkTimer.Tick += new EventHandler(BlinkEventProcessor);
                m_blinkTimer.Interval = (int)(secondsInterval * 1000);
            }
            else
                m_blinkTimer.Stop();

            m_blinkTimer.Start();
        }
        #endregion

        #region Move and Size Logic
        private void Header_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _mousedown = true;
                // Press point in the coordinates of the control pressed, compared against later
                // moves on that control.
                _mousePosition = new Point (e.X, e.Y);
            }
        }

        private void Header_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_mousedown)
            {
                Point pnt = new Point (e.X - _mousePosition.X, e.Y - _mousePosition.Y);
                // A drag starts only after the pointer moves more than 2 pixels on either axis, so
                // small jitter during a click does not begin a drag.
                if (Math.Abs(pnt.X) > 2 || Math.Abs(pnt.Y) > 2)
                {
                    // The press is cleared before the drag starts: under Mono DoDragDrop handles
                    // a pending mouse move before it returns, which must not start a second drag.
                    _mousedown = false;
                    // The drag data is the key string, and Move is the only allowed effect.
                    panHeader.DoDragDrop(Key, DragDropEffects.Move);
                }
            }
        }

        private void panSizeGrip_MouseEnter(object sender, System.EventArgs e)
        {
            // The grip lights up with the highlight colour and shows a vertical resize cursor only
            // when sizing is allowed.
            if (_isSizable)
            {
                panSizeGrip.BackColor = _manager.InspectorData.InspectorHighlight;
                panSizeGrip.Cursor = Cursors.SizeNS;
            }
        }

        private void panSizeGrip_MouseLeave(object sender, System.EventArgs e)
        {
            if (_isSizable)
            {
                panSizeGrip.BackColor = _manager.InspectorData.InspectorBody.BaseColor; 
                panSizeGrip.Cursor = Cursors.Default;
            }
        }

        private void panSizeGrip_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_isSizable)
            {
                _isSizing = true;
                _sizeStartHeight = this.Height;
                // Screen coordinates are used so the offset does not depend on where the grip sits
                // as the control resizes.
                _sizeStartPoint = panSizeGrip.PointToScreen(new Point(e.X, e.Y));
            }
        }

        private void panSizeGrip_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_isSizable && _isSizing)
            {
                Point pnt = panSizeGrip.PointToScreen(new Point(e.X, e.Y));
                // The new height is the start height plus the vertical travel, floored at
                // MinHeight; for example, a start of 150 moved up 80 gives 70, which is raised to
                // 100 if MinHeight is 100.
                int newHeight = _sizeStartHeight + (pnt.Y - _sizeStartPoint.Y);
                if (newHeight >= MinHeight)
                    Height = newHeight;
                else
                    Height = MinHeight;
                // The stored body height is kept one pixel below the panel's height.
                _bodyHeight = panBody.Height - 1;
                // Raised on every move while sizing, not only at release.
                ResizeNotification(this, new InspectorResizedEventArgs(_key));
            }
        }

        private void panSizeGrip_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Ends sizing on any button release.
            _isSizing = false;
        }
        #endregion

        #region Persistence Methods
        /// <summary>
        /// Writes an Inspector element with a key attribute and Minimized, BodyHeight, IsSizeable,
        /// MinHeight and Height children. Heights go out unscaled, so the saved values do not
        /// depend on the current scale. With no parent node, the element is appended to the
        /// document itself. Any failure is rethrown wrapped, with the original as the inner
        /// exception.
        /// </summary>
        public void XPersist(XmlDocument document, XmlNode parentNode)
        {
            try {
                XmlElement inspectorNode = document.CreateElement("Inspector");
                inspectorNode.SetAttribute("key",Key);
                XmlElement node = document.CreateElement("Minimized");
                
                node.InnerText = _minimized.ToString();
                inspectorNode.AppendChild(node);
                node = document.CreateElement("BodyHeight");

                node.InnerText = this.UnscaledBodyHeight.ToString();
                inspectorNode.AppendChild(node);
                // This element name has to match the one XDepersist reads.
                node = document.CreateElement("IsSizeable");

                node.InnerText = this.IsSizable.ToString();
                inspectorNode.AppendChild(node);
                node = document.CreateElement("MinHeight");

                node.InnerText = this.UnscaledMinHeight.ToString();
                inspectorNode.AppendChild(node);
                node = document.CreateElement("Height");
                node.InnerText = this.UnscaledHeight.ToString();
                inspectorNode.AppendChild(node);

                if (parentNode == null)
                    document.AppendChild(inspectorNode);
                else
                    parentNode.AppendChild(inspectorNode);
            }
            catch (Exception ex) {
                throw new Exception("Error persisting Inspector.",ex);
            }
        }

        /// <summary>
        /// Reads the elements that XPersist writes; a missing element or attribute, or text that is
        /// not a boolean or an integer, ends in the wrapped exception. Heights are converted back
        /// through the current scale.
        /// </summary>
        public void XDepersist(XmlNode xmlNode)
        {
            try
            {
                XmlDocument document = xmlNode.OwnerDocument;

                this.Key = xmlNode.Attributes.GetNamedItem("key").Value;
                // Sets the flag directly without resizing; the stored Height already reflects the
                // state it was saved in.
                _minimized = System.Convert.ToBoolean(xmlNode.SelectSingleNode("./Minimized").InnerText);
                this.UnscaledBodyHeight = Int32.Parse(xmlNode.SelectSingleNode("./BodyHeight").InnerText);
                this.IsSizable = System.Convert.ToBoolean(xmlNode.SelectSingleNode("./IsSizeable").InnerText);
                this.UnscaledMinHeight = Int32.Parse(xmlNode.SelectSingleNode("./MinHeight").InnerText);
                this.UnscaledHeight = Int32.Parse(xmlNode.SelectSingleNode("./Height").InnerText);
              
                // Icons are set here by hand because Expand and Collapse are not called.
                if (_minimized)
                {
                    butMinimize.Appearance.Image = 2;
                    picIcon.Image = imageList1.Images[4];
                }
                else
                {
                    butMinimize.Appearance.Image = 1;
                    picIcon.Image = imageList1.Images[3];
                }

                SetToolTips();
            }
            catch (Exception ex)
            {
                throw new Exception("Error depersisting Inspector.", ex);
            }
        }
        #endregion
    }
}
