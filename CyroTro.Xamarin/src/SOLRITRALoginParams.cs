/*
 * Plain login input: company code, user, password, project id.
 */
namespace CyroTro.Xamarin
{
    public class SOLRITRALoginParams
    {
        public int CodColigada { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int IdProjeto { get; set; }
    }
}
