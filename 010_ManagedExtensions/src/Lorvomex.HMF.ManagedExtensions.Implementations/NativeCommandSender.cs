/*
 * Bridges menu commands to native windows: it posts a command message to a window and reads back
 * that command's enabled, check and text state.
 */
namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    using System;
    using System.Runtime.InteropServices;
    using Lorvomex.HMF.ManagedExtensions.Interfaces;

    /// <summary>
    /// Wysyła polecenia (WM_COMMAND) do natywnych okien HMF i pyta je o stan poleceń.
    /// </summary>
    public class NativeCommandSender : INativeCommandSender
    {
        private const uint WM_COMMAND = 0x0111;

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        public void SendCommand(NativeWindowCommand command)
        {
            // PostMessage queues the message and returns without waiting for it to be handled; the
            // command id goes in wParam, lParam stays zero, and the return value is not checked.
            PostMessage(command.TargetWindowHandle, WM_COMMAND, new IntPtr(command.CommandId), IntPtr.Zero);
        }

        public bool OnCommandUI(NativeWindowCommand command, NativeWindowCommandUI cmdui)
        {
            bool enabled;
            uint check;
            string text;
            if (!HandelNative.UpdateCommandUI(command.TargetWindowHandle, command.CommandId, out enabled, out check, out text))
            {
                return false;
            }
            cmdui.Enabled = enabled;
            // Check and text are copied only when set, so zero or an empty text leaves the
            // previous values on cmdui, whereas Enabled is always overwritten.
            if (check != 0)
            {
                cmdui.Check = check;
            }
            if (!string.IsNullOrEmpty(text))
            {
                cmdui.Text = text;
            }
            return true;
        }
    }
}
