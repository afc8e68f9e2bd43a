/*
 * xUnit tests drive the QBBizObjects.DataAccess readers and writers against a plain-text company
 * file that holds one Name=Value pair a line. They check both the values those classes return and
 * the lines they add to the file. Each test calls OpenCompanyFile before it builds the class under
 * test, and Dispose clears the variable and deletes the file after every test. Failure cases leave
 * a name out or delete the file, and the expected answer is then the JSON result with status 0 and
 * message Failed.
 */
using System;
using System.IO;
using QBBizObjects.DataAccess;
using Xunit;

namespace QBBizObjects.Tests
{
    // Each test writes its own company file and points COMPANY_FILE, which the host's stand-ins read, at it.
    public class CompanyFileJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random name under
        /// the temp folder, and nothing is created until OpenCompanyFile writes it.
        /// </summary>
        private readonly String m_companyFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// With no lines it still creates an empty file, which is how a test opens a company file
        /// with no values at all.
        /// </summary>
        private void OpenCompanyFile(params String[] lines)
        {
            File.WriteAllLines(m_companyFile, lines);
            // Set after the write so the variable never points at a file that does not exist yet;
            // it is process-wide, so this relies on xUnit running the tests of one class one after
            // another.
            Environment.SetEnvironmentVariable("COMPANY_FILE", m_companyFile);
        }

        public void Dispose()
        {
            // Cleared first so later code in the process sees no company file unless it opens one;
            // File.Delete does not throw when a test has already deleted the file.
            Environment.SetEnvironmentVariable("COMPANY_FILE", null);
            File.Delete(m_companyFile);
        }

        [Fact]
        public void CurrentUserNameAndPersonaId()
        {
            OpenCompanyFile("UserName=Ada", "UserRole=Admin", "IUSUserId=913");
            CompanyFileUserInfo user = new CompanyFileUserInfo();
            Assert.Equal("Ada", user.getCurrentUserName());
            Assert.Equal("913", user.getSignedInUserPersonaID());
        }

        [Fact]
        public void CurrentUserRightsAreEachReadOnTheirOwn()
        {
            // The rights alternate true and false, so each assert passes only if its method reads
            // its own name.
            OpenCompanyFile("IsAdminUser=true", "CanUserCreatePaychecks=false", "IsUserPartOfRealm=true", "IsUserMMAorCAofRealm=false");
            CompanyFileUserInfo user = new CompanyFileUserInfo();
            Assert.True(user.isCurrentUserAdmin());
            Assert.False(user.userHasPaycheckCreatePermission());
            Assert.True(user.IsUserPartOfRealm());
            Assert.False(user.IsUserMMAorCAofRealm());
        }

        [Fact]
        public void CompanyFileInfoJsonHasEveryFieldAndTheFailedResult()
        {
            // With an empty file every business field is null and the result is Failed; the
            // expected string fixes the field order and shows that nulls are written out, not
            // dropped.
            OpenCompanyFile();
            Assert.Equal("{\"result\":{\"status\":\"0\",\"message\":\"Failed\"},\"businessInfo\":{\"businessLegalName\":null,"
                + "\"phone\":null,\"fax\":null,\"business1Address\":{\"line1\":null,\"line2\":null,\"city\":null,"
                + "\"countrySubDivision\":null,\"postalCode\":null,\"region\":null},\"email\":null,\"industryName\":null,"
                + "\"industryCategory\":null,\"businessType\":null}}", new CompanyFileInfoReader().getCompanyFileInfoJSON());
        }

        [Fact]
        public void EinAndCoreRealmId()
        {
            OpenCompanyFile("EIN=12-3456789", "IUSRealmId=4620");
            CompanyFileInfoReader reader = new CompanyFileInfoReader();
            Assert.Equal("12-3456789", reader.getEIN());
            Assert.Equal("4620", reader.getQBCoreRealmID());
        }

        [Fact]
        public void PayrollSubscriptionNumberAndPsid()
        {
            OpenCompanyFile("PayrollSubscriptionNum=PR-1001", "PSID=PS-2002");
            PayrollSubscriptionInfo payroll = new PayrollSubscriptionInfo();
            Assert.Equal("PR-1001", payroll.getSubsNum());
            Assert.Equal("PS-2002", payroll.getPSID());
        }

