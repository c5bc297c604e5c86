/*
 * Contract to send native window commands and process their command-UI objects.
 */
namespace Lorvomex.HMF.ManagedExtensions.Interfaces
{
	public interface INativeCommandSender
	{
		void SendCommand(NativeWindowCommand command);
		bool OnCommandUI(NativeWindowCommand command, NativeWindowCommandUI cmdui);
	}
}
