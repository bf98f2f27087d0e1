/*
 * Provides three WinForms pieces for a table UI: a grid panel of selectable image thumbnails, a
 * page-range picker, and column definitions with a list that converts between pixel x positions
 * and column indexes. The image panel lays images out row by row in equal cells. The cell size
 * follows the largest image, the requested cell size and the accumulated autoscale factor, and the
 * control resizes itself to columns times rows of cells. Mouse clicks turn a point into an image
 * index, update one shared list of selected indices according to Ctrl and Shift, then raise
 * SelectionChanged and DoubleClick, while painting reads that same list to outline selected cells.
 * The page-range control pairs All and Range radio buttons with a text box whose validation
 * demands strictly ascending page numbers no greater than MaxEndPage.
 */
namespace dorviza.tableui
{
    using System;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

public partial class ImageChooserPanel : global::System.Windows.Forms.UserControl
{
/// <summary>
/// Multicast delegates behind the SelectionChanged and DoubleClick events; null when no handler is
/// attached.
/// </summary>
private global::System.EventHandler selectionChangedHandler;
private global::System.EventHandler doubleClickHandler;
/// <summary>
/// Holds System.Drawing.Image items. It may be null, in which case nothing is painted and the cell
/// size falls back to the unscaled one.
/// </summary>
private global::System.Collections.ArrayList m_imageList;
private global::System.Drawing.Color m_hilightColor;
private global::System.Drawing.Color m_thumbBorderColor;
/// <summary>
/// The colour setters rebuild these pens and dispose the old pen first. The constructor sets both
/// colours, so DisposeComponents can dispose both pens without a null test.
/// </summary>
private global::System.Drawing.Pen m_hilightPen;
private global::System.Drawing.Pen m_thumbBorderPen;
/// <summary>
/// Cell size in use after autoscaling, derived from m_unscaledCellSize by CalculateScaledCellSize;
/// layout, painting and hit testing all multiply or divide by it.
/// </summary>
private global::System.Drawing.Size m_cellSize;
/// <summary>
/// Cell size as given through CellSize, before any scaling.
/// </summary>
private global::System.Drawing.Size m_unscaledCellSize;
private bool m_multiSelect;
private bool m_drawDropShadow;
private int m_numRows;
private int m_numCols;
/// <summary>
/// Captions and tool tips are indexed like the image list; an image with no entry at its index gets
/// no caption, or an empty tool tip.
/// </summary>
private global::System.Collections.Specialized.StringCollection m_captions;
private global::System.Collections.Specialized.StringCollection m_ToolTips;
/// <summary>
/// Selected image indices as boxed ints, in the order they were added rather than sorted; shared by
/// mouse handling, painting and callers of SelectedIndices.
/// </summary>
private global::System.Collections.ArrayList m_selectedIndices;
/// <summary>
/// Product of every factor passed to ScaleControl, starting at 1 by 1.
/// </summary>
private global::System.Drawing.SizeF ui_factor_;
/// <summary>
/// Anchor for Shift-click spans, moved only by the SelectedIndex setter.
/// </summary>
private int m_startSelectIndex;
private global::System.Windows.Forms.ToolTip m_ToolTip;
private global::System.ComponentModel.Container components;

/// <summary>
/// Win32 key state query, used by OnMouseDown to read Ctrl and Shift at the time of the click.
/// </summary>
[DllImport("user32.dll")]
private static extern short GetAsyncKeyState(int vKey);

public ImageChooserPanel()
{
// If construction throws, constructed stays false and the partly built control is disposed.
bool constructed = false;
try
{
InitializeComponent();
components = new global::System.ComponentModel.Container();
// Created with the container, so disposing components also disposes the tool tip.
m_ToolTip = new global::System.Windows.Forms.ToolTip(components);
m_selectedIndices = new global::System.Collections.ArrayList();
// -1 means no anchor yet for Shift-click spans.
m_startSelectIndex = -1;
ui_factor_ = new global::System.Drawing.SizeF(1f, 1f);
m_numRows = 1;
m_numCols = 1;
// The setters make the pens.
HilightColor = global::System.Drawing.SystemColors.Highlight;
ThumbBorderColor = global::System.Drawing.SystemColors.ControlDark;
// User painting with double buffering lets OnPaint draw the whole grid off screen before it is
// shown.
this.SetStyle(global::System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | global::System.Windows.Forms.ControlStyles.UserPaint | global::System.Windows.Forms.ControlStyles.DoubleBuffer, true);
this.MouseMove += new global::System.Windows.Forms.MouseEventHandler(ImageChooserPanel_MouseMove);
this.HandleDestroyed += new global::System.EventHandler(ImageChooserPanel_HandleDestroyed);
constructed = true;
}
finally
{
if (!constructed)
{
base.Dispose(true);
}
}
}

/// <summary>
/// Draws each image centred in its cell, row by row, with its border, its drop shadow when
/// DropShadow is on and its caption under it; selected cells are outlined with the highlight pen.
/// </summary>
protected override void OnPaint(global::System.Windows.Forms.PaintEventArgs e)
{
global::System.Drawing.Graphics graphics = e.Graphics;
if (m_imageList != default(global::System.Collections.ArrayList))
{
int index = 0;
// Images past the grid's last cell are not drawn.
while (index < m_imageList.Count && index < m_numRows * m_numCols)
{
global::System.Drawing.Point cell = ImageIndexToCell(index);
global::System.Drawing.Image image = (global::System.Drawing.Image)m_imageList[index];
int cellLeft = cell.X * m_cellSize.Width;
int cellTop = cell.Y * m_cellSize.Height;
bool hasCaption = m_captions != default(global::System.Collections.Specialized.StringCollection) && index < m_captions.Count;
int captionHeight = hasCaption ? this.Font.Height : 0;
// Images are centred in the space left above the caption. With a 100x80 cell, a 64x48 image and a
// 13-pixel font, left is cellLeft + 18 and top is cellTop + 9, as (80 - 13 - 48) / 2 rounds down
// to 9.
int left = cellLeft + (m_cellSize.Width - image.Width) / 2;
int top = cellTop + (m_cellSize.Height - captionHeight - image.Height) / 2;
if (m_drawDropShadow)
{
DrawDropShadow(graphics, left, top, image.Width, image.Height, 4);
}
graphics.DrawImage(image, left, top, image.Width, image.Height);
// The border sits one pixel outside the image on every side.
graphics.DrawRectangle(m_thumbBorderPen, left - 1, top - 1, image.Width + 1, image.Height + 1);
if (hasCaption)
{
// The caption box spans the full cell width and starts one pixel under the image; in the example
// above it runs from cellTop + 58 to cellTop + 71.
global::System.Drawing.Rectangle captionRect = new global::System.Drawing.Rectangle(cellLeft, top + image.Height + 1, m_cellSize.Width, captionHeight);
global::System.Windows.Forms.TextRenderer.DrawText(graphics, m_captions[index], this.Font, captionRect, this.ForeColor, global::System.Windows.Forms.TextFormatFlags.HorizontalCenter | global::System.Windows.Forms.TextFormatFlags.EndEllipsis);
}
if (AlreadySelected(index))
{
// The outline is inset one pixel, so the 2-pixel pen stays within the cell.
graphics.DrawRectangle(m_hilightPen, cellLeft + 1, cellTop + 1, m_cellSize.Width - 2, m_cellSize.Height - 2);
}
index++;
}
}
base.OnPaint(e);
}

/// <summary>
/// Each factor is multiplied in, so scaling by 1.25 and then by 1.2 leaves 1.5. The cell size and
/// the control size are then recomputed from the new product.
/// </summary>
protected override void ScaleControl(global::System.Drawing.SizeF factor, global::System.Windows.Forms.BoundsSpecified specified)
{
base.ScaleControl(factor, specified);
ui_factor_ = new global::System.Drawing.SizeF(factor.Width * ui_factor_.Width, factor.Height * ui_factor_.Height);
m_cellSize = CalculateScaledCellSize();
CalcSize();
}

public bool MultiSelect
{
[return: MarshalAs(UnmanagedType.U1)]
get
{
return m_multiSelect;
}
[param: MarshalAs(UnmanagedType.U1)]
set
{
m_multiSelect = value;
}
}

public global::System.Collections.ArrayList Images
{
get
{
return m_imageList;
}
set
{
// The cell size depends on the largest image, so it is recomputed and the control resized whenever
// the list is replaced.
m_imageList = value;
m_cellSize = CalculateScaledCellSize();
CalcSize();
this.Invalidate();
}
}

public int NumRows
{
get
{
return m_numRows;
}
set
{
// Zero or negative values are ignored and the old count kept.
if (value > 0)
{
m_numRows = value;
CalcSize();
this.Invalidate();
}
}
}

public int NumCols
{
get
{
return m_numCols;
}
set
{
// Rejecting zero here keeps the division by m_numCols in ImageIndexToCell valid.
if (value > 0)
{
m_numCols = value;
CalcSize();
this.Invalidate();
}
}
}

/// <summary>
/// Write-only. It replaces the whole selection with one index and makes it the Shift-click anchor.
/// An index at or past the image count, or any index when there is no list, is ignored.
/// </summary>
public int SelectedIndex
{
set
{
if (m_imageList != default(global::System.Collections.ArrayList) && value < m_imageList.Count)
{
m_selectedIndices.Clear();
m_selectedIndices.Add(value);
m_startSelectIndex = value;
this.Invalidate();
}
}
}

/// <summary>
/// Returns the live list, so changes made through it show up at the next repaint.
/// </summary>
public global::System.Collections.ArrayList SelectedIndices
{
get
{
return m_selectedIndices;
}
}

public global::System.Drawing.Size CellSize
{
get
{
// Recomputes the scaled size from the current images and scale factor, and refreshes the cached
// field, before returning it.
m_cellSize = CalculateScaledCellSize();
return m_cellSize;
}
set
{
// The value is kept unscaled; the size used for layout is derived from it.
m_unscaledCellSize = value;
m_cellSize = CalculateScaledCellSize();
CalcSize();
this.Invalidate();
}
}

public global::System.Collections.Specialized.StringCollection Captions
{
get
{
return m_captions;
}
set
{
m_captions = value;
this.Invalidate();
}
}

public global::System.Drawing.Color HilightColor
{
get
{
return m_hilightColor;
}
set
{
m_hilightColor = value;
if (m_hilightPen != default(global::System.Drawing.Pen))
{
m_hilightPen.Dispose();
}
// 2-pixel pen for the selection outline.
m_hilightPen = new global::System.Drawing.Pen(m_hilightColor, 2f);
}
}

public global::System.Drawing.Color ThumbBorderColor
{
get
{
return m_thumbBorderColor;
}
set
{
m_thumbBorderColor = value;
if (m_thumbBorderPen != default(global::System.Drawing.Pen))
{
m_thumbBorderPen.Dispose();
}
// 1-pixel pen for the thumbnail border.
m_thumbBorderPen = new global::System.Drawing.Pen(m_thumbBorderColor, 1f);
}
}

public bool DropShadow
{
[return: MarshalAs(UnmanagedType.U1)]
get
{
return m_drawDropShadow;
}
[param: MarshalAs(UnmanagedType.U1)]
set
{
// The setter does not invalidate, so the change shows at the next repaint.
m_drawDropShadow = value;
}
}

public string ToolTipTitle
{
get
{
string toolTipTitle = m_ToolTip.ToolTipTitle;
GC.KeepAlive(this);
return toolTipTitle;
}
set
{
m_ToolTip.ToolTipTitle = value;
GC.KeepAlive(this);
}
}

public global::System.Collections.Specialized.StringCollection ToolTips
{
get
{
return m_ToolTips;
}
set
{
// Read on each mouse move, so a new list takes effect without a repaint.
m_ToolTips = value;
}
}

public event global::System.EventHandler SelectionChanged
{
// The accessors lock on the instance, so concurrent add and remove calls cannot lose a handler.
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
add
{
selectionChangedHandler = (global::System.EventHandler)global::System.Delegate.Combine(selectionChangedHandler, value);
GC.KeepAlive(this);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
remove
{
selectionChangedHandler = (global::System.EventHandler)global::System.Delegate.Remove(selectionChangedHandler, value);
GC.KeepAlive(this);
}
}

[global::System.Runtime.CompilerServices.SpecialName]
protected void raise_SelectionChanged(object sender, global::System.EventArgs e)
{
// The handler is copied to a local first, so a remove on another thread between the null test and
// the call cannot leave a null to invoke.
global::System.EventHandler eventHandler = selectionChangedHandler;
if (eventHandler != default(global::System.EventHandler))
{
eventHandler(sender, e);
}
}

public event global::System.EventHandler DoubleClick
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
add
{
doubleClickHandler = (global::System.EventHandler)global::System.Delegate.Combine(doubleClickHandler, value);
GC.KeepAlive(this);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
remove
{
doubleClickHandler = (global::System.EventHandler)global::System.Delegate.Remove(doubleClickHandler, value);
GC.KeepAlive(this);
}
}

[global::System.Runtime.CompilerServices.SpecialName]
protected void raise_DoubleClick(object sender, global::System.EventArgs e)
{
global::System.EventHandler eventHandler = doubleClickHandler;
if (eventHandler != default(global::System.EventHandler))
{
eventHandler(sender, e);
}
}

private void DisposeComponents()
{
if (components != default(global::System.ComponentModel.Container))
{
components.Dispose();
}
m_hilightPen.Dispose();
m_thumbBorderPen.Dispose();
GC.KeepAlive(this);
}

protected override void OnMouseDown(global::System.Windows.Forms.MouseEventArgs e)
{
// Ctrl and Shift are read from the keyboard, as MouseEventArgs carries no modifier state.
int index = LocationToImageIndex(e.X, e.Y);
// The masks test the key state bits, so a key counts as down if it is held now or was pressed
// since the previous query.
bool controlDown = (GetAsyncKeyState((int)global::System.Windows.Forms.Keys.ControlKey) & -32767) != 0;
bool shiftDown = (GetAsyncKeyState((int)global::System.Windows.Forms.Keys.ShiftKey) & -32767) != 0;
if (m_multiSelect)
{
// A right click on an image that is already selected leaves the multi-selection as it is and
// raises no SelectionChanged.
if (e.Button != global::System.Windows.Forms.MouseButtons.Right || !AlreadySelected(index))
{
// A plain click selects just this index and moves the anchor; a Ctrl-click toggles it and leaves
// the anchor where it was.
if (!shiftDown)
{
if (controlDown)
{
ToggleSelectedIndex(index);
}
else
{
SelectedIndex = index;
}
}
else if (controlDown)
{
// Ctrl+Shift adds the span from the anchor to this index to the current selection.
AddSelectedSpan(m_startSelectIndex, index);
}
else
{
// Shift alone replaces the selection with the span; with anchor 2 and a click on 6, the selection
// becomes 2 to 6.
m_selectedIndices.Clear();
AddSelectedSpan(m_startSelectIndex, index);
}
Fire_SelectionChanged();
}
}
else if (!AlreadySelected(index))
{
// In single-select mode, a click on the image already selected changes nothing and raises no
// event.
SelectedIndex = index;
Fire_SelectionChanged();
}
// Runs after the selection update. The MouseEventArgs are passed on as the event data, so handlers
// can cast them to read the position and the button.
if (e.Clicks == 2)
{
Fire_DoubleClick(e);
}
}

private void CalcSize()
{
// The control is exactly the grid: 3 columns and 2 rows of 100x80 cells make it 300x160.
this.Size = new global::System.Drawing.Size(m_cellSize.Width * m_numCols, m_cellSize.Height * m_numRows);
GC.KeepAlive(this);
}

private int LocationToImageIndex(int x, int y)
{
if (m_imageList != default(global::System.Collections.ArrayList))
{
// Row-major inverse of ImageIndexToCell: with 100x80 cells and 3 columns, the point (150, 170)
// gives row 2, column 1, index 7. The result can be past the last image, and callers check it
// against the list count.
int row = y / m_cellSize.Height;
int col = x / m_cellSize.Width;
return m_numCols * row + col;
}
// With no image list, every point maps to index 0.
return 0;
}

private void Fire_SelectionChanged()
{
raise_SelectionChanged(this, new global::System.EventArgs());
}

private void Fire_DoubleClick(global::System.Windows.Forms.MouseEventArgs e)
{
raise_DoubleClick(this, e);
}

private global::System.Drawing.Point ImageIndexToCell(int index)
{
// In a 3-column grid, index 7 lands at column 1, row 2.
global::System.Drawing.Point result = new global::System.Drawing.Point(index % m_numCols, index / m_numCols);
GC.KeepAlive(this);
return result;
}

private void AddSelectedSpan(int first, int last)
{
int index;
int temp = first;
// The ends are swapped so the loop runs upward, whichever side of the anchor the click falls on.
if (last < first)
{
first = last;
last = temp;
}
// After the swap a -1 anchor ends up in first, so with no anchor the click becomes a plain single
// selection.
if (first == -1)
{
SelectedIndex = last;
}
else
{
index = first;
if (first <= last)
{
// AddUniqueIndex skips indices already selected and drops those past the last image. The anchor is
// not moved.
do
{
AddUniqueIndex(index);
index++;
}
while (index <= last);
}
this.Invalidate();
}
}

private void AddUniqueIndex(int index)
{
// An index at or past the image count, or any index when there is no list, is left out, so a span
// ends at the last image.
if (!AlreadySelected(index) && m_imageList != default(global::System.Collections.ArrayList) && index < m_imageList.Count)
{
m_selectedIndices.Add(index);
}
GC.KeepAlive(this);
}

[return: MarshalAs(UnmanagedType.U1)]
private bool AlreadySelected(int index)
{
// Linear search; Contains compares the boxed ints by value.
return m_selectedIndices.Contains(index);
}

/// <summary>
/// Adds the index to the selection, or takes it out when it is already there, and repaints.
/// </summary>
private void ToggleSelectedIndex(int index)
{
// An index at or past the image count (an empty cell), or any index when there is no list, is
// ignored, as the SelectedIndex setter does.
if (m_imageList == default(global::System.Collections.ArrayList) || index >= m_imageList.Count)
{
return;
}
if (AlreadySelected(index))
{
m_selectedIndices.Remove(index);
}
else
{
m_selectedIndices.Add(index);
}
this.Invalidate();
}

private void DrawDropShadow(global::System.Drawing.Graphics grP, int left, int top, int width, int height, int offset)
{
// Black at alpha 64, fading to transparent across each strip.
global::System.Drawing.Color shadowColor = global::System.Drawing.Color.FromArgb(64, 0, 0, 0);
// With offset 4 and a 64x48 image at (10, 10), the shadow reaches x 78 and y 62. Its strips start
// at x 18 along the bottom and y 18 along the right, so the area near the top-left corner gets no
// shadow.
int doubleOffset = offset * 2;
int shadowBottom = top + height + offset;
int shadowRight = left + width + offset;

global::System.Drawing.Point[] bottomEdge = new global::System.Drawing.Point[4];
bottomEdge[0] = new global::System.Drawing.Point(doubleOffset + left, top + height);
bottomEdge[1] = new global::System.Drawing.Point(left + offset, shadowBottom);
bottomEdge[2] = new global::System.Drawing.Point(shadowRight, shadowBottom);
bottomEdge[3] = new global::System.Drawing.Point(left + width, top + height);
global::System.Drawing.Rectangle bottomRect = new global::System.Drawing.Rectangle(left + offset, top + height, width, offset);
// The brush angle sets the fade direction: 90 fades downward for the bottom strip, and 0 fades
// rightward for the right strip.
global::System.Drawing.Drawing2D.LinearGradientBrush bottomBrush = new global::System.Drawing.Drawing2D.LinearGradientBrush(bottomRect, shadowColor, global::System.Drawing.Color.Transparent, 90f);
grP.FillPolygon(bottomBrush, bottomEdge);
bottomBrush.Dispose();

global::System.Drawing.Point[] rightEdge = new global::System.Drawing.Point[4];
rightEdge[0] = new global::System.Drawing.Point(left + width, doubleOffset + top);
rightEdge[1] = new global::System.Drawing.Point(left + width, top + height);
rightEdge[2] = new global::System.Drawing.Point(shadowRight, shadowBottom);
rightEdge[3] = new global::System.Drawing.Point(shadowRight, top + offset);
global::System.Drawing.Rectangle rightRect = new global::System.Drawing.Rectangle(left + width, top + offset, offset, height);
global::System.Drawing.Drawing2D.LinearGradientBrush rightBrush = new global::System.Drawing.Drawing2D.LinearGradientBrush(rightRect, shadowColor, global::System.Drawing.Color.Transparent, 0f);
grP.FillPolygon(rightBrush, rightEdge);
rightBrush.Dispose();

// The two triangles fill the start of each strip and fade leftward (180) and upward (270), so each
// strip tapers in.
global::System.Drawing.Point[] bottomCorner = new global::System.Drawing.Point[3];
bottomCorner[0] = new global::System.Drawing.Point(left + offset, shadowBottom);
bottomCorner[1] = new global::System.Drawing.Point(doubleOffset + left, top + height);
bottomCorner[2] = new global::System.Drawing.Point(left + offset, top + height);
global::System.Drawing.Rectangle bottomCornerRect = new global::System.Drawing.Rectangle(left + offset, top + height, offset, offset);
global::System.Drawing.Drawing2D.LinearGradientBrush bottomCornerBrush = new global::System.Drawing.Drawing2D.LinearGradientBrush(bottomCornerRect, shadowColor, global::System.Drawing.Color.Transparent, 180f);
grP.FillPolygon(bottomCornerBrush, bottomCorner);
bottomCornerBrush.Dispose();

global::System.Drawing.Point[] topCorner = new global::System.Drawing.Point[3];
topCorner[0] = new global::System.Drawing.Point(left + width, doubleOffset + top);
topCorner[1] = new global::System.Drawing.Point(shadowRight, top + offset);
topCorner[2] = new global::System.Drawing.Point(left + width, top + offset);
global::System.Drawing.Rectangle topCornerRect = new global::System.Drawing.Rectangle(left + width, top + offset, offset, offset);
global::System.Drawing.Drawing2D.LinearGradientBrush topCornerBrush = new global::System.Drawing.Drawing2D.LinearGradientBrush(topCornerRect, shadowColor, global::System.Drawing.Color.Transparent, 270f);
grP.FillPolygon(topCornerBrush, topCorner);
topCornerBrush.Dispose();
GC.KeepAlive(this);
}

private global::System.Drawing.Size CalculateScaledCellSize()
{
int maxWidth;
int maxHeight;
int index;
int imageWidth;
int imageHeight;
// A missing or empty list returns the unscaled size unchanged.
if (m_imageList != default(global::System.Collections.ArrayList) && m_imageList.Count > 0)
{
maxHeight = 0;
maxWidth = 0;
index = 0;
if (0 < m_imageList.Count)
{
do
{
imageHeight = ((global::System.Drawing.Image)m_imageList[index]).Height;
imageWidth = ((global::System.Drawing.Image)m_imageList[index]).Width;
if (imageHeight > maxHeight)
{
maxHeight = imageHeight;
}
if (imageWidth > maxWidth)
{
maxWidth = imageWidth;
}
index++;
}
while (index < m_imageList.Count);
}
// Only the padding around the largest image is scaled; the images themselves are drawn at their
// own size. If the largest width or height already reaches the unscaled cell, the unscaled size is
// used without scaling.
if (maxHeight < m_unscaledCellSize.Height && maxWidth < m_unscaledCellSize.Width)
{
int extraWidth;
int scaledHeight;
int scaledWidth;
float extraHeight = m_unscaledCellSize.Height - maxHeight;
extraWidth = m_unscaledCellSize.Width - maxWidth;
// With an unscaled cell of 100x80, a largest image of 64x48 and a factor of 1.5, the width is
// round(1.5 * 36 + 64) = 118 and the height is round(1.5 * 32 + 48) = 96.
scaledHeight = (int)global::System.Math.Round((double)ui_factor_.Height * extraHeight + maxHeight);
scaledWidth = (int)global::System.Math.Round((double)ui_factor_.Width * extraWidth + maxWidth);
GC.KeepAlive(this);
return new global::System.Drawing.Size(scaledWidth, scaledHeight);
}
}
GC.KeepAlive(this);
return m_unscaledCellSize;
}

private void ImageChooserPanel_MouseMove(object sender, global::System.Windows.Forms.MouseEventArgs e)
{
int index = LocationToImageIndex(e.X, e.Y);
// With no tool tip list, or an index outside it, the tip is cleared by setting empty text.
if (m_ToolTips != default(global::System.Collections.Specialized.StringCollection) && index < m_ToolTips.Count && index >= 0)
{
m_ToolTip.SetToolTip(this, m_ToolTips[index]);
}
else
{
m_ToolTip.SetToolTip(this, "");
}
}

private void ImageChooserPanel_HandleDestroyed(object sender, global::System.EventArgs e)
{
// Hides any visible tip when the window handle goes away.
m_ToolTip.Hide(this);
}

private void InitializeComponent()
{
global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(ImageChooserPanel));
this.SuspendLayout();
componentResourceManager.ApplyResources(this, "$this");
this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
this.Name = "ImageChooserPanel";
this.ResumeLayout(false);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
// On the finalizer path only the base is called, and managed members such as the pens are left
// alone.
if (disposing)
{
try
{
DisposeComponents();
}
finally
{
// In finally, so the base disposal still runs when DisposeComponents throws.
base.Dispose(true);
}
}
else
{
base.Dispose(false);
}
}
}

public class PageRangeUI : global::System.Windows.Forms.UserControl
{
private global::System.Windows.Forms.Panel pageRangeCtrlPanel;
private global::System.Windows.Forms.TextBox pageRangeEdit;
private global::System.Windows.Forms.RadioButton pageRangeRB;
private global::System.Windows.Forms.RadioButton allPagesRB;
/// <summary>
/// Highest page the validation accepts. Pages in the text are 1-based and valid up to and including
/// this value.
/// </summary>
private int max_end_page_;
private string pageRangeText;
private global::System.ComponentModel.Container components;

public PageRangeUI()
{
// If construction throws, constructed stays false and the partly built control is disposed.
bool constructed = false;
try
{
InitializeComponent();
MaxEndPage = 1;
// Setting a different text raises TextChanged, whose handler checks the Range button.
PageRangeText = "1";
constructed = true;
}
finally
{
if (!constructed)
{
base.Dispose(true);
}
}
}

[global::System.ComponentModel.Description("The maximum ending page for the range."),global::System.ComponentModel.Category("Range Info")]
public int MaxEndPage
{
get
{
return max_end_page_;
}
set
{
max_end_page_ = value;
}
}

[global::System.ComponentModel.Category("Range Info"),global::System.ComponentModel.Description("Returns true if the All radio button is selected.")]
public bool RangeIsAll
{
[return: MarshalAs(UnmanagedType.U1)]
get
{
bool @checked = allPagesRB.Checked;
GC.KeepAlive(this);
return @checked;
}
[param: MarshalAs(UnmanagedType.U1)]
set
{
// Both buttons are set, so the pair stays mutually exclusive whichever value is given.
allPagesRB.Checked = value;
pageRangeRB.Checked = !value;
GC.KeepAlive(this);
}
}

[global::System.ComponentModel.Category("Range Info"),global::System.ComponentModel.Description("The text shown in the range text box.")]
public string PageRangeText
{
get
{
string text = pageRangeEdit.Text;
GC.KeepAlive(this);
return text;
}
set
{
pageRangeEdit.Text = value;
GC.KeepAlive(this);
}
}

[global::System.ComponentModel.Description("The \"All\" Radio Button"),global::System.ComponentModel.Category("Range Controls")]
public global::System.Windows.Forms.RadioButton AllPagesRadioButton
{
get
{
return allPagesRB;
}
}

[global::System.ComponentModel.Description("The \"Range\" Radio Button"),global::System.ComponentModel.Category("Range Controls")]
public global::System.Windows.Forms.RadioButton PageRangeRadioButton
{
get
{
return pageRangeRB;
}
}

[global::System.ComponentModel.Description("The \"Range\" Edit Control"),global::System.ComponentModel.Category("Range Controls")]
public global::System.Windows.Forms.TextBox RangeStartEdit
{
get
{
return pageRangeEdit;
}
}

private void DisposeComponents()
{
if (components != default(global::System.ComponentModel.Container))
{
components.Dispose();
}
GC.KeepAlive(this);
}

private void pageRangeEdit_Validating(object sender, global::System.ComponentModel.CancelEventArgs e)
{
int index;
bool valid;
int page;
int lastPage;
string[] parts;
char[] anyOf;
string separators = " ,;-";
string text = pageRangeEdit.Text;
anyOf = separators.ToCharArray();
parts = text.Split(anyOf);
valid = true;
lastPage = -1;
index = 0;
while (index < parts.Length)
{
try
{
// Each page is made 0-based and must be strictly above the previous one and below MaxEndPage. With
// MaxEndPage 10, "2,5,10" passes. "5,3" fails on 3, "0" fails because -1 is not above the starting
// -1, and "11" fails because 10 is not below 10.
page = global::System.Convert.ToInt32(parts[index]) - 1;
if (page > lastPage && page < MaxEndPage)
{
lastPage = page;
}
else
{
valid = false;
}
}
catch (global::System.Exception)
{
valid = false;
}
if (!valid)
{
// Checking stops at the first bad part.
break;
}
index++;
}
if (!valid)
{
// Focus stays in the box, and the text is reset to a default range. With MaxEndPage 10 it becomes
// "1-10".
e.Cancel = true;
if (MaxEndPage > 1)
{
PageRangeText = string.Format("1-{0}", MaxEndPage);
}
else
{
PageRangeText = "1";
}
}
}

private void pageRangeEdit_Validated(object sender, global::System.EventArgs e)
{
// A validated edit, like any text change, checks the Range radio button.
pageRangeRB.Checked = true;
GC.KeepAlive(this);
}

private void pageRangeEdit_TextChanged(object sender, global::System.EventArgs e)
{
pageRangeRB.Checked = true;
GC.KeepAlive(this);
}

/// <summary>
/// Builds the child controls with All checked at first, and wires the text box's TextChanged,
/// Validating and Validated handlers.
/// </summary>
private void InitializeComponent()
{
global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(PageRangeUI));
pageRangeCtrlPanel = new global::System.Windows.Forms.Panel();
pageRangeEdit = new global::System.Windows.Forms.TextBox();
pageRangeRB = new global::System.Windows.Forms.RadioButton();
allPagesRB = new global::System.Windows.Forms.RadioButton();
pageRangeCtrlPanel.SuspendLayout();
this.SuspendLayout();
pageRangeCtrlPanel.Controls.Add(pageRangeEdit);
pageRangeCtrlPanel.Controls.Add(pageRangeRB);
pageRangeCtrlPanel.Controls.Add(allPagesRB);
componentResourceManager.ApplyResources(pageRangeCtrlPanel, "pageRangeCtrlPanel");
pageRangeCtrlPanel.Name = "pageRangeCtrlPanel";
componentResourceManager.ApplyResources(pageRangeEdit, "pageRangeEdit");
pageRangeEdit.Name = "pageRangeEdit";
pageRangeEdit.TextChanged += new global::System.EventHandler(pageRangeEdit_TextChanged);
pageRangeEdit.Validating += new global::System.ComponentModel.CancelEventHandler(pageRangeEdit_Validating);
pageRangeEdit.Validated += new global::System.EventHandler(pageRangeEdit_Validated);
componentResourceManager.ApplyResources(pageRangeRB, "pageRangeRB");
pageRangeRB.Name = "pageRangeRB";
allPagesRB.Checked = true;
componentResourceManager.ApplyResources(allPagesRB, "allPagesRB");
allPagesRB.Name = "allPagesRB";
allPagesRB.TabStop = true;
componentResourceManager.ApplyResources(this, "$this");
this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
this.Controls.Add(pageRangeCtrlPanel);
this.Name = "PageRangeUI";
pageRangeCtrlPanel.ResumeLayout(false);
pageRangeCtrlPanel.PerformLayout();
this.ResumeLayout(false);
}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
{
if (disposing)
{
try
{
DisposeComponents();
}
finally
{
base.Dispose(true);
}
}
else
{
base.Dispose(false);
}
}
}

