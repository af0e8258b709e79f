/*
 * Resolves platform implementations through the Xamarin.Forms DependencyService, defaulting to the
 * shared global instance. When no implementation is registered it throws a localized error naming
 * the requested type, so callers never receive null.
 */
using CyroTro.Xamarin.Resx;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRADependencyService
    {

        public static T Get<T>() where T : class
        {
            return Get<T>(DependencyFetchTarget.GlobalInstance);
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget) where T : class
        {
            var obj = DependencyService.Get<T>(fetchTarget);
            if (obj == null)
            {
                throw new System.Exception(string.Format(LibResource.MessageErroImplementacaoNaoEncontrada, typeof(T).Name));
            }

            return obj;
        }

    }
}
