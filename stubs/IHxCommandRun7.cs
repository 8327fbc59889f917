// Stand-in for VENUS's type library HXGRUCOMMANDLib: a declaration of IHxCommandRun7, the base interface
// of IHxGruCommandRun7. VENUS (the host program) is not rebuilt; nothing in this program calls its members.
using System.Runtime.InteropServices;

namespace HXGRUCOMMANDLib
{
	[ComImport]
	[Guid("332790FD-74CF-4AB6-A903-2E21A89F51B2")]
	public interface IHxCommandRun7
	{
	}
}
