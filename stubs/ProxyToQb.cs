// Stand-in for the host program's ProxyToQb: answers from the open company file, a text file
// whose path is in COMPANY_FILE, one Name=Value a line, the last line of a name winning.
using System;
using System.IO;

namespace ManagedCommon.Utils
{
    public class ProxyToQb
    {
        private static String CompanyFile()
        {
            String path = Environment.GetEnvironmentVariable("COMPANY_FILE");
            return (!String.IsNullOrEmpty(path) && File.Exists(path)) ? path : null;
        }

        private static String Value(String name)
        {
            String value = String.Empty;
            String path = CompanyFile();
            if (null == path)
            {
                return value;
            }

            foreach (String line in File.ReadAllLines(path))
            {
                if (line.StartsWith(name + "=", StringComparison.Ordinal))
                {
                    value = line.Substring(name.Length + 1);
                }
            }

            return value;
        }

        private static bool Flag(String name)
        {
            return String.Equals(Value(name), "true", StringComparison.OrdinalIgnoreCase);
        }

        public void GetUserDetails(ref String userName, ref String userRole)
        {
            userName = Value("UserName");
            userRole = Value("UserRole");
        }

        public bool IsAdminUser()
        {
            return Flag("IsAdminUser");
        }

        public String GetIUSUserId()
        {
            return Value("IUSUserId");
        }

        public bool CanUserCreatePaychecks()
        {
            return Flag("CanUserCreatePaychecks");
        }

        public bool IsUserPartOfRealm()
        {
            return Flag("IsUserPartOfRealm");
        }

        public bool IsUserMMAorCAofRealm()
        {
            return Flag("IsUserMMAorCAofRealm");
        }

        public String GetEIN()
        {
            return Value("EIN");
        }

        public String GetIUSRealmId()
        {
            return Value("IUSRealmId");
        }

        public String GetPayrollSubscriptionNum()
        {
            return Value("PayrollSubscriptionNum");
        }

        public bool ExecQBCommand(String parameters)
        {
            String path = CompanyFile();
            if (null == path)
            {
                return false;
            }

            File.AppendAllText(path, "QBCommand=" + parameters + "\n");
            return true;
        }
    }
}
