namespace Enterprise.Models
{
    using System.Collections.Generic;
    using DataService;

    /// <summary>
    /// Models the data from the login process
    /// </summary>
    public class LoginModel : IModel, BaseModel
    {
        #region LoginModel Methods

        /// <summary>
        /// Name of the logged-in customer, taken from the login response.
        /// </summary>
        public class Customer
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
        }

        /// <summary>
        /// Stores, StoreInfoModel
        /// </summary>
        public class StoreInfoModel
        {
            /// <summary>
            /// Gets or sets the ID.
            /// </summary>
            /// <value>The I.</value>
            public int ID { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the config.
            /// </summary>
            /// <value>The config.</value>
            public StoreConfig Config { get; set; }

            /// <summary>
            /// Gets or sets the timeout.
            /// </summary>
            /// <value>The timeout.</value>
            public int InvCntTimeout { get; set; }

            /// <summary>
            /// Gets or sets the status.
            /// </summary>
            /// <value>The status.</value>
            public int Status { get; set; }

            /// <summary>
            /// Gets or sets the licenses.
            /// </summary>
            /// <value>The licenses.</value>
            public List<int> Licenses { get; set; }
        }

        /// <summary>
        /// StoreConfig object in the StoreInfoModel
        /// </summary>
        public class StoreConfig
        {
            /// <summary>
            /// Gets or sets the store identifier.
            /// </summary>
            /// <value>The store identifier.</value>
            public int StoreID { get; set; }

            /// <summary>
            /// Gets or sets the start day of the week.
            /// </summary>
            /// <value>The start day of the week.</value>
            public int WeekStartDay { get; set; }

            /// <summary>
            /// Gets or sets the invent counts.
            /// </summary>
            /// <value>The invent counts.</value>
            public Dictionary<int, string> InventCounts { get; set; }
        }

        /// <summary>
        /// Config.
        /// </summary>
        public class ConfigObj
        {
            /// <summary>
            /// Gets or sets the ALLO w_ DELI v_ STATS value.
            /// </summary>
            /// <value>The AL ALO w_ DELI v_ STATS.</value>
            public string ALLOW_DELIV_STATS { get; set; }

            /// <summary>
            /// Gets or sets the ALLO w_ DRIVE r_ MAP value.
            /// </summary>
            /// <value>The AL ALO w_ DRIVE r_ MAP.</value>
            public string ALLOW_DRIVER_MAP { get; set; }

            /// <summary>
            /// Gets or sets the M_ SHO w_ GROUPS value.
            /// </summary>
            /// <value>The M SHO w_ GROUPS.</value>
            public string M_SHOW_GROUPS { get; set; }

            /// <summary>
            /// Gets or sets the custome r_ COUPO n_ USAGE_ REPOR t value.
            /// </summary>
            /// <value>The customer COUPO n_ USAGE REPOR t.</value>
            public string CUSTOMER_COUPON_USAGE_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the EM p_ SALE s_ B y_ L t_ REPOR t value.
            /// </summary>
            /// <value>The EM p_ SALE s_ B y_ L t_ REPOR t.</value>
            public string EMP_SALES_BY_LT_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the EM p_ SALE s_ B y_ O t_ REPOR t value.
            /// </summary>
            /// <value>The EM p_ SALE s_ B y_ O t_ REPOR t.</value>
            public string EMP_SALES_BY_OT_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the FUL l_ TIM e_ EM p_ HRS_ REPOR t value.
            /// </summary>
            /// <value>The FUL l_ TIM e_ EM p_ HRS_ REPOR t.</value>
            public string FULLTIME_EMP_HRS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the MEN u_ MI x_ B y_ ITE m_ SIZ e_ REPOR t value.
            /// </summary>
            /// <value>The MEN u_ MI x_ B y_ ITE m_ SIZ e_ REPOR t.</value>
            public string MENU_MIX_BY_ITEM_SIZE_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the NO n_ TAXABL e_ SALES_ REPOR t value.
            /// </summary>
            /// <value>The NO n_ TAXABL e_ SALES_ REPOR t.</value>
            public string NON_TAXABLE_SALES_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the PAYRO l_ DETAI l_ REPOR t value.
            /// </summary>
            /// <value>The PAYRO l_ DETAI l_ REPOR t.</value>
            public string PAYROLL_DETAIL_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the PAYRO l_ SUMMAR y_ REPOR t value.
            /// </summary>
            /// <value>The PAYRO l_ SUMMAR y_ REPOR t.</value>
            public string PAYROLL_SUMMARY_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the PUNC h_ I n_ TIM e_ RECORD s_ REPOR t value.
            /// </summary>
            /// <value>The PUNC h_ I n_ TIM e_ RECORD s_ REPOR t.</value>
            public string PUNCH_IN_TIME_RECORDS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the SALE s_ B y_ EM p_ REPOR t value.
            /// </summary>
            /// <value>The SALE s_ B y_ EM p_ REPOR t.</value>
            public string SALES_BY_EMP_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the TIMECLOC k_ EDI t_ REPOR t value.
            /// </summary>
            /// <value>The TIMECLOC k_ EDI t_ REPOR t.</value>
            public string TIMECLOCK_EDIT_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the CA n_ AD d_ STOR e_ value.
            /// </summary>
            /// <value>The CA n_ AD d_ STOR e_.</value>
            public string CAN_ADD_STORE { get; set; }

