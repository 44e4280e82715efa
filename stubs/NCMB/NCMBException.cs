// Stand-in for the NCMB SDK's NCMB.NCMBException: only the type, as src/NCMB names it in its
// callback signatures and uses none of its members.
using System;

namespace NCMB
{
	public class NCMBException : Exception
	{
	}
}
