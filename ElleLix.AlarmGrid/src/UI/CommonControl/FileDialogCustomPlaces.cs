/*
 * Win32 constant sets for the common file dialog and window messages. They cover button styles,
 * CDN_ notification codes, CDM_ message numbers, dialog control IDs, folder view modes, hit-test
 * results, IME notifications and ChildWindowFromPointEx flags. Several members alias one value, so
 * a number cannot always be mapped back to a single name.
 */
using System.Security;
using System.Windows.Forms;
using System.Drawing;

namespace ElleLix.AlarmGrid.UI.CommonControl
{
    /// <summary>
    /// The low nibble selects the button type, masked by BS_TYPEMASK 0x0F, and higher bits are
    /// modifiers. BS_PUSHBUTTON and BS_TEXT are both 0, and BS_RIGHTBUTTON equals BS_LEFTTEXT at
    /// 0x20.
    /// </summary>
    public enum ButtonStyle : long
    {
        BS_PUSHBUTTON=0x00000000,
        BS_DEFPUSHBUTTON=0x00000001,
        BS_CHECKBOX=0x00000002,
        BS_AUTOCHECKBOX=0x00000003,
        BS_RADIOBUTTON=0x00000004,
        BS_3STATE=0x00000005,
        BS_AUTO3STATE=0x00000006,
        BS_GROUPBOX=0x00000007,
        BS_USERBUTTON=0x00000008,
        BS_AUTORADIOBUTTON=0x00000009,
        BS_PUSHBOX=0x0000000A,
        BS_OWNERDRAW=0x0000000B,
        BS_TYPEMASK=0x0000000F,
        BS_LEFTTEXT=0x00000020,
        BS_TEXT=0x00000000,
        BS_ICON=0x00000040,
        BS_BITMAP=0x00000080,
        BS_LEFT=0x00000100,
        BS_RIGHT=0x00000200,
        /// <summary>
        /// BS_CENTER is BS_LEFT | BS_RIGHT, 0x100 | 0x200 = 0x300, and BS_VCENTER is BS_TOP |
        /// BS_BOTTOM, 0x400 | 0x800 = 0xC00, so test alignment by masking both bits.
        /// </summary>
        BS_CENTER=0x00000300,
        BS_TOP=0x00000400,
        BS_BOTTOM=0x00000800,
        BS_VCENTER=0x00000C00,
        BS_PUSHLIKE=0x00001000,
        BS_MULTILINE=0x00002000,
        BS_NOTIFY=0x00004000,
        BS_FLAT=0x00008000,
        BS_RIGHTBUTTON=0x00000020,
    }

    /// <summary>
    /// These are 32-bit patterns of negative codes stored as positive longs: CDN_FIRST 0xFFFFFDA7
    /// is 4294966695, so a code read as the signed int -601 matches only after conversion through
    /// uint. Each later code is one lower, and CDN_INITDONE equals CDN_FIRST.
    /// </summary>
    public enum DialogChangeStatus : long
    {
        CDN_FIRST = 0xFFFFFDA7,
        CDN_INITDONE = 0xFFFFFDA7,
        CDN_SELCHANGE = 0xFFFFFDA6,
        CDN_FOLDERCHANGE = 0xFFFFFDA5,
        CDN_SHAREVIOLATION = 0xFFFFFDA4,
        CDN_HELP = 0xFFFFFDA3,
        CDN_FILEOK = 0xFFFFFDA2,
        CDN_TYPECHANGE = 0xFFFFFDA1
    }

    public enum DialogChangeProperties
    {
        /// <summary>
        /// CDM_FIRST is 0x0400 + 100 = 1124, and each CDM_ member adds its offset, so
        /// CDM_GETFOLDERPATH is 1126.
        /// </summary>
        CDM_FIRST = 0x0400 + 100,
        CDM_GETSPEC = CDM_FIRST + 0x0000,
        CDM_GETFILEPATH = CDM_FIRST + 0x0001,
        CDM_GETFOLDERPATH = CDM_FIRST + 0x0002,
        CDM_GETFOLDERIDLIST = CDM_FIRST + 0x0003,
        CDM_SETCONTROLTEXT = CDM_FIRST + 0x0004,
        CDM_HIDECONTROL = CDM_FIRST + 0x0005,
        CDM_SETDEFEXT = CDM_FIRST + 0x0006        
    }

