/*
 * Login parameters type that adds nothing to SOLRITRALoginParams.
 */
using CyroTro.Xamarin;

namespace CRMMobile
{
	public class LoginParams : SOLRITRALoginParams
	{
		public LoginParams () : base ()
		{

		}
	}
}
