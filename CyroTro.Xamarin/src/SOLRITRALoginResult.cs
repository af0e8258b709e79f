/*
 * Plain login outcome holder: status, message text and context.
 */
namespace CyroTro.Xamarin
{
    public class SOLRITRALoginResult
    {
        public SOLRITRALoginStatusEnum Status { get; set; }
        public string Message { get; set; }
        public SOLRITRAContext Contexto { get; set; }
    }
}