        [Fact]
        public void ServiceStatusAndDDPinSignatureReachTheHost()
        {
            OpenCompanyFile("EIN=1");
            PayrollSubscriptionInfo payroll = new PayrollSubscriptionInfo();
            Assert.True(payroll.setServiceStatus("status=active"));
            Assert.True(payroll.setDDPinSignature("pin=signed"));
            // Each accepted call adds one QBCommand= line after the existing content, in call
            // order, with the parameters unchanged.
            Assert.Equal(new[] { "EIN=1", "QBCommand=status=active", "QBCommand=pin=signed" }, File.ReadAllLines(m_companyFile));
        }

        [Fact]
        public void ServiceStatusAndDDPinSignatureAreFalseOnEmptyParametersOrWhenTheHostFails()
        {
            OpenCompanyFile("EIN=1");
            PayrollSubscriptionInfo payroll = new PayrollSubscriptionInfo();
            // Empty and null parameters give false and write nothing, which the unchanged file
            // proves.
            Assert.False(payroll.setServiceStatus(""));
            Assert.False(payroll.setDDPinSignature(null));
            Assert.Equal(new[] { "EIN=1" }, File.ReadAllLines(m_companyFile));
            // With the file gone the host finds no company file, so both setters report false even
            // for valid parameters.
            File.Delete(m_companyFile);
            Assert.False(payroll.setServiceStatus("status=active"));
            Assert.False(payroll.setDDPinSignature("pin=signed"));
        }

        [Fact]
        public void BankAccountNamesAreTheAccountsOfTypeZero()
        {
            // Accounts.1 comes first, so the type-zero list is found by its name, not by its
            // position, and comes back as stored.
            OpenCompanyFile("Accounts.1=[\"Sales\"]", "Accounts.0=[\"Checking\",\"Savings\"]");
            Assert.Equal("[\"Checking\",\"Savings\"]", new CompanyFileAccountsInfo().getQBBankAccountNames());
        }

        [Fact]
        public void PreferenceLandsInTheCompanyFile()
        {
            OpenCompanyFile("EIN=1");
            new CompanyFilePrefInfo().setQBDTPref("Color", "Blue");
            // The preference is appended as a Pref.-prefixed line after the existing content.
            Assert.Equal(new[] { "EIN=1", "Pref.Color=Blue" }, File.ReadAllLines(m_companyFile));
        }

        [Fact]
        public void PPPForgivenessDataIsThatOfTheParameterAndFailedForAnother()
        {
            OpenCompanyFile("PPPForgivenessFTEDetails.Q2={\"fte\":\"3.5\"}", "PPPForgivenessFTEDetails.Q3={\"fte\":\"4\"}");
            CompanyFileInfoReader reader = new CompanyFileInfoReader();
            Assert.Equal("{\"fte\":\"3.5\"}", reader.getPPPForgivenessDataJSON("Q2"));
            // Q4 has no line, so the reader answers with the Failed JSON, not an empty string.
            Assert.Equal("{\"status\":\"0\",\"message\":\"Failed\"}", reader.getPPPForgivenessDataJSON("Q4"));
        }

        [Fact]
        public void PaycheckProtectionData()
        {
            OpenCompanyFile("LoanEligibilityDetails={\"eligible\":\"true\"}");
            Assert.Equal("{\"eligible\":\"true\"}", new CompanyFileInfoReader().getPaycheckProtectionDataJSON());
        }

        [Fact]
        public void FactsForFundingAndFailedWhenTheHostHasNone()
        {
            OpenCompanyFile("FactsForFundingSupport={\"employees\":\"4\"}");
            CompanyFileInfoReader reader = new CompanyFileInfoReader();
            Assert.Equal("{\"employees\":\"4\"}", reader.getFactsForFundingJSON());
            // The file is rewritten without the name and the earlier reader is reused, so the
            // reader must look the value up on each call, not when it is built.
            OpenCompanyFile("EIN=1");
            Assert.Equal("{\"status\":\"0\",\"message\":\"Failed\"}", reader.getFactsForFundingJSON());
        }
    }
}
