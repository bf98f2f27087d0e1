using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace dorviza.colorui {
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  
  /// <summary>
  /// Data object that carries a color and its drag source between controls under one private format
  /// name.
  /// </summary>
  internal class ColorDrag : DataObject {
    public ColorDrag(object dragSrc, Color color) {
      { m_dragSrc = dragSrc;
      m_color = color; }
    }
    public object GetDrawSrc() {
      return m_dragSrc;
    }
    public Color GetColor() {
      return m_color;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetDataPresent(string format) {
      bool b;
      b = DataFormatName.Equals((object)format);
      GC.KeepAlive(this);
      return b;
    }
    /// <summary>
    /// Returns the object itself, so a target gets the color and source through GetColor and
    /// GetDrawSrc. Any other format returns null.
    /// </summary>
    public override object GetData(string format) {
      ColorDrag obj;
      if (DataFormatName.Equals((object)format)) {
        obj = this;
      } else {
        obj = null;
      }
      return obj;
    }
    /// <summary>
    /// Public and not readonly, so changing it changes the format that both GetDataPresent and
    /// GetData match.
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
    private bool m_tracking;
    private Color m_color;
    private IntPtr m_screenBmp;
    private Container components;
    public ColorDropper() {
      m_tracking = false;
      Color black = Color.Black;
      m_color = black;
      {
        m_screenBmp = IntPtr.Zero;
      }
      // If InitializeComponent throws, the partly built control is disposed before the exception
      // leaves the constructor.
      bool flag = false;
      try {
        InitializeComponent();
        flag = true;
      } finally {
        if (!flag) {
          base.Dispose(true);
        }
      }
    }
    private void DisposeComponents() {
      Container obj;
      obj = components;
      if (obj != null) {
        ((IDisposable)obj).Dispose();
      }
      GC.KeepAlive(this);
    }
    public virtual Color Color {
      get {
        return m_color;
      }
    }
    /// <summary>
    /// Add and remove run synchronized on the instance, so concurrent subscriptions do not lose
    /// handlers.
    /// </summary>
    public event EventHandler StartTrack {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        { startTrackHandler = (EventHandler)Delegate.Combine((Delegate)startTrackHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        { startTrackHandler = (EventHandler)Delegate.Remove((Delegate)startTrackHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
    }
    protected void raise_StartTrack(Object value0, EventArgs value1) {
      EventHandler eventHandler;
      // The handler is copied into a local so that a removal between the null check and the call
      // cannot leave a null delegate to invoke.
      eventHandler = startTrackHandler;
      if (eventHandler != null) {
        eventHandler(value0, value1);
      }

    }
    public event EventHandler CancelTrack {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        { cancelTrackHandler = (EventHandler)Delegate.Combine((Delegate)cancelTrackHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        { cancelTrackHandler = (EventHandler)Delegate.Remove((Delegate)cancelTrackHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
    }
    protected void raise_CancelTrack(Object value0, EventArgs value1) {
      EventHandler eventHandler;
      eventHandler = cancelTrackHandler;
      if (eventHandler != null) {
        eventHandler(value0, value1);
      }

    }
    public event EventHandler ColorTrack {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        { colorTrackHandler = (EventHandler)Delegate.Combine((Delegate)colorTrackHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        { colorTrackHandler = (EventHandler)Delegate.Remove((Delegate)colorTrackHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
    }
    protected void raise_ColorTrack(Object value0, EventArgs value1) {
      EventHandler eventHandler;
      eventHandler = colorTrackHandler;
      if (eventHandler != null) {
        eventHandler(value0, value1);
      }

    }
    public event EventHandler ColorSelect {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        { colorSelectHandler = (EventHandler)Delegate.Combine((Delegate)colorSelectHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        { colorSelectHandler = (EventHandler)Delegate.Remove((Delegate)colorSelectHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
    }
    protected void raise_ColorSelect(Object value0, EventArgs value1) {
      EventHandler eventHandler;
      eventHandler = colorSelectHandler;
      if (eventHandler != null) {
        eventHandler(value0, value1);
      }

    }
    private void ColorDropper_Paint(Object sender, PaintEventArgs e) {
      Graphics graphics;
      Image image;
      Point upperLeft;
      int num;
      int num2;
      int h;
      int w;
      Pen darkPen;
      int x;
      int y;
      int num3;
      int height;
      Color backColor;
      Rectangle clientRectangle = ClientRectangle;
      graphics = e.Graphics;
      backColor = BackColor;
      using (SolidBrush solidBrush = new SolidBrush(backColor))
      {
        graphics.FillRectangle((Brush)solidBrush, clientRectangle);
      }
      Rectangle clientRectangle2 = ClientRectangle;
      // Width and height are reduced by one because DrawRectangle draws one pixel past its size,
      // and the border must stay inside the client area.
      height = clientRectangle2.Height - 1;
      Rectangle clientRectangle3 = ClientRectangle;
      w = clientRectangle3.Width - 1;
      Rectangle clientRectangle4 = ClientRectangle;
      num = clientRectangle4.Top;
      Rectangle clientRectangle5 = ClientRectangle;
      num3 = clientRectangle5.Left;
      darkPen = SystemPens.ControlDark;
      graphics.DrawRectangle(darkPen, num3, num, w, height);
      Rectangle clientRectangle6 = ClientRectangle;
      // Centers the background image. A 20x20 image in a 50x40 client goes at (15, 10). There is
      // no null check, so the control needs a BackgroundImage before it paints.
      num2 = BackgroundImage.Height / 2;
      h = clientRectangle6.Height / 2 - num2;
      Rectangle clientRectangle7 = ClientRectangle;
      y = BackgroundImage.Width / 2;
      x = clientRectangle7.Width / 2 - y;
      upperLeft = new Point(x, h);
      image = BackgroundImage;
      graphics.DrawImage(image, upperLeft);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// While tracking, capture is taken again when the pointer leaves, so the drag keeps receiving
    /// mouse input outside the control.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e)
    {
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
      if (m_tracking)
      {
        m_tracking = false;
        Capture = false;
        Fire_ColorSelectEvent();
      }
      base.OnMouseUp(e);
    }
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
      EventArgs value;
      value = new EventArgs();
      raise_StartTrack((Object)this, value);
    }
    private void Fire_ColorSelectEvent()
    {
      EventArgs value;
      value = new EventArgs();
      raise_ColorSelect((Object)this, value);
    }
    private void Fire_ColorTrack()
    {
      EventArgs value;
      value = new EventArgs();
      raise_ColorTrack((Object)this, value);
    }
    private void Fire_CancelTrack()
    {
      EventArgs value;
      value = new EventArgs();
      raise_CancelTrack((Object)this, value);
    }
    /// <summary>
    /// CancelTrack is raised before the state is reset, so handlers still see the control in its
    /// tracking state.
    /// </summary>
    private void CancelTracking()
    {
      Fire_CancelTrack();
      m_tracking = false;
      Capture = false;
    }
    private void InitializeComponent()
    {
      ComponentResourceManager componentResourceManager;
      componentResourceManager = new ComponentResourceManager(typeof(ColorDropper));
      SuspendLayout();
      componentResourceManager.ApplyResources((Object)this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      { Cursor = Cursors.NoMove2D; }
      { Name = "ColorDropper"; }
      { Paint += new PaintEventHandler(ColorDropper_Paint); }
      ResumeLayout(false);
    }
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      // Components are disposed only on explicit disposal. The base disposal runs even if that
      // step throws.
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
      Color black = Color.Black;
      m_color = black;
      m_image = null;
      m_tracking = false;
      bool flag = false;
      try {
        InitializeComponent();
        flag = true;
      } finally {
        if (!flag) {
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
        Bitmap previous = m_image;
        if (value == null) {
          m_image = null;
        }
        else {
          // Copies the image into a new Bitmap so GetPixel works on any Image type and later
          // changes to the caller's image are not seen.
          m_image = new Bitmap(value);
        }
        // The copy held before is freed once the new one is made, as it is on disposal.
        if (previous != null) {
          previous.Dispose();
        }
        // Repaints so the stretched image, or the red cross when the image is null, shows at once.
        Invalidate();
      }
      get
      {
        return m_image;
      }
    }
    private void DisposeComponents() {
      Container obj;
      obj = components;
      if (obj != null) {
        ((IDisposable)obj).Dispose();
      }
      if (m_image != null) {
        m_image.Dispose();
      }
      GC.KeepAlive(this);
    }
    private void ColorImagePanel_Paint(Object sender, PaintEventArgs e)
    {
      Graphics graphics;
      Pen pen;
      int num;
      int num2;
      int num3;
      int num4;
      int num6;
      int num7;
      int num8;
      int num9;
      int num10;
      int num11;
      graphics = e.Graphics;
      if (m_image != null) {
        Rectangle clientRectangle = ClientRectangle;
        num4 = clientRectangle.Height;
        Rectangle clientRectangle2 = ClientRectangle;
        num11 = clientRectangle2.Width;
        Rectangle clientRectangle3 = ClientRectangle;
        num8 = clientRectangle3.Top;
        Rectangle clientRectangle4 = ClientRectangle;
        num7 = clientRectangle4.Left;
        // Stretches the image to the whole client rectangle, which is the mapping positionToColor
        // relies on.
        graphics.DrawImage((Image)m_image, num7, num8, num11, num4);
      } else {
        { pen = new Pen(Color.Red, 1f); }
        Rectangle clientRectangle5 = ClientRectangle;
        num3 = clientRectangle5.Bottom;
        Rectangle clientRectangle6 = ClientRectangle;
        num2 = clientRectangle6.Right;
        Rectangle clientRectangle7 = ClientRectangle;
        num9 = clientRectangle7.Top;
        Rectangle clientRectangle8 = ClientRectangle;
        num10 = clientRectangle8.Left;
        graphics.DrawLine(pen, num10, num9, num2, num3);
        Rectangle clientRectangle9 = ClientRectangle;
        num8 = clientRectangle9.Top;
        Rectangle clientRectangle10 = ClientRectangle;
        num2 = clientRectangle10.Right;
        Rectangle clientRectangle11 = ClientRectangle;
        num = clientRectangle11.Bottom;
        Rectangle clientRectangle12 = ClientRectangle;
        num6 = clientRectangle12.Left;
        graphics.DrawLine(pen, num6, num, num2, num8);
        pen.Dispose();
      }
      GC.KeepAlive(this);
    }
    private void ColorImagePanel_MouseDown(Object sender, MouseEventArgs e)
    {
      int num;
      int num2;
      Color color;
      // Capture keeps MouseMove and MouseUp coming to this panel while the button is held outside
      // its bounds.
      Capture = true;
      m_tracking = true;
      if (m_image != null)
      {
        num2 = e.Y;
        { num = e.X; }
        // Picking happens before any move, so a plain click with no drag still reports a color.
        color = positionToColor(num, num2);
        SetColor(color);
      }
    }
    private void ColorImagePanel_MouseMove(Object sender, MouseEventArgs e)
    {
      int num;
      int num2;
      Color color;
      // Moves without a pressed button are ignored; MouseUp clears the flag.
      if (m_tracking && m_image != null)
      {
        num2 = e.Y;
        { num = e.X; }
        color = positionToColor(num, num2);
        SetColor(color);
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
        { colorChangeHandler = (EventHandler)Delegate.Combine((Delegate)colorChangeHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        { colorChangeHandler = (EventHandler)Delegate.Remove((Delegate)colorChangeHandler, (Delegate)value); }
        GC.KeepAlive(this);
      }
    }
    protected void raise_ColorChange(Object value0, EventArgs value1) {
      EventHandler eventHandler;
      eventHandler = colorChangeHandler;
      if (eventHandler != null) {
        eventHandler(value0, value1);
      }

    }
    /// <summary>
    /// Scales a client point into image pixels: with a 200-wide client and 100-wide image, x=150
    /// gives 100*150/200=75. The image is stretched to the full client area, so this keeps the
    /// picked pixel under the cursor.
    /// </summary>
    public Color positionToColor(int x, int y)
    {
      if (m_image == null)
      {
        // With no image the last picked color is returned, which starts as black.
        return m_color;
      }
      Color image;
      double num;
      double num2;
      Rectangle clientRectangle;
      Rectangle clientRectangle2 = ClientRectangle;
      double width = m_image.Width;
      num2 = width * x;
      double width2 = clientRectangle2.Width;
      num = num2 / width2;
      // The cast truncates toward zero, so small negative coordinates from a captured drag outside
      // the left edge become 0 rather than negative.
      x = (int)num;
      { clientRectangle = ClientRectangle; }
      double height = m_image.Height;
      num2 = height * y;
      double height2 = clientRectangle.Height;
      num = num2 / height2;
      y = (int)num;
      // Negative results skip GetPixel and return the last color. Coordinates past the right or
      // bottom edge make GetPixel throw, and the catch also keeps the last color.
      if (x >= 0 && y >= 0)
      {
        try {
          image = m_image.GetPixel(x, y);
          m_color = image;
        } catch (Exception) {
        }
        GC.KeepAlive(this);
        return m_color;
      }
      GC.KeepAlive(this);
      return m_color;
    }
    /// <summary>
    /// Raises ColorChange on every call, even when the color is unchanged, so a drag raises it on
    /// every mouse move.
    /// </summary>
    public void SetColor(Color color)
    {
      m_color = color;
      Fire_ColorChange();
    }
    public void Fire_ColorChange()
    {
      EventArgs value;
      value = new EventArgs();
      raise_ColorChange((Object)this, value);
    }
    public void InitializeComponent()
    {
      ComponentResourceManager componentResourceManager;
      componentResourceManager = new ComponentResourceManager(typeof(ColorImagePanel));
      SuspendLayout();
      componentResourceManager.ApplyResources((Object)this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      { Name = "ColorImagePanel"; }
      { MouseUp += new MouseEventHandler(ColorImagePanel_MouseUp); }
      { Paint += new PaintEventHandler(ColorImagePanel_Paint); }
      { MouseMove += new MouseEventHandler(ColorImagePanel_MouseMove); }
      { MouseDown += new MouseEventHandler(ColorImagePanel_MouseDown); }
      ResumeLayout(false);
    }
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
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
