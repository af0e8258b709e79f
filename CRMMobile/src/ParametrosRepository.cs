/*
 * Database repository for the application parameters row.
 */
using CyroTro.Xamarin;

namespace CRMMobile
{
	public class ParametrosRepository : SOLRITRABaseRepository<ParametrosAplicacao>
	{
		public ParametrosRepository() : base()
		{
            
        }
    }
}