public class SimpleColumnDef : global::dorviza.tableui.TableColumnDef
{
private string m_colName;
private string m_toolTip;
private int m_colType;
private int m_colWidth;

/// <summary>
/// Stores the four values; after construction only the width can change, through SetWidth.
/// </summary>
public SimpleColumnDef(string colName, string toolTip, int colType, int colWidth)
{
m_colName = colName;
m_toolTip = toolTip;
m_colType = colType;
m_colWidth = colWidth;
}

public virtual string Name()
{
return m_colName;
}

public virtual string ToolTip()
{
return m_toolTip;
}

public virtual void SetWidth(int width)
{
m_colWidth = width;
}

public virtual int Width()
{
return m_colWidth;
}

/// <summary>
/// Returns the type code given to the constructor, converted to unsigned.
/// </summary>
public virtual uint GetType()
{
return (uint)m_colType;
}

public virtual int GetTextAlign()
{
// Every column of this class is left aligned, editable and resizable, whatever its type code.
return (int)TableColumnDef.kTextAlign_Left;
}

[return: MarshalAs(UnmanagedType.U1)]
public virtual bool CanEdit()
{
return true;
}

[return: MarshalAs(UnmanagedType.U1)]
public virtual bool CanSize()
{
return true;
}
}

[DefaultMember("Item")]
public class TableColumnList : global::System.Collections.ArrayList
{
public TableColumnList()
{
}

/// <summary>
/// Items added through inherited ArrayList methods must also be TableColumnDef, or this cast
/// throws.
/// </summary>
public TableColumnDef GetColumnDef(int index)
{
return (TableColumnDef)this[index];
}

public void AddColumn(TableColumnDef colDefP)
{
Add(colDefP);
}

public int XToCol(int mouseX)
{
int index;
int right = 0;
index = 0;
if (0 < Count)
{
do
{
// Keeps a running right edge, and the first column whose right edge is at or past mouseX wins, so
// a boundary pixel belongs to the left column. With widths 50 and 30, x 50 gives 0, x 51 gives 1
// and x 81 gives -1; any negative x gives 0.
right = right + GetColumnDef(index).Width();
if (mouseX <= right)
{
return index;
}
index++;
}
while (index < Count);
}
return -1;
}

public int GetColumnX(int col)
{
int index;
int x = 0;
index = 0;
// Sums the widths of the columns before col: with widths 50, 30 and 20, col 2 gives 80. A col of 0
// or below gives 0, and a col past the end gives the total width.
if (0 < col)
{
while (index < Count)
{
x = x + GetColumnDef(index).Width();
index++;
if (index >= col)
{
break;
}
}
}
return x;
}

public int GetTotalWidth()
{
int index;
// An empty list gives 0.
int total = 0;
index = 0;
if (0 < Count)
{
do
{
total = total + GetColumnDef(index).Width();
index++;
}
while (index < Count);
}
return total;
}
}
}
