/*
 * Gathers the enabled state, check mark and caption a command handler wants, and applies them to a
 * WPF CanExecute query. NativeWindowCommand separately pairs a window handle with a numeric
 * command id. Setting Check or Text before Enabled has been assigned turns Enabled on, which
 * raises state_changed_. Update applies nothing unless that flag is set.
 */
using System;
using Lorvomex.Common.Defs;
namespace Lorvomex.HMF.ManagedExtensions {
public class NativeWindowCommandUI {
    private bool enabled_;
    private UInt32 check_;
    private string text_;
    private bool state_changed_;
    private bool check_changed_;

    public bool Enabled {
        get {
            return enabled_;
        }
        set {
            enabled_ = value;
            state_changed_ = true;
        }
    }

    public UInt32 Check {
        get {
            return check_;
        }
        set {
            // Going through the Enabled setter raises state_changed_, so setting Check alone makes
            // the command executable, while an earlier explicit Enabled = false is kept.
            if( state_changed_ == false ) { Enabled = true; }
            // Only the low two bits are kept: 5 is stored as 1, and 4 as 0, which later shows the
            // menu item unchecked.
            check_ = value & 0x3;
            check_changed_ = true;
        }
    }

    public string Text {
        get {
            return text_;
        }
        set {
            if( state_changed_ == false ) { Enabled = true; }
            text_ = value;
        }
    }

    public bool StateChanged {
        get {
            return state_changed_;
        }
    }

    public bool CheckChanged {
        get {
            return check_changed_;
        }
    }

    /// <summary>
    /// This is true whenever the text is non-empty, not when it was assigned, so assigning null or
    /// "" leaves the menu header as it was.
    /// </summary>
    public bool TextChanged {
        get {
            return string.IsNullOrEmpty(text_) == false;
        }
    }

    /// <summary>
    /// Menu changes reach only a MenuItem event source; any other source gets just CanExecute.
    /// </summary>
    public void Update( System.Windows.Input.CanExecuteRoutedEventArgs e ) {
        try {
            if( StateChanged ) {
                e.CanExecute = Enabled;
                if( CheckChanged || TextChanged ) {
                    System.Windows.Controls.MenuItem mi = e.Source as System.Windows.Controls.MenuItem;
                    if( mi != null ) {
                        if( CheckChanged ) {
                            mi.IsCheckable = true;
                            mi.IsChecked = Check != 0;
                        }
                        if( TextChanged ) {
                            mi.Header = Text;
                        }
                    }
                }
            }
        }
        // nie wolno rzucać wyjątków przy pracy wewnątrz obsługi zdarzeń!
        catch( System.Exception ex )
		{
			// Any failure while applying the state is only traced as a warning, so some properties
			// may already have been applied.
			System.Diagnostics.Trace.TraceWarning( ex.Message );
        }
    }

}  

public class NativeWindowCommand {
    public IntPtr TargetWindowHandle { get; set; }
    public UInt32 CommandId { get; set; }

    public NativeWindowCommand( IntPtr targetWindowHandle, UInt32 commandId ) {
        TargetWindowHandle = targetWindowHandle;
        CommandId = commandId;
    }
}

} // Lorvomex