            /// <summary>
            /// Gets or sets the ALLO w_ H c_ FRANCHIS e_ value.
            /// </summary>
            /// <value>The AL ALO w_ H c_ FRANCHIS e_.</value>
            public string ALLOW_HC_FRANCHISE { get; set; }

            /// <summary>
            /// Gets or sets the EN a_ HC value.
            /// </summary>
            /// <value>The EN a_ HC.</value>
            public string ENABLE_HC { get; set; }
            /// <summary>
            /// Gets or sets the CAS h_ DRAWE r_ DETAILS_ REPOR t value.
            /// </summary>
            /// <value>The CAS h_ DRAWE r_ DETAILS_ REPOR t.</value>
            public string CASH_DRAWER_DETAILS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the CLOS e_ DA y_ STATU s_ REPOR t value.
            /// </summary>
            /// <value>The CLOS e_ DA y_ STATU s_ REPOR t.</value>
            public string CLOSE_DAY_STATUS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the H c_ CUSTOME r_ ORDER s_ REPOR t value.
            /// </summary>
            /// <value>The H c_ CUSTOME r_ ORDER s_ REPOR t.</value>
            public string HC_CUSTOMER_ORDERS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the H c_ CUSTOME r_ POINT s_ REPOR t value.
            /// </summary>
            /// <value>The H c_ CUSTOME r_ POINT s_ REPOR t.</value>
            public string HC_CUSTOMER_POINTS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the H c_ CUSTOME r_ REWARD s_ REPOR t value.
            /// </summary>
            /// <value>The H c_ CUSTOME r_ REWARD s_ REPOR t.</value>
            public string HC_CUSTOMER_REWARDS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the H c_ NE w_ CUSTOMER s_ REPOR t value.
            /// </summary>
            /// <value>The H c_ NE w_ CUSTOMER s_ REPOR t.</value>
            public string HC_NEW_CUSTOMERS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the LAB o_ B y_ HOU r value.
            /// </summary>
            /// <value>The LAB o_ B y_ HOU r.</value>
            public string LABOR_BY_HOUR { get; set; }

