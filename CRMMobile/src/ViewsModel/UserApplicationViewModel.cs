/*
 * Saves and looks up application users through the CRM API. SaveItemCommand serializes the model
 * and POSTs it. FindUserApplicationCommand GETs the user by key and sets HasUserApplication. Both
 * commands block the caller until the request finishes, so the flag is current as soon as the
 * lookup command returns. The lookup's query string comes from FieldsReturn and Filter.
 */
using CRMMobile.Consts;
using CRMMobile.Models;
using CRMMobile.Services;
using Newtonsoft.Json;
using CyroTro.Xamarin.IServices;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CRMMobile.ViewsModel
{
    /// <summary>
    /// ViewModel para o usuario de aplicação
    /// </summary>
    public class UserApplicationViewModel
    {
        public Command SaveItemCommand { get; set; }

        public Command FindUserApplicationCommand { get; set; }


        /// <summary>
        /// Campo a retornar
        /// </summary>
        public string FieldsReturn { get; set; }

        public string Filter { get; set; }

        /// <summary>
        /// True only after a lookup returns a deserializable user; failures and empty results make
        /// it false.
        /// </summary>
        public bool HasUserApplication { get; private set; } = false;

        public int LastPage { get; set; } = 1;

        public UserApplicationViewModel()
        {
            SaveItemCommand = new Command<UserApplicationModel>
                ((par) => ExecuteSaveItemCommand(par));

            FindUserApplicationCommand = new Command<string>
                ((par) => ExecuteFindUserApplication(par));
        }

        private void ExecuteSaveItemCommand(UserApplicationModel par)
        {
            // SaveUserApplicationAsync returns a Task, so Wait blocks until the POST has finished.
            Task.Run(() => SaveUserApplicationAsync(par)).Wait();
        }

        private void ExecuteFindUserApplication(string chaveUsuario)
        {
            // The assignment happens inside the task, and Wait ensures it is done before the
            // command returns.
            Task.Run(async () => HasUserApplication = await FindUserApplicationAsync(chaveUsuario)).Wait();
        }

        /// <summary>
        /// Salvar o usuario
        /// </summary>
        /// <param name="usrApp">Novo usuario</param>
        private async Task SaveUserApplicationAsync(UserApplicationModel usrApp)
        {
            var urlPathApi = $"API/construction-projects/v1/UserApplication";

            var parmsApi =
                APICRMService.SetApiServiceParams(null, null, urlPathApi, 0);

            APICRMService srv = new APICRMService();
            parmsApi.Content = JsonConvert.SerializeObject(usrApp);
            // The request is sent as POST with the JSON body. The response is ignored, and an
            // exception here reaches the command's caller wrapped in an AggregateException by
            // Wait.
            parmsApi.RequestTypes = ApiRequestTypes.PostAsync;
            await srv.CRMApiServiceAccess(parmsApi);
        }
        
        private async Task<bool> FindUserApplicationAsync(string chaveUsuario)
        {
            try
            {
                var urlPathApi = $"API/construction-projects/v1/UserApplication/" + chaveUsuario;

                var parametros = GetParameters();

                var parmsApi =
                    APICRMService.SetApiServiceParams(null, parametros, urlPathApi, LastPage);

                APICRMService srv = new APICRMService();
                parmsApi.RequestTypes = ApiRequestTypes.GetAsync;
                var resultApi = await srv.CRMApiServiceAccess(parmsApi);

                // A null deserialization result means no user, so the method returns false.
                return UserApplicationModel.Deserialize(resultApi.Message) is null ?
                    false : true;
            }
            catch
            {
                // Any exception during the request or the parsing is reported as "no user".
                return false;
            }
        }

        //Parametros do API
        private string GetParameters()
        {
            // Starts empty, so each part begins with '&'. For example, FieldsReturn "id" and
            // Filter "x" give "&fields=id&$filter=x".
            string queryString = string.Empty;

            if (!string.IsNullOrEmpty(FieldsReturn))
                queryString += "&fields=" + FieldsReturn;

            if (!string.IsNullOrEmpty(Filter))
                queryString += "&$filter=" + Filter;

            return queryString;
        }
    }
}
