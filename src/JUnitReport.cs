/*
 * Turns generated HTML test reports into tabular data, then into an HTML report, per-test JSON
 * files and HTML email summaries. HtmlAgilityPack XPath queries pull counts, scenarios and steps
 * out of the report pages. The results are kept in static DataTables, the dictSummary dictionary
 * and a few static strings that the methods share. CreateColumns has to run before
 * ReadXMLAndTextFileConsolidateReport fills the tables, and that method must finish before
 * CreateHTMLReport or CreateJSONReport read the rows and write to reportPath. Separately, each
 * ReadHtmlReportData call adds one row to NUnitMergedReport.dtReports, which SendEmail and
 * SendEmaill turn into an emailed table sent through EmailUtil.SendEmails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

using HtmlAgilityPack;
using Newtonsoft.Json;

namespace mivoBex
{
    /// <summary>
    /// Keeps all of its data in static members, so rows and summary keys build up across calls in
    /// the same process, and nothing in this class clears them; only DirSearch needs an instance.
    /// </summary>
    public class JUnitReport
    {
        /// <summary>
        /// Summary values stored as strings under keys such as "totalTests", "failed" and
        /// "percentage". ReadXMLAndTextFileConsolidateReport adds them; CreateHTMLReport and
        /// CreateJSONReport read them back, so a missing key there throws KeyNotFoundException.
        /// Dictionary.Add throws on an existing key, so a second fill in the same process fails at
        /// its first Add and ends in that method's catch.
        /// </summary>
        public static Dictionary<string, string> dictSummary = new Dictionary<string, string>();
        /// <summary>
        /// Output path for CreateHTMLReport and base name for CreateJSONReport, which appends a
        /// 1-based counter and ".json": "out/report" gives "out/report1.json", "out/report2.json"
        /// and so on. It starts empty, and an empty path makes the FileStream constructors throw,
        /// so callers set it first.
        /// </summary>
        public static string reportPath = "";
        static string FailurereportPath = "";
        /// <summary>
        /// One row per scenario, keyed by a numeric string in "id" that dtTestSteps rows repeat to
        /// link each step to its scenario; the columns come from CreateColumns.
        /// </summary>
        public static DataTable dtTestCases = new DataTable();
        /// <summary>
        /// One row per step, whose "id" equals the id of the scenario that owns it.
        /// </summary>
        public static DataTable dtTestSteps = new DataTable();
        /// <summary>
        /// One row per parsed report file, holding that file's scenario totals for the Test Summary
        /// table.
        /// </summary>
        public static DataTable dtFeatures = new DataTable();
        /// <summary>
        /// Filled from the BrowserType setting by SendEmail or SendEmaill. CreateHTMLReport adds a
        /// Browser Name line only when this is non-empty, so the line appears only if one of those
        /// methods ran first.
        /// </summary>
        static string browserNAme = string.Empty;
        /// <summary>
        /// The most recently built HTML summary table; SendEmail, SendEmaill and CreateHTMLReport
        /// each overwrite it, so whichever ran last decides its content.
        /// </summary>
        static string emailBody = string.Empty;
        /// <summary>
        /// First underscore-separated part of the report's test name, set by ReadHtmlReportData and
        /// used as the email subject prefix; a test name "Billing_Smoke" gives "Billing".
        /// </summary>
        public static string portalName = string.Empty;
        /// <summary>
        /// Path of the first HTML file in the newest run folder, set by ReadHtmlReportData and
        /// attached by SendEmail; it is null when that folder holds no HTML file.
        /// </summary>
        public static string attachmentFilename = "";

        public void CreateJunitReprt()
        {
        }

        /// <summary>
        /// Reads the newest run's HTML report under reportpath and records its pass and fail totals
        /// as one row of NUnitMergedReport.dtReports. Folders named "Run*" directly under
        /// reportpath are sorted newest first, the first HTML file in the first folder is loaded,
        /// and span counts are summed from the second card panel. If no folder matches,
        /// latestfolder is null and Directory.GetFiles throws ArgumentNullException, which is not
        /// caught here.
        /// </summary>
        public static void ReadHtmlReportData(string reportpath)
        {
            // Retrieve the list of folder
            List<string> reportFolders = Directory.GetDirectories(reportpath, "Run*", SearchOption.TopDirectoryOnly).ToList();
            // The comparison passes b before a, so a later creation time sorts earlier and the
            // newest folder ends up first. File.GetCreationTime is given directory paths here and
            // returns their creation times.
            reportFolders.Sort(delegate (string a, string b)
            {
                return DateTime.Compare(File.GetCreationTime(b), File.GetCreationTime(a));
            });

            // Retrieve the lastest folder
            string latestfolder = reportFolders.FirstOrDefault();

            // Retrieve only the html 
            string htmlReport = Directory.GetFiles(latestfolder, "*.html").FirstOrDefault();

            // overall is derived from passed and failed alone, so any other outcome shown on the
            // page is left out of the total.
            int overall = 0;
            int failed = 0;
            int passed = 0;

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            // Parses the file from disk; a null htmlReport, from a folder without HTML files,
            // makes this call throw.
            doc.Load(htmlReport);

            // Retrieve portal name
            portalName = doc.DocumentNode.SelectSingleNode("//span[contains(@class,'test-name')]").InnerText.Split(new char[] { '_' })[0];

            // The parenthesised XPath picks the second element in document order whose class is
            // exactly "card-panel nm-v" (XPath positions start at 1). From that element it takes
            // every span whose class is exactly "strong". Each span's text goes through
            // Int32.Parse and is summed, so non-numeric text throws FormatException out of this
            // method.
            HtmlNodeCollection passstrongcards = doc.DocumentNode.SelectNodes("(//div[@class='card-panel nm-v'])[2]//span[@class='strong']");
            // SelectNodes returns null rather than an empty collection when nothing matches, so
            // the loop is guarded and passed stays 0.
            if (passstrongcards != null)
            {
                foreach (HtmlNode node in passstrongcards)
                {
                    passed += Int32.Parse(node.InnerText);
                }
            }

            // Here [1] binds to the span step, so the query keeps each "strong tooltipped" span
            // that is the first such span among its siblings. That gives at most one span per
            // parent element, and their numbers are summed into failed.
            HtmlNodeCollection failstrongcards = doc.DocumentNode.SelectNodes("(//div[@class='card-panel nm-v'])[2]//span[@class='strong tooltipped'][1]");
            if (failstrongcards != null)
            {
                foreach (HtmlNode node in failstrongcards)
                {
                    failed += Int32.Parse(node.InnerText);
                }
            }
            overall = passed + failed;
            string passpercentage = "0";
            string failpercentage = "0";
            // With no counted tests, both percentages stay "0", which avoids dividing by zero.
            if (overall > 0)
            {
                // The double cast keeps the fraction for Math.Round, which by default rounds
                // halves to the even neighbour: 7 passed of 10 gives "70", 2 of 3 gives 66.67 and
                // "67", and 1 of 8 gives 12.5 and "12".
                passpercentage = Math.Round((100 * passed) / (double)overall).ToString();
                failpercentage = Math.Round((100 * failed) / (double)overall).ToString();
            }
            // Repeats the lookup made for htmlReport, so the attachment is the same report that
            // was just parsed.
            attachmentFilename = Directory.GetFiles(latestfolder, "*.html").FirstOrDefault();

            // The values go in by position, so their order must match the dtReports column order;
            // SendEmail and SendEmaill read them back by the names portal, total, passed, failed,
            // passpercentage and failpercentage.
            NUnitMergedReport.dtReports.Rows.Add(new object[] { portalName, overall, passed, failed, passpercentage, failpercentage });
        }

        /// <summary>
        /// Builds an HTML table with one row per dtReports entry and reads mail settings from
        /// ApplicationSettings.xml directly inside path. It then zips the report folder into a
        /// timestamped archive inside path and mails the table with that archive attached. Failures
        /// while zipping or sending are printed rather than thrown. The send is attempted even when
        /// the archive could not be made.
        /// </summary>
        public static void SendEmaill(string path)
        {
            StringBuilder sb = new StringBuilder();
            // The columns are serial number, module, total, passed and failed, followed by a
            // Success rate header.
            sb.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sb.AppendLine("<tr>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            // colspan 2 lets this header cover both the percentage text cell and the nested
            // bar-chart cell added for each row.
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            sb.AppendLine("</tr>");
            // Serial numbers start at 1 and follow the row order of dtReports.
            int slno = 0;
            for (int i = 0; i < NUnitMergedReport.dtReports.Rows.Count; i++)
            {
                ++slno;
                // Values come back as strings: the counts are compared with "0" below, and the
                // percentages are parsed back into integers for the bar widths.
                string passpercentage = NUnitMergedReport.dtReports.Rows[i]["passpercentage"].ToString();
                string failpercentage = NUnitMergedReport.dtReports.Rows[i]["failpercentage"].ToString();
                string total = NUnitMergedReport.dtReports.Rows[i]["total"].ToString();
                string passed = NUnitMergedReport.dtReports.Rows[i]["passed"].ToString();
                string failed = NUnitMergedReport.dtReports.Rows[i]["failed"].ToString();

                sb.AppendLine("<tr>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + slno + "</td>");
                // Only angle brackets are replaced with entities, so markup inside a portal name
                // shows as text instead of being rendered.
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + NUnitMergedReport.dtReports.Rows[i]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[i]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[i]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[i]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sb.AppendLine(passpercentage + "%");
                sb.AppendLine("</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                // A nested one-row table draws the success rate as up to two bars side by side.
                sb.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                sb.AppendLine("<tr>");

                // Counts are compared as text, so a bar is left out exactly when the stored count
                // is "0". Widths are 2 px per percent, so 100% is 200 px; 70% passed and 30%
                // failed give bars of 140 px and 60 px.
                if (passed != "0")
                {
                    // Convert.ToInt32 parses the rounded percentage text that ReadHtmlReportData
                    // stored; the bar's href points at a #pass_summary fragment.
                    sb.AppendLine("<td><a style=\"width: " + Convert.ToInt32(passpercentage) * (2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #50C878;height: 20px;\" title=\"" + passed + " succeeded\" href=\"#pass_summary\"/></td>");
                }
                if (failed != "0")
                {
                    // The failure bar points at #error_summary, the same anchor name
                    // CreateHTMLReport writes above its error table.
                    sb.AppendLine("<td><a style=\"width: " + Convert.ToInt32(failpercentage) * (2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }
                sb.AppendLine("</tr>");
                sb.AppendLine("</table>");
                sb.AppendLine("</tr>");
            }
            sb.AppendLine("</table>");
            // Kept in the static field, then wrapped by EmailTemplate.EmailBody when the mail is
            // sent below.
            emailBody = sb.ToString();

            // The settings file is expected directly inside path here, whereas SendEmail looks in
            // the parent folder of path.
            string executionConfigPath = Path.Combine(path, "ApplicationSettings.xml");
            Console.WriteLine("Application setting file path--------------" + executionConfigPath);

            // Each value is looked up by element name through NUnitMergedReport.GetXMLData; the
            // browser type is kept in the static field so that a later CreateHTMLReport can show
            // it.
            browserNAme = NUnitMergedReport.GetXMLData(executionConfigPath, "BrowserType");
            string ToSenderEmail = NUnitMergedReport.GetXMLData(executionConfigPath, "ToEmail");
            string FromSenderEmail = NUnitMergedReport.GetXMLData(executionConfigPath, "FromEmail");
            string FromSenderPassword = NUnitMergedReport.GetXMLData(executionConfigPath, "FromPassword");
            string testStatus = NUnitMergedReport.GetXMLData(executionConfigPath, "TestStatusForEmailAlert");
            string envURL = NUnitMergedReport.GetXMLData(executionConfigPath, "URL");
            // portalName comes from the last ReadHtmlReportData call, so when none has run the
            // subject starts with just ": ".
            string subject = portalName + ": Test execution report";
            // The archive source is the ExecutionReport folder, with output used instead when
            // ExecutionReport does not exist.
            string extractedFilePath = Path.Combine(path, "ExecutionReport");
            if (!Directory.Exists(extractedFilePath))
            {
                extractedFilePath = Path.Combine(path, "output");
            }
            // The timestamp runs day, month, year, then 24-hour time, separated by underscores, so
            // runs started in different seconds get different archive names.
            // ZipFile.CreateFromDirectory throws IOException if the archive file already exists.
            string zipfileName = Path.Combine(path, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");
            try
            {
                // Throws when the source folder is missing or the archive cannot be written; the
                // catch only prints the message, and execution goes on to the send.
                ZipFile.CreateFromDirectory(extractedFilePath, zipfileName);
            }
            catch (Exception excep)
            {
                Console.WriteLine(excep.Message);
            }

            try
            {
                // The archive path is passed even when zipping failed above, so the named file may
                // not exist at this point.
                EmailUtil.SendEmails(FromSenderEmail, ToSenderEmail, FromSenderPassword, subject, EmailTemplate.EmailBody(emailBody), zipfileName, true);
                // Forces a garbage collection and waits for pending finalizers; both sit inside
                // the try, so they are skipped when sending throws.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception excep)
            {
                Console.WriteLine(excep.Message);
            }
        }

        /// <summary>
        /// Builds the same per-module table as SendEmaill and reads settings from
        /// ApplicationSettings.xml in the parent folder of path. It mails the table with
        /// attachmentFilename attached, which is the HTML report found by ReadHtmlReportData. It
        /// makes no archive, and its pass bar carries no link. An exception from the send is not
        /// caught here and reaches the caller.
        /// </summary>
        public static void SendEmail(string path)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sb.AppendLine("<tr>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            sb.AppendLine("</tr>");
            int slno = 0;
            for (int i = 0; i < NUnitMergedReport.dtReports.Rows.Count; i++)
            {
                ++slno;
                // Same reads as in SendEmaill: counts are compared as text with "0", and
                // percentages are parsed back into integers for the bar widths.
                string passpercentage = NUnitMergedReport.dtReports.Rows[i]["passpercentage"].ToString();
                string failpercentage = NUnitMergedReport.dtReports.Rows[i]["failpercentage"].ToString();
                string total = NUnitMergedReport.dtReports.Rows[i]["total"].ToString();
                string passed = NUnitMergedReport.dtReports.Rows[i]["passed"].ToString();
                string failed = NUnitMergedReport.dtReports.Rows[i]["failed"].ToString();

                sb.AppendLine("<tr>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + slno + "</td>");
                // Escaping covers only < and >, so markup stored in a value appears as text.
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + NUnitMergedReport.dtReports.Rows[i]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[i]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[i]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[i]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sb.AppendLine(passpercentage + "%");
                sb.AppendLine("</td>");
                sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sb.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                sb.AppendLine("<tr>");

                // A count stored as "0" leaves its bar out; each bar is 2 px per percent, so 45%
                // passed draws 90 px.
                if (passed != "0")
                {
                    sb.AppendLine("<td><a style=\"width: " + Convert.ToInt32(passpercentage) * (2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + passed + " succeeded\"/></td>");
                }
                if (failed != "0")
                {
                    // This bar's href is the #error_summary fragment, matching the anchor
                    // CreateHTMLReport writes before its error table.
                    sb.AppendLine("<td><a style=\"width: " + Convert.ToInt32(failpercentage) * (2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }
                sb.AppendLine("</tr>");
                sb.AppendLine("</table>");
                sb.AppendLine("</tr>");
            }
            sb.AppendLine("</table>");
            // Replaces any table left in the field by SendEmaill or CreateHTMLReport.
            emailBody = sb.ToString();

            // Path.GetDirectoryName drops the last segment, so for "C:\run\bin" the file read is
            // "C:\run\ApplicationSettings.xml". For a root path it returns null, and Path.Combine
            // then throws.
            string executionConfigPath = Path.Combine(Path.GetDirectoryName(path), "ApplicationSettings.xml");

            // Kept in the static field for a later CreateHTMLReport run.
            browserNAme = NUnitMergedReport.GetXMLData(executionConfigPath, "BrowserType");
            string ToSenderEmail = NUnitMergedReport.GetXMLData(executionConfigPath, "ToEmail");
            string FromSenderEmail = NUnitMergedReport.GetXMLData(executionConfigPath, "FromEmail");
            string FromSenderPassword = NUnitMergedReport.GetXMLData(executionConfigPath, "FromPassword");
            string testStatus = NUnitMergedReport.GetXMLData(executionConfigPath, "TestStatusForEmailAlert");
            string envURL = NUnitMergedReport.GetXMLData(executionConfigPath, "URL");
            // The subject is prefixed with portalName from the most recent ReadHtmlReportData
            // call.
            string subject = portalName + ": Test Execution Report";

            string extractedFilePath = Path.Combine(Path.GetDirectoryName(path), "ExecutionReport");
            string zipfileName = Path.Combine(Path.GetDirectoryName(path), "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");

            // Sits outside any try, so a failure while sending propagates to the caller and the
            // garbage collection below does not run.
            EmailUtil.SendEmails(FromSenderEmail, ToSenderEmail, FromSenderPassword, subject, EmailTemplate.EmailBody(emailBody), attachmentFilename, true);
            try
            {
                // Forces a collection and waits for finalizers once the send has returned.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Parses every HTML report under path into dtTestCases, dtTestSteps and dtFeatures,
        /// skipping files whose names contain "MergedReport_", then fills dictSummary. Each report
        /// file becomes one feature row, each scenario inside a scenario outline one test-case row,
        /// and each of its steps one step row. The summary's start and end times come from the last
        /// file loaded. Any exception is printed and ends the method, leaving whatever rows and
        /// keys were already added.
        /// </summary>
        public static void ReadXMLAndTextFileConsolidateReport(string path)
        {
            try
            {
                // Running totals across all files: Passed and overallFailed count only "pass" and
                // "fail" statuses, while overallTests counts every stored scenario.
                int overallTests = 0;
                int overallFailed = 0;
                int Passed = 0;
                // duration and Time are overwritten for each test and each file, so after the loop
                // they hold the last values read.
                string duration = "";
                string Time = "";

                // One document object is reused, and each Load replaces its content; after the
                // loop it still holds the last file, which the summary section reads.
                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                // EnumerateFiles with AllDirectories walks every subfolder lazily, and row ids
                // follow the order in which files are returned.
                foreach (FileInfo file in new DirectoryInfo(path).EnumerateFiles("*.html", SearchOption.AllDirectories))
                {
                    // Files whose names contain this text add nothing; every other HTML file is
                    // parsed.
                    if (file.Name.Contains("MergedReport_"))
                    {
                    }
                    else
                    {
                        int subPassed = 0;
                        int subFailed = 0;
                        // The feature label is the parent folder name, a slash and the file name,
                        // so ".../Suite/Login.html" becomes "Suite/Login.html".
                        string featurefileName = Path.GetFileName(Path.GetDirectoryName(file.FullName)) + "/" + file.Name;
                        int subTotalTests = 0;
                        string extentreportFile = file.FullName;

                        // Set before Load, so the parser repairs unclosed nested tags while
                        // reading this file.
                        doc.OptionFixNestedTags = true;

                        doc.Load(extentreportFile);
                        // Each file gets its own Random. uniqueid below is a number from 0 to
                        // 999998 padded to six digits, so 42 becomes "000042"; it serves as the
                        // scenario's anchor name in the HTML report.
                        var rnd = new Random();

                        // SELECT ALL NODES WITH THESE ATTRIBUTES
                        HtmlNodeCollection testElements = doc.DocumentNode.SelectNodes("//ul[@id='test-collection']/li");

                        // Takes the text of the div nested in the div containing "Time Taken". If
                        // that element is absent, SelectSingleNode returns null, and reading
                        // InnerText throws, which ends the method through the outer catch.
                        Time = doc.DocumentNode.SelectSingleNode("//div[contains(text(),'Time Taken')]/div").InnerText;

                        // A file without a test-collection list makes testElements null, and this
                        // foreach throws, which likewise ends the whole method.
                        foreach (HtmlNode testNode in testElements)
                        {
                            // The query starts with //, so it searches the whole document. It
                            // returns the first test time in the file on every pass, not the time
                            // belonging to testNode.
                            duration = doc.DocumentNode.SelectSingleNode("//ul[@id='test-collection']//li//div//span[@class='test-time']").InnerText;

                            // Relative to testNode: it selects the scenario items nested in a
                            // scenario-outline block of this test.
                            HtmlNodeCollection subtestElements = testNode.SelectNodes("div//div[@class='scenariooutline node']//ul//li[contains(@class,'node scenario')]");

                            // A test with no scenario-outline scenarios gives null and adds no rows.
                            if (subtestElements == null)
                            {
                                continue;
                            }
                            for (int i = 0; i < subtestElements.Count; i++)
                            {
                                // The id is the next row number, 1-based across all files. It is
                                // fixed before this scenario's row is added below, so the step
                                // rows added first carry the same id; with three scenarios already
                                // stored it is "4".
                                string id = (dtTestCases.Rows.Count + 1).ToString();
                                string uniqueid = rnd.Next(0, 999999).ToString("D6");
                                // The name comes from the bdd-step-name span directly under the
                                // scenario item; a missing span makes this line throw.
                                string scenario = subtestElements[i].SelectSingleNode("span[@class='bdd-step-name']").InnerText;
                                string custom = string.Empty;
                                // The pre block is optional: when it is missing, SelectSingleNode
                                // returns null, and the empty catch leaves custom empty.
                                try
                                {
                                    custom = subtestElements[i].SelectSingleNode("div[@class='pre']").InnerText;
                                }
                                catch { }
                                // Taken from the grandparent of the first scenario in the list, so
                                // every scenario of this test gets the same time.
                                string subTime = subtestElements[0].ParentNode.ParentNode.SelectSingleNode("span[contains(@class,'duration')]").InnerText;
                                // A scenario item without a status attribute throws here.
                                string subStatus = subtestElements[i].Attributes["status"].Value;
                                string tags = subtestElements[i].SelectSingleNode("div[@class='category-list']").InnerText;

                                // Only "pass" and "fail" move the counters; any other status still
                                // counts toward the totals but as neither.
                                if (subStatus == "pass")
                                {
                                    subPassed++;
                                    Passed++;
                                }
                                else if (subStatus == "fail")
                                {
                                    subFailed++;
                                    overallFailed++;
                                }

                                // Selects steps whose status is fail. exception keeps only the
                                // first one's full text, which becomes the scenario's stacktrace
                                // value.
                                HtmlNodeCollection stepinfoerrors = subtestElements[i].SelectNodes("ul[@class='steps']/li[@status='fail']");
                                string exception = string.Empty;
                                if (stepinfoerrors != null)
                                {
                                    exception = stepinfoerrors[0].InnerText;
                                }

                                // Selects every step of the scenario; a scenario with no step
                                // items gives null, and the loop below throws.
                                HtmlNodeCollection stepElements = subtestElements[i].SelectNodes("ul[@class='steps']/li");

                                foreach (HtmlNode stepelement in stepElements)
                                {
                                    // ChildNodes["span"] returns the first direct child element
                                    // named span, whose text is the step description.
                                    var stepinfo = stepelement.ChildNodes["span"].InnerText;
                                    var stepresult = (stepelement.Attributes["status"].Value).ToString();
                                    var stepexception = string.Empty;
                                    // Only failing steps copy the text of their first div child as
                                    // the step's exception.
                                    if (stepresult == "fail")
                                    {
                                        stepexception = stepelement.ChildNodes["div"].InnerText;
                                    }
                                    // steplog joins the text of every div child, each followed by
                                    // "@@". Children "Expected Result 5" and "Actual Result 5"
                                    // give "Expected Result 5@@Actual Result 5@@", which
                                    // CreateJSONReport splits on that separator.
                                    HtmlNodeCollection mystepchild = stepelement.ChildNodes;
                                    string steplog = string.Empty;
                                    foreach (HtmlNode mysc in mystepchild)
                                    {
                                        if (mysc.OriginalName == "div")
                                        {
                                            steplog = steplog + mysc.InnerText + "@@";
                                        }
                                    }

                                    // No screenshot path is taken from the page, so this column
                                    // stays empty for parsed steps.
                                    string screenshots = string.Empty;

                                    // Positional values in the dtTestSteps column order from
                                    // CreateColumns: id, stepinfo, result, screenshots,
                                    // stacktrace, steplog.
                                    dtTestSteps.Rows.Add(new object[] { id, stepinfo, stepresult, screenshots, stepexception, steplog });

                                }

                                // Positional values for the dtTestCases columns. The scenario name
                                // fills both Scenario and info, message is empty, exception goes
                                // to stacktrace, uniqueid goes to navigationid, and custom comes
                                // last. TrimEnd strips trailing commas, so "@smoke,@testid_12," is
                                // stored as "@smoke,@testid_12".
                                dtTestCases.Rows.Add(new object[] { id, featurefileName, scenario, scenario, subTime, subStatus, "", exception, uniqueid, tags.TrimEnd(new char[] { ',' }), custom });
                                // The per-file and overall scenario counts each grow once per
                                // stored scenario.
                                subTotalTests += 1;
                                overallTests += 1;
                            }
                        }

                        // Adding features data
                        dtFeatures.Rows.Add(new object[] { featurefileName, featurefileName, duration, subTotalTests, subPassed, subFailed, "0", "0", "0", Time });
                    }
                }

                // ADDING SUMMARY DETAILS

                string starttime = doc.DocumentNode.SelectSingleNode("//span[@class='test-time']").InnerText;
                // Reads the first duration label in the last loaded file and splits it on spaces.
                // At least three parts are needed, and the third must contain '+'; otherwise the
                // code below throws, and the catch ends the method before any summary key is
                // added.
                string[] durationParts = doc.DocumentNode.SelectSingleNode("//span[@class='duration right label']").InnerText.Split(' ');

                // The start-time text must have at least four space-separated parts, or this
                // indexing throws.
                string time = starttime.Split(' ')[3];
                var durationSplits = time.Split(':');

                // Convert.ToDateTime parses with the current culture, so the text has to match
                // that culture's date format.
                DateTime parsedDate = Convert.ToDateTime(starttime);

                // The regex takes the first run of digits in each part as hours, minutes and
                // seconds, and the seconds part is cut before '+'. For a label "1h 2m 3s+450ms",
                // the end time is the start time plus 1 hour, 2 minutes and 3 seconds.
                DateTime newDate = parsedDate.AddHours(Convert.ToDouble(Regex.Match(durationParts[0], @"\d+").Value));
                newDate = newDate.AddMinutes(Convert.ToDouble(Regex.Match(durationParts[1], @"\d+").Value));
                newDate = newDate.AddSeconds(Convert.ToDouble(Regex.Match(durationParts[2].Substring(0, durationParts[2].IndexOf('+')), @"\d+").Value));

                // Add throws on an existing key, so within one process only the first successful
                // run of this method fills the summary.
                dictSummary.Add("totalTests", overallTests.ToString());
                dictSummary.Add("failed", overallFailed.ToString());
                dictSummary.Add("pending", "0");
                dictSummary.Add("ignored", "0");
                dictSummary.Add("skipped", "0");
                // A fixed project name; CreateHTMLReport builds its title from it as "Custom Test
                // Execution Report".
                dictSummary.Add("projectname", "Custom");
                // The last test time read above; CreateHTMLReport shows this value on its Start
                // Time line.
                dictSummary.Add("time", duration);
                // Parsed again and written out in the current culture's default DateTime format.
                dictSummary.Add("starttime", Convert.ToDateTime(starttime).ToString());
                dictSummary.Add("endtime", newDate.ToString());
                dictSummary.Add("duration", "");
                dictSummary.Add("succeeded", Passed.ToString());
                // Shares are computed only when at least one scenario was found; otherwise both
                // are "0".
                if (overallTests > 0)
                {
                    // Rounded to a whole percent, with halves going to the even number: 7 passed
                    // of 9 gives 77.78 and "78".
                    dictSummary.Add("percentage", Math.Round((100 * Passed) / (double)overallTests).ToString());
                    dictSummary.Add("failpercentage", Math.Round((100 * overallFailed) / (double)overallTests).ToString());
                }
                else
                {
                    dictSummary.Add("percentage", "0");
                    dictSummary.Add("failpercentage", "0");
                }

                // The parser never counts pending or skipped scenarios, so their shares are fixed
                // at "0".
                dictSummary.Add("pendingpercentage", "0");
                dictSummary.Add("skippedpercentage", "0");
                dictSummary.Add("os-version", "");
                dictSummary.Add("user", "");
            }
            catch (Exception e) { Console.WriteLine(e); }
        }

        /// <summary>
        /// Writes a complete HTML report to reportPath from dictSummary, dtFeatures, dtTestCases
        /// and dtTestSteps, so ReadXMLAndTextFileConsolidateReport must have filled them first. The
        /// page holds a pie chart drawn in the browser, an overall table with bars of 2 px per
        /// percent and a per-feature table. It also has an error summary for failed scenarios and
        /// one step table per scenario. Along the way the method replaces emailBody with a compact
        /// summary table. Any existing file at reportPath is overwritten with UTF-8 text.
        /// </summary>
        public static void CreateHTMLReport()
        {
            // A key missing because parsing stopped early makes this indexer throw
            // KeyNotFoundException.
            string projectName = dictSummary["projectname"];
            string htmlTitle = projectName + " Test Execution Report";
            string assembly = projectName + ".dll";
            // The start-time line uses the "time" key, which holds the last test time the parser
            // read.
            string startTime = dictSummary["time"];
            string duration = dictSummary["duration"];
            string percentage = dictSummary["percentage"];
            string failpercentage = dictSummary["failpercentage"];
            string pendingpercentage = dictSummary["pendingpercentage"];
            string skippedpercentage = dictSummary["skippedpercentage"];
            string totalTests = dictSummary["totalTests"];
            string succeeded = dictSummary["succeeded"];
            string failed = dictSummary["failed"];
            string pending = dictSummary["pending"];
            string ignored = dictSummary["ignored"];
            string skipped = dictSummary["skipped"];
            string osVersion = dictSummary["os-version"];
            string user = dictSummary["user"];

            string result = string.Empty;

            // Counts are compared as text, so "5" against "5" gives "all tests passed"; any
            // difference shows the failed count instead.
            if (totalTests == succeeded)
            {
                result = "all tests passed";
            }
            else
            {
                result = failed + " failed";
            }

            #region Build HTML
            System.Text.StringBuilder htmlResult = new StringBuilder();

            htmlResult.AppendLine("<!DOCTYPE html>");
            htmlResult.AppendLine("<html>");
            htmlResult.AppendLine("<head>");
            htmlResult.AppendLine("<meta http-equiv = \"content-type\" content = \"text/html; charset=UTF-8\" />");
            htmlResult.AppendLine("<title> " + htmlTitle + "</title>");
            // Both scripts are fetched over the network when the report is opened, so the pie
            // chart appears only where they can be reached.
            htmlResult.AppendLine("<script type = \"text/javascript\" src = \"http://code.jquery.com/jquery-1.6.2.min.js\" ></script>");
            htmlResult.AppendLine("<script type=\"text/javascript\" src=\"https://www.gstatic.com/charts/loader.js\"></script>");
            htmlResult.AppendLine("<script type=\"text/javascript\">");

            // Loads the corechart package and calls drawChart once it is ready, which fills the
            // piechart div further down.
            htmlResult.AppendLine("google.charts.load('current', {'packages':['corechart']});");
            htmlResult.AppendLine("google.charts.setOnLoadCallback(drawChart);");
            htmlResult.AppendLine("function drawChart() {");

            // Counts are inserted as bare numbers into the JavaScript array, so each one must be
            // numeric text for the script to run.
            htmlResult.AppendLine("var data = google.visualization.arrayToDataTable([");
            htmlResult.AppendLine("['Type', 'Count'],");
            htmlResult.AppendLine("['Passed',     " + succeeded + "],");
            htmlResult.AppendLine("['Failed',      " + failed + "],");
            htmlResult.AppendLine("['Pending',  " + pending + "],");
            htmlResult.AppendLine("['Skipped', " + skipped + "],");
            htmlResult.AppendLine("['Ignored',    " + ignored + "]");
            htmlResult.AppendLine("]);");

            htmlResult.AppendLine("var options = {");
            // The colours apply to the slices in the order of the data rows above.
            htmlResult.AppendLine("title: 'Execution Summary',colors: ['Green', 'Red', '#CCCCFF', '#D47BED', '#FFFF85']");
            htmlResult.AppendLine("};");

            htmlResult.AppendLine("var chart = new google.visualization.PieChart(document.getElementById('piechart'));");
            htmlResult.AppendLine("chart.draw(data, options);");
            htmlResult.AppendLine("}");
            htmlResult.AppendLine("</script>");
            htmlResult.AppendLine("<style type = \"text/css\">");
            // Embeds the stylesheet text from Program.GetCSS inline, so the classes used below get
            // their look from it.
            htmlResult.AppendLine(Program.GetCSS());
            htmlResult.AppendLine("</style>");
            htmlResult.AppendLine("</head>");
            htmlResult.AppendLine("<body>");
            htmlResult.AppendLine("<table class=\"testEvents\" width=\"100%\">");
            htmlResult.AppendLine("<tr><td>");
            // The onerror handler hides the logo when the image cannot be loaded.
            htmlResult.AppendLine("<img class=\"logo_default\" src=\"https://www.reportvendor.example/wp-content/uploads/2020/07/logo-05.png\" onerror=\"this.style.display = 'none'\"  alt=\"Vendor_logo\">");
            htmlResult.AppendLine("<h1 class=\"h1_heading\" > " + htmlTitle + " </h1>");
            htmlResult.AppendLine("<ul class=\"ul_heading\">");
            htmlResult.AppendLine("<li>Project: " + projectName + "</li>");
            htmlResult.AppendLine("<li>Start Time: " + startTime + "</li>");
            // This line appears only when SendEmail or SendEmaill stored a browser type earlier in
            // the process.
            if (browserNAme != "")
            {
                htmlResult.AppendLine("<li>Browser Name: " + browserNAme + "</li>");
            }
            htmlResult.AppendLine("</ul>");
            htmlResult.AppendLine("</td>");
            // The id matches the getElementById call inside drawChart.
            htmlResult.AppendLine("<td><div id = \"piechart\" style = \"width: 400px; height: 200px;\" ></div></td>");
            htmlResult.AppendLine("</tr>");
            htmlResult.AppendLine("</table>");
            htmlResult.AppendLine("<h2> Result: " + result + " </h2>");
            htmlResult.AppendLine("<table class=\"testEvents\">");
            htmlResult.AppendLine("<tr>");
            htmlResult.AppendLine("<th colspan = \"2\" > Success rate</th>");
            htmlResult.AppendLine("<th>Tests</th>");
            htmlResult.AppendLine("<th>Succeeded</th>");
            htmlResult.AppendLine("<th>Failed</th>");
            htmlResult.AppendLine("<th>Pending</th>");
            htmlResult.AppendLine("<th>Ignored</th>");
            htmlResult.AppendLine("<th>Skipped</th>");
            htmlResult.AppendLine("</tr>");
            htmlResult.AppendLine("<tr>");
            htmlResult.AppendLine("<td>");
            htmlResult.AppendLine(percentage + "%");
            htmlResult.AppendLine("</td>");
            htmlResult.AppendLine("<td>");
            htmlResult.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            htmlResult.AppendLine("<tr>");
            // Each bar is drawn only for a non-zero count, at 2 px per percent, so 78% gives 156
            // px.
            if (succeeded != "0")
            {
                htmlResult.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + Convert.ToInt32(percentage) * (2) + "px;\" title=\"" + succeeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                // Links to the error_summary anchor, which is written only when at least one
                // scenario failed.
                htmlResult.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + Convert.ToInt32(failpercentage) * (2) + "px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                htmlResult.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + Convert.ToInt32(pendingpercentage) * (2) + "px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                htmlResult.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + Convert.ToInt32(skippedpercentage) * (2) + "px;\" title=\"" + skipped + " pending\"/></td>");
            }
            htmlResult.AppendLine("</tr>");
            htmlResult.AppendLine("</table>");
            htmlResult.AppendLine("</td>");
            htmlResult.AppendLine(" <td>" + totalTests + "</td>");
            htmlResult.AppendLine("<td>" + succeeded + "</td>");
            htmlResult.AppendLine("<td>" + failed + "</td>");
            htmlResult.AppendLine("<td>" + pending + "</td>");
            htmlResult.AppendLine("<td>" + ignored + "</td>");
            htmlResult.AppendLine("<td>" + skipped + "</td>");
            htmlResult.AppendLine("</tr>");
            htmlResult.AppendLine("</table>");

            /* emailBody */
            StringBuilder sb = new StringBuilder();
            // Starts the compact email table; it uses inline styles only and replaces whatever
            // emailBody held.
            sb.AppendLine("<table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\">");
            sb.AppendLine("<tr>");
            sb.AppendLine("<th colspan = \"2\" style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> Success rate</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Tests</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Succeeded</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Pending</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Ignored</th>");
            sb.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Skipped</th>");
            sb.AppendLine("</tr>");
            sb.AppendLine("<tr>");
            sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            sb.AppendLine(percentage + "%");
            sb.AppendLine("</td>");
            sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            sb.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            sb.AppendLine("<tr>");
            if (succeeded != "0")
            {
                sb.AppendLine("<td><a style=\"width: " + Convert.ToInt32(percentage) * (2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + succeeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                sb.AppendLine("<td><a style=\"width: " + Convert.ToInt32(failpercentage) * (2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                sb.AppendLine("<td><a style=\"width: " + Convert.ToInt32(pendingpercentage) * (2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #D47BED;height: 20px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                sb.AppendLine("<td><a style=\"width: " + Convert.ToInt32(skippedpercentage) * (2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #CCCCFF;height: 20px;\" title=\"" + skipped + " pending\"/></td>");
            }
            sb.AppendLine("</tr>");
            sb.AppendLine("</table>");
            sb.AppendLine("</td>");
            sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + totalTests + "</td>");
            sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + succeeded + "</td>");
            sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + failed + "</td>");
            sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + pending + "</td>");
            sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + ignored + "</td>");
            sb.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + skipped + "</td>");
            sb.AppendLine("</tr>");
            sb.AppendLine("</table>");
            // Kept in the static field; this method does not send it.
            emailBody = sb.ToString();

            // Starts the per-feature table, built from dtFeatures rows.
            htmlResult.AppendLine("<h2>Test Summary</h2>");
            htmlResult.AppendLine("<table class=\"testEvents\">");
            htmlResult.AppendLine("<tr>");
            htmlResult.AppendLine("<th>File</th>");
            htmlResult.AppendLine("<th colspan = \"2\"> Success rate</th>");
            htmlResult.AppendLine("<th>Tests</th>");
            htmlResult.AppendLine("<th>Succeeded</th>");
            htmlResult.AppendLine("<th>Failed</th>");
            htmlResult.AppendLine("<th>Pending</th>");
            htmlResult.AppendLine("<th>Ignored</th>");
            htmlResult.AppendLine("<th>Skipped</th>");
            htmlResult.AppendLine("<th>Duration</th>");
            htmlResult.AppendLine("</tr>");
            // One row per parsed file, with values parsed back from strings by Convert.ToInt32. A
            // file with zero scenarios divides 0 by 0.0, giving NaN, so the cell shows "NaN%", and
            // no bar is drawn because all its counts are "0".
            for (int i = 0; i < dtFeatures.Rows.Count; i++)
            {
                // For example, 3 passed of 4 gives "75", drawn 150 px wide.
                string subpercentage = Math.Round((100 * Convert.ToInt32(dtFeatures.Rows[i]["passed"])) / (double)Convert.ToInt32(dtFeatures.Rows[i]["total"])).ToString();
                htmlResult.AppendLine("<tr>");
                htmlResult.AppendLine("<td><a href = \"#f-1120906331\" > " + dtFeatures.Rows[i]["feature"] + " </a></td>");
                htmlResult.AppendLine("<td>");
                htmlResult.AppendLine(subpercentage + "%");
                htmlResult.AppendLine("</td>");
                htmlResult.AppendLine("<td>");
                htmlResult.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                htmlResult.AppendLine("<tr>");
                if (dtFeatures.Rows[i]["passed"].ToString() != "0")
                {
                    htmlResult.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + Convert.ToInt32(subpercentage) * (2) + "px;\" title=\"" + dtFeatures.Rows[i]["passed"] + " succeeded\"/></td>");
                }
                if (dtFeatures.Rows[i]["failed"].ToString() != "0")
                {
                    // subpercentage is reused, so from here on it holds the fail share rather than
                    // the pass share; 1 failed of 4 gives 25 and a 50 px bar.
                    subpercentage = Math.Round((100 * Convert.ToInt32(dtFeatures.Rows[i]["failed"])) / (double)Convert.ToInt32(dtFeatures.Rows[i]["total"])).ToString();
                    htmlResult.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + Convert.ToInt32(subpercentage) * (2) + "px;\" title=\"" + dtFeatures.Rows[i]["failed"] + " failed\" href=\"#error_summary\"/></td>");
                }
                if (dtFeatures.Rows[i]["pending"].ToString() != "0")
                {
                    subpercentage = Math.Round((100 * Convert.ToInt32(dtFeatures.Rows[i]["pending"])) / (double)Convert.ToInt32(dtFeatures.Rows[i]["total"])).ToString();
                    htmlResult.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + Convert.ToInt32(subpercentage) * (2) + "px;\" title=\"" + dtFeatures.Rows[i]["pending"] + " pending\"/></td>");
                }
                if (dtFeatures.Rows[i]["skipped"].ToString() != "0")
                {
                    subpercentage = Math.Round((100 * Convert.ToInt32(dtFeatures.Rows[i]["skipped"])) / (double)Convert.ToInt32(dtFeatures.Rows[i]["total"])).ToString();
                    htmlResult.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + Convert.ToInt32(subpercentage) * (2) + "px;\" title=\"" + dtFeatures.Rows[i]["skipped"] + " skipped\"/></td>");
                }
                htmlResult.AppendLine("</tr>    ");
                htmlResult.AppendLine("</table>");
                htmlResult.AppendLine("</td>");
                htmlResult.AppendLine("<td>" + dtFeatures.Rows[i]["total"] + "</td>");
                htmlResult.AppendLine("<td>" + dtFeatures.Rows[i]["passed"] + "</td>");
                htmlResult.AppendLine("<td>" + dtFeatures.Rows[i]["failed"] + "</td>");
                htmlResult.AppendLine("<td>" + dtFeatures.Rows[i]["pending"] + "</td>");
                htmlResult.AppendLine("<td>" + dtFeatures.Rows[i]["ignored"] + "</td>");
                htmlResult.AppendLine("<td>" + dtFeatures.Rows[i]["skipped"] + "</td>");
                htmlResult.AppendLine("<td>" + dtFeatures.Rows[i]["duration"] + "</td>");
                htmlResult.AppendLine("</tr>");
            }
            htmlResult.AppendLine("</table>");

            // ToTable copies only the rows whose status text is exactly "fail" into a new table,
            // so later filter changes on the shared DefaultView do not affect failTestCases.
            DataView view = dtTestCases.DefaultView;
            view.RowFilter = "status='fail'";
            DataTable failTestCases = view.ToTable();

            // Error summary
            if (failTestCases.Rows.Count > 0)
            {
                // The anchor that the failed bars and email bars link to.
                htmlResult.AppendLine("<a name = \"error_summary\" />");
                htmlResult.AppendLine("<h2> Error Summary</h2>");
                htmlResult.AppendLine("<table class=\"testEvents\" width=\"100%\">");
                htmlResult.AppendLine("<tr>");
                htmlResult.AppendLine("<th>Test</th>");
                htmlResult.AppendLine("<th>Status</th>");
                htmlResult.AppendLine("</tr>");

                for (int i = 0; i < failTestCases.Rows.Count; i++)
                {
                    htmlResult.AppendLine("<tr>");
                    htmlResult.AppendLine("<td style='width:90%;'>");
                    // Links to the per-scenario anchor written in the Execution Details loop,
                    // which is named by the same navigationid value.
                    htmlResult.AppendLine("<a href=\"#" + failTestCases.Rows[i]["navigationid"] + "\">" + failTestCases.Rows[i]["Scenario"] + "</a>"); // Failed test
                    // The stack trace is the first failing step's text, with angle brackets
                    // escaped so it shows as text.
                    htmlResult.AppendLine("<div class=\"errorMessage error_display\">" + failTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div></td>"); // message and stacktrace
                    htmlResult.AppendLine("<td>Failed</td>");
                    htmlResult.AppendLine("</tr>");
                }

                htmlResult.AppendLine("</table>");
            }

            htmlResult.AppendLine("<h2>Execution Details</h2>");

            for (int i = 0; i < dtTestCases.Rows.Count; i++)
            {
                // Every status other than "Success" and "pass" gets the failed header class.
                string headerstus = "h3_failed";
                if (dtTestCases.Rows[i]["status"].ToString() == "Success" || dtTestCases.Rows[i]["status"].ToString() == "pass")
                {
                    headerstus = "h3_success";
                }

                htmlResult.AppendLine("<a name = \"" + dtTestCases.Rows[i]["navigationid"].ToString() + "\" />");
                htmlResult.AppendLine("<h3> Scenario: " + dtTestCases.Rows[i]["Scenario"].ToString() + "</h3>");
                htmlResult.AppendLine("<div class=\"description\">  tags: " + dtTestCases.Rows[i]["tags"].ToString() + "</div>");
                htmlResult.AppendLine("<ul class='ul_stepsummary'>");
                // Maps parser statuses to display words. "Failure" is shown as Pending, and any
                // status not listed appears unchanged.
                string myteststatus = dtTestCases.Rows[i]["status"].ToString();
                if (myteststatus == "fail")
                {
                    myteststatus = "Failed";
                }

                else if (myteststatus == "Failure")
                {
                    myteststatus = "Pending";
                }
                else if (myteststatus == "pass")
                {
                    myteststatus = "Passed";
                }
                else if (myteststatus == "skip")
                {
                    myteststatus = "Skipped";
                }
                htmlResult.AppendLine("<li class='" + headerstus + "'>Status: " + myteststatus + "</li>");
                htmlResult.AppendLine("<li>Execution time(sec): " + dtTestCases.Rows[i]["time"].ToString() + "</li>");
                htmlResult.AppendLine("</ul>");
                htmlResult.AppendLine("<table class=\"testEvents\" width=\"98%\">");
                htmlResult.AppendLine("<tr>");
                htmlResult.AppendLine("<th>Steps</th>");
                htmlResult.AppendLine("<th>Result</th>");
                htmlResult.AppendLine("<th>Screenshot</th>");
     
                htmlResult.AppendLine("</tr>");


                // Steps

                // Retrieve the steps details
                string queryId = dtTestCases.Rows[i]["id"].ToString();
                // Re-filters the shared step view to this scenario's id; the value is quoted
                // because the column holds strings.
                DataView testStepView = dtTestSteps.DefaultView;
                testStepView.RowFilter = "id='" + queryId + "'";
                DataTable specificStepRows = testStepView.ToTable();

                StringBuilder stepInfo = new StringBuilder();
                string screenShot = string.Empty;
                // Each step of the scenario becomes one row of its table.
                for (int j = 0; j < specificStepRows.Rows.Count; j++)
                {

                  if(specificStepRows.Rows[j]["stepinfo"].ToString().Contains("screenshot|"))
                    {
                        string screenshotpaths = betweenStrings(specificStepRows.Rows[j]["stepinfo"].ToString(), "Screenshot|", "|Screenshot");
                        screenShot += "<a href=\"" + screenshotpaths + ".Jpeg\" target=\"_blank\">Screenshot</a>";
                        string screenshotmsg = specificStepRows.Rows[j]["stepinfo"].ToString().Replace("Screenshot|", "").Replace("|Screenshot", "").Replace(screenshotpaths, "");
                        if (string.IsNullOrEmpty(screenshotmsg.Trim()))
                        {
                            stepInfo.AppendLine("<pre class=\"log\">" + screenshotmsg + " </pre>");
                        }
                    }
                    else if (specificStepRows.Rows[j]["stepinfo"].ToString().Contains("error:"))
                    {
                        screenShot = specificStepRows.Rows[j]["screenshots"].ToString();
                        stepInfo.AppendLine("<div class=\"errorMessage\">" + specificStepRows.Rows[j]["stepinfo"].ToString() + "</div>");
                        stepInfo.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString() + " </pre>");
                    }
                    else
                    {
                        stepInfo.AppendLine("<pre class=\"log\">" + specificStepRows.Rows[j]["stepinfo"].ToString() + " </pre>");
                    }

                    screenShot = screenShot + "</br>";
                    htmlResult.AppendLine("<tr>");
                    htmlResult.AppendLine("<td>");
                    htmlResult.AppendLine("    <!-- [Initialization: Feature - GWT file1] -->");

                    // Failing steps, whose stacktrace column holds their exception text, get the
                    // error layout with the escaped step text and the scenario's stack trace.
                    // Other steps get the plain log layout.
                    if (!string.IsNullOrEmpty(specificStepRows.Rows[j]["stacktrace"].ToString()))
                    {
                        htmlResult.AppendLine("<div class=\"errorMessage\">" + specificStepRows.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                        htmlResult.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                        htmlResult.AppendLine("</td>"); // stepInfo = message + stack trace
                        // The result is written as stored, such as "pass" or "fail".
                        htmlResult.AppendLine("<td>" + specificStepRows.Rows[j]["result"].ToString() + "</td>");
                        if (!string.IsNullOrEmpty(specificStepRows.Rows[j]["screenshots"].ToString()))
                        {
                            htmlResult.AppendLine("<td> <a href =\"screenshots/" + specificStepRows.Rows[j]["screenshots"].ToString() + "\" target=\"_blank\">Screenshot</a> </td>");
                            htmlResult.AppendLine("<td></td>");
                        }
                        else
                        {
                            htmlResult.AppendLine("<td></td>");
                        }
                    }
                    else
                    {
                        // The step text is written here without escaping.
                        htmlResult.AppendLine("    <pre class=\"log\">" + specificStepRows.Rows[j]["stepinfo"].ToString() + "</pre>");
                        htmlResult.AppendLine("</td>");
                        htmlResult.AppendLine("<td>" + specificStepRows.Rows[j]["result"].ToString() + "</td>");
                        if (!string.IsNullOrEmpty(specificStepRows.Rows[j]["screenshots"].ToString()))
                        {
                            htmlResult.AppendLine("<td> <a href =\"screenshots/" + specificStepRows.Rows[j]["screenshots"].ToString() + "\" target=\"_blank\">Screenshot</a> </td>");
                        }
                        else
                        {
                            htmlResult.AppendLine("<td></td>");
                        }
                    }
                    htmlResult.AppendLine("</tr>");
                }

                htmlResult.AppendLine("</table>");
            }

            DataTable dt = new DataTable();
            dt.Columns.Add("Message");
            dt.Columns.Add("count");
            dt.Columns.Add("tags");

            List<String> messageList = new List<string>();
            foreach (DataRow dr in failTestCases.Rows)
            {
                if (!messageList.Contains(dr["message"]))
                {
                    messageList.Add(dr["message"].ToString());
                }
            }

            for (int resRow = 0; resRow < messageList.Count; resRow++)
            {
                int countofmessage = 0;
                string tagsofscenario = string.Empty;
                for (int fRow = 0; fRow < failTestCases.Rows.Count; fRow++)
                {
                    if (messageList[resRow] == failTestCases.Rows[fRow]["message"].ToString())
                    {
                        countofmessage++;
                        string testids = string.Empty;
                        string[] mytag = failTestCases.Rows[fRow]["tags"].ToString().Split(',');
                        for (int tg = 0; tg < mytag.Count(); tg++)
                        {
                            if (mytag[tg].Contains("test"))
                            {
                                testids = mytag[tg];
                            }
                        }
                        if (countofmessage == 1)
                        {
                            tagsofscenario = testids;
                        }
                        else
                        {
                            tagsofscenario = tagsofscenario + ", " + testids;
                        }

                    }
                }
                dt.Rows.Add(messageList[resRow], countofmessage, tagsofscenario);
            }

            htmlResult.AppendLine("</body>");
            htmlResult.AppendLine("</html>");

            // FileMode.Create replaces any existing file, and Encoding.UTF8 makes the writer emit
            // a byte order mark first.
            using (FileStream fs = new FileStream(reportPath, FileMode.Create))
            using (StreamWriter w = new StreamWriter(fs, System.Text.Encoding.UTF8))
            {
                w.WriteLine(htmlResult.ToString());
            }

            #endregion
        }

        /// <summary>
        /// Writes one JSON file per dtTestCases row, named reportPath plus a 1-based counter and
        /// ".json". Each file holds test case and run identifiers pulled from the custom and tags
        /// columns, the run's start and end times, the status and one entry per step. The text is
        /// assembled by hand; only the step result strings go through JsonConvert.ToString for
        /// quoting and escaping. It needs the summary and tables filled by
        /// ReadXMLAndTextFileConsolidateReport.
        /// </summary>
        public static void CreateJSONReport()
        {
            // Throws KeyNotFoundException if the summary was never filled.
            string projectName = dictSummary["projectname"];
            string htmlTitle = projectName + " Test Execution Report";
            string assembly = projectName + ".dll";
            string starttime = dictSummary["starttime"];
            string endtime = dictSummary["endtime"];
            string duration = dictSummary["duration"];
            string percentage = dictSummary["percentage"];
            string failpercentage = dictSummary["failpercentage"];
            string pendingpercentage = dictSummary["pendingpercentage"];
            string skippedpercentage = dictSummary["skippedpercentage"];
            string totalTests = dictSummary["totalTests"];
            string succeeded = dictSummary["succeeded"];
            string failed = dictSummary["failed"];
            string pending = dictSummary["pending"];
            string ignored = dictSummary["ignored"];
            string skipped = dictSummary["skipped"];
            string osVersion = dictSummary["os-version"];
            string user = dictSummary["user"];

            string result = string.Empty;

            if (totalTests == succeeded)
            {
                result = "all tests passed";
            }
            else
            {
                result = failed + " failed";
            }

            for (int i = 0; i < dtTestCases.Rows.Count; i++)
            {
                System.Text.StringBuilder jsonResult = new StringBuilder();
                // The counter follows row order, so the third scenario goes to reportPath +
                // "3.json".
                string jsonReportPath = reportPath + (i + 1) + ".json";

                jsonResult.AppendLine("{");
                // To get tetsrunid and testpointid
                string[] custom = dtTestCases.Rows[i]["custom"].ToString().Trim().Split(new string[] { "@@" }, StringSplitOptions.None);

                // The custom text is split on "@@": "TestPointID_88@@TestRunID_5" gives point "88"
                // and run "5". With fewer than two parts, both stay empty.
                string testRunId = "";
                string testPointID = "";
                if (custom.Length > 1)
                {
                    testPointID = custom[0].Replace("TestPointID_", "");
                    testRunId = custom[1].Replace("TestRunID_", "");
                }

                // contains testid
               string testCaseId = dtTestCases.Rows[i]["tags"].ToString().Trim().Split('@').FirstOrDefault(name => name.Contains("testid_"));
                // Tags are split on '@', and the first piece containing "testid_" is kept.
                // "@smoke,@testid_12" splits into "", "smoke," and "testid_12", and removing the
                // prefix below leaves "12". With no match, the value is empty.
                testCaseId = testCaseId == null ? "" : testCaseId;

                jsonResult.AppendLine("\t\"testCaseId\": \"" + testCaseId.Replace("testid_", "").ToString().Trim() + "\",");
                jsonResult.AppendLine("\t\"testPointId\": \"" + testPointID + "\",");
                jsonResult.AppendLine("\t\"testRunId\": \"" + testRunId + "\",");
                // Every file gets the same start and end times, those of the whole run taken from
                // the summary.
                jsonResult.AppendLine("\t\"testCaseStartTime\": \"" + starttime + "\",");
                jsonResult.AppendLine("\t\"testCaseEndTime\": \"" + endtime + "\",");
                // Uses the same status mapping as the HTML report: fail, Failure, pass and skip
                // become Failed, Pending, Passed and Skipped, and other values pass through.
                string mytstatus = dtTestCases.Rows[i]["status"].ToString();
                if (mytstatus == "fail")
                {
                    mytstatus = "Failed";
                }

                else if (mytstatus == "Failure")
                {
                    mytstatus = "Pending";
                }
                else if (mytstatus == "pass")
                {
                    mytstatus = "Passed";
                }
                else if (mytstatus == "skip")
                {
                    mytstatus = "Skipped";
                }
                jsonResult.AppendLine("\t\"testCaseStatus\": \"" + mytstatus + "\",");
                jsonResult.AppendLine("\t\"testCaseDuration\": \"" + dtTestCases.Rows[i]["time"].ToString() + "\",");
                jsonResult.AppendLine("\t\"comments\": \"\",");


                jsonResult.AppendLine("\t\"testSteps\": [");

                // Steps

                // Retrieve the steps details
                string queryId = dtTestCases.Rows[i]["id"].ToString();
                // Narrows the shared step view to this scenario's id and copies the matching rows
                // out.
                DataView testStepView = dtTestSteps.DefaultView;
                testStepView.RowFilter = "id='" + queryId + "'";
                DataTable specificStepRows = testStepView.ToTable();

                StringBuilder stepInfo = new StringBuilder();
                string screenShot = string.Empty;
                // Each step becomes one object in the testSteps array.
                for (int j = 0; j < specificStepRows.Rows.Count; j++)
                {
                    jsonResult.AppendLine("\t  {");

                    // To get expected and actual results
                    string[] steplog = specificStepRows.Rows[j]["steplog"].ToString().Split(new string[] { "@@" }, StringSplitOptions.None);
                    string actualResult = string.Empty;
                    string expectedResult = string.Empty;
                    // At least two pieces are needed. Because the parser ends each div's text with
                    // "@@", a single div already yields two pieces, the second one empty.
                    if (steplog.Length > 1)
                    {
                        // The check ignores case but Replace does not, so "expected result 5"
                        // passes the check and is kept whole, while "Expected Result 5" becomes
                        // "5".
                        if (steplog[0].ToUpper().Contains("Expected Result".ToUpper()))
                        {
                            expectedResult = steplog[0].Replace("Expected Result", "").Trim();
                        }
                        if (steplog[1].ToUpper().Contains("Actual Result".ToUpper()))
                        {
                            actualResult = steplog[1].Replace("Actual Result", "").Trim();
                        }
                    }

                    // JsonConvert.ToString returns the value quoted and escaped as a JSON string
                    // literal.
                    jsonResult.AppendLine("\t\t\"actualResponse\": " + JsonConvert.ToString(actualResult) + ",");
                    jsonResult.AppendLine("\t\t\"expecedResponse\": " + JsonConvert.ToString(expectedResult) + ",");
                    jsonResult.AppendLine("\t\t\"stepDuration\": \"\",");
                    // Step numbers start at 1 within each scenario.
                    jsonResult.AppendLine("\t\t\"stepNumber\": " + (j + 1) + ",");

                    string mystpsres = specificStepRows.Rows[j]["result"].ToString();
                    if (mystpsres == "fail")
                    {
                        mystpsres = "Failed";
                    }

                    else if (mystpsres == "Failure")
                    {
                        mystpsres = "Pending";
                    }
                    else if (mystpsres == "pass")
                    {
                        mystpsres = "Passed";
                    }
                    else if (mystpsres == "skip")
                    {
                        mystpsres = "Skipped";
                    }
                    jsonResult.AppendLine("\t\t\"StepStatus\": \"" + mystpsres + "\"");


                    // Only the last step object is written without a trailing comma, so the array
                    // stays valid; with no steps the array is empty.
                    if (j == specificStepRows.Rows.Count - 1)
                    {
                        jsonResult.AppendLine("\t  }");
                    }
                    else
                    {
                        jsonResult.AppendLine("\t  },");
                    }

                }

                jsonResult.ToString().TrimEnd(new char[] { ',' });
                jsonResult.AppendLine("\t]");
                jsonResult.Append("},");
                // Dropping the final character removes the comma appended after the closing brace,
                // leaving a single complete object.
                string jsonContent = jsonResult.ToString().Substring(0, jsonResult.ToString().Length - 1);

                // write report to json
                using (FileStream fs = new FileStream(jsonReportPath, FileMode.Create))

                using (StreamWriter w = new StreamWriter(fs, System.Text.Encoding.UTF8))
                {
                    // WriteLine adds a newline after the object, and FileMode.Create overwrites an
                    // older file of the same name.
                    w.WriteLine(jsonContent);
                }


            }



        }

        /// <summary>
        /// Returns the text between the first occurrence of start and the next occurrence of end
        /// after it. For "Screenshot|img1|Screenshot" with start "Screenshot|" and end
        /// "|Screenshot", p1 is 11, p2 is 15, and the result is "img1". An empty end returns
        /// everything after start. An end that is not found gives p2 of -1, and Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string betweenStrings(string text, string start, string end)
        {
            // If start is absent, IndexOf gives -1, and p1 lands at start.Length - 1 instead of
            // failing.
            int p1 = text.IndexOf(start) + start.Length;
            int p2 = text.IndexOf(end, p1);

            if (end == "") return (text.Substring(p1));
            else return text.Substring(p1, p2 - p1);
        }

        /// <summary>
        /// Adds the string-typed columns that the parser fills by position, so it must run once
        /// before parsing. A second call throws DuplicateNameException because the names already
        /// exist.
        /// </summary>
        public static void CreateColumns()
        {
            // The dtTestCases column order must match the object arrays built in
            // ReadXMLAndTextFileConsolidateReport.
            dtTestCases.Columns.Add("id");
            dtTestCases.Columns.Add("feature");
            dtTestCases.Columns.Add("Scenario");
            dtTestCases.Columns.Add("info");
            dtTestCases.Columns.Add("time");
            dtTestCases.Columns.Add("status");
            dtTestCases.Columns.Add("message");
            dtTestCases.Columns.Add("stacktrace");
            dtTestCases.Columns.Add("navigationid");
            dtTestCases.Columns.Add("tags");
            dtTestCases.Columns.Add("custom");

            dtTestSteps.Columns.Add("id");
            dtTestSteps.Columns.Add("stepinfo");
            dtTestSteps.Columns.Add("result");
            dtTestSteps.Columns.Add("screenshots");
            dtTestSteps.Columns.Add("stacktrace");
            dtTestSteps.Columns.Add("steplog");

            // Rows are added by position, so "time" receives the per-test duration and "duration"
            // receives the file's Time Taken text. The Test Summary table shows the latter in its
            // Duration column.
            dtFeatures.Columns.Add("featureinfo");
            dtFeatures.Columns.Add("feature");
            dtFeatures.Columns.Add("time");
            dtFeatures.Columns.Add("total");
            dtFeatures.Columns.Add("passed");
            dtFeatures.Columns.Add("failed");
            dtFeatures.Columns.Add("pending");
            dtFeatures.Columns.Add("ignored");
            dtFeatures.Columns.Add("skipped");
            dtFeatures.Columns.Add("duration");

        }

        /// <summary>
        /// Lists every file under sDir depth first: the folder's own files, then each subfolder's
        /// list appended in turn. An exception such as denied access is printed, and the files
        /// gathered so far at that level are returned, so one unreadable subfolder does not stop
        /// its siblings.
        /// </summary>
        List<String> DirSearch(string sDir)
        {
            List<String> files = new List<String>();
            try
            {
                foreach (string f in Directory.GetFiles(sDir))
                {
                    files.Add(f);
                }
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    files.AddRange(DirSearch(d));
                }
            }
            catch (System.Exception excpt)
            {
                Console.WriteLine(excpt);
            }
            return files;
        }

    }
}
