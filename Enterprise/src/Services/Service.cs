/*
 * Wraps a repository's POST calls to reporting, payroll, order, inventory, mail and delivery
 * endpoints behind typed async methods. Each method builds a request body, usually an anonymous
 * object with dates rendered by FormatDate. It hands DataService.WebService a lambda that performs
 * the post, so the request starts only when WebService invokes it. Methods returning presentation
 * models also pass a transformer factory, which GetTransformedModel uses to turn the wire model
 * into the returned type; the rest use GetModel and return the wire model as is. The repository is
 * the only state, shared by every call and by the header properties.
 */
using Enterprise.Models;
using Enterprise.Models.Req;
using Enterprise.Models.Rsp;
using Enterprise.Utils;
using Enterprise.Utils.ModelTransformers;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Enterprise.Services
{    
    public class Service
    {
        /// <summary>
        /// Single-field wrapper used to send lists of integers, such as StoreNumbers and
        /// IntTypeTable, as lists of objects each holding one ID rather than as bare numbers.
        /// </summary>
        public class IntegerTableTypes
        {
            public int ID { get; set; }
        }
        /// <summary>
        /// One inventory count row posted in bulk by SaveInventoryItemsAsync. InvCntDate is a
        /// string, so the caller chooses its format; FormatDate is not applied to it.
        /// </summary>
        public class InventoryCountType
        {
            public int EntID { get; set; }
            public int AboveStoreID { get; set; }
            public int InvItmKey { get; set; }
            public int InvCntType { get; set; }
            public double InvCnt { get; set; }
            public string InvCntDate { get; set; }
            public string InvCntBy { get; set; }
        }
        /// <summary>
        /// The members have implicit values 0 through 4 in declaration order. Reordering them or
        /// inserting a new one changes the values of existing members wherever the enum is sent as
        /// a number.
        /// </summary>
        public enum OrdInfoType { All, Closed, Open, OrdMaxAmt, OrdMinAmt }

        /// <summary>
        /// Compile-time constant message texts. Because they are const, their values are copied
        /// into any assembly that references them, so changing one needs those assemblies rebuilt.
        /// </summary>
        public const string LoginErrorMessage = "Email/Password is incorrect";
        public const string ConnectionErrorMessage = "Not connected to the internet";
        public const string ServerError = "Server Error";
        public const string TimedOutError = "Network call timed out";
        public const string UnknownError = "Unknown Error";

        /// <summary>
        /// Set once in the constructor; every endpoint call and every header property below goes
        /// through this one instance.
        /// </summary>
        private EnterpriseRepository repository;

        /// <summary>
        /// This and the following properties read from the repository on each access rather than
        /// caching, so they always reflect the repository's current values.
        /// </summary>
        public string AuthToken
        {
            get
            {
                return repository.AuthToken;
            }
        }

        public string API_Key
        {
            get
            {
                return repository.GetHeaderAPIKey();
            }
        }

        public string TimeStamp
        {
            get
            {
                return repository.GetHeaderTimeStamp();
            }
        }

        public string AcceptEncoding
        {
            get
            {
                return repository.AcceptEncoding;
            }
        }

        public string UserName
        {
            get
            {
                return repository.UserName;
            }
        }


        /// <summary>
        /// The repository is stored as given with no check. A null here only surfaces later, when
        /// any member touches it.
        /// </summary>
        public Service(EnterpriseRepository repository)
        {
            this.repository = repository;
        }

        public async Task<Models.LoginModel> LoginAsync()
        {
            // Posts with no body; the response is deserialized as a LoginModel through GetModel.
            return await DataService.WebService.GetModel<LoginModel>(() => repository.PostAsync("account/MobileLogon/"));
        }

        public async Task LogoutAsync()
        {
            // Uses RunNetworkTaskAsync, so no response model is produced and the task only
            // completes or fails.
            await DataService.WebService.RunNetworkTaskAsync(() => repository.PostAsync("account/MobileLogon/"));
        }

        /// <summary>
        /// Both branches call the same endpoint with the same transformer. They differ only in
        /// which amount field the body carries: with ordMax true, ordAmt goes out as OrdMaxAmt,
        /// otherwise as OrdMinAmt. The body never holds both fields.
        /// </summary>
        public async Task<MobileSalesPresentationModel> GetMobileSalesDataAsync(DateTime startDate, DateTime endDate, DateTime prevStartDate, DateTime prevEndDate, decimal ordAmt, bool ordMax)
        {
            if (ordMax)
            {
                return await DataService.WebService.GetTransformedModel<MobileSalesModel, MobileSalesPresentationModel, MobileSalesModelTransformer>
                   (() => repository.PostAsync("mobile/GetMobileSales/", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), PrevStartDate = FormatDate(prevStartDate), PrevEndDate = FormatDate(prevEndDate), OrdMaxAmt = ordAmt }),
                   () => new MobileSalesModelTransformer());
            }
            return await DataService.WebService.GetTransformedModel<MobileSalesModel, MobileSalesPresentationModel, MobileSalesModelTransformer>
                    (() => repository.PostAsync("mobile/GetMobileSales/", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), PrevStartDate = FormatDate(prevStartDate), PrevEndDate = FormatDate(prevEndDate), OrdMinAmt = ordAmt }),
                    () => new MobileSalesModelTransformer());
        }

        /// <summary>
        /// All the date-range report methods below share one pattern. Start and end dates are
        /// reduced to day strings by FormatDate, so any time of day is dropped. The store list goes
        /// out as a list of IntegerTableTypes objects.
        /// </summary>
        public async Task<LaborPresentationModel> GetLaborByTypeAsync(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers)
        {
            return await DataService.WebService.GetTransformedModel<LaborModel, LaborPresentationModel, LaborModelTransformer>
                   (() => repository.PostAsync("mobile/GetLaborByLaborType/", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumbers = storeNumbers }),
                   () => new LaborModelTransformer());
        }

        /// <summary>
        /// Unlike its neighbours, this returns the deserialized model directly, without a
        /// transformer step.
        /// </summary>
        public async Task<LaborBreakdownModel> GetLaborBreakdownAsync(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers)
        {
            return await DataService.WebService.GetModel<LaborBreakdownModel>
                   (() => repository.PostAsync("reports/GetLaborBreakdown/", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumbers = storeNumbers }));
        }

        public async Task<SalesByTimePresentationModel> GetSalesDataByTimeAsync(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers)
        {
            return await DataService.WebService.GetTransformedModel<SalesByTimeModel, SalesByTimePresentationModel, SalesByTimeModelTransformer>
                   (() => repository.PostAsync("reports/GetSalesDataByTime/", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumbers = storeNumbers }),
                   () => new SalesByTimeModelTransformer());
        }

        public async Task<SalesByOrderTypePresentationModel> GetSalesByOrdTypeAsync(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers)
        {
            return await DataService.WebService.GetTransformedModel<SalesByOrderTypeModel, SalesByOrderTypePresentationModel, SalesByOrderTypeModelTransformer>
                   (() => repository.PostAsync("reports/GetSalesByOrdType/", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumbers = storeNumbers }),
                   () => new SalesByOrderTypeModelTransformer());
        }

        public async Task<SalesByDayPartPresentationModel> GetSalesByDayPartAsync(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers)
        {
            return await DataService.WebService.GetTransformedModel<SalesByDayPartModel, SalesByDayPartPresentationModel, SalesByDayPartModelTransformer>
                   (() => repository.PostAsync("reports/GetSalesDataByDayPart", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumbers = storeNumbers }),
                   () => new SalesByDayPartModelTransformer());
        }

        public async Task<SalesByCategoryPresentationModel> GetSalesByCategoryAsync(DateTime startDate, DateTime endDate, List<IntegerTableTypes> storeNumbers)
        {
            return await DataService.WebService.GetTransformedModel<SalesByCategoryModel, SalesByCategoryPresentationModel, SalesByCategoryModelTransformer>
                   (() => repository.PostAsync("reports/GetSalesByCategory", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumbers = storeNumbers }),
                   () => new SalesByCategoryModelTransformer());
        }

        /// <summary>
        /// Takes a single store number, sent as a plain integer, rather than a list of stores.
        /// </summary>
        public async Task<PayrollSummaryPresentationModel> GetPayrollSummaryAsync(DateTime startDate, DateTime endDate, int storeNumber)
        {
            return await DataService.WebService.GetTransformedModel<PayrollSummaryModel, PayrollSummaryPresentationModel, PayrollSummaryModelTransformer>
               (() => repository.PostAsync("mobile/GetPayrollSummary/", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumber = storeNumber }),
               () => new PayrollSummaryModelTransformer());
        }

        public async Task<PayrollDetailsPresentationModel> GetPayrollDetailsAsync(DateTime startDate, DateTime endDate, int storeNumber)
        {
            return await DataService.WebService.GetTransformedModel<PayrollDetailsModel, PayrollDetailsPresentationModel, PayrollDetailsModelTransformer>
               (() => repository.PostAsync("mobile/GetPayrollDetails/", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumber = storeNumber }),
               () => new PayrollDetailsModelTransformer());
        }

        /// <summary>
        /// This overload sends no amount field at all, so neither a minimum nor a maximum order
        /// amount is applied in the request.
        /// </summary>
        public async Task<OrderPresentationModel> GetOrderInfoAsync(int storeNumber, DateTime startDate, DateTime endDate, OrdInfoType ordInfoType)
        {
            return await DataService.WebService.GetTransformedModel<OrderModel, OrderPresentationModel, OrderModelTransformer>
               (() => repository.PostAsync("mobile/GetOrdInfo", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumber = storeNumber, OrdInfoType = ordInfoType }),
               () => new OrderModelTransformer());
        }

        /// <summary>
        /// Same branching as GetMobileSalesDataAsync: ordMax picks whether ordAmt is sent as
        /// OrdMaxAmt or OrdMinAmt. Everything else matches the four-argument overload.
        /// </summary>
        public async Task<OrderPresentationModel> GetOrderInfoAsync(int storeNumber, DateTime startDate, DateTime endDate, OrdInfoType ordInfoType, decimal ordAmt, bool ordMax)
        {
            if (ordMax)
            {
                return await DataService.WebService.GetTransformedModel<OrderModel, OrderPresentationModel, OrderModelTransformer>
                        (() => repository.PostAsync("mobile/GetOrdInfo", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumber = storeNumber, OrdInfoType = ordInfoType, OrdMaxAmt = ordAmt }),
                        () => new OrderModelTransformer());
            }
            return await DataService.WebService.GetTransformedModel<OrderModel, OrderPresentationModel, OrderModelTransformer>
                    (() => repository.PostAsync("mobile/GetOrdInfo", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumber = storeNumber, OrdInfoType = ordInfoType, OrdMinAmt = ordAmt }),
                    () => new OrderModelTransformer());
        }

        /// <summary>
        /// ordReqType is passed through as a free-form string; nothing here checks its value.
        /// </summary>
        public async Task<OrderPresentationModel> GetOrderInfoByDayPartAsync(int storeNumber, DateTime startDate, DateTime endDate, string ordReqType)
        {
            return await DataService.WebService.GetTransformedModel<OrderModel, OrderPresentationModel, OrderModelTransformer>
               (() => repository.PostAsync("mobile/GetOrdInfoByDayPart", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumber = storeNumber, OrdReqType = ordReqType }),
               () => new OrderModelTransformer());
        }

        public async Task<OrderPresentationModel> GetOrderInfoByOrderTypeAsync(int storeNumber, DateTime startDate, DateTime endDate, string ordReqType)
        {
            return await DataService.WebService.GetTransformedModel<OrderModel, OrderPresentationModel, OrderModelTransformer>
               (() => repository.PostAsync("mobile/GetOrdInfoByOrdType", new { StartDate = FormatDate(startDate), EndDate = FormatDate(endDate), StoreNumber = storeNumber, OrdReqType = ordReqType }),
               () => new OrderModelTransformer());
        }

        /// <summary>
        /// Identifies one order by store, order number and business date. The date is reduced to a
        /// day string, so two DateTime values on the same day give the same request.
        /// </summary>
        public async Task<OrderDetailsPresentationModel> GetOrderDetailsAsync(int storeNumber, int orderNumber, DateTime bizDate)
        {
            return await DataService.WebService.GetTransformedModel<OrderDetailsModel, OrderDetailsPresentationModel, OrderDetailsModelTransformer>
               (() => repository.PostAsync("mobile/GetOrderDetails", new { StoreNumber = storeNumber, OrderNumber = orderNumber, BizDate = FormatDate(bizDate) }),
               () => new OrderDetailsModelTransformer());
        }

        /// <summary>
        /// Returns the raw InventoryModel without a transformer.
        /// </summary>
        public async Task<InventoryModel> GetInventoryItemsAsync(int storeNumber, int countId, DateTime bizDate)
        {
            return await DataService.WebService.GetModel<InventoryModel>
               (() => repository.PostAsync("inventory/GetInventItems", new { StoreNumber = storeNumber, CountID = countId, BizDate = FormatDate(bizDate) }));
        }

        /// <summary>
        /// Posts the whole list in a single request along with the IsWeekEnd flag. The
        /// SyncRecordsModel result comes straight from GetModel.
        /// </summary>
        public async Task<SyncRecordsModel> SaveInventoryItemsAsync(List<InventoryCountType> inventoryCountTypeList, bool isWeekEnd)
        {
            return await DataService.WebService.GetModel<SyncRecordsModel>
               (() => repository.PostAsync("inventory/SaveInventCounts", new { InventoryCountTypeList = inventoryCountTypeList, IsWeekEnd = isWeekEnd }));
        }

        /// <summary>
        /// type is sent unchanged as an integer; this method gives it no meaning and applies no
        /// range check.
        /// </summary>
        public async Task<TopBottomNetSalesAndLaborPresentationModel> GetTopNetSalesLaborAsync(int type, DateTime startDate, DateTime endDate)
        {
            return await DataService.WebService.GetTransformedModel<TopBottomNetSalesAndLaborModel, TopBottomNetSalesAndLaborPresentationModel, TopBottomNetSalesAndLaborModelTransformer>
               (() => repository.PostAsync("reports/GetTopNetSalesLabor", new { Type = type, StartDate = FormatDate(startDate), EndDate = FormatDate(endDate) }),
               () => new TopBottomNetSalesAndLaborModelTransformer());
        }

        /// <summary>
        /// Sends the caller's GetMailsReq object as the body, so every field is posted, including
        /// any left at its default.
        /// </summary>
        public async Task<MessagesPresentationModel> GetMailAsync(GetMailsReq mailReq)
        {
            return await DataService.WebService.GetTransformedModel<MessagesModel, MessagesPresentationModel, MessagesModelTransformer>
               (() => repository.PostAsync("employee/GetMails", mailReq),
               () => new MessagesModelTransformer());
        }

        /// <summary>
        /// Posts the type code and the list of wrapped integers, and returns the deserialized
        /// contacts model untransformed.
        /// </summary>
        public async Task<MessagesContactsModel> GetRowTypes(int type, List<IntegerTableTypes> intTypeTable)
        {
            return await DataService.WebService.GetModel<MessagesContactsModel>
               (() => repository.PostAsync("employee/GetRowTypes", new { Type = type, IntTypeTable = intTypeTable }));
        }

        /// <summary>
        /// SendTime is sent as a raw DateTime, not through FormatDate, so its time component is
        /// kept. Its text form depends on how the repository serializes the body.
        /// </summary>
        public async Task<MessageDetailsPresentationModel> GetMailDetailsAsync(string email, DateTime sendTime)
        {
            return await DataService.WebService.GetTransformedModel<MessageDetailsModel, MessageDetailsPresentationModel, MessageDetailsModelTransformer>
               (() => repository.PostAsync("employee/GetMailDetails", new { Email = email, SendTime = sendTime }),
               () => new MessageDetailsModelTransformer());
        }

        /// <summary>
        /// Shared request shape for the mail calls. Some callers fill only EntID, and the other
        /// fields then go out as 0, null or DateTime.MinValue.
        /// </summary>
        public class GetMailsReq
        {
            public int EntID { get;set;}
            public string Email { get; set; }
            public int CurrentPage { get; set; }
            public int PageSize { get; set; }
            public int TotalRecords { get; set; }
            public DateTime SendTime { get; set; }
            public int UnReadMails { get;set;}
        }

        /// <summary>
        /// Body for InsertEmployeeMailAsync, pairing the mail with the rows from
        /// MessagesContactsModel.RowType and a boolean Type flag.
        /// </summary>
        public class InsertEmpMailReq
        {
            public MessageDetailsModel.EmployeeMailType Mail {get;set;}
            public List<MessagesContactsModel.RowType> Rows { get; set; }
            public bool Type { get; set; }
        }

        /// <summary>
        /// The caller's request object is posted as is. The reply is read as a SyncRecordsModel.
        /// </summary>
        public async Task<SyncRecordsModel> InsertEmployeeMailAsync(InsertEmpMailReq mailReq)
        {
            return await DataService.WebService.GetModel<SyncRecordsModel>
               (() => repository.PostAsync("employee/InsertEmployeeMail", mailReq));
        }

        /// <summary>
        /// Same request and transformer types as GetMailAsync, but a different endpoint.
        /// </summary>
        public async Task<MessagesPresentationModel> GetInboxMailsAsync(GetMailsReq mailReq)
        {
            return await DataService.WebService.GetTransformedModel<MessagesModel, MessagesPresentationModel, MessagesModelTransformer>
               (() => repository.PostAsync("employee/GetInboxMails", mailReq),
               () => new MessagesModelTransformer());
        }

        /// <summary>
        /// Uses the mail-details transformer with a GetMailsReq body, unlike GetMailDetailsAsync,
        /// which sends an email and time pair.
        /// </summary>
        public async Task<MessageDetailsPresentationModel> GetInboxMailDetailsAsync(GetMailsReq mailReq)
        {
            return await DataService.WebService.GetTransformedModel<MessageDetailsModel, MessageDetailsPresentationModel, MessageDetailsModelTransformer>
               (() => repository.PostAsync("employee/GetInboxMailDetails", mailReq),
               () => new MessageDetailsModelTransformer());
        }

        public async Task<NoDataModel> DeleteMailByIDAsync(int entId)
        {
            // A fresh request is built so that only EntID carries a value. Every other GetMailsReq
            // field is still sent, at its default.
            GetMailsReq mailReq = new GetMailsReq();
            mailReq.EntID = entId;
            return await DataService.WebService.GetModel<NoDataModel>
               (() => repository.PostAsync("employee/DeleteMailByID", mailReq));
        }

        public async Task<NoDataModel> MarkEmailAsReadAsync(int entId)
        {
            // Same construction as DeleteMailByIDAsync, differing only in the endpoint called.
            GetMailsReq mailReq = new GetMailsReq();
            mailReq.EntID = entId;
            return await DataService.WebService.GetModel<NoDataModel>
               (() => repository.PostAsync("employee/MarkEmailAsRead", mailReq));
        }

        public async Task<MessagesModel> GetUnreadMailsAsync()
        {
            // No body is posted. The result is the wire MessagesModel, not the presentation model
            // that GetMailAsync returns.
            return await DataService.WebService.GetModel<MessagesModel>
               (() => repository.PostAsync("employee/GetUnReadMails"));
        }

        public async Task<DeliveryDriverRsp> GetDriversAsync(DeliveryDriverReq deliveryDriverReq)
        {
            // The request and response types come from the Req and Rsp model namespaces, and the
            // request is passed through untouched.
            return await DataService.WebService.GetModel<DeliveryDriverRsp>
               (() => repository.PostAsync("delivery/GetDeliveryDrivers", deliveryDriverReq));
        }

        /// <summary>
        /// Pure pass-through to the repository; no request is made here.
        /// </summary>
        public string GetHeaderSignature(string timeStamp, string url)
        {
            return repository.GetHeaderSignature(timeStamp, url);
        }

        /// <summary>
        /// Also a pass-through, handing the given signature string to the repository.
        /// </summary>
        public string GetHeaderSignatureHash(string signature)
        {
            return repository.GetHeaderSignatureHash(signature);
        }

        /// <summary>
        /// Produces a zero-padded two-digit month, two-digit day and four-digit year, joined by
        /// literal hyphens. Hours, minutes and seconds are discarded, so any time of day on the
        /// same date yields the same string.
        /// </summary>
        private string FormatDate(DateTime date)
        {
            return date.ToString("MM-dd-yyyy");
        }
    }
}
