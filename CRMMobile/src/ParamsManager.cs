/*
 * Reads and writes the application parameters, treating the first stored row as the only one.
 */
using System.Linq;

namespace CRMMobile
{
    public class ParamsManager
    {
		ParametrosRepository parametrosRepository { get; set; }

		public ParamsManager () 
		{
			parametrosRepository = new ParametrosRepository ();
		}

		public void Save(ParametrosAplicacao parametros)
		{
			if (parametros == null)
				parametros = GetParams();
			parametrosRepository.Save (parametros);
			// The logged-in context is updated too, so it sees the new values without a new login.
			if(ContextManager.CurrentContext != null)
				ContextManager.CurrentContext.parametros = parametros;
				
		}

		public ParametrosAplicacao GetParams()
		{
			var listAll = new ParametrosRepository().GetAll();
			if (listAll.Any()) {
				return listAll [0];
			} else {
				// With no stored row, a new unsaved object is returned whose WsPath is null.
				return new ParametrosAplicacao ();
			}
		}
	}
}
