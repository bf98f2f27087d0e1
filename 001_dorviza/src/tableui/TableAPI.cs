/*
 * Declares the contracts between a table view and its data: column definitions give each column's
 * name, tooltip, width, kind and alignment, and a row server reads or writes per-cell text,
 * images, bitmaps, custom drawing and check state by row and column index.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace dorviza.tableui {
    public interface TableColumnDef {
        /// <summary>
        /// Column kind codes; the alignment codes below also start at zero, so values overlap
        /// across the two sets.
        /// </summary>
        static uint kColType_Text = 0;
        static uint kColType_Image = 1;
        static uint kColType_HBITMAP = 2;
        static uint kColType_CheckBox = 3;
        static uint kColType_RadioBtn = 4;

        static uint kTextAlign_Left = 0;
        static uint kTextAlign_Center = 1;
        static uint kTextAlign_Right = 2;

        string Name();
        string ToolTip();

        void SetWidth(int width);
        int Width();

        uint GetType();
        int GetTextAlign();

        /// <summary>
        /// U1 marshals the bool as one byte across native interop.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool CanEdit();
        [return: MarshalAs(UnmanagedType.U1)]
        bool CanSize();
    }

    public interface TableRowServer {
        string GetCellText(int rowIndex, int colIndex);

        void SetCellText(int rowIndex, int colIndex, string textP);

        Image GetCellImage(int rowIndex, int colIndex);

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool GetCellBitmap(int rowIndex, int colIndex, void* bmpP);

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool CustomDrawCell(Graphics grP, RectangleF* cellRect, int rowIndex, int colIndex);

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsCellChecked(int rowIndex, int colIndex);
    }
}
