/*
 * Declares the HTTP contract of the CRM backend for Refit, which generates a client that turns
 * each method into a JSON request to the route in its attribute. A caller posts credentials to
 * GetToken and then passes an Authorization value to the customer, billing and sales calls.
 * GetToken and ChagePassword are the only methods without that header parameter. Most routes are
 * POSTs whose response type is deserialized from the JSON body. The cart view and delivery option
 * routes are GETs that carry their ids in the path.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CRMMobile.Models;
using Refit;

namespace CRMMobile.CRMMobileApi
{
    /// <summary>
    /// Declared once on the interface so every generated request inherits it; a method-level
    /// Headers attribute would be needed to change it for a single route.
    /// </summary>
    [Headers("Content-Type:application/json")]
    public interface ICRMMobileApi
    {
        /// <summary>
        /// Refit passes the CancellationToken to the underlying HTTP call, so cancelling it aborts
        /// the login request; no other method in this interface accepts one.
        /// </summary>
        [Post("/api/account/userlogin")]
        Task<ResponseToken> GetToken([Body] UserAuthenticationInput userAuthenticationInput, CancellationToken cancellationToken);

        [Post("/api/account/changepassword")]
        Task<CRMUserChangePasswordResponse> ChagePassword([Body] UserChangePasswordInput userChangePasswordInput);

        /// <summary>
        /// The Authorization value is sent exactly as passed, so if the server expects a scheme
        /// such as Bearer, it must already be part of the string.
        /// </summary>
        [Post("/api/customer/customersearch")]
        Task<CRMCustomerSearchResponse> CustomerSearch([Body] CustomerSearchInput customerSearchInput, [Header("Authorization")]string bearerToken);

        [Post("/api/customer/addaddress")]
        Task<CRMCustomerAddAddressResponse> CustomerAddAddress([Body] CustomerAddAddressInput customerAddAddressInput, [Header("Authorization")]string bearerToken);

        /// <summary>
        /// Reuses the customer search input as its body, so one populated object can serve both the
        /// search and the credit validation.
        /// </summary>
        [Post("/api/customer/validatecreditScore")]
        Task<CRMCreditValidationResponse> CreditValidation([Body] CustomerSearchInput customerInput, [Header("Authorization")]string bearerToken);

        /// <summary>
        /// Has no Body parameter, so this POST and the other lookup POSTs like it send only the
        /// Authorization header.
        /// </summary>
        [Post("/api/customer/loaddescriptor")]
        Task<CRMLoadDescriptorResponse> LoadDescriptor([Header("Authorization")]string bearerToken);

        [Post("/api/customer/addfilerecord")]
        Task<AddFileRecordResponse> AddFileRecord([Body] AddFileRecordInput addFileRecordInput, [Header("Authorization")]string bearerToken);

        [Post("/api/customer/loadfilerecord")]
        Task<LoadFileRecordResponse> LoadFilerecord([Body] LoadFileRecordInput loadFileRecordInput, [Header("Authorization")]string bearerToken);

        [Post("/api/customer/getfilerecord")]
        Task<GetFileRecordResponse> GetFileRecord([Body] GetFileRecordInput getFileRecordInput, [Header("Authorization")]string bearerToken);

        [Post("/api/customer/loadpersontypes")]
        Task<CRMLoadPersonTypesResponse> LoadPersonTypes([Header("Authorization")]string bearerToken);

        [Post("/api/customer/loadaddresstype")]
        Task<CRMAddressTypeResponse> LoadAddressTypes([Header("Authorization")]string bearerToken);

        [Post("/api/customer/loadprovinces")]
        Task<CRMProvinceResponse> LoadProvinces([Header("Authorization")]string bearerToken);

        /// <summary>
        /// The same input type is sent to the municipality, city and sector routes; as the
        /// parameter names show, each call carries the id of the level above it.
        /// </summary>
        [Post("/api/customer/loadMunicipalitiesByProvinceId")]
        Task<CRMMunicipalityResponse> LoadMunicipalitiesByProvinceId([Body] InputProvinceMunicipalitySector inputProvinceId, [Header("Authorization")]string bearerToken);

        [Post("/api/customer/loadCitiesByMunicipalityId")]
        Task<CRMCityResponse> LoadCitiesByMunicipalityId([Body] InputProvinceMunicipalitySector inputMunicipalityId, [Header("Authorization")]string bearerToken);

        /// <summary>
        /// The segment casing differs from its neighbours; Refit sends the path as written, and
        /// server matching may depend on case, so keep the exact text.
        /// </summary>
        [Post("/api/customer/LoadSectorsByCityId")]
        Task<CRMSectorResponse> LoadSectorsByCityId([Body] InputProvinceMunicipalitySector inputCityId, [Header("Authorization")]string bearerToken);

        [Post("/api/customer/addemail")]
        Task<CRMAddEmailResponse> AddEmail([Body] AddEmailInput addEmailInput, [Header("Authorization")]string bearerToken);

        [Post("/api/customer/addphonenumber")]
        Task<CRMAddPhoneNumberResponse> AddPhoneNumber([Body] AddPhoneNumberInput addPhoneNumberInput, [Header("Authorization")]string bearerToken);

        [Post("/api/coveragevalidation/validatecoverage")]
        Task<CRMCoverageValidationResponse> CoverageValidation([Body] ValidateCoverageInput coverageInput, [Header("Authorization")]string bearerToken);

        [Post("/api/BillingAccountSegments/LoadBillingAccountSegments")]
        Task<CRMBillingAccountSegmentResponse> BillingAccountSegment([Header("Authorization")]string bearerToken);

        [Post("/api/billingtypes/loadbillingtype")]
        Task<CRMBillingTypeResponse> BillingTypes([Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/loadsalesitemtypes")]
        Task<CRMItemTypeResponse> ItemTypes([Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/getsalesitems")]
        Task<CRMSalesItemsResponse> SalesItemsList([Body] SalesItemsInput  salesItemsInput ,[Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/getmunicipality")]
        Task<CRMMunicipalityResponse> MunicipalityBySalesLocationId([Body] MunicipalityInput municipalityInput, [Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/LoadSalesItemSiga")]
        Task<CRMSalesItemsSIGAResponse> LoadSalesItemSiga([Body] SalesItemSIGAInput  salesItemSIGAInput, [Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/LoadPersonAddressToAssociateSalesItem")]
        Task<CRMPersonAddressResponse> LoadPersonAddressToAssociateSalesItem([Body] PersonAddressAssociateInput  personAddressAssociateInput, [Header("Authorization")]string bearerToken);

        [Post("/api/SalesProcess/LoadBillingAccountsToAssociateSalesItem")]
        Task<CRMBillingAccountResponse> LoadBillingAccountsToAssociateSalesItem([Body] BillingAccountInput billingAccountInput, [Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/addsalesitemtoshoppingcart")]
        Task<CRMAddShoppingCartResponse> AddShoppingCart([Body] AddSalesItemTemplateInput  addSalesItemTemplateInput, [Header("Authorization")]string bearerToken);

        /// <summary>
        /// Refit fills {id} and {operation} from the parameters of those names and formats the enum
        /// by its member name, so id 42 with Summary yields
        /// /api/salesprocess/cartviewquote/42/Summary. The type argument chooses what the JSON
        /// response is deserialized into, letting each operation use its own response model.
        /// </summary>
        [Get("/api/salesprocess/cartviewquote/{id}/{operation}")]
        Task<TCRMResponse> GetCartViewQuote<TCRMResponse>(int id, CartViewQuoteOperationInput operation, [Header("Authorization")]string bearerToken);
       
        /// <summary>
        /// QuoteInfoResumen, QuoteConfirm and QuoteDetailsList all post a QuoteConfirmInput, so one
        /// populated object can drive all three calls.
        /// </summary>
        [Post("/api/salesprocess/QuoteInfoResumen")]
        Task<CRMQuoteInfoResumenResponse> QuoteInfoResumen([Body] QuoteConfirmInput quoteConfirmInput, [Header("Authorization")]string bearerToken);

        /// <summary>
        /// Puts a fixed all segment before the id, the reverse of the id-then-operation order in
        /// GetCartViewQuote, and always deserializes into CRMGetCartViewQuoteResponse.
        /// </summary>
        [Get("/api/salesprocess/cartviewquote/all/{id}")]
        Task<CRMGetCartViewQuoteResponse> GetCartViewSummaryAll(int id, [Header("Authorization")]string bearerToken);

        [Get("/api/salesprocess/cartviewquote/summaryDetail/{id}")]
        Task<CRMGetCartViewQuoteResponse> GetCartViewSummaryDetailQuote(int id, [Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/quoteconfirm")]
        Task<CRMQuoteConfirmResponse> QuoteConfirm([Body] QuoteConfirmInput quoteConfirmInput, [Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/QuoteDeleteQSIParent")]
        Task<CRMQuoteDeleteQSIParentResponse> QuoteDeleteQSIParent([Body] QuoteDeleteQSIParentInputDto quoteDeleteQSIParentInputDto, [Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/QuoteDetailsList")]
        Task<CRMQuoteDetailsResponse> QuoteDetailsList([Body] QuoteConfirmInput quoteConfirmInput, [Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/GetSubscriptions")]
        Task<CRMSubscriptionResponse> GetSubscriptions([Body] SubscriptionInput  subscriptionInput,[Header("Authorization")]string bearerToken);

        [Post("/api/salesprocess/setquotedelivery")]
        Task<CRMQuoteDeliveryResponse> SetQuoteDelivery([Body] SetQuoteDeliveryInput setQuoteDeliveryInput, [Header("Authorization")]string bearerToken);

        /// <summary>
        /// The worker id is written into the path, so 7 gives
        /// /api/salesprocess/quotedeliveryoptions/7.
        /// </summary>
        [Get("/api/salesprocess/quotedeliveryoptions/{vSalesPersonWorkerId}")]
        Task<CRMQuoteDeliveryOptionsResponse> QuoteDeliveryOptions(int vSalesPersonWorkerId, [Header("Authorization")]string bearerToken);
    }

    /// <summary>
    /// Implicit values run from Na = 0 to GPON = 6. EnServiceMapType shares five of these names but
    /// starts at CoverageInternet = 0, so casting the number turns CoverageInternet (2 here) into
    /// Prohibited there; convert between the two enums by name.
    /// </summary>
    public enum ValidationMapType
    {
        Na,
        CoverageTV,
        CoverageInternet,
        Conditional,
        Prohibited,
        LTE,
        GPON,
    }
}
