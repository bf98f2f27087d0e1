/*
 * Provides three Windows Forms pieces for picking colours. ColorDrag is a DataObject that carries
 * one colour and its source object under a single custom format name, and it returns itself as the
 * data. ColorDropper is an eyedropper control. A left press starts tracking and takes mouse
 * capture, each move samples the screen pixel under the pointer and raises ColorTrack, releasing
 * raises ColorSelect, and Escape raises CancelTrack. ColorImagePanel stretches its own copy of a
 * bitmap over its client area and maps held-mouse positions back to image pixels, raising
 * ColorChange. Each control keeps its event handlers in private delegates that are changed under a
 * lock on the instance and raised through a local copy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace dorviza.colorui {
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  
  /// <summary>
  /// Holds one colour and the object it came from. A drop target can test GetDataPresent with
  /// DataFormatName and read the values from the ColorDrag that GetData returns.
  /// </summary>
  internal class ColorDrag : DataObject {
    public ColorDrag(object dragSrc, Color color) {
      m_dragSrc = dragSrc;
      m_color = color;
    }
    public object GetDragSrc() {
      return m_dragSrc;
    }
    public Color GetColor() {
      return m_color;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetDataPresent(string format) {
      // Only an exact, case-sensitive match with DataFormatName counts, so a null or any other
      // format gives false.
      bool b = DataFormatName.Equals(format);
      GC.KeepAlive(this);
      return b;
    }
    /// <summary>
    /// Returns the object itself, so a target gets the color and source through GetColor and
    /// GetDragSrc. Any other format returns null.
    /// </summary>
    public override object GetData(string format) {
      if (DataFormatName.Equals(format)) {
        return this;
      }
      return null;
    }
    /// <summary>
    /// Public, static and not readonly, this value is the only key that GetDataPresent and GetData
    /// accept, so changing it changes what both accept.
    /// </summary>
    public static string DataFormatName = "dorviza::ColorDrag";
    private object m_dragSrc;
    private Color m_color;
  }

  public class ColorDropper : UserControl
  {
    private EventHandler startTrackHandler;
    private EventHandler cancelTrackHandler;
    private EventHandler colorTrackHandler;
    private EventHandler colorSelectHandler;
    /// <summary>
    /// True from a left press until a release or Escape, and mouse moves sample the screen only
    /// while it is true.
    /// </summary>
    private bool m_tracking;
    /// <summary>
    /// Starts black and keeps the last sampled colour after tracking ends, so Color returns the
    /// final tracked value.
    /// </summary>
    private Color m_color;
    private IntPtr m_screenBmp;
    private Container components;
    public ColorDropper() {
      m_tracking = false;
      m_color = Color.Black;
      m_screenBmp = IntPtr.Zero;
      // If InitializeComponent throws, the finally block disposes the partly built control before
      // the exception goes on to the caller.
      bool constructed = false;
      try {
        InitializeComponent();
        constructed = true;
      } finally {
        if (!constructed) {
          base.Dispose(true);
        }
      }
    }
    private void DisposeComponents() {
      if (components != null) {
        components.Dispose();
      }
      GC.KeepAlive(this);
    }
    public virtual Color Color {
      get {
        return m_color;
      }
    }
    /// <summary>
    /// Synchronized locks the instance, so adds and removes that run at the same time cannot
    /// overwrite each other's result.
    /// </summary>
    public event EventHandler StartTrack {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        startTrackHandler = (EventHandler)Delegate.Combine(startTrackHandler, value);
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        startTrackHandler = (EventHandler)Delegate.Remove(startTrackHandler, value);
        GC.KeepAlive(this);
      }
    }
    protected void raise_StartTrack(Object sender, EventArgs e) {
      // The handler is read once into a local, so a removal on another thread cannot clear it
      // between the null check and the call.
      EventHandler eventHandler = startTrackHandler;
      if (eventHandler != null) {
        eventHandler(sender, e);
      }

    }
    public event EventHandler CancelTrack {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        cancelTrackHandler = (EventHandler)Delegate.Combine(cancelTrackHandler, value);
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        cancelTrackHandler = (EventHandler)Delegate.Remove(cancelTrackHandler, value);
        GC.KeepAlive(this);
      }
    }
    protected void raise_CancelTrack(Object sender, EventArgs e) {
      EventHandler eventHandler = cancelTrackHandler;
      if (eventHandler != null) {
        eventHandler(sender, e);
      }

    }
    public event EventHandler ColorTrack {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        colorTrackHandler = (EventHandler)Delegate.Combine(colorTrackHandler, value);
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        colorTrackHandler = (EventHandler)Delegate.Remove(colorTrackHandler, value);
        GC.KeepAlive(this);
      }
    }
    protected void raise_ColorTrack(Object sender, EventArgs e) {
      EventHandler eventHandler = colorTrackHandler;
      if (eventHandler != null) {
        eventHandler(sender, e);
      }

    }
    public event EventHandler ColorSelect {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        colorSelectHandler = (EventHandler)Delegate.Combine(colorSelectHandler, value);
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        colorSelectHandler = (EventHandler)Delegate.Remove(colorSelectHandler, value);
        GC.KeepAlive(this);
      }
    }
    protected void raise_ColorSelect(Object sender, EventArgs e) {
      EventHandler eventHandler = colorSelectHandler;
      if (eventHandler != null) {
        eventHandler(sender, e);
      }

    }
    private void ColorDropper_Paint(Object sender, PaintEventArgs e) {
      Rectangle clientRectangle = ClientRectangle;
      Graphics graphics = e.Graphics;
      using (SolidBrush solidBrush = new SolidBrush(BackColor))
      {
        graphics.FillRectangle(solidBrush, clientRectangle);
      }
      // Subtracting one from the width and height keeps the right and bottom edges of the border
      // inside the client area.
      graphics.DrawRectangle(SystemPens.ControlDark, clientRectangle.Left, clientRectangle.Top, clientRectangle.Width - 1, clientRectangle.Height - 1);
      // Centres BackgroundImage: with a 40x30 client area and a 16x16 image, x = 20 - 8 = 12 and y
      // = 15 - 8 = 7.
      int y = clientRectangle.Height / 2 - BackgroundImage.Height / 2;
      int x = clientRectangle.Width / 2 - BackgroundImage.Width / 2;
      graphics.DrawImage(BackgroundImage, new Point(x, y));
      GC.KeepAlive(this);
    }
    protected override void OnMouseLeave(EventArgs e)
    {
      // While tracking, capture is set again when the pointer leaves, so moves keep arriving
      // outside the control's bounds.
      if (m_tracking)
      {
        Capture = true;
      }
      base.OnMouseLeave(e);
    }
    /// <summary>
    /// A left press starts tracking. Capture keeps the moves coming while the pointer is anywhere on
    /// the screen, and focus lets Escape reach OnKeyDown.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        m_tracking = true;
        Capture = true;
        Focus();
        Fire_StartTrack();
      }
      base.OnMouseDown(e);
    }
    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (m_tracking)
      {
        // e.Location is in client coordinates, and ScreenColor copies from the screen, so the
        // point is converted first. ColorTrack fires after m_color is updated, so handlers that
        // read Color see the new sample.
        m_color = ScreenColor(PointToScreen(e.Location));
        Fire_ColorTrack();
      }
      base.OnMouseMove(e);
    }
    /// <summary>
    /// Releasing ends tracking and selects the last colour tracked.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      // A release of any mouse button while tracking ends the drag and raises ColorSelect.
      if (m_tracking)
      {
        m_tracking = false;
        Capture = false;
        Fire_ColorSelectEvent();
      }
      base.OnMouseUp(e);
    }
    /// <summary>
    /// Copies a single screen pixel into a new 1x1 bitmap and reads it back. A bitmap and a
    /// Graphics are created and disposed on every call, which means one pair for each mouse move
    /// while tracking.
    /// </summary>
    private static Color ScreenColor(Point screenPoint)
    {
      using (Bitmap pixel = new Bitmap(1, 1))
      {
        using (Graphics graphics = Graphics.FromImage(pixel))
        {
          graphics.CopyFromScreen(screenPoint, Point.Empty, new Size(1, 1));
        }
        return pixel.GetPixel(0, 0);
      }
    }
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Escape cancels a drag only while tracking. Every key still reaches KeyDown handlers.
      if (m_tracking && e.KeyCode == Keys.Escape)
      {
        CancelTracking();
      }
      base.OnKeyDown(e);
    }
    private void Fire_StartTrack()
    {
      raise_StartTrack(this, new EventArgs());
    }
    private void Fire_ColorSelectEvent()
    {
      raise_ColorSelect(this, new EventArgs());
    }
    private void Fire_ColorTrack()
    {
      raise_ColorTrack(this, new EventArgs());
    }
    private void Fire_CancelTrack()
    {
      raise_CancelTrack(this, new EventArgs());
    }
    /// <summary>
    /// CancelTrack is raised while m_tracking is still true and capture is still held. ColorSelect
    /// is not raised, and m_color keeps the last tracked colour.
    /// </summary>
    private void CancelTracking()
    {
      Fire_CancelTrack();
      m_tracking = false;
      Capture = false;
    }
    /// <summary>
    /// Paint is wired here, so the control draws nothing unless this method has run.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ColorDropper));
      SuspendLayout();
      componentResourceManager.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Cursor = Cursors.NoMove2D;
      Name = "ColorDropper";
      Paint += new PaintEventHandler(ColorDropper_Paint);
      ResumeLayout(false);
    }
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      // When disposing, the components container is freed first, and base disposal runs in the
      // finally block even if that step throws. The finalizer path calls only base.Dispose(false).
      if (disposing) {
        try {
          DisposeComponents();
        } finally {
          base.Dispose(true);
        }
      } else {
        base.Dispose(false);
      }
    }
  }

  public class ColorImagePanel : UserControl
  {
    private Color m_color;
    private Bitmap m_image;
    private EventHandler colorChangeHandler;
    public bool m_tracking;
    public Container components;
    public ColorImagePanel()
    {
      m_color = Color.Black;
      m_image = null;
      m_tracking = false;
      bool constructed = false;
      try {
        InitializeComponent();
        constructed = true;
      } finally {
        if (!constructed) {
          base.Dispose(true);
        }
      }
    }
    public Color Color
    {
      get
      {
        return m_color;
      }
    }
    public Image Image
    {
      set
      {
        // The setter stores a new Bitmap built from value, so the caller keeps ownership of what
        // it passed in. The getter returns the panel's own copy, which is disposed when another
        // image is set or the panel is disposed.
        Bitmap previous = m_image;
        if (value == null) {
          m_image = null;
        }
        else {
          m_image = new Bitmap(value);
        }
        // The copy held before is freed once the new one is made, as it is on disposal.
        if (previous != null) {
          previous.Dispose();
        }
        Invalidate();
      }
      get
      {
        return m_image;
      }
    }
    private void DisposeComponents() {
      if (components != null) {
        components.Dispose();
      }
      if (m_image != null) {
        m_image.Dispose();
      }
      GC.KeepAlive(this);
    }
    private void ColorImagePanel_Paint(Object sender, PaintEventArgs e)
    {
      Graphics graphics = e.Graphics;
      Rectangle clientRectangle = ClientRectangle;
      if (m_image != null) {
        // The image is stretched to fill the whole client area whatever its aspect ratio, and
        // positionToColor's scaling relies on that.
        graphics.DrawImage(m_image, clientRectangle.Left, clientRectangle.Top, clientRectangle.Width, clientRectangle.Height);
      } else {
        Pen pen = new Pen(Color.Red, 1f);
        graphics.DrawLine(pen, clientRectangle.Left, clientRectangle.Top, clientRectangle.Right, clientRectangle.Bottom);
        graphics.DrawLine(pen, clientRectangle.Left, clientRectangle.Bottom, clientRectangle.Right, clientRectangle.Top);
        pen.Dispose();
      }
      GC.KeepAlive(this);
    }
    private void ColorImagePanel_MouseDown(Object sender, MouseEventArgs e)
    {
      // Any mouse button starts tracking. When an image is present, the pixel is sampled at once,
      // so a click without movement still picks a colour.
      Capture = true;
      m_tracking = true;
      if (m_image != null)
      {
        SetColor(positionToColor(e.X, e.Y));
      }
    }
    private void ColorImagePanel_MouseMove(Object sender, MouseEventArgs e)
    {
      // ColorChange fires on every move while tracking, even if the colour has not changed.
      if (m_tracking && m_image != null)
      {
        SetColor(positionToColor(e.X, e.Y));
      }
    }
    private void ColorImagePanel_MouseUp(Object sender, MouseEventArgs e)
    {
      Capture = false;
      m_tracking = false;
    }
    public event EventHandler ColorChange {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        colorChangeHandler = (EventHandler)Delegate.Combine(colorChangeHandler, value);
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        colorChangeHandler = (EventHandler)Delegate.Remove(colorChangeHandler, value);
        GC.KeepAlive(this);
      }
    }
    protected void raise_ColorChange(Object sender, EventArgs e) {
      EventHandler eventHandler = colorChangeHandler;
      if (eventHandler != null) {
        eventHandler(sender, e);
      }

    }
    public Color positionToColor(int x, int y)
    {
      if (m_image == null)
      {
        return m_color;
      }
      Rectangle clientRectangle = ClientRectangle;
      // Maps client coordinates to image pixels. With a 200x100 client area, a 50x25 image and the
      // point (120, 40), x = 50*120/200 = 30 and y = 25*40/100 = 10.
      x = (int)((double)m_image.Width * x / clientRectangle.Width);
      y = (int)((double)m_image.Height * y / clientRectangle.Height);
      // The int cast truncates toward zero, so a small negative result such as -0.25 becomes 0 and
      // still samples the edge pixel. Points further left or above skip sampling and return the
      // previous colour.
      if (x >= 0 && y >= 0)
      {
        try {
          // Coordinates past the right or bottom edge make GetPixel throw, and the exception is
          // swallowed, leaving m_color unchanged. A successful read also stores the colour here,
          // before SetColor sets it again.
          m_color = m_image.GetPixel(x, y);
        } catch (Exception) {
        }
        GC.KeepAlive(this);
        return m_color;
      }
      GC.KeepAlive(this);
      return m_color;
    }
    /// <summary>
    /// Callers can set the colour directly. ColorChange is raised every time, even when the colour
    /// is the same.
    /// </summary>
    public void SetColor(Color color)
    {
      m_color = color;
      Fire_ColorChange();
    }
    public void Fire_ColorChange()
    {
      raise_ColorChange(this, new EventArgs());
    }
    public void InitializeComponent()
    {
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ColorImagePanel));
      SuspendLayout();
      componentResourceManager.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Name = "ColorImagePanel";
      MouseUp += new MouseEventHandler(ColorImagePanel_MouseUp);
      Paint += new PaintEventHandler(ColorImagePanel_Paint);
      MouseMove += new MouseEventHandler(ColorImagePanel_MouseMove);
      MouseDown += new MouseEventHandler(ColorImagePanel_MouseDown);
      ResumeLayout(false);
    }
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      // The disposing path also frees the image copy held by the panel, through DisposeComponents.
      if (disposing) {
        try {
          DisposeComponents();
        } finally {
          base.Dispose(true);
        }
      } else {
        base.Dispose(false);
      }
    }
  }
}