            /// <summary>
            /// Gets or sets the ADJUSTMEN t_ SUMMAR y_ REPOR t value.
            /// </summary>
            /// <value>The ADJUSTMEN t_ SUMMAR y_ REPOR t.</value>
            public string ADJUSTMENT_SUMMARY_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the BOTTO m_ STORE s_ REPOR t value.
            /// </summary>
            /// <value>The BOTTO m_ STORE s_ REPOR t.</value>
            public string BOTTOM_STORES_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the DAL y_ PERFORMANC e_ REPOR t value.
            /// </summary>
            /// <value>The DAL y_ PERFORMANC e_ REPOR t.</value>
            public string DAILY_PERFORMANCE_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the DAYPAR t_ TREND s_ REPOR t value.
            /// </summary>
            /// <value>The DAYPAR t_ TREND s_ REPOR t.</value>
            public string DAYPART_TRENDS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the GUES t_ COUN t_ TREND s_ REPOR t value.
            /// </summary>
            /// <value>The GUES t_ COUN t_ TREND s_ REPOR t.</value>
            public string GUEST_COUNT_TRENDS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the ROYALT y_ REPOR t value.
            /// </summary>
            /// <value>The ROYALT y_ REPOR t.</value>
            public string ROYALTY_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the SALE s_ B y_ TIM e_ REPOR t value.
            /// </summary>
            /// <value>The SALE s_ B y_ TIM e_ REPOR t.</value>
            public string SALES_BY_TIME_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the STOR e_ PERFORMANC e_ REPOR t value.
            /// </summary>
            /// <value>The STOR e_ PERFORMANC e_ REPOR t.</value>
            public string STORE_PERFORMANCE_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the SALE s_ COMPARISO n_ REPOR t value.
            /// </summary>
            /// <value>The SALE s_ COMPARISO n_ REPOR t.</value>
            public string SALES_COMPARISON_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the TO p_ COUPON s_ REPOR t value.
            /// </summary>
            /// <value>The TO p_ COUPON s_ REPOR t.</value>
            public string TOP_COUPONS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the TO p_ STORE s_ REPOR t value.
            /// </summary>
            /// <value>The TO p_ STORE s_ REPOR t.</value>
            public string TOP_STORES_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the WEEKLY summary REPOR t value.
            /// </summary>
            /// <value>The WEEKLY summary REPOR t.</value>
            public string WEEKLY_SUMMARY_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ ad d_ user value.
            /// </summary>
            /// <value>The ca n_ ad d_ user.</value>
            public string CAN_ADD_USER { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ edi t_ user value.
            /// </summary>
            /// <value>The ca n_ edi t_ user.</value>
            public string CAN_EDIT_USER { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ delet e_ user value.
            /// </summary>
            /// <value>The ca n_ delet e_ user.</value>
            public string CAN_DELETE_USER { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ edi t_ stor e_ value.
            /// </summary>
            /// <value>The ca n_ edi t_ stor e_.</value>
            public string CAN_EDIT_STORE { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ delet e_ stor e_ value.
            /// </summary>
            /// <value>The ca n_ delet e_ stor e_.</value>
            public string CAN_DELETE_STORE { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ ad d_ grou p_ value.
            /// </summary>
            /// <value>The ca n_ ad d_ grou p_.</value>
            public string CAN_ADD_GROUP { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ edi t_ grou p_ value.
            /// </summary>
            /// <value>The ca n_ edi t_ grou p_.</value>
            public string CAN_EDIT_GROUP { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ delet e_ grou p_ value.
            /// </summary>
            /// <value>The ca n_ delet e_ grou p_.</value>
            public string CAN_DELETE_GROUP { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ ad d_ comp value.
            /// </summary>
            /// <value>The ca n_ ad d_ comp.</value>
            public string CAN_ADD_COMP { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ edi t_ comp value.
            /// </summary>
            /// <value>The ca n_ edi t_ comp.</value>
            public string CAN_EDIT_COMP { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ delet e_ comp value.
            /// </summary>
            /// <value>The ca n_ delet e_ comp.</value>
            public string CAN_DELETE_COMP { get; set; }

            /// <summary>
            /// Gets or sets the ADJUSTMEN t_ DETAI l_ REPOR t value.
            /// </summary>
            /// <value>The ADJUSTMEN t_ DETAI l_ REPOR t.</value>
            public string ADJUSTMENT_DETAIL_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the AL LOW_ MONTHL y_ SALES value.
            /// </summary>
            /// <value>The AL LOW_ MONTHL y_ SALES.</value>
            public string ALLOW_MONTHLY_SALES { get; set; }

            /// <summary>
            /// Gets or sets the AL LOW_ SU m_ DATA value.
            /// </summary>
            /// <value>The AL LOW_ SU m_ DATA.</value>
            public string ALLOW_SUM_DATA { get; set; }

            /// <summary>
            /// Gets or sets the AL LOW_ SALE s_ GRID value.
            /// </summary>
            /// <value>The AL LOW_ SALE s_ GRID.</value>
            public string ALLOW_SALES_GRID { get; set; }

            /// <summary>
            /// Gets or sets the ROYALT y_ SALE s_ REPOR t value.
            /// </summary>
            /// <value>The ROYALT y_ SALE s_ REPOR t.</value>
            public string ROYALTY_SALES_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the ONLIN e_ V s_ STOR e_ ORDER s_ REPOR t value.
            /// </summary>
            /// <value>The ONLIN e_ V s_ STOR e_ ORDER s_ REPOR t.</value>
            public string ONLINE_VS_STORE_ORDERS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the DELIVER y_ OU t_ THE_ DOO r_ TIM e_ REPOR t value.
            /// </summary>
            /// <value>The DELIVER y_ OU t_ THE_ DOO r_ TIM e_ REPOR t.</value>
            public string DELIVERY_OUT_THE_DOOR_TIME_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the SALE s_ B y_ CREDI t_ CAR d_ REPOR t value.
            /// </summary>
            /// <value>The SALE s_ B y_ CREDI t_ CAR d_ REPOR t.</value>
            public string SALES_BY_CREDIT_CARD_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the WEEKL y_ COMPARISO n_ REPOR t value.
            /// </summary>
            /// <value>The WEEKL y_ COMPARISO n_ REPOR t.</value>
            public string WEEKLY_COMPARISON_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the MEN u_ MI x_ REPOR t value.
            /// </summary>
            /// <value>The MEN u_ MI x_ REPOR t.</value>
            public string MENU_MIX_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the TO p_ PRODUCT s_ REPOR t value.
            /// </summary>
            /// <value>The TO p_ PRODUCT s_ REPOR t.</value>
            public string TOP_PRODUCTS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ pul l_ data value.
            /// </summary>
            /// <value>The ca n_ pul l_ data.</value>
            public string CAN_PULL_DATA { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ schedule value.
            /// </summary>
            /// <value>The ca n_ schedule.</value>
            public string CAN_SCHEDULE { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ edi t_ schedule value.
            /// </summary>
            /// <value>The ca n_ edi t_ schedule.</value>
            public string CAN_EDIT_SCHEDULE { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ de l_ schedule value.
            /// </summary>
            /// <value>The ca n_ de l_ schedule.</value>
            public string CAN_DEL_SCHEDULE { get; set; }

            /// <summary>
            /// Gets or sets the M_ SHO w_ LABO r value.
            /// </summary>
            /// <value>The M SHO w_ LABO r.</value>
            public string M_SHOW_LABOR { get; set; }

            /// <summary>
            /// Gets or sets the M_ SHO w_ LABORPC t value.
            /// </summary>
            /// <value>The M SHO w_ LABORPC t.</value>
            public string M_SHOW_LABORPCT { get; set; }

            /// <summary>
            /// Gets or sets the M_ WEATHE r_ ICO n value.
            /// </summary>
            /// <value>The M WEATHE r_ ICO n.</value>
            public string M_WEATHER_ICON{ get; set; }

            /// <summary>
            /// Gets or sets the WEEKL y_ TENDER s_ REPOR t value.
            /// </summary>
            /// <value>The WEEKL y_ TENDER s_ REPOR t.</value>
            public string WEEKLY_TENDERS_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the SALE s_ COUN t_ REPOR t value.
            /// </summary>
            /// <value>The SALE s_ COUN t_ REPOR t.</value>
            public string SALES_COUNT_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the MEN u_ MI x_ B y_ STOR e_ REPOR t value.
            /// </summary>
            /// <value>The MEN u_ MI x_ B y_ STOR e_ REPOR t.</value>
            public string MENU_MIX_BY_STORE_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the WEEKL y_ LABO r_ COS t_ REPOR t value.
            /// </summary>
            /// <value>The WEEKL y_ LABO r_ COS t_ REPOR t.</value>
            public string WEEKLY_LABOR_COST_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the PRODUC t_ MI x_ REPOR t value.
            /// </summary>
            /// <value>The PRODUC t_ MI x_ REPOR t.</value>
            public string PRODUCT_MIX_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the DRIV e_ TH ru_ BY_ CASHIE r value.
            /// </summary>
            /// <value>The DRIV e_ TH ru_ BY_ CASHIE r.</value>
            public string DRIVE_THRU_BY_CASHIER { get; set; }

            /// <summary>
            /// Gets or sets the DRIVE r_ PERFORMANC e_ REPOR t value.
            /// </summary>
            /// <value>The DRIVE r_ PERFORMANC e_ REPOR t.</value>
            public string DRIVER_PERFORMANCE_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the DRIVE r_ PERFORMANC e_ DETAI l_ REPOR t value.
            /// </summary>
            /// <value>The DRIVE r_ PERFORMANC e_ DETAI l_ REPOR t.</value>
            public string DRIVER_PERFORMANCE_DETAIL_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the CREDI t_ CAR d_ DETAI l_ REPOR t value.
            /// </summary>
            /// <value>The CREDI t_ CAR d_ DETAI l_ REPOR t.</value>
            public string CREDIT_CARD_DETAIL_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the SALE s_ B y_ CATEGOR y value.
            /// </summary>
            /// <value>The SALE s_ B y_ CATEGOR y.</value>
            public string SALES_BY_CATEGORY { get; set; }

            /// <summary>
            /// Gets or sets the SALE s_ ADJ_ B y_ CATEGOR y_ REPOR t value.
            /// </summary>
            /// <value>The SALE s_ ADJ_ B y_ CATEGOR y_ REPOR t.</value>
            public string SALES_ADJ_BY_CATEGORY_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the SHO w_ PAYRAT e_ value.
            /// </summary>
            /// <value>The SHO w_ PAYRAT e_.</value>
            public string SHOW_PAYRATE { get; set; }

            /// <summary>
            /// Gets or sets the EM p_ SAL s_ PER f_ REPOR t_value.
            /// </summary>
            /// <value>The EM p_ SAL s_ PER f_ REPOR t_value.</value>
            public string EMP_SALES_PERF_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the TA x_ B y_ TYP e_ REPOR t value.
            /// </summary>
            /// <value>The TA x_ B y_ TYP e_ REPOR t.</value>
            public string TAX_BY_TYPE_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ edi t_ cp n_ value.
            /// </summary>
            /// <value>The ca n_ edi t_ cp n_.</value>
            public string CAN_EDIT_CPNS { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ de l_ cp n_ value.
            /// </summary>
            /// <value>The ca n_ de l_ cp n_.</value>
            public string CAN_DEL_CPNS { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ edi t_ in v_ value.
            /// </summary>
            /// <value>The ca n_ edi t_ in v_.</value>
            public string CAN_EDIT_INV { get; set; }

            /// <summary>
            /// Gets or sets the ca n_ de l_ in v_ value.
            /// </summary>
            /// <value>The ca n_ de l_ in v_.</value>
            public string CAN_DEL_INV { get; set; }

            /// <summary>
            /// Gets or sets the e m p_ breakty p_ repor t value.
            /// </summary>
            /// <value>The e m p_ breakty p_ repor t.</value>
            public string EMP_BREAKTYPE_REPORT { get; set; }

            /// <summary>
            /// Gets or sets the e n a b l e_ drive r_ trackin g value.
            /// </summary>
            /// <value>The e n a b l e_ drive r_ trackin g.</value>
            public string ENABLE_DRIVER_TRACKER { get; set; }
        }
        #endregion

        #region LoginFields

        /// <summary>
        /// Gets or sets the customer object.
        /// </summary>
        /// <value>The customer object.</value>     
        public Customer CustomerObj { get; set; }

        /// <summary>
        /// Gets or sets the config.
        /// </summary>
        /// <value>The config.</value>
        public ConfigObj Config { get; set; }

        /// <summary>
        /// List of Stores for the Franchise.
        /// </summary>
        public List<StoreInfoModel> Stores { get; set; }

        /// <summary>
        /// Global Success/Fail flag.
        /// </summary>
        public bool Value { get; set; }

        /// <summary>
        /// Message to display.
        /// </summary>
        public string Message { get; set; }
        #endregion
    }
}