    /// <summary>
    /// Fixed child control IDs inside the dialog; ButtonOpen 1 and ButtonCancel 2 match the
    /// standard OK and Cancel IDs.
    /// </summary>
    public enum ControlsID
    {
        ButtonOpen = 1,
        ButtonCancel = 2,
        ButtonHelp = 1038,
        GroupFolder = 1088,
        LabelFileType = 1089,
        LabelFileName = 1090,
        LabelLookIn = 1091,
        DefaultView = 1121,
        LeftToolBar = 1184,
        ComboFileName = 1148,
        ComboFileType = 1136,
        ComboFolder = 1137,
        CheckBoxReadOnly = 1040
    }

    /// <summary>
    /// FolderViewMode and DefaultViewType share codes from 0x7028 upward: Icon and Icons are both
    /// 0x7029, and Title and Tiles are both 0x702E.
    /// </summary>
    public enum FolderViewMode
    {
        Default =0x7028,
        Icon=0x7029,
        SmallIcon=0x702A,
        List=0x702B,
        Details=0x702C,
        Thumbnails=0x702D,
        Title=0x702E,
        Thumbstrip=0x702F
    }

    /// <summary>
    /// Aliases share numbers: HTSIZE is 4, HTREDUCE 8 and HTZOOM 9, and HTSIZEFIRST to HTSIZELAST
    /// spans 10 to 17, the eight border sizing codes.
    /// </summary>
    public enum HitTest
    {
        HTERROR = (-2),
        HTTRANSPARENT = (-1),
        HTNOWHERE = 0,
        HTCLIENT = 1,
        HTCAPTION = 2,
        HTSYSMENU = 3,
        HTGROWBOX = 4,
        HTSIZE = HTGROWBOX,
        HTMENU = 5,
        HTHSCROLL = 6,
        HTVSCROLL = 7,
        HTMINBUTTON = 8,
        HTMAXBUTTON = 9,
        HTLEFT = 10,
        HTRIGHT = 11,
        HTTOP = 12,
        HTTOPLEFT = 13,
        HTTOPRIGHT = 14,
        HTBOTTOM = 15,
        HTBOTTOMLEFT = 16,
        HTBOTTOMRIGHT = 17,
        HTBORDER = 18,
        HTREDUCE = HTMINBUTTON,
        HTZOOM = HTMAXBUTTON,
        HTSIZEFIRST = HTLEFT,
        HTSIZELAST = HTBOTTOMRIGHT,
        HTOBJECT = 19,
        HTCLOSE = 20,
        HTHELP = 21
    }

    /// <summary>
    /// IMN_ codes run one by one from 0x0001 to 0x000E.
    /// </summary>
    public enum ImeNotify
    {
        IMN_CLOSESTATUSWINDOW = 0x0001,
        IMN_OPENSTATUSWINDOW = 0x0002,
        IMN_CHANGECANDIDATE = 0x0003,
        IMN_CLOSECANDIDATE = 0x0004,
        IMN_OPENCANDIDATE = 0x0005,
        IMN_SETCONVERSIONMODE = 0x0006,
        IMN_SETSENTENCEMODE = 0x0007,
        IMN_SETOPENSTATUS = 0x0008,
        IMN_SETCANDIDATEPOS = 0x0009,
        IMN_SETCOMPOSITIONFONT = 0x000A,
        IMN_SETCOMPOSITIONWINDOW = 0x000B,
        IMN_SETSTATUSWINDOWPOS = 0x000C,
        IMN_GUIDELINE = 0x000D,
        IMN_PRIVATE = 0x000E
    }

    /// <summary>
    /// Bit flags that combine with OR; CWP_ALL is 0, and CWP_SKIPINVISIBLE | CWP_SKIPDISABLED gives
    /// 0x0003.
    /// </summary>
    public enum ChildFromPointFlags
    {
        CWP_ALL = 0x0000,
        CWP_SKIPINVISIBLE = 0x0001,
        CWP_SKIPDISABLED = 0x0002,
        CWP_SKIPTRANSPARENT = 0x0004
    }

    public enum DefaultViewType
    {
        Icons = 0x7029,
        List = 0x702B,
        Details = 0x702C,
        Thumbnails = 0x702D,
        Tiles = 0x702E
    }
}
