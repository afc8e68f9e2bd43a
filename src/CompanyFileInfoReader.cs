/*
 * Supplies JSON strings and identifiers to a script layer through COM. CompanyFileInfoReader wraps
 * native exports that write a BSTR through a ref parameter. Each wrapper replaces the output with
 * a fixed failure JSON when the export returns false or throws, so callers get that text instead
 * of an exception. Address, BusinessInfo, Result and CompanyInfo are Newtonsoft shapes whose
 * JsonProperty names set the keys that getCompanyFileInfoJSON writes. PayrollSubscriptionInfo
 * keeps one ProxyToQb per instance and routes subscription lookups and command strings through it,
 * reporting failure as empty strings or false.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ManagedCommon.Utils;
using Realm = RealmMgmtManaged.Realm;
using ManagedCommon.Utils.Tracing;
using ManagedCommon.Utils.EncryptionAndBreakingChanges;


using Newtonsoft.Json;

namespace QBBizObjects.DataAccess
{
    /// <summary>
    /// The keys come from JsonProperty rather than the property names; for example, State is
    /// written as countrySubDivision and Country as region.
    /// </summary>
    public class Address
    {

        // business
        [JsonProperty("line1")]
        public String Address1 { get; set; }

        // business
        [JsonProperty("line2")]
        public String Address2 {get; set;}

        // business
        [JsonProperty("city")]
        public String City { get; set; }

        // business
        [JsonProperty("countrySubDivision")]
        public String State { get; set; }

        // business
        [JsonProperty("postalCode")]
        public String Zip { get; set; }

        // business
        [JsonProperty("region")]
        public String Country { get; set; }

    }

    public class BusinessInfo
    {
        // business
        [JsonProperty("businessLegalName")]
        public String Name { get; set; }

        // business
        [JsonProperty("phone")]
        public String Phone { get; set; }

        // business
        [JsonProperty("fax")]
        public String Fax { get; set; }

        // business
        [JsonProperty("business1Address")]
        public Address  BusinessAddress { get; set; }

        // business
        [JsonProperty("email")]
        public String EMail { get; set; }

        [JsonProperty("industryName")]
        public String IndustryName { get; set; }

        [JsonProperty("industryCategory")]
        public String IndustryCategory { get; set; }

        [JsonProperty("businessType")]
        public String BusinessType { get; set; }

        public BusinessInfo() {
        }
    }

    /// <summary>
    /// The constructor defaults, "0" and "Failed", match DefaultErrorResponse, so a fresh Result
    /// serializes to the same status and message as the error body.
    /// </summary>
    public class Result {
        [JsonProperty("status")]
        public String Status { get; set; }

        [JsonProperty("message")]
        public String Message { get; set; }

        public Result() {
            Status = "0";
            Message = "Failed";
        }
    }

    /// <summary>
    /// Newtonsoft serializes public fields as well as properties, so these two fields appear under
    /// the keys result and businessInfo.
    /// </summary>
    public class CompanyInfo {
        [JsonProperty("result")]
        public Result Result;

        [JsonProperty("businessInfo")]
        public BusinessInfo businessInfo;
    }

    /// <summary>
    /// Class to provide data to JS layer
    /// </summary>
    [ComVisible(true)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class CompanyFileInfoReader
    {
        /// <summary>
        /// With no MarshalAs on the return, the result is read as a four-byte Win32 BOOL, while the
        /// two imports below read a single byte. The ref BSTR lets native code hand back a new
        /// string, which the marshaler converts and frees.
        /// </summary>
        [DllImport("FeaturesBridge.DLL")]
        public static extern bool GetFactsForFundingSupport
        (
            [MarshalAs(UnmanagedType.BStr)]ref String retCustomerId
        );

        [DllImport("FeaturesBridge.DLL")]
        [return:MarshalAs(UnmanagedType.I1)]
        public static extern bool GetLoanEligibilityDetails
        (
            [MarshalAs(UnmanagedType.BStr)]ref String retEligibilityDetails
        );

        /// <summary>
        /// The input goes in as a BSTR, and the result comes back through the ref BSTR.
        /// </summary>
        [DllImport("FeaturesBridge.DLL")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GetPPPForgivenessFTEDetails
        (
            [MarshalAs(UnmanagedType.BStr)] string parameter, 
            [MarshalAs(UnmanagedType.BStr)]  ref string retPPPForgivenessFTEDetail
        );

        /// <summary>
        /// The failure body that each JSON wrapper here returns when its native call reports false
        /// or throws.
        /// </summary>
        static string DefaultErrorResponse = "{\"status\":\"0\",\"message\":\"Failed\"}";
        /// <summary>
        /// For example, if the export returns false, responseFTE becomes
        /// {"status":"0","message":"Failed"} whatever the native side wrote. A missing DLL raises
        /// an exception, which the catch turns into the same body.
        /// </summary>
        public string getPPPForgivenessDataJSON(string parameter)
        {
            
            string responseFTE = "";
            TraceMessage.Info("Received request to get PPP Forgiveness FTE details");
            try
            {
                if(!GetPPPForgivenessFTEDetails(parameter, ref responseFTE))
                {
                    responseFTE = DefaultErrorResponse;
                }
            }
            catch(Exception ex)
            {
                TraceMessage.Error($"Exception occured in getPPPForgivenessDataJSON. Ex ={ex.ToString()}");
                responseFTE = DefaultErrorResponse;
            }
            return responseFTE;
        }

        public string getPaycheckProtectionDataJSON()
        {
            String responseEligibility = "";
            TraceMessage.Info("Received request to get loan eligibility details");
            try
            {
                if (!GetLoanEligibilityDetails(ref responseEligibility))
                {
                    responseEligibility = DefaultErrorResponse;
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error($"Exception occured in getLoanEligiblityDetailsJSON. Ex ={ex.ToString()}");
                responseEligibility = DefaultErrorResponse;
            }
            return responseEligibility;
        }

        public string getFactsForFundingJSON()
        {
            String response = "";
            TraceMessage.Info("Received request to get facts for funding");
            try
            {
                if (!GetFactsForFundingSupport(ref response))
                {
                    response = DefaultErrorResponse;
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Error("Exception occured in getFactsForFundingJSON. Ex =" + ex.ToString());
                response = DefaultErrorResponse;
            }

            return response;
        }

        /// <summary>
        /// Every nested object is created empty, so the serializer writes all keys. The string
        /// values come out null, and result carries status "0" and message "Failed".
        /// DefaultErrorResponse is returned only if serialization throws.
        /// </summary>
        public String getCompanyFileInfoJSON()
        {
            String response = "{ }";
            TraceMessage.Info("Received request to get company info");
            CompanyInfo compInfo = new CompanyInfo();
            compInfo.businessInfo = new BusinessInfo();
            compInfo.businessInfo.BusinessAddress = new Address();
            compInfo.Result = new Result();
            try {
                response = JsonConvert.SerializeObject(compInfo, Newtonsoft.Json.Formatting.None);
            } catch (Exception ex) {
                TraceMessage.Error("Exception occured in getCompanyFileInfoJSON. Ex =" + ex.ToString());
                response = DefaultErrorResponse;
            }
            return response;
        }

        /// <summary>
        /// Each call creates a new ProxyToQb, and there is no catch, so a proxy exception reaches
        /// the COM caller. The log line leaves the EIN value out.
        /// </summary>
        public String getEIN()
        {
            String ein = string.Empty;
            ProxyToQb proxy = new ProxyToQb();
            ein = proxy.GetEIN();
            TraceMessage.Info("QB EIN found: ");
            return ein;
        }

        /// <summary>
        /// Uses the same per-call proxy as getEIN, but here the realm ID is written to the log.
        /// </summary>
        public String getQBCoreRealmID()
        {
            String realmID = string.Empty;
            ProxyToQb proxy = new ProxyToQb();
            realmID = proxy.GetIUSRealmId();
            TraceMessage.Info($"QB Core realm fetched RealmID={realmID}");
            return realmID;
        }
    }

    [ComVisible(true)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class PayrollSubscriptionInfo
    {
        public const string kTronURLProd = "https://payroll-onboard.example/app/payroll-onboard/onboard";
        public const string kTronULRE2E = "https://payroll-onboard-e2e.example/app/payroll-onboard/onboard";
        public const string kAuthIDProdKey = "qbn.authid";
        public const string kAuthIDE2EKey = "qbn.ptc.authid";

        /// <summary>
        /// The returned ANSI char pointer is converted to a managed string. getPSID calls this
        /// export directly rather than going through m_proxy.
        /// </summary>
        [DllImport("FeaturesBridge.DLL")]
        private static extern String GetPSID();
        private ProxyToQb m_proxy;

        public PayrollSubscriptionInfo()
        {
            m_proxy = new ProxyToQb();
        }

        public String getSubsNum()
        {
            String SubscriptionNum = string.Empty;
            
            if (null == m_proxy)
            {
                TraceMessage.Error("Couldn't initialize ProxyToQb");
                return SubscriptionNum;
            }

            SubscriptionNum = m_proxy.GetPayrollSubscriptionNum();

            // Logs only True or False for whether a number was found, never the number itself.
            TraceMessage.Info($"Payroll Subscription number found: {!string.IsNullOrEmpty(SubscriptionNum)} ");
            return SubscriptionNum;
        }

        public String getPSID()
        {
            String psid = string.Empty;

            if (null == m_proxy)
            {
                TraceMessage.Error("Couldn't initialize ProxyToQb");
                return psid;
            }

            // The null-proxy check above gates this call, even though the value comes from the
            // native export and not from m_proxy.
            psid = GetPSID();
            TraceMessage.Info($"Payroll Subscription ID fetched, psid={psid}");           

            return psid;
        }

        /// <summary>
        /// Null or empty input is rejected before the proxy is used. The method returns true only
        /// when ExecQBCommand succeeds, and only then are the parameters logged.
        /// </summary>
        public bool setServiceStatus(String parameters)
        {
            bool retVal = false;

            if (String.IsNullOrEmpty(parameters))
            {
                TraceMessage.Error("PayrollSubscriptionInfo::setServiceStatus Parameter is Empty");
                return retVal;
            }

            if (null == m_proxy)
            {
                TraceMessage.Error("PayrollSubscription::setServiceStatusInfo Couldn't initialize ProxyToQb");
                return retVal;
            }

            if (m_proxy.ExecQBCommand(parameters))
            {
                TraceMessage.Info($"QBCommand Params parameters={parameters}");
                TraceMessage.Info("Executed the QB Command");
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Follows the same flow as setServiceStatus, with both guards merged into one check and
        /// the parameters never logged.
        /// </summary>
        public bool setDDPinSignature(String parameters)
        {
            bool retVal = false;

            if (String.IsNullOrEmpty(parameters) || (null == m_proxy))
            {
                TraceMessage.Error("PayrollSubscriptionInfo::setDDPinSignature Parameter is Empty or Couldn't initialize ProxyToQb");
                return retVal;
            }

            if (m_proxy.ExecQBCommand(parameters))
            {
                TraceMessage.Info("PayrollSubscriptionInfo::setDDPinSignature Executed the QB Command");
                retVal = true;
            }

            return retVal;
        }
    }
}
