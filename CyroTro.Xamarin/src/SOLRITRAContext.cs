namespace CyroTro.Xamarin
{
    /// <summary>
    /// Dados do usuário autenticado; a aplicação herda para acrescentar os seus.
    /// </summary>
    public class SOLRITRAContext
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }

    /// <summary>
    /// Guarda o contexto da sessão atual, um por tipo de contexto.
    /// </summary>
    public class SOLRITRAContextManager<T> where T : SOLRITRAContext
    {
        public static T CurrentContext { get; private set; }

        public static void SetContextData(T context)
        {
            CurrentContext = context;
        }

        public static void ClearContextData()
        {
            CurrentContext = null;
        }
    }
}
