/*
 * Hosts a vertical stack of inspector controls inside a scrolling panel and lays them out itself
 * on each Paint. Inspectors are kept in _inspectors in the order they were added, while _drawOrder
 * holds their indices in display order. Every add, insert, remove and reorder must therefore
 * update both lists together, and GetInspector(int) maps a display position back to a control. The
 * InspectorManager creates the inspectors and supplies margins, spacing and caption translation.
 * Dragging an inspector's key as text over the panel moves it one slot per DragOver, using a Y
 * band from CalcCurrentZone, and XPersist/XDepersist save the tray to XML and rebuild it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win.UltraWinDock;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using Dorviza.BasicControls;

namespace Dorviza.InspectorManagement
{
	public class ucInspectorTray : UserControl
	{
		private System.Windows.Forms.Panel panBorder;
		private System.Windows.Forms.Panel panBottomPad;
		private System.Windows.Forms.Label addInspectorsLabel;
		private DorvizaPanel panInspectors;


		/// <summary>
		/// Inspectors in the order they were added; a control's index here is what the _drawOrder
		/// entries refer to.
		/// </summary>
		ArrayList _inspectors = new ArrayList();
		/// <summary>
		/// Display order, top to bottom, as indices into _inspectors; it must stay a permutation of
		/// 0 to _inspectors.Count - 1 for GetInspector(int) to work.
		/// </summary>
		ArrayList _drawOrder = new ArrayList();
		string _key = "";
		string _caption = "";
		string _tabCaption = "";
		/// <summary>
		/// Position in _drawOrder currently held by the inspector being dragged.
		/// </summary>
		int _dragIndex = 0;
		/// <summary>
		/// _dragLowY and _dragHighY bound, in panel client coordinates, the Y range in which the
		/// dragged inspector keeps its slot.
		/// </summary>
		int _dragLowY = 0;
		int _dragHighY = 0;
		/// <summary>
		/// Non-null only while a drag over this tray is in progress.
		/// </summary>
		ucInspector _dragInspector = null;
		InspectorManager _manager;

		public event InspectorVisibilityNotice InspectorVisibilityChanged;


		public ucInspectorTray(InspectorManager manager) : this(string.Empty, string.Empty, string.Empty, manager) { } //for support in depersisting

		public ucInspectorTray(string key, string caption, string tabCaption, InspectorManager manager)
		{
			InitializeComponent();

			// Spaces are stripped only from Key; Name below keeps the key as passed, so "My Tray"
			// gives Key "MyTray" and Name "ucMy Tray".
			_key = key.Replace(" ", "");
			// Assigned before Caption and TabCaption so their setters translate through the
			// manager's factory; the manager must be non-null because the last line reads its
			// InspectorData.
			_manager = manager;
			this.Caption = caption; //translated
			this.TabCaption = tabCaption; //translated
			this.Name = "uc" + key;
			panInspectors.PaintSettings = new PaintSettings(_manager.InspectorData.Tray);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ucInspectorTray));
			this.panInspectors = new DorvizaPanel();
			this.panBorder = new System.Windows.Forms.Panel();
			this.panBottomPad = new System.Windows.Forms.Panel();
			this.addInspectorsLabel = new System.Windows.Forms.Label();
			this.panInspectors.SuspendLayout();
			this.SuspendLayout();
			// 
			// panInspectors
			// 
			this.panInspectors.AccessibleDescription = resources.GetString("panInspectors.AccessibleDescription");
			this.panInspectors.AccessibleName = resources.GetString("panInspectors.AccessibleName");
			this.panInspectors.AllowDrop = true;
			this.panInspectors.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panInspectors.Anchor")));
			this.panInspectors.AutoScroll = ((bool)(resources.GetObject("panInspectors.AutoScroll")));
			this.panInspectors.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panInspectors.AutoScrollMargin")));
			this.panInspectors.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panInspectors.AutoScrollMinSize")));
			this.panInspectors.BackColor = System.Drawing.Color.White;
			this.panInspectors.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panInspectors.BackgroundImage")));
			this.panInspectors.Controls.Add(this.addInspectorsLabel);
			this.panInspectors.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panInspectors.Dock")));
			this.panInspectors.DockPadding.All = 1;
			this.panInspectors.Enabled = ((bool)(resources.GetObject("panInspectors.Enabled")));
			this.panInspectors.Font = ((System.Drawing.Font)(resources.GetObject("panInspectors.Font")));
			this.panInspectors.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panInspectors.ImeMode")));
			this.panInspectors.Location = ((System.Drawing.Point)(resources.GetObject("panInspectors.Location")));
			this.panInspectors.Name = "panInspectors";
			this.panInspectors.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panInspectors.RightToLeft")));
			this.panInspectors.Size = ((System.Drawing.Size)(resources.GetObject("panInspectors.Size")));
			this.panInspectors.TabIndex = ((int)(resources.GetObject("panInspectors.TabIndex")));
			this.panInspectors.Text = resources.GetString("panInspectors.Text");
			this.panInspectors.Visible = ((bool)(resources.GetObject("panInspectors.Visible")));
			this.panInspectors.Resize += new System.EventHandler(this.panInspectors_Resize);
			this.panInspectors.DragEnter += new System.Windows.Forms.DragEventHandler(this.ucInspectorTray_DragEnter);
			this.panInspectors.DragLeave += new System.EventHandler(this.ucInspectorTray_DragLeave);
			this.panInspectors.DragDrop += new System.Windows.Forms.DragEventHandler(this.ucInspectorTray_DragDrop);
			this.panInspectors.DragOver += new System.Windows.Forms.DragEventHandler(this.ucInspectorTray_DragOver);
			// 
			// panBorder
			// 
			this.panBorder.AccessibleDescription = resources.GetString("panBorder.AccessibleDescription");
			this.panBorder.AccessibleName = resources.GetString("panBorder.AccessibleName");
			this.panBorder.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panBorder.Anchor")));
			this.panBorder.AutoScroll = ((bool)(resources.GetObject("panBorder.AutoScroll")));
			this.panBorder.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panBorder.AutoScrollMargin")));
			this.panBorder.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panBorder.AutoScrollMinSize")));
			this.panBorder.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.panBorder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panBorder.BackgroundImage")));
			this.panBorder.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panBorder.Dock")));
			this.panBorder.Enabled = ((bool)(resources.GetObject("panBorder.Enabled")));
			this.panBorder.Font = ((System.Drawing.Font)(resources.GetObject("panBorder.Font")));
			this.panBorder.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panBorder.ImeMode")));
			this.panBorder.Location = ((System.Drawing.Point)(resources.GetObject("panBorder.Location")));
			this.panBorder.Name = "panBorder";
			this.panBorder.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panBorder.RightToLeft")));
			this.panBorder.Size = ((System.Drawing.Size)(resources.GetObject("panBorder.Size")));
			this.panBorder.TabIndex = ((int)(resources.GetObject("panBorder.TabIndex")));
			this.panBorder.Text = resources.GetString("panBorder.Text");
			this.panBorder.Visible = ((bool)(resources.GetObject("panBorder.Visible")));
			// 
			// panBottomPad
			// 
			this.panBottomPad.AccessibleDescription = resources.GetString("panBottomPad.AccessibleDescription");
			this.panBottomPad.AccessibleName = resources.GetString("panBottomPad.AccessibleName");
			this.panBottomPad.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panBottomPad.Anchor")));
			this.panBottomPad.AutoScroll = ((bool)(resources.GetObject("panBottomPad.AutoScroll")));
			this.panBottomPad.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panBottomPad.AutoScrollMargin")));
			this.panBottomPad.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panBottomPad.AutoScrollMinSize")));
			this.panBottomPad.BackColor = System.Drawing.Color.White;
			this.panBottomPad.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panBottomPad.BackgroundImage")));
			this.panBottomPad.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panBottomPad.Dock")));
			this.panBottomPad.Enabled = ((bool)(resources.GetObject("panBottomPad.Enabled")));
			this.panBottomPad.Font = ((System.Drawing.Font)(resources.GetObject("panBottomPad.Font")));
			this.panBottomPad.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panBottomPad.ImeMode")));
			this.panBottomPad.Location = ((System.Drawing.Point)(resources.GetObject("panBottomPad.Location")));
			this.panBottomPad.Name = "panBottomPad";
			this.panBottomPad.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panBottomPad.RightToLeft")));
			this.panBottomPad.Size = ((System.Drawing.Size)(resources.GetObject("panBottomPad.Size")));
			this.panBottomPad.TabIndex = ((int)(resources.GetObject("panBottomPad.TabIndex")));
			this.panBottomPad.Text = resources.GetString("panBottomPad.Text");
			this.panBottomPad.Visible = ((bool)(resources.GetObject("panBottomPad.Visible")));
			// 
			// addInspectorsLabel
			// 
			this.addInspectorsLabel.AccessibleDescription = resources.GetString("addInspectorsLabel.AccessibleDescription");
			this.addInspectorsLabel.AccessibleName = resources.GetString("addInspectorsLabel.AccessibleName");
			this.addInspectorsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("addInspectorsLabel.Anchor")));
			this.addInspectorsLabel.AutoSize = ((bool)(resources.GetObject("addInspectorsLabel.AutoSize")));
			this.addInspectorsLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("addInspectorsLabel.Dock")));
			this.addInspectorsLabel.Enabled = ((bool)(resources.GetObject("addInspectorsLabel.Enabled")));
			this.addInspectorsLabel.Font = ((System.Drawing.Font)(resources.GetObject("addInspectorsLabel.Font")));
			this.addInspectorsLabel.Image = ((System.Drawing.Image)(resources.GetObject("addInspectorsLabel.Image")));
			this.addInspectorsLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("addInspectorsLabel.ImageAlign")));
			this.addInspectorsLabel.ImageIndex = ((int)(resources.GetObject("addInspectorsLabel.ImageIndex")));
			this.addInspectorsLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("addInspectorsLabel.ImeMode")));
			this.addInspectorsLabel.Location = ((System.Drawing.Point)(resources.GetObject("addInspectorsLabel.Location")));
			this.addInspectorsLabel.Name = "addInspectorsLabel";
			this.addInspectorsLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("addInspectorsLabel.RightToLeft")));
			this.addInspectorsLabel.Size = ((System.Drawing.Size)(resources.GetObject("addInspectorsLabel.Size")));
			this.addInspectorsLabel.TabIndex = ((int)(resources.GetObject("addInspectorsLabel.TabIndex")));
			this.addInspectorsLabel.Text = resources.GetString("addInspectorsLabel.Text");
			this.addInspectorsLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("addInspectorsLabel.TextAlign")));
			this.addInspectorsLabel.Visible = ((bool)(resources.GetObject("addInspectorsLabel.Visible")));
			// 
			// ucInspectorTray
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.panInspectors);
			this.Controls.Add(this.panBorder);
			this.Controls.Add(this.panBottomPad);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "ucInspectorTray";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ucInspectorTray_Paint);
			this.panInspectors.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion


		#region Useful Bools
		public string Key { get { return _key; } }
		/// <summary>
		/// When a manager is set, the translated form of the value is stored, so reading back
		/// returns translated text rather than what was assigned.
		/// </summary>
		public string Caption { get { return _caption; } 

			set 
			{
				if (_manager != null)
					_caption = _manager.InspectorFactory.GetTranslatedString(value);
				else
					_caption = value;
			}
		}

		public string TabCaption
		{
			get { return _tabCaption; }

			set 
			{
				if (_manager != null)
					_tabCaption = _manager.InspectorFactory.GetTranslatedString(value);
				else
					_tabCaption = value;
			}
		}

		/// <summary>
		/// Text of the label shown in place of inspectors while the tray is empty.
		/// </summary>
		public string NoInspectorsMessageText
		{
			get { return addInspectorsLabel.Text; }
			set { addInspectorsLabel.Text = value; }
		}
		
		public ArrayList Inspectors 
		{ 
			get	{ return _inspectors; }
			// Replacing the list rebuilds _drawOrder as the identity order 0..Count-1, clears the
			// panel's controls, and reattaches each inspector collapsed.
			set
			{
				this.panInspectors.Controls.Clear();
				_drawOrder.Clear();
				_inspectors = value;
				for (int i = 0; i < _inspectors.Count; i++)
				{
					_drawOrder.Add(i);
					ucInspector inspector = (ucInspector)_inspectors[i];
					inspector.ResizeNotification += new InspectorResizedNotice(InspectorResizedHandler);
					inspector.Collapse(); // Inspectors start minimized when depersisting.
					this.panInspectors.Controls.Add(inspector);
					inspector.ParentTray = this;
				}
			}
		}
		#endregion Useful Bools

		#region Inspector Management Methods
		/// <summary>
		/// Raises InspectorVisibilityChanged with the inspector's key; does nothing when there are
		/// no subscribers.
		/// </summary>
		private void OnVisibilityChange(ucInspector inspector, bool visible, bool minimized)
		{
			if (InspectorVisibilityChanged != null)
				InspectorVisibilityChanged(this, new InspectorVisibilityEventArgs(inspector.Key, visible, minimized));
		}

		/// <summary>
		/// Linear search by exact, case-sensitive key; returns the first match in insertion order,
		/// or null.
		/// </summary>
		public ucInspector GetInspector(string inspectorKey)
		{
			for (int i = 0; i < _inspectors.Count; i++)
			{
				if (((ucInspector)_inspectors[i]).Key == inspectorKey)
					return (ucInspector)_inspectors[i];
			}

			return null;
		}

		/// <summary>
		/// Appends the inspector at the bottom of the display order, wires its resize handler and
		/// parent, repaints, and reports it as visible. Duplicate checks happen only in the
		/// key-based overloads.
		/// </summary>
		public ucInspector AddInspector(ucInspector inspector)
		{
			_inspectors.Add(inspector);
			_drawOrder.Add(_inspectors.Count - 1); 
			inspector.ResizeNotification += new InspectorResizedNotice(InspectorResizedHandler);
			this.panInspectors.Controls.Add(inspector);
			inspector.ParentTray = this;
			this.Invalidate();

			this.OnVisibilityChange(inspector, true, inspector.IsMinimized);

			return inspector;
		}

		/// <summary>
		/// Returns the existing inspector when this tray already holds the key. Otherwise the
		/// manager supplies the control, and a unique one sitting in another tray is removed there
		/// first, so it moves rather than being shared.
		/// </summary>
		public ucInspector AddInspector(string inspectorKey)
		{
			if (inspectorKey == null)
				return null; //means "add inspector" button has been clicked

			foreach (ucInspector inspector in _inspectors) //kills double-creation via button click.
				if (inspector.Key == inspectorKey)
					return inspector;

			ucInspector controlToAdd = _manager.GetInspector(inspectorKey);

			if (controlToAdd.IsUnique && controlToAdd.ParentTray != null)
				controlToAdd.ParentTray.RemoveInspector(controlToAdd);

			return this.AddInspector(controlToAdd);
		}

		/// <summary>
		/// Like AddInspector, but the new index goes in at drawOrderIndex and later slots shift
		/// down. Example: _drawOrder [0,1] with drawOrderIndex 0 becomes [2,0,1], so the new
		/// control shows first.
		/// </summary>
		public ucInspector InsertInspector(ucInspector inspector, int drawOrderIndex)
		{
			_inspectors.Add(inspector);
			_drawOrder.Insert(drawOrderIndex, _inspectors.Count - 1); 
			inspector.ResizeNotification += new InspectorResizedNotice(InspectorResizedHandler);
			this.panInspectors.Controls.Add(inspector);
			inspector.ParentTray = this;
			this.Invalidate();

			this.OnVisibilityChange(inspector, true, inspector.IsMinimized);

			return inspector;
		}

		/// <summary>
		/// An inspector already in this tray is moved to drawOrderIndex instead of being added
		/// again; any other key is fetched or taken from another tray as in AddInspector(string).
		/// </summary>
		public ucInspector InsertInspector(string inspectorKey, int drawOrderIndex)
		{
			foreach (ucInspector inspector in _inspectors) //kills double-creation via button click.
				if (inspector.Key == inspectorKey)
				{
					this.MoveInspectorDrawingOrder(inspector, drawOrderIndex);
					return inspector;
				}

			ucInspector controlToAdd = _manager.GetInspector(inspectorKey);

			if (controlToAdd.IsUnique && controlToAdd.ParentTray != null)
				controlToAdd.ParentTray.RemoveInspector(controlToAdd);

			return this.InsertInspector(controlToAdd, drawOrderIndex);
		}

		/// <summary>
		/// Only acts on inspectors this tray holds. The index is dropped from _drawOrder and every
		/// higher entry is decremented, so the entries still match _inspectors after the removal.
		/// </summary>
		public void RemoveInspector(ucInspector inspector)
		{
			if (_inspectors.Contains(inspector))
			{
				inspector.ParentTray = null;
				this.panInspectors.Controls.Remove(inspector);
				inspector.ResizeNotification -= new InspectorResizedNotice(InspectorResizedHandler);

				// Read before the removal below. Example: _inspectors [A,B,C] and _drawOrder
				// [2,0,1]; removing B (index 1) gives [2,0], then [1,0], which matches [A,C], so C
				// still draws before A.
				int index = _inspectors.IndexOf(inspector);
				// ArrayList.Remove compares the boxed int by value, so it removes the entry equal
				// to index, not the slot at that position.
				_drawOrder.Remove(index);
				for (int i = 0; i < _drawOrder.Count; i++)
				{
					if ((int)_drawOrder[i] > index)
						_drawOrder[i] = (int)_drawOrder[i] - 1;
				}

				_inspectors.Remove(inspector);
				this.Invalidate();

				this.OnVisibilityChange(inspector, false, inspector.IsMinimized);
			}
		}

		/// <summary>
		/// Replays the Paint layout: it walks the display order from TopMargin, adds each visible
		/// inspector's height plus spacing, and applies the scroll offset. Returns true only when
		/// the target is shown and lies wholly inside the panel; a hidden target keeps insTop at -1
		/// and returns false.
		/// </summary>
		public bool IsInspectorVisible(ucInspector inspector)
		{
			if (_inspectors.Contains(inspector))
			{
				int currentTop = _manager.InspectorData.TopMargin; 
				
				for (int index = 0; index < _drawOrder.Count; index++)
				{
					ucInspector insp = GetInspector(index);
					int insTop = -1;
		
					if (insp.Visible)
					{
						insTop = currentTop + this.panInspectors.AutoScrollPosition.Y;
						currentTop += insp.Height + _manager.InspectorData.InspectorSpacing;
					}
			
					if (insp == inspector)
					{
						if (insTop < 0)
							return false;
						// currentTop minus the spacing is the target's bottom edge. Example:
						// TopMargin 5, spacing 4, heights 100 and 60, no scroll, panel height 150:
						// the second inspector spans 109 to 169, so it is not fully visible.
						if (currentTop - _manager.InspectorData.InspectorSpacing + this.panInspectors.AutoScrollPosition.Y > this.panInspectors.Height)
							return false;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Expands the inspector, brings its tray forward through the manager and scrolls if
		/// needed; the result is the visibility after scrolling. An inspector from outside this
		/// tray is added first and handled by one recursive call, which then finds it contained.
		/// </summary>
		public bool ShowInspector(ucInspector inspector)
		{
			inspector.Expand();

			if (_inspectors.Contains(inspector))
			{
				_manager.ShowTray(this);
				if (!this.IsInspectorVisible(inspector))
					this.ScrollToInspector(inspector);
				return this.IsInspectorVisible(inspector);
			}

			this.AddInspector(inspector);
			return this.ShowInspector(inspector);
		}

		private bool ScrollToInspector(ucInspector inspector)
		{
			this.panInspectors.ScrollControlIntoView(inspector);
			return true;
		}
		#endregion Inspector Management Methods

		#region Drag-n-drop
		/// <summary>
		/// Sets the band to the vertical midpoints of the neighbours above and below the dragged
		/// slot, so the drag moves a slot once the pointer crosses a neighbour's middle. The first
		/// slot's low bound is 0, and the last slot's high bound is the panel height. Example:
		/// TopMargin 5, spacing 4, heights 100, 60, 80 give midpoints 55, 139, 213, so slot 1 holds
		/// between 55 and 213.
		/// </summary>
		private void CalcCurrentZone()
		{
			int lowY = 0;
			int previousInspectorHeight = 0;
			int newY = 0;
			int currentInspectorHeight = 0;
			int currentY = _manager.InspectorData.TopMargin;

			for (int index = 0; index < _drawOrder.Count; index++)
			{
				ucInspector insp = GetInspector(index);
				currentInspectorHeight = insp.Height / 2; 
				// newY is this inspector's midpoint: the previous midpoint plus half the previous
				// height, the gap, and half this height.
				newY = lowY + previousInspectorHeight + currentY + currentInspectorHeight;

				if (index == _dragIndex)
				{
					_dragLowY = lowY;
					if (index == _drawOrder.Count - 1) //dragIndex is the last one
					{
						_dragHighY = panInspectors.Height; //this guy seems to pass the bottom of the window
						break;
					}
				}

				lowY = newY;
				previousInspectorHeight = currentInspectorHeight;
				currentY = _manager.InspectorData.InspectorSpacing; //only applies to the very first inspector

				// Reached on the slot after _dragIndex, whose midpoint closes the band.
				if (index > _dragIndex)
				{
					_dragHighY = newY;
					break;  //only the previous was _dragIndex
				}

				currentY = _manager.InspectorData.InspectorSpacing; //only applies to the very first inspector
			}
		}

		/// <summary>
		/// The data must be a DataObject carrying the inspector key as text; any cast or lookup
		/// failure ends in the catch and refuses the drag. A key already in this tray starts a
		/// reorder from its current slot, and any other key is added through AddInspector(string),
		/// which places it last.
		/// </summary>
		private bool SetDragInspector(object data)
		{
			try
			{
				DataObject dataObject = (DataObject)data;
				string key = (string) dataObject.GetData(DataFormats.Text);

				for (int i = 0; i < _drawOrder.Count; i++)
				{
					ucInspector insp = GetInspector(i);
					if (insp.Key == key)
					{
						_dragInspector = insp;
						_dragInspector.HighlightHeader();
						_dragIndex = i;
						CalcCurrentZone();
						return true;
					}
				}

				// When the data has no text, the key is null, AddInspector returns null and the
				// drag is refused.
				_dragInspector = this.AddInspector(key);
				if (_dragInspector == null)
					return false;
				_dragInspector.HighlightHeader();
				_dragIndex = _drawOrder.Count - 1; //zero based array.   This is not strictly accurate, but it's just to get dragging started
				CalcCurrentZone();   
				return true;
			}
			catch
			{
				return false; //nothing to do.  Data doesn't support drag
			}
		}

		/// <summary>
		/// Returns at once when no drag is active, so DragEnter, DragLeave and DragDrop can all
		/// call it.
		/// </summary>
		private void RemoveDragInspector()
		{
			if (_dragInspector == null)
				return;

			_dragInspector.NormalizeHeader();
			this.Invalidate();
			_dragInspector = null;
		}
		
		/// <summary>
		/// Identifies the dragged inspector and places it for the current pointer position; only
		/// Move is offered.
		/// </summary>
		private void ucInspectorTray_DragEnter(object sender, DragEventArgs e)
		{
			if (SetDragInspector(e.Data))
			{
				this.Rearrange(e.X, e.Y);
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				RemoveDragInspector();
				e.Effect = DragDropEffects.None; //can't drop this in a tray
			}
		}
		
		/// <summary>
		/// DragEventArgs gives screen coordinates, so they are converted to panel client space
		/// before the band check. Each call moves the dragged inspector at most one slot, swapping
		/// display positions with its neighbour and recomputing the band.
		/// </summary>
		private void Rearrange(int x, int y)
		{
			if (_dragInspector == null)
				return; //nothing for us to do

			Point point = this.panInspectors.PointToClient(new Point(x, y));
			bool indexChanged = false;
			int newIndex = 0;
			if (point.Y < _dragLowY) //we need to go up a notch
			{
				newIndex = _dragIndex - 1;
				indexChanged = true;
			}
			else if (point.Y > _dragHighY)
			{
				newIndex = _dragIndex + 1;		//we need to go down a notch
				indexChanged = true;
			}

			if (indexChanged)
			{
				// Swap: the neighbour's _inspectors index takes the old slot, and the dragged
				// inspector's index takes the new one.
				int newInspectorMappedIndex = _inspectors.IndexOf(_dragInspector);
				int origInspectorMappedIndex = (int)_drawOrder[newIndex];
				_drawOrder[newIndex] = newInspectorMappedIndex;
				_drawOrder[_dragIndex] = origInspectorMappedIndex;
				_dragIndex = newIndex;
				CalcCurrentZone();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Removes the inspector's entry and reinserts it at the new position. Example: _drawOrder
		/// [0,1,2], moving inspector 0 to position 2, gives [1,2], then [1,2,0]. Returns false for
		/// a position past the end or for an inspector not in this tray.
		/// </summary>
		private bool MoveInspectorDrawingOrder(ucInspector inspector, int newDrawingOrderIndex)
		{
			if (newDrawingOrderIndex > _inspectors.Count - 1)
				return false;

			int insp = _inspectors.IndexOf(inspector);
			for (int index = 0; index < _drawOrder.Count; index++)
			{
				int draw = (int)_drawOrder[index];
				if (insp == draw)
				{
					if (newDrawingOrderIndex == index)
						return true;

					_drawOrder.RemoveAt(index);
					_drawOrder.Insert(newDrawingOrderIndex, insp);
					this.Invalidate();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Moves the inspector one slot up; returns false when it is already first or not in this
		/// tray.
		/// </summary>
		private bool MoveInspectorUpDrawingOrder(ucInspector inspector)
		{
			int insp = _inspectors.IndexOf(inspector);
			for (int index = 0; index < _drawOrder.Count; index++)
			{
				int draw = (int)_drawOrder[index];
				if (insp == draw)
				{
					if (index == 0)
						break;

					_drawOrder.RemoveAt(index);
					_drawOrder.Insert(index - 1, insp);
					this.Invalidate();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Moves one slot down; returns false when already last or not in this tray.
		/// </summary>
		private bool MoveInspectorDownDrawingOrder(ucInspector inspector)
		{
			int insp = _inspectors.IndexOf(inspector);
			for (int index = 0; index < _drawOrder.Count; index++)
			{
				int draw = (int)_drawOrder[index];
				if (insp == draw)
				{
					if (index == _drawOrder.Count - 1)
						break;

					_drawOrder.RemoveAt(index);
					_drawOrder.Insert(index + 1, insp);
					this.Invalidate();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs repeatedly during a drag; each call may shift the inspector one slot, and the
		/// repaint makes Paint restack the panel.
		/// </summary>
		private void ucInspectorTray_DragOver(object sender, DragEventArgs e)
		{
			this.Rearrange(e.X, e.Y);
			this.Invalidate();
		}

		private void ucInspectorTray_DragLeave(object sender, System.EventArgs e)
		{
			this.RemoveDragInspector();
		}

		/// <summary>
		/// The reordering already happened during DragOver, so dropping only clears the highlight
		/// and the drag state.
		/// </summary>
		private void ucInspectorTray_DragDrop(object sender, DragEventArgs e)
		{
			this.RemoveDragInspector();
			e.Effect = DragDropEffects.None; //moved along by other objects now...
		}
		#endregion Drag-n-Drop


		/// <summary>
		/// An expanded inspector is scrolled into view and focused; in either state the visibility
		/// event is raised, and the repaint restacks the tray for the new height.
		/// </summary>
		private void InspectorResizedHandler(object sender, InspectorResizedEventArgs e)
		{
			ucInspector insp = sender as ucInspector;
			if (insp != null)
			{
				if (!insp.IsMinimized) //don't shoot for offscreen bits.
				{
					this.panInspectors.ScrollControlIntoView(insp);
					insp.Focus(); //make sure, when viewing a minimized inspector, the user sees the daggum thing.
				}

				this.OnVisibilityChange(insp, insp.Visible, insp.IsMinimized);
			}

			this.Invalidate();
		}


		/// <summary>
		/// Outlines a dashed rectangle of the dragged inspector's height at currentY on the panel
		/// and returns the Y where the next inspector would start.
		/// </summary>
		private int DrawDragInspector(int currentY, int currentWidth)
		{
			if (_dragInspector != null)
			{
				Rectangle r = new Rectangle(_manager.InspectorData.LeftMargin, currentY, currentWidth, _dragInspector.Height);
				Graphics g = panInspectors.CreateGraphics();
				Pen p = new Pen(SystemColors.ControlDarkDark, 1);
				p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				g.DrawRectangle(p, r);
				currentY += _dragInspector.Height + _manager.InspectorData.InspectorSpacing;
				p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			}
			return currentY;
		}


		/// <summary>
		/// Maps a display position to its inspector through _drawOrder.
		/// </summary>
		private ucInspector GetInspector(int drawIndex)
		{
			return (ucInspector)_inspectors[(int)_drawOrder[drawIndex]];
		}


		/// <summary>
		/// Every Paint repositions the visible inspectors in display order and stretches them to
		/// the panel's width; with no inspectors, only the placeholder label is shown.
		/// </summary>
		private void ucInspectorTray_Paint(object sender, PaintEventArgs e)
		{
			if (_inspectors.Count > 0) //show window
			{
				if (addInspectorsLabel.Visible)
					addInspectorsLabel.Visible = false;

				int left = _manager.InspectorData.LeftMargin + 1;
				int right = _manager.InspectorData.RightMargin; 
				int top = _manager.InspectorData.TopMargin - 1;

				//calculate height to see if it needs to be larger
				for (int i = 0; i < _inspectors.Count; i++) 
				{
					ucInspector insp = (ucInspector)_inspectors[i];
					top += insp.Height + _manager.InspectorData.InspectorSpacing;
				}
				// The total counts every inspector, hidden ones included; if it exceeds the panel
				// and the panel scrolls, the right margin widens by the scrollbar width.
				if (top > panInspectors.Height && panInspectors.AutoScroll)
					right += SystemInformation.VerticalScrollBarWidth;
				right++;

				//ok, now for real
				top = _manager.InspectorData.TopMargin;
				// Example: panel width 300, LeftMargin 4, RightMargin 4: left 5 and right 5 give
				// width 290, or 273 with a 17-pixel scrollbar.
				int width = panInspectors.Width;

				width = width - left - right;

				panInspectors.SuspendLayout();
				for (int i = 0; i < _drawOrder.Count; i++) 
				{
					ucInspector insp = GetInspector(i);

					// Hidden inspectors take no space in the stack.
					if (insp.Visible)
					{
						// AutoScrollPosition is zero or negative, so adding it shifts inspectors
						// up and left as the panel scrolls.
						insp.Left = left + panInspectors.AutoScrollPosition.X; //honor the scroll position
						insp.Top = top + panInspectors.AutoScrollPosition.Y; //honor the scroll position
						insp.Width = width;
						top += insp.Height + _manager.InspectorData.InspectorSpacing;
					}
				}
				panInspectors.ResumeLayout();
			}
			else
			{
				if (!addInspectorsLabel.Visible)
					addInspectorsLabel.Visible = true;
			}
		}

		private void panInspectors_Resize(object sender, System.EventArgs e)
		{
			this.Invalidate();
		}


		/// <summary>
		/// Writes a Tray element with name, key and both captions, then each inspector appends its
		/// own element in display order, skipping the key "unassigned". With no parent node, the
		/// element is appended to the document itself. Failures are rethrown wrapped, with the
		/// original as inner exception.
		/// </summary>
		public void XPersist(XmlDocument document, XmlNode parentNode)
		{
			try
			{
				XmlElement trayElement = document.CreateElement("Tray");
				trayElement.SetAttribute("name", this.Name);
				trayElement.SetAttribute("key", this.Key); //will be translated
				trayElement.SetAttribute("caption", this.Caption);	//will be translated
				trayElement.SetAttribute("tabCaption", this.TabCaption); //will be translated


				foreach (int drawOrderIndex in _drawOrder) //iterate according to drawing order so the order of child inspector elements are stored in order for better knowledge in the persist file
				{
					ucInspector inspector = (ucInspector)_inspectors[drawOrderIndex];

					if (inspector.Key != "unassigned")
						inspector.XPersist(document, trayElement);
				}

				if (parentNode == null)
					document.AppendChild(trayElement);
				else
					parentNode.AppendChild(trayElement);
			}

			catch (Exception ex)
			{
				throw new Exception("Error persisting Inspector Tray.", ex);
			}
		}

		/// <summary>
		/// A missing attribute throws and is rethrown wrapped. Key is stored as read, while the
		/// captions pass through the translating setters. Each Inspector child other than
		/// "unassigned" is created by the manager, restored from its node and appended, with the
		/// display order following file order.
		/// </summary>
		public void XDepersist(XmlNode xmlNode)
		{
			try
			{
				XmlDocument doc = xmlNode.OwnerDocument;
				this.Name = xmlNode.Attributes.GetNamedItem("name").Value;
				_key = xmlNode.Attributes.GetNamedItem("key").Value;	//already translated at the depersisting instance parent level
				this.Caption = xmlNode.Attributes.GetNamedItem("caption").Value; //retranslate it
				this.TabCaption = xmlNode.Attributes.GetNamedItem("tabCaption").Value;	//retranslate it
				
				int count = 0;
				XmlNodeList inspectorNodes = xmlNode.SelectNodes("./Inspector");
				foreach (XmlNode child in inspectorNodes)
				{
					string inspKey = child.Attributes.GetNamedItem("key").Value;

					if (inspKey != "unassigned")
					{
						ucInspector inspector = _manager.GetInspector(inspKey); //already translated at the depersisting instance parent level
						inspector.XDepersist(child);
						_inspectors.Add(inspector);
						_drawOrder.Add(count);
						inspector.ResizeNotification += new InspectorResizedNotice(InspectorResizedHandler);
						this.panInspectors.Controls.Add(inspector);
						inspector.ParentTray = this;
						count++;
					}
				}
				// When there is exactly one Order/Index entry per loaded inspector, their integer
				// values replace that file order; on a count mismatch the file order stays, and a
				// non-integer value throws.
				XmlNodeList orderNodes = xmlNode.SelectNodes("./Order/Index");
				if (orderNodes.Count == _inspectors.Count) //confirms that this is the right node and that there aren't additional inspectors that didn't get persisted
				{
					_drawOrder.Clear();
					foreach (XmlNode child in orderNodes)
					{
						_drawOrder.Add(int.Parse(child.InnerText));
					}
				}
			}

			catch (System.Exception ex)
			{
				throw new Exception("Error depersisting Inspector Tray.", ex);
			}
		}

	}
	
	public delegate void InspectorResizedNotice(object sender, InspectorResizedEventArgs e);

	public delegate void InspectorVisibilityNotice(object sender, InspectorVisibilityEventArgs e);

	/// <summary>
	/// Carries an inspector's key and state for InspectorVisibilityChanged.
	/// </summary>
	public class InspectorVisibilityEventArgs : EventArgs
	{
		string _key;
		bool _visible;
		bool _minimized;
		public InspectorVisibilityEventArgs(string key, bool visible, bool minimized)
		{
			_key = key;
			_visible = visible;
			_minimized = minimized;
		}

		public string Key { get { return _key; } }
		public bool Visible { get { return _visible; } }
		/// <summary>
		/// A hidden inspector always reports minimized, whatever was passed in.
		/// </summary>
		public bool Minimized { get { if (!_visible) return true; else return _minimized; } }
	}

}
