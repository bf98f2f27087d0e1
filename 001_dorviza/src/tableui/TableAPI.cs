using System.Drawing;
using System.Runtime.InteropServices;

namespace dorviza.tableui {
    public interface TableColumnDef {
        static uint kColType_Text;
        static uint kColType_Image;
        static uint kColType_HBITMAP;
        static uint kColType_CheckBox;
        static uint kColType_RadioBtn;

        static uint kTextAlign_Left;
        static uint kTextAlign_Center;
        static uint kTextAlign_Right;

        string Name();
        string ToolTip();

        void SetWidth(int width);
        int Width();

        uint GetType();
        int GetTextAlign();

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
