/*
 * Exposes to COM callers lookups about the signed-in user and company file, plus one preference
 * setter. CompanyFileUserInfo builds one ProxyToQb in its constructor and forwards every user
 * query to it, yielding an empty string or false when that field is null. CompanyFileAccountsInfo
 * passes a fixed filter to a native account query and returns its JSON unchanged.
 * CompanyFilePrefInfo hands a name and value straight to a native export, and no method depends on
 * another being called first.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ManagedCommon.Utils;
using ManagedCommon.Utils.Tracing;
using Microsoft.Win32;
using QBBizObjects;
using QBBizObjects.DataAccess;

namespace QBBizObjects.DataAccess
{
    /// <summary>
    /// The class-level security demand requires full trust from every caller on the stack before
    /// any member runs.
    /// </summary>
    [ComVisible(true)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class CompanyFileUserInfo
    {
        private ProxyToQb m_proxy;

        public CompanyFileUserInfo()
        {
            m_proxy = new ProxyToQb();
        }

        /// <summary>
        /// One proxy call fills both the name and the role through ref parameters, but only the
        /// name is returned and the role is discarded.
        /// </summary>
        public String getCurrentUserName()
        {
            String UserName = string.Empty;
            if (null == m_proxy)
            {
                TraceMessage.Error("Couldn't initialize ProxyToQb");
                return UserName;
            }

            String UserRole = string.Empty;
            m_proxy.GetUserDetails(ref UserName, ref UserRole);

            TraceMessage.Info($@"QB current user name=""{UserName}""");
            return UserName;
        }

        public bool isCurrentUserAdmin()
        {
            if (null == m_proxy)
            {
                TraceMessage.Error("Couldn't initialize ProxyToQb");
                return false;
            }

            return m_proxy.IsAdminUser();
        }

        /// <summary>
        /// The ID comes from GetIUSUserId and is returned, but the log line records only that a
        /// fetch happened, not the value.
        /// </summary>
        public String getSignedInUserPersonaID()
        {
            String PersonaID = string.Empty;
            if (null == m_proxy)
            {
                TraceMessage.Error("Couldn't initialize ProxyToQb");
                return PersonaID;
            }

            PersonaID = m_proxy.GetIUSUserId();

            TraceMessage.Info("QB SignedIn user Persona fetched, ID=");
            return PersonaID;
        }

        public bool userHasPaycheckCreatePermission()
        {
            bool bCanCreatePaycheck = false;
            if (null != m_proxy)
            {
                bCanCreatePaycheck = m_proxy.CanUserCreatePaychecks();
            }
            else
            {
                TraceMessage.Error("Couldn't initialize ProxyToQb");
            }

            return bCanCreatePaycheck;
        }

        /// <summary>
        /// Unlike the methods above, a null proxy here yields false without logging an error.
        /// </summary>
        public bool IsUserPartOfRealm()
        {
            bool bUserPartOfRealm = false;

            if (null != m_proxy)
            {
                bUserPartOfRealm = m_proxy.IsUserPartOfRealm();
            }

            return bUserPartOfRealm;
        }

        public bool IsUserMMAorCAofRealm()
        {
            bool bIsUserMMAorCAofRealm = false;

            if (null != m_proxy)
            {
                bIsUserMMAorCAofRealm = m_proxy.IsUserMMAorCAofRealm();
            }

            return bIsUserMMAorCAofRealm;
        }
    }

    [ComVisible(true)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class CompanyFileAccountsInfo
    {
        /// <summary>
        /// The fixed filter that getQBBankAccountNames sends on every call.
        /// </summary>
        String acctType = "0";
        public String getQBBankAccountNames()
        {
            String jsonStringOfAccounts = string.Empty;
            // The native text is logged in full and returned without parsing.
            jsonStringOfAccounts = FEATURESBRIDGE.GetAccountsAsJson(acctType);

            TraceMessage.Info("QB Account names list: " + jsonStringOfAccounts);

            return jsonStringOfAccounts;
        }
    }

    [ComVisible(true)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class CompanyFilePrefInfo
    {
        /// <summary>
        /// Both arguments are marshaled as null-terminated ANSI strings, and with no return value
        /// setQBDTPref cannot report failure.
        /// </summary>
        [DllImport("FeaturesBridge.DLL")]
        public static extern void SetCompanyPreferences_String(
            [MarshalAs(UnmanagedType.LPStr)]String prefName,
            [MarshalAs(UnmanagedType.LPStr)]String prefValue
        );

        public void setQBDTPref(String prefName, String prefValue)
        {
            SetCompanyPreferences_String(prefName, prefValue);
        }
    }
}
