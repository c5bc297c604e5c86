// Stand-in for the native HMF host (MFC trade program): its frame, menu, status bar, card-index menu items and ATL strings, seen from C++/CLI.
using System;
using System.Runtime.InteropServices;

namespace ATL
{
    /// <summary>The host's native string.</summary>
    public unsafe struct ho
    {
        public char* _text;

        public static bool IsEmpty(ho* s) => s->_text == null || *s->_text == '\0';

        public static char* bq_cwidestr(ho* s) => s->_text;
    }
}

namespace Lorvomex.Common.Handel.Types
{
    public struct CardIndexMenuItem
    {
        public int _c_fDomain;
        public int _c_fContent;
        public int _c_fHow;
        public int _c_fParam;
        public ATL.ho _c_textTMP1;
        public ATL.ho _c_textTMP2;
    }
}

public struct HMENU__
{
    public int unused;
}

public struct IMenuBarWrapper
{
    public IntPtr vtable;
}

public unsafe struct LegacyMenuBarWrapper
{
    public IntPtr vtable;
    public HMENU__* hMenu;

    public LegacyMenuBarWrapper(HMENU__* hMenu)
    {
        vtable = IntPtr.Zero;
        this.hMenu = hMenu;
    }
}

public unsafe struct CMainFrame
{
    public IntPtr m_hWnd;
    public HMENU__* _c_fMainHMenu;
    public IMenuBarWrapper* _c_fMenuBar;
    public bool _c_fCloseCommonCaption;

    public void SetMenuBarControl(IMenuBarWrapper* menuBar) => _c_fMenuBar = menuBar;

    public void WantToCloseCommonCaptionControl(bool close) => _c_fCloseCommonCaption = close;
}

public unsafe struct LegacyLeftNavigationPanel
{
    public CMainFrame* frame;

    public LegacyLeftNavigationPanel(CMainFrame* frame) => this.frame = frame;
}

public unsafe struct LegacyStatusBar
{
    public CMainFrame* frame;

    public LegacyStatusBar(CMainFrame* frame) => this.frame = frame;
}

/// <summary>The host's company description (AmFirma); appMode 0 is the host without its windows.</summary>
public struct AmFirma
{
    public int appMode;
}

/// <summary>Native handler that passes the host's company-state changes on to managed code.</summary>
public struct CompanyStateChangeHandler
{
    public IntPtr target;
}

/// <summary>Native handler that passes the host's Sage Connect state changes on to managed code.</summary>
public struct SageConnectStateChangedHandler
{
    public IntPtr target;
}

public struct PRow
{
    public IntPtr data;
}

/// <summary>The host's exported functions.</summary>
public static unsafe class HandelNative
{
    private static readonly AmFirma* amFirma = (AmFirma*)Marshal.AllocHGlobal(sizeof(AmFirma));
    private static readonly CMainFrame* mainFrame = (CMainFrame*)Marshal.AllocHGlobal(sizeof(CMainFrame));

    public static AmFirma* GetAmFirma() => amFirma;

    public static CMainFrame* GetMainFrame() => mainFrame;

    public static void CopyVatRecord(void* target, void* source)
    {
    }

    public static void DestroyRow(PRow* row)
    {
    }

    /// <summary>Asks the host's window for the state of a command (ON_UPDATE_COMMAND_UI); false when no handler answers.</summary>
    public static bool UpdateCommandUI(IntPtr window, uint commandId, out bool enabled, out uint check, out string text)
    {
        enabled = false;
        check = 0;
        text = null;
        return false;
    }
}

/// <summary>Gives the host's main frame to managed code.</summary>
public unsafe interface IMainWindowProviderNative
{
    CMainFrame* GetMainWindow();
}
