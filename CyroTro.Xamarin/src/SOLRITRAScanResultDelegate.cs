/*
 * A callback signature that receives a single SOLRITRAScannerResult.
 */
namespace CyroTro.Xamarin
{
    public delegate void SOLRITRAScanResultDelegate(SOLRITRAScannerResult result);
}
