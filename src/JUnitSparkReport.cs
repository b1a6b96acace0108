/*
 * Reads HTML test reports with HtmlAgilityPack, counts passes and failures, and turns those counts
 * into emailed HTML summaries and into standalone HTML and JSON report files. In the first path,
 * the readers find report folders under ExecutionReport, or under output when ExecutionReport is
 * absent, parse each folder's SparkReport page and append rows to the tables of NUnitMergedReport.
 * The Send methods then render those rows as HTML tables and pass them to EmailUtil.SendEmails,
 * using settings read from ApplicationSettings.xml. The second path needs CreateColumns first,
 * then ReadXMLAndTextFileConsolidateReport to fill dtTestCases, dtTestSteps, dtFeatures and
 * dictSummary, and only then CreateHTMLReport or CreateJSONReport, which write under reportPath.
 * Shared state sits in static fields that no method in this class clears, so rows pile up across
 * calls, and the most recent reader that sets portalName, singleReportPath or attachmentFilename
 * decides their values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using System.Text.RegularExpressions;
using System.Data;
using System.IO.Compression;
namespace mivoBex
{
    /// <summary>
    /// Its working data lives in static fields, so every table and string below lasts for the life
    /// of the process and is shared by every caller. Running a reader twice therefore adds a second
    /// set of rows on top of the first.
    /// </summary>
    public class JUnitSparkReport
    {

        /// <summary>
        /// Summary values under fixed keys such as totalTests, failed, percentage and time.
        /// ReadXMLAndTextFileConsolidateReport adds them with Add, so a second call in the same
        /// process throws on the first key already present. CreateHTMLReport and CreateJSONReport
        /// read them by key and throw KeyNotFoundException if the reader stopped before adding a
        /// key.
        /// </summary>
        public static Dictionary<string, string> dictSummary = new Dictionary<string, string>();
        /// <summary>
        /// Output file of CreateHTMLReport, overwritten on each call, and the prefix of the
        /// numbered files written by CreateJSONReport. It stays empty unless a caller assigns it,
        /// and an empty path makes the FileStream constructor throw.
        /// </summary>
        public static string reportPath = "";
        static string FailurereportPath = "";
        /// <summary>
        /// One row per scenario. CreateColumns gives it eleven columns in an order that matches the
        /// positional values the reader passes. So the eighth value, the text of the first failing
        /// step, lands in stacktrace, and the ninth, a random six-digit number, lands in
        /// navigationid, which the HTML report uses as an anchor name.
        /// </summary>
        public static DataTable dtTestCases = new DataTable();
        /// <summary>
        /// One row per step. Each row is tied to its scenario by an id column that holds the same
        /// sequential number as dtTestCases.id, and both renderers fetch a scenario's steps with a
        /// RowFilter on that id.
        /// </summary>
        public static DataTable dtTestSteps = new DataTable();

        /// <summary>
        /// One row per HTML file that ReadXMLAndTextFileConsolidateReport reads. By position, that
        /// reader puts the file's scenario count into total and its pass count into passed, and it
        /// fixes pending, ignored and skipped at "0".
        /// </summary>
        public static DataTable dtFeatures = new DataTable();
        /// <summary>
        /// Filled from the BrowserType setting by the email methods. CreateHTMLReport prints it
        /// only when it is non-empty, so the browser line appears in that report only if an email
        /// method ran earlier in the same process.
        /// </summary>
        static string browserNAme = string.Empty;
        /// <summary>
        /// The last HTML fragment built by an email method or by CreateHTMLReport. Each builder
        /// overwrites it before using it, so it never mixes fragments from two calls.
        /// </summary>
        static string emailBody = string.Empty;
        /// <summary>
        /// Text before the first underscore of the report's name paragraph. Every HTML reader
        /// overwrites it, so after a multi-folder read it holds the value from the last folder
        /// processed.
        /// </summary>
        public static string portalName = string.Empty;
        /// <summary>
        /// Full path of the first .html file lying directly inside the newest report folder, or
        /// null when that folder holds none. Only the two summary-count readers set it.
        /// </summary>
        public static string attachmentFilename = "";

        /// <summary>
        /// The newest report folder picked by moduleWiseReport or ReadHtmlReportData.
        /// SendSingleReportEmail zips this folder's ExtentReports subfolder, so one of those two
        /// methods must run first.
        /// </summary>
        public static string singleReportPath = "";

        /// <summary>
        /// The highest per-row fail percentage seen by SendEmail or
        /// SendEmailWithoutDeleteForMultipleModulewiseReport. It is only ever raised and no method
        /// here resets it, so it carries over across calls and runs in the same process.
        /// </summary>
        public static int failPercent = 0;

        public void CreateJunitSparkReprt()
        {
        }

        /// <summary>
        /// Returns the trimmed first matching line of the log. It returns an empty string when no
        /// line matches, and also when the log itself is empty.
        /// </summary>
        public static string ExtractMainError(string log)
        {
            string mainError = "";
            using (var reader = new StringReader(log))
            {
                string line;
                // The alternation splits the pattern into two whole alternatives. One is a line
                // that starts with optional spaces and a word character and later contains
                // Exception; the other is any line containing Error anywhere. For example, "   at
                // Foo()" fails, "System.NullReferenceException: x" matches the first alternative,
                // and "  -- Error found" matches the second even though it starts with dashes.
                while ((line = reader.ReadLine()) != null)
                {
                    // Look for a line that contains "Exception:" or similar keywords
                    if (Regex.IsMatch(line, @"^\s*\w.*Exception|Error.*"))
                    {
                        // Breaking out keeps the earliest matching line, even when later lines,
                        // such as inner exceptions, also match.
                        mainError = line.Trim();
                        break;
                    }
                }
            }
            return mainError;
        }

        /// <summary>
        /// Reads only the newest report folder's SparkReport page and groups its tests into modules
        /// by a cleaned-up name. It appends one dtReports row per module plus a Total row, then one
        /// dtFailedReports row per distinct pair of module and step text that failed.
        /// </summary>
        public static void moduleWiseReport(string reportpath)
        {
            DirectoryInfo dir = new DirectoryInfo(reportpath);
            // Prefers an ExecutionReport folder under reportpath and switches to output without
            // checking that output exists. If neither folder is there, GetDirectories below throws
            // DirectoryNotFoundException.
            string output = Path.Combine(reportpath, "ExecutionReport");
            if (Directory.Exists(output))
            {
            }
            else
            {
                output = Path.Combine(reportpath, "output");
            }
            List<string> list = System.IO.Directory.GetDirectories(output, "*", System.IO.SearchOption.TopDirectoryOnly).ToList();
            // The comparer passes b before a, so the newest folder by creation time sorts first.
            // With no subfolders, FirstOrDefault gives null, and the Path.Combine on the following
            // line throws ArgumentNullException.
            list.Sort((a, b) => DateTime.Compare(File.GetCreationTime(b), File.GetCreationTime(a)));
            String reportDate = list.FirstOrDefault<string>();
            // Recorded so that SendSingleReportEmail can later zip this same folder's
            // ExtentReports directory.
            singleReportPath = reportDate;
            // Get the latest HTML file
            string htmlReportPath = Directory.GetFiles(Path.Combine(reportDate, "ExtentReports", "SparkReport"), "*.html").FirstOrDefault<string>();
            int totalTest = 0;
            int passCount = 0;
            int failedCount = 0;
            HtmlDocument htmldoc = new HtmlDocument();
            // Loads the first .html file from ExtentReports/SparkReport in the order GetFiles
            // returns them. When that folder holds no .html file, the path is null and Load throws
            // before any row is added.
            htmldoc.Load(htmlReportPath);
            // Keeps the text before the first underscore; for example, a name paragraph reading
            // "Billing_Regression" gives "Billing". If no paragraph has a class containing name,
            // SelectSingleNode gives null and this line throws.
            portalName = htmldoc.DocumentNode.SelectSingleNode("//p[contains(@class,'name')]").InnerText.Split('_')[0];
            //Get step Details
            HtmlNodeCollection testCase = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]");
            // The three queries are used as parallel lists indexed by i. The status span and the
            // step text are both found by climbing three levels from each first passing step div
            // up to its card header, so the lists line up only when each card yields exactly one
            // node per query. By default SelectNodes returns null rather than an empty collection,
            // so a page with no matching step throws at testCase.Count.
            HtmlNodeCollection testCaseStatus = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-header']//div[@class='node']//span");
            HtmlNodeCollection testCaseStep = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-header']//div[@class='node']/text()");
            int failSteps = 0;
            List<string> testcaseList = new List<string>();
            List<string> duplicateList = new List<string>();
            Dictionary<string, string> failStepDict = new Dictionary<string, string>();
            //Get the error text for each failed step.
            for (int i = 0; i < testCase.Count; i++)
            {
                string module = testCase[i].InnerHtml;
                string testStep = testCaseStep[i].InnerHtml;
                string status = testCaseStatus[i].InnerHtml;
                // Worked example: inner HTML "[@Login_Page-01_TC, x]" becomes "[@Login_Page-01_TC"
                // after the split, then "Login_Page-01_TC" after both replaces. The digit and
                // hyphen pass below turns it into "Login_Page_TC", and the cut at the last
                // underscore leaves "Login_Page".
                module = module.Split(',')[0].Replace("[", "").Replace("@", "");
                // Remove all digits (0-9) and hyphens (-) in the name
                module = Regex.Replace(module, @"[\d-]", string.Empty);
                // Get last index of '_'.
                int lastUnderscoreIndex = module.LastIndexOf('_');
                // Check if '_' is found
                if (lastUnderscoreIndex != -1)
                {
                    // Get substring from start till last underscoreIndex
                    module = module.Substring(0, lastUnderscoreIndex);
                }
                if (!testcaseList.Contains(module))
                {
                    // Each entry packs module and status as "module---status" for the grouping
                    // loop below. Hyphens were already stripped from module, so splitting on "---"
                    // always gives back the whole module name as the first piece.
                    testcaseList.Add(module + "---" + status);
                }
                else
                {
                    duplicateList.Add(module);
                }
                // Only the exact status text Fail records a message. Messages are keyed by module
                // and step text, so a repeat of the same pair keeps the first message and still
                // raises failSteps.
                if (status == "Fail")
                {
                    try
                    {
                        // The textarea is this test's own. failSteps counts the failed tests for
                        // the fallback below, so it goes up in both the try and the catch branch.
                        string stringWithMatchesRemoved = ExtractMainError(testCase[i].SelectSingleNode("../../../div[@class='card-body mt-3 ']//div[@class='step fail-bg']//textarea").InnerHtml);
                        if (!failStepDict.ContainsKey(module + "--" + testStep))
                        {
                            failStepDict.Add(module + "--" + testStep, stringWithMatchesRemoved);
                        }
                        failSteps++;
                    }
                    catch (Exception ex)
                    {
                        // Fallback for a failed test that has no textarea. The message is read
                        // from the first div of the fail block at the failSteps position, and is
                        // stored as raw inner HTML without ExtractMainError.
                        string message = htmldoc.DocumentNode.SelectNodes(@"//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-body mt-3 ']//div[@class='step fail-bg']//div[1]")[failSteps].InnerHtml;
                        if (!failStepDict.ContainsKey(module + "--" + testStep))
                        {
                            failStepDict.Add(module + "--" + testStep, message);
                        }
                        failSteps++;
                    }
                }
            }
            // Tallies per module. Each entry adds one to total and one to pass or fail by exact
            // status text, so any other status raises total only. Example: Login---Pass,
            // Login---Fail and Login---Pass give total 3, pass 2 and fail 1.
            Dictionary<string, Dictionary<string, int>> testCases = new Dictionary<string, Dictionary<string, int>>();
            foreach (string tc in testcaseList)
            {
                string[] items = tc.Split(new string[] { "---" }, StringSplitOptions.None);
                string name = items[0];
                string status = items[1];
                if (!testCases.ContainsKey(name))
                {
                    testCases[name] = new Dictionary<string, int>()
                    {
                        { "total", 0 },
                        { "pass", 0 },
                        { "fail", 0 }
                    };
                }

                testCases[name]["total"] += 1;
                if (status == "Pass")
                {
                    testCases[name]["pass"] += 1;
                }
                else if (status == "Fail")
                {
                    testCases[name]["fail"] += 1;
                }
            }
            int finalTotal = 0;
            int finalPassed = 0;
            int finalFailed = 0;
            foreach (var kvp in testCases)
            {
                totalTest = kvp.Value["total"];
                passCount = kvp.Value["pass"];
                failedCount = kvp.Value["fail"];
                string passPercentage = "0";
                string failPercentage = "0";
                if (totalTest > 0)
                {
                    // Math.Round rounds halves to even, so 2 of 3 gives 66.67, stored as "67",
                    // while 1 of 8 gives 12.5, stored as "12". The strings go into the table, and
                    // the email methods later parse them back as integers to size bars.
                    passPercentage = Math.Round(((float)(100 * passCount) / totalTest)).ToString();
                    failPercentage = Math.Round(((float)(100 * failedCount) / totalTest)).ToString();
                }
         
                // This local hides the static portalName, so the module key goes into the row's
                // first column without changing the static field set earlier from the page's name
                // paragraph.
                string portalName = kvp.Key;
                finalTotal += totalTest;
                finalPassed += passCount;
                finalFailed += failedCount;
                // Adds six values here, while the multi-folder readers add a seventh, the folder
                // name. DataRowCollection.Add leaves any column beyond the values given at its
                // default.
                NUnitMergedReport.dtReports.Rows.Add(portalName, totalTest, passCount, failedCount, passPercentage, failPercentage);
            }
            string finalPassPercentage = "0";
            string finalFailPercentage = "0";
            if (totalTest > 0)
            {
                finalPassPercentage = Math.Round(((float)(100 * finalPassed) / finalTotal)).ToString();
                finalFailPercentage = Math.Round(((float)(100 * finalFailed) / finalTotal)).ToString();
            }
            // The Total row sums every module row just added from this page; for example, modules
            // with 3 and 2 tests give a total of 5. It is placed right after those module rows in
            // dtReports.
            NUnitMergedReport.dtReports.Rows.Add("Total", finalTotal, finalPassed, finalFailed, finalPassPercentage, finalFailPercentage);

            foreach (var kvp in failStepDict)
            {
                // Splits the key back on "--". The module part can't hold that pair because
                // hyphens were removed, while a step text containing "--" keeps only its part
                // before the first pair.
                string[] items = kvp.Key.Split(new string[] { "--" }, StringSplitOptions.None);
                string module = items[0];
                string scenario = items[1];
                string failure = kvp.Value;
                NUnitMergedReport.dtFailedReports.Rows.Add(module, scenario, failure);
            }
        }

        /// <summary>
        /// Appends the first four comma-separated fields of every line after the first, in each
        /// .csv file under path, to dtCSVReportsForKB. A line with fewer than four fields throws
        /// IndexOutOfRangeException, and a missing folder makes GetFiles throw
        /// DirectoryNotFoundException.
        /// </summary>
        public static void readCsvForKB(string path)
        {
            string[] filenames = Directory.GetFiles(path, "*.csv");
            for (int i = 0; i < filenames.Length; i++)
            {
                // The counter is reset for each file, so each file's own first line is skipped as
                // its header; a file holding only a header adds nothing.
                int start = 0;
                foreach (string line in File.ReadLines(filenames[i]))
                {
                    if (start != 0)
                    {
                        string[] fields = line.Split(',');
                        NUnitMergedReport.dtCSVReportsForKB.Rows.Add(fields[0], fields[1], fields[2],fields[3]);
                    }
                    start++;
                }
            }
        }


        /// <summary>
        /// Performs the same per-folder parsing as moduleWiseReportForMultipleReport, after first
        /// loading the csvReports folder into the KB table. For each folder it also adds a
        /// dtStepInfo row with step counts and duration. Folders are handled in the order
        /// GetDirectories returns them, not sorted by time.
        /// </summary>
        public static void moduleWiseReportForMultipleReportForKB(string reportpath)
        {
            DirectoryInfo dir = new DirectoryInfo(reportpath);
            // Runs before any HTML is read, so a missing csvReports folder stops the whole method
            // before a single report row is added.
            readCsvForKB(Path.Combine(reportpath, "csvReports"));
            string output = Path.Combine(reportpath, "ExecutionReport");
            if (Directory.Exists(output))
            {
            }
            else
            {
                output = Path.Combine(reportpath, "output");
            }
            List<string> list = System.IO.Directory.GetDirectories(output, "*", System.IO.SearchOption.TopDirectoryOnly).ToList();

            for (int j = 0; j < list.Count; j++)
            {
                string reportDate = list[j];
                // Only the folder's own name is kept, trimmed. It becomes the last value of every
                // row this folder adds, and the email methods use it as ReportName to print one
                // heading per folder.
                reportDate = Path.GetFileName(reportDate).Trim();
                // Get the latest HTML file
                string htmlReportPath = Directory.GetFiles(Path.Combine(list[j], "ExtentReports", "SparkReport"), "*.html").FirstOrDefault<string>();
                int totalTest = 0;
                int passCount = 0;
                int failedCount = 0;
                HtmlDocument htmldoc = new HtmlDocument();
                // A folder whose SparkReport directory holds no .html file is skipped quietly. A
                // folder without that directory makes GetFiles above throw instead, which ends the
                // loop for every later folder.
                if (htmlReportPath != null)
                {
                    htmldoc.Load(htmlReportPath);
                    portalName = htmldoc.DocumentNode.SelectSingleNode("//p[contains(@class,'name')]").InnerText.Split('_')[0];

                    //Get step Details
                    HtmlNodeCollection stepinfo = htmldoc.DocumentNode.SelectNodes("(//div[@class='card-footer'])[3]//div//small//b");
                    string steptotal = stepinfo[0].InnerHtml;
                    string steppass = stepinfo[1].InnerHtml;
                    string stepfail = stepinfo[2].InnerHtml;
                    // The duration badge text is stored unparsed. The KB email method later splits
                    // the ExecutionDuration column on colons into four numbers, so a badge in any
                    // other shape fails there rather than here.
                    string executionduration = htmldoc.DocumentNode.SelectSingleNode("//div[@class='info']//span[@class='badge badge-default']").InnerText;
                    NUnitMergedReport.dtStepInfo.Rows.Add(steptotal, steppass, stepfail, executionduration);

                    // Same parallel-index queries as in moduleWiseReport, run once per folder
                    // against that folder's own document.
                    HtmlNodeCollection testCase = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]");
                    HtmlNodeCollection testCaseStatus = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-header']//div[@class='node']//span");
                    HtmlNodeCollection testCaseStep = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-header']//div[@class='node']/text()");
                    // Restarts at zero for each folder, because the fallback in the catch below
                    // indexes into this document's own list of fail blocks.
                    int failSteps = 0;
                    List<string> testcaseList = new List<string>();
                    List<string> duplicateList = new List<string>();
                    Dictionary<string, string> failStepDict = new Dictionary<string, string>();
                    //Get the error text for each failed step.
                    for (int i = 0; i < testCase.Count; i++)
                    {
                        string module = testCase[i].InnerHtml;
                        string testStep = testCaseStep[i].InnerHtml;
                        string status = testCaseStatus[i].InnerHtml;
                        // Another case: "[@Cart-Checkout_12, y]" becomes "Cart-Checkout_12", then
                        // "CartCheckout_" once digits and hyphens go, and "CartCheckout" after the
                        // cut at the last underscore.
                        module = module.Split(',')[0].Replace("[", "").Replace("@", "");
                        // Remove all digits (0-9) and hyphens (-) in the name
                        module = Regex.Replace(module, @"[\d-]", string.Empty);
                        // Get last index of '_'.
                        int lastUnderscoreIndex = module.LastIndexOf('_');
                        // Check if '_' is found
                        if (lastUnderscoreIndex != -1)
                        {
                            // Get substring from start till last underscoreIndex
                            module = module.Substring(0, lastUnderscoreIndex);
                        }
                        if (!testcaseList.Contains(module))
                        {
                            testcaseList.Add(module + "---" + status);
                        }
                        else
                        {
                            duplicateList.Add(module);
                        }
                        // As in the single-folder reader, the message comes from ExtractMainError
                        // on the test's own textarea. When that lookup throws, the raw first div
                        // of a fail block is used instead.
                        if (status == "Fail")
                        {
                            try
                            {
                                string stringWithMatchesRemoved = ExtractMainError(testCase[i].SelectSingleNode("../../../div[@class='card-body mt-3 ']//div[@class='step fail-bg']//textarea").InnerHtml);
                                if (!failStepDict.ContainsKey(module + "--" + testStep))
                                {
                                    failStepDict.Add(module + "--" + testStep, stringWithMatchesRemoved);
                                }
                                failSteps++;
                            }
                            catch (Exception ex)
                            {
                                // Indexes the document-wide list of fail-block first divs by
                                // failSteps, the number of failed tests met so far in this folder.
                                // If that list is shorter, or the query finds nothing, the
                                // exception raised here is not caught and leaves the method.
                                string message = htmldoc.DocumentNode.SelectNodes(@"//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-body mt-3 ']//div[@class='step fail-bg']//div[1]")[failSteps].InnerHtml;
                                if (!failStepDict.ContainsKey(module + "--" + testStep))
                                {
                                    failStepDict.Add(module + "--" + testStep, message);
                                }
                                failSteps++;
                            }
                        }
                    }
                    // testCases is rebuilt for each folder, so the same module name in two folders
                    // gives two separate rows, each tagged with its own folder.
                    Dictionary<string, Dictionary<string, int>> testCases = new Dictionary<string, Dictionary<string, int>>();
                    foreach (string tc in testcaseList)
                    {
                        string[] items = tc.Split(new string[] { "---" }, StringSplitOptions.None);
                        string name = items[0];
                        string status = items[1];
                        if (!testCases.ContainsKey(name))
                        {
                            testCases[name] = new Dictionary<string, int>()
                    {
                        { "total", 0 },
                        { "pass", 0 },
                        { "fail", 0 }
                    };
                        }

                        testCases[name]["total"] += 1;
                        if (status == "Pass")
                        {
                            testCases[name]["pass"] += 1;
                        }
                        else if (status == "Fail")
                        {
                            testCases[name]["fail"] += 1;
                        }
                    }
                    int finalTotal = 0;
                    int finalPassed = 0;
                    int finalFailed = 0;
                    foreach (var kvp in testCases)
                    {
                        totalTest = kvp.Value["total"];
                        passCount = kvp.Value["pass"];
                        failedCount = kvp.Value["fail"];
                        string passPercentage = "0";
                        string failPercentage = "0";
                        if (totalTest > 0)
                        {
                            // Rounded per module, and the pair need not add up to 100. For
                            // example, three tests with one Pass, one Fail and one other status
                            // give "33" and "33".
                            passPercentage = Math.Round(((float)(100 * passCount) / totalTest)).ToString();
                            failPercentage = Math.Round(((float)(100 * failedCount) / totalTest)).ToString();
                        }

                        string portalName = kvp.Key;
                        finalTotal += totalTest;
                        finalPassed += passCount;
                        finalFailed += failedCount;
                        // The seventh value, reportDate, is the folder name. The multi-report
                        // email methods compare it from row to row to decide where a new section
                        // heading begins.
                        NUnitMergedReport.dtReports.Rows.Add(portalName, totalTest, passCount, failedCount, passPercentage, failPercentage, reportDate);
                    }
                    string finalPassPercentage = "0";
                    string finalFailPercentage = "0";
                    if (totalTest > 0)
                    {
                        finalPassPercentage = Math.Round(((float)(100 * finalPassed) / finalTotal)).ToString();
                        finalFailPercentage = Math.Round(((float)(100 * finalFailed) / finalTotal)).ToString();
                    }
                    // One Total row per folder, so a run over three folders leaves three Total
                    // rows, each following its own module rows and each tagged with its folder
                    // name.
                    NUnitMergedReport.dtReports.Rows.Add("Total", finalTotal, finalPassed, finalFailed, finalPassPercentage, finalFailPercentage, reportDate);

                    foreach (var kvp in failStepDict)
                    {
                        string[] items = kvp.Key.Split(new string[] { "--" }, StringSplitOptions.None);
                        string module = items[0];
                        string scenario = items[1];
                        string failure = kvp.Value;
                        // Failure rows carry the folder name too, so the failure table can be
                        // split into the same per-folder sections as the summary.
                        NUnitMergedReport.dtFailedReports.Rows.Add(module, scenario, failure, reportDate);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the per-folder parsing for every report folder, in GetDirectories order. Each
        /// dtReports and dtFailedReports row is tagged with the folder name so the multi-report
        /// email can print one section per folder. Unlike the KB variant, it reads no CSV files and
        /// adds no step info.
        /// </summary>
        public static void moduleWiseReportForMultipleReport(string reportpath)
        {
            DirectoryInfo dir = new DirectoryInfo(reportpath);
            string output = Path.Combine(reportpath, "ExecutionReport");
            if (Directory.Exists(output))
            {
            }
            else
            {
                output = Path.Combine(reportpath, "output");
            }
            List<string> list = System.IO.Directory.GetDirectories(output, "*", System.IO.SearchOption.TopDirectoryOnly).ToList();

            for (int j = 0; j < list.Count; j++)
            {
                string reportDate = list[j];
                // Keeps only the last path segment, so a folder such as output/Run_A is recorded
                // as "Run_A".
                reportDate = Path.GetFileName(reportDate).Trim();
                // Get the latest HTML file
                string htmlReportPath = Directory.GetFiles(Path.Combine(list[j], "ExtentReports", "SparkReport"), "*.html").FirstOrDefault<string>();
                int totalTest = 0;
                int passCount = 0;
                int failedCount = 0;
                HtmlDocument htmldoc = new HtmlDocument();
                if (htmlReportPath != null)
                {
                    htmldoc.Load(htmlReportPath);
                    // Overwritten for every folder, so after the loop it holds the last folder's
                    // name paragraph text up to the first underscore.
                    portalName = htmldoc.DocumentNode.SelectSingleNode("//p[contains(@class,'name')]").InnerText.Split('_')[0];
                    //Get step Details
                    HtmlNodeCollection testCase = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]");
                    HtmlNodeCollection testCaseStatus = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-header']//div[@class='node']//span");
                    HtmlNodeCollection testCaseStep = htmldoc.DocumentNode.SelectNodes("//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-header']//div[@class='node']/text()");
                    int failSteps = 0;
                    List<string> testcaseList = new List<string>();
                    List<string> duplicateList = new List<string>();
                    Dictionary<string, string> failStepDict = new Dictionary<string, string>();
                    //Get the error text for each failed step.
                    for (int i = 0; i < testCase.Count; i++)
                    {
                        string module = testCase[i].InnerHtml;
                        string testStep = testCaseStep[i].InnerHtml;
                        string status = testCaseStatus[i].InnerHtml;
                        // When the cleaned name has no underscore, for example "[@Search, z]", the
                        // result "Search" skips the cut and the whole cleaned name becomes the
                        // module.
                        module = module.Split(',')[0].Replace("[", "").Replace("@", "");
                        // Remove all digits (0-9) and hyphens (-) in the name
                        module = Regex.Replace(module, @"[\d-]", string.Empty);
                        // Get last index of '_'.
                        int lastUnderscoreIndex = module.LastIndexOf('_');
                        // Check if '_' is found
                        if (lastUnderscoreIndex != -1)
                        {
                            // Get substring from start till last underscoreIndex
                            module = module.Substring(0, lastUnderscoreIndex);
                        }
                        if (!testcaseList.Contains(module))
                        {
                            testcaseList.Add(module + "---" + status);
                        }
                        else
                        {
                            duplicateList.Add(module);
                        }
                        // Failure messages are gathered per folder in a fresh dictionary, so the
                        // same pair of module and step failing in two folders appears once for
                        // each folder.
                        if (status == "Fail")
                        {
                            try
                            {
                                string stringWithMatchesRemoved = ExtractMainError(testCase[i].SelectSingleNode("../../../div[@class='card-body mt-3 ']//div[@class='step fail-bg']//textarea").InnerHtml);
                                if (!failStepDict.ContainsKey(module + "--" + testStep))
                                {
                                    failStepDict.Add(module + "--" + testStep, stringWithMatchesRemoved);
                                }
                                failSteps++;
                            }
                            catch (Exception ex)
                            {
                                // The fallback reads raw inner HTML, which may hold markup; the
                                // email methods escape only < and > when printing it.
                                string message = htmldoc.DocumentNode.SelectNodes(@"//div[@class='step pass-bg'][1]//div[1]/../../../div[@class='card-body mt-3 ']//div[@class='step fail-bg']//div[1]")[failSteps].InnerHtml;
                                if (!failStepDict.ContainsKey(module + "--" + testStep))
                                {
                                    failStepDict.Add(module + "--" + testStep, message);
                                }
                                failSteps++;
                            }
                        }
                    }
                    Dictionary<string, Dictionary<string, int>> testCases = new Dictionary<string, Dictionary<string, int>>();
                    foreach (string tc in testcaseList)
                    {
                        string[] items = tc.Split(new string[] { "---" }, StringSplitOptions.None);
                        string name = items[0];
                        string status = items[1];
                        if (!testCases.ContainsKey(name))
                        {
                            testCases[name] = new Dictionary<string, int>()
                    {
                        { "total", 0 },
                        { "pass", 0 },
                        { "fail", 0 }
                    };
                        }

                        // Every entry counts toward total, even when its status text is neither
                        // Pass nor Fail.
                        testCases[name]["total"] += 1;
                        if (status == "Pass")
                        {
                            testCases[name]["pass"] += 1;
                        }
                        else if (status == "Fail")
                        {
                            testCases[name]["fail"] += 1;
                        }
                    }
                    int finalTotal = 0;
                    int finalPassed = 0;
                    int finalFailed = 0;
                    foreach (var kvp in testCases)
                    {
                        totalTest = kvp.Value["total"];
                        passCount = kvp.Value["pass"];
                        failedCount = kvp.Value["fail"];
                        string passPercentage = "0";
                        string failPercentage = "0";
                        if (totalTest > 0)
                        {
                            passPercentage = Math.Round(((float)(100 * passCount) / totalTest)).ToString();
                            failPercentage = Math.Round(((float)(100 * failedCount) / totalTest)).ToString();
                        }

                        string portalName = kvp.Key;
                        finalTotal += totalTest;
                        finalPassed += passCount;
                        finalFailed += failedCount;
                        // Adds a row with the module name, counts, rounded percentages as strings,
                        // and the folder name as the seventh value.
                        NUnitMergedReport.dtReports.Rows.Add(portalName, totalTest, passCount, failedCount, passPercentage, failPercentage, reportDate);
                    }
                    string finalPassPercentage = "0";
                    string finalFailPercentage = "0";
                    if (totalTest > 0)
                    {
                        finalPassPercentage = Math.Round(((float)(100 * finalPassed) / finalTotal)).ToString();
                        finalFailPercentage = Math.Round(((float)(100 * finalFailed) / finalTotal)).ToString();
                    }
                    // Within each folder, the Total row follows all of that folder's module rows,
                    // which keeps the rows contiguous by folder name, as the heading logic in the
                    // email methods requires.
                    NUnitMergedReport.dtReports.Rows.Add("Total", finalTotal, finalPassed, finalFailed, finalPassPercentage, finalFailPercentage, reportDate);

                    foreach (var kvp in failStepDict)
                    {
                        string[] items = kvp.Key.Split(new string[] { "--" }, StringSplitOptions.None);
                        string module = items[0];
                        string scenario = items[1];
                        string failure = kvp.Value;
                        NUnitMergedReport.dtFailedReports.Rows.Add(module, scenario, failure, reportDate);
                    }
                }
            }
        }


        /// <summary>
        /// Takes the newest report folder, reads its overall pass and fail counts from the second
        /// card footer, and appends one dtReports row for the whole report under portalName. It
        /// does no module grouping and adds no failure rows.
        /// </summary>
        public static void ReadHtmlReportData(string reportpath)
        {
            DirectoryInfo dir = new DirectoryInfo(reportpath);
            string output = Path.Combine(reportpath, "ExecutionReport");
            if (Directory.Exists(output))
            {
            }
            else
            {
                output = Path.Combine(reportpath, "output");
            }

            // Get the report folders sorted by creation time, newest first
            List<string> list = System.IO.Directory.GetDirectories(output, "*", System.IO.SearchOption.TopDirectoryOnly).ToList();

            // Sorts newest first by creation time; an empty folder list leads to a null reportDate
            // and an ArgumentNullException at the next Path.Combine.
            list.Sort((a, b) => DateTime.Compare(File.GetCreationTime(b), File.GetCreationTime(a)));

            // Take the first folder in the directory
            string reportDate = list.FirstOrDefault<string>();
            singleReportPath = reportDate;
            // Get the latest HTML file
            string htmlReportPath = Directory.GetFiles(Path.Combine(reportDate, "ExtentReports", "SparkReport"), "*.html").FirstOrDefault<string>();
            int totalTest = 0;
            int passCount = 0;
            int failedCount = 0;
            HtmlDocument htmldoc = new HtmlDocument();


            htmldoc.Load(htmlReportPath);
            portalName = htmldoc.DocumentNode.SelectSingleNode("//p[contains(@class,'name')]").InnerText.Split('_')[0];

            // Reads the first bold value of the footer's first div as passes and the first bold
            // value of its second div as failures. int.Parse throws FormatException on text that
            // is not a plain number, and anything else in the footer is ignored.
            passCount = int.Parse(htmldoc.DocumentNode.SelectSingleNode("(//div[@class='card-footer'])[2]//div[1]//b").InnerHtml);
            failedCount = int.Parse(htmldoc.DocumentNode.SelectSingleNode("(//div[@class='card-footer'])[2]//div[2]//b[1]").InnerHtml);

            totalTest = passCount + failedCount;
            string percentage = "0";
            string failPercentage = "0";
            if (totalTest > 0)
            {
                // For example, 9 passed and 1 failed give a total of 10, with "90" and "10". A
                // page that reports zero of both keeps the "0" defaults.
                percentage = Math.Round(((float)(100 * passCount) / totalTest)).ToString();
                failPercentage = Math.Round(((float)(100 * failedCount) / totalTest)).ToString();
            }
            // Get attachment file html file name
            attachmentFilename = Directory.GetFiles(reportDate, "*.html").FirstOrDefault<string>();

            // A single row of six values with no folder name, so a later grouped email would see
            // an empty ReportName for it.
            NUnitMergedReport.dtReports.Rows.Add(portalName, totalTest, passCount, failedCount, percentage, failPercentage);
        }

        /// <summary>
        /// Does what ReadHtmlReportData does for every report folder, newest first. It adds one
        /// dtReports row for each folder that has a SparkReport .html file, without a folder name.
        /// </summary>
        public static void ReadMultipleHtmlReportData(string reportpath)
        {
            string output = Path.Combine(reportpath, "ExecutionReport");
            if (Directory.Exists(output))
            {
            }
            else
            {
                output = Path.Combine(reportpath, "output");
            }
            DirectoryInfo dir = new DirectoryInfo(output);
            // Get the report folders sorted by creation time, newest first
            List<string> list = System.IO.Directory.GetDirectories(output, "*", System.IO.SearchOption.TopDirectoryOnly)
                             .ToList();

            // Newest first, so dtReports rows come out in that order and the first row is the most
            // recent run.
            list.Sort((a, b) => DateTime.Compare(File.GetCreationTime(b), File.GetCreationTime(a)));

            // Take the first folder in the directory
            string reportDate = list.FirstOrDefault<string>();

            // Each pass resets the counters. A folder whose SparkReport directory holds no .html
            // file is skipped, while a folder lacking that directory makes GetFiles throw.
            for (int i = 0; i < list.Count; i++)
            {
                // Get the latest HTML file
                string htmlReportPath = Directory.GetFiles(Path.Combine(list[i], "ExtentReports", "SparkReport"), "*.html").FirstOrDefault<string>();
                int totalTest = 0;
                int passCount = 0;
                int failedCount = 0;
                if (htmlReportPath != null)
                {
                    HtmlDocument htmldoc = new HtmlDocument();

                    htmldoc.Load(htmlReportPath);
                    // Overwritten for each folder, so the value left after the loop belongs to the
                    // oldest folder that had a page.
                    portalName = htmldoc.DocumentNode.SelectSingleNode("//p[contains(@class,'name')]").InnerText.Split('_')[0];
                    passCount = int.Parse(htmldoc.DocumentNode.SelectSingleNode("(//div[@class='card-footer'])[2]//div[1]//b").InnerHtml);
                    failedCount = int.Parse(htmldoc.DocumentNode.SelectSingleNode("(//div[@class='card-footer'])[2]//div[2]//b[1]").InnerHtml);

                    totalTest = passCount + failedCount;
                    string percentage = "0";
                    string failPercentage = "0";
                    if (totalTest > 0)
                    {
                        percentage = Math.Round(((float)(100 * passCount) / totalTest)).ToString();
                        failPercentage = Math.Round(((float)(100 * failedCount) / totalTest)).ToString();
                    }
                    // Get attachment file html file name
                    attachmentFilename = Directory.GetFiles(reportDate, "*.html").FirstOrDefault<string>();
                    NUnitMergedReport.dtReports.Rows.Add(portalName, totalTest, passCount, failedCount, percentage, failPercentage);
                }
            }

        }



        /// <summary>
        /// Renders every dtReports row as a numbered summary row with a two-colour bar, zips the
        /// ExecutionReport or output folder into a timestamped zip inside path, and deletes that
        /// folder's subfolders once zipping succeeds. It then mails the body with the zip path as
        /// the attachment argument.
        /// </summary>
        public static void SendEmail(string path)
        {
            StringBuilder sbBody = new StringBuilder();
            sbBody.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            sbBody.AppendLine("</tr>");
            int i = 0;
            // Numbering i runs 1, 2, 3 over all rows, Total rows included, with no per-folder
            // headings or restarts.
            for (int row = 0; row < NUnitMergedReport.dtReports.Rows.Count; row++)
            {
                i = i + 1;
                string pass_percentage = NUnitMergedReport.dtReports.Rows[row]["passpercentage"].ToString();
                string fail_percentage = NUnitMergedReport.dtReports.Rows[row]["failpercentage"].ToString();
                // Parses the stored fail percentage, which the readers write as a bare integer
                // string. A value carrying a percent sign would throw FormatException here; the
                // multi-report email strips that sign first.
                if (Int32.Parse(fail_percentage) > failPercent)
                {
                    failPercent = Int32.Parse(fail_percentage);
                }
                string total = NUnitMergedReport.dtReports.Rows[row]["total"].ToString();
                string passed = NUnitMergedReport.dtReports.Rows[row]["passed"].ToString();
                string failed = NUnitMergedReport.dtReports.Rows[row]["failed"].ToString();

                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + i + "</td>");
                // Only < and > are escaped in the text cells; the counts and percentages come from
                // the readers as numbers.
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + NUnitMergedReport.dtReports.Rows[row]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine(pass_percentage + "%");
                sbBody.AppendLine("</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                sbBody.AppendLine("<tr>");

                // Bars are two pixels per percent, so 100% is 200px and 67% is 134px. A count of
                // "0" skips its bar, and a percentage that is not a plain integer makes
                // Convert.ToInt32 throw.
                if (passed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(pass_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + passed + " succeeded\" href=\"#pass_summary\"/></td>");
                }
                if (failed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(fail_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</table>");
                sbBody.AppendLine("</tr>");
            }
            sbBody.AppendLine("</table>");
            // Kept in the static field as well as being passed to EmailTemplate.EmailBody below.
            emailBody = sbBody.ToString();
            // Get Email Receiver Details.
            string appPath = Path.Combine(path, "ApplicationSettings.xml");

            // Each setting is read by name through NUnitMergedReport.GetXMLData. browserNAme is
            // the one value kept past this call, for CreateHTMLReport's header.
            browserNAme = NUnitMergedReport.GetXMLData(appPath, "BrowserType");
            String to = NUnitMergedReport.GetXMLData(appPath, "ToEmail");
            string To_additionalReceiver = NUnitMergedReport.GetXMLData(appPath, "ToEmailAdditionalReceiverList");
            String from = NUnitMergedReport.GetXMLData(appPath, "FromEmail");
            String password = NUnitMergedReport.GetXMLData(appPath, "FromPassword");
            string TestStatusForEmailAlert = NUnitMergedReport.GetXMLData(appPath, "TestStatusForEmailAlert");
            string url = NUnitMergedReport.GetXMLData(appPath, "URL");

            string subject = "";
            // An urgent run marks the subject. When the additional receiver list contains an @,
            // that list is appended to the To list after a comma; otherwise only ToEmail receives
            // the mail.
            if (Program.sendUrgentMail)
            {
                // The subject uses NUnitMergedReport.portalName, not the portalName field of this
                // class that the readers fill.
                subject = NUnitMergedReport.portalName + ": Test Execution Report ***Important";
                if (To_additionalReceiver.Contains("@"))
                {
                    to = to + "," + To_additionalReceiver;
                }
            }
            else
            {
                subject = NUnitMergedReport.portalName + ": Test Execution Report";
            }

            // Zip All module wise report and send with email.
            // Source is the directory to compress
            string oupath = Path.Combine(path, "ExecutionReport");
            if (Directory.Exists(oupath))
            {
            }
            else
            {
                oupath = Path.Combine(path, "output");
            }

            // The zip is named ExecutionReport plus day_month_year_hour_minute_second and sits in
            // path, outside the folder being zipped. A second call within the same second finds
            // the zip already there, and CreateFromDirectory throws IOException.
            string target = Path.Combine(path, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");

            try
            {
                // The whole folder is zipped first, and only after that succeeds are its
                // subfolders deleted, so a failed zip leaves every report folder in place. Files
                // lying directly in the folder are never deleted.
                ZipFile.CreateFromDirectory(oupath, target);

                DirectoryInfo dirInfo = new DirectoryInfo(oupath);
                foreach (System.IO.DirectoryInfo subDirectory in dirInfo.GetDirectories())
                {
                    //Delete each directory
                    subDirectory.Delete(true);
                }
            }
            catch (Exception ex)
            {
                // File has alerady zipped.
                System.Console.WriteLine(ex.Message);
            }
            // Sends whether or not zipping worked, always passing the timestamped path as the
            // attachment argument.
            EmailUtil.SendEmails(from, to, password, subject, EmailTemplate.EmailBody(emailBody), target, true);
            try
            {
                // Forces a full collection and waits for pending finalizers after the send; any
                // exception from this is only written to the console.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Builds and sends a KB email containing the dtCSVReportsForKB rows, a failure table split
        /// by ReportName, the user name, the current UTC date, step counts summed from dtStepInfo
        /// and the summed execution duration. This method zips and deletes nothing.
        /// </summary>
        public static void SendEmailWithoutDeleteForMultipleModulewiseReportForKB(string path)
        {
            // Get Email Receiver Details.
            string appPath = Path.Combine(path, "ApplicationSettings.xml");

            // Settings are read the same way as in the other email methods, with UserName added
            // for the Executed By line.
            browserNAme = NUnitMergedReport.GetXMLData(appPath, "BrowserType");
            String to = NUnitMergedReport.GetXMLData(appPath, "ToEmail");
            string To_additionalReceiver = NUnitMergedReport.GetXMLData(appPath, "ToEmailAdditionalReceiverList");
            String from = NUnitMergedReport.GetXMLData(appPath, "FromEmail");
            String password = NUnitMergedReport.GetXMLData(appPath, "FromPassword");
            string TestStatusForEmailAlert = NUnitMergedReport.GetXMLData(appPath, "TestStatusForEmailAlert");
            string username = NUnitMergedReport.GetXMLData(appPath, "UserName");
            string url = NUnitMergedReport.GetXMLData(appPath, "URL");

            int totalSteps=0;
            int passedSteps=0;
            int failedSteps=0; 
            int skippedSteps=0;
            TimeSpan totalDuration = TimeSpan.Zero;
            List<string> listoftimes = new List<string>();
            // Sums the passed, failed and skipped step columns over every dtStepInfo row;
            // int.Parse throws on an empty or non-numeric cell.
            for (int row = 0; row < NUnitMergedReport.dtStepInfo.Rows.Count; row++)
            {
                passedSteps += int.Parse(NUnitMergedReport.dtStepInfo.Rows[row]["PassedSteps"].ToString());
                failedSteps += int.Parse(NUnitMergedReport.dtStepInfo.Rows[row]["FailedSteps"].ToString());
                skippedSteps += int.Parse(NUnitMergedReport.dtStepInfo.Rows[row]["SkippedSteps"].ToString());
                listoftimes.Add(NUnitMergedReport.dtStepInfo.Rows[row]["ExecutionDuration"].ToString());
            }
            // The total is the sum of the three parts, not any stored total; for example, 40
            // passed, 3 failed and 2 skipped give 45.
            totalSteps= passedSteps + failedSteps + skippedSteps;
            foreach (string timeString in listoftimes)
            {
                // Parse the string in "HH:mm:ss:fff" format
                string[] parts = timeString.Split(':');
                // Needs at least four colon-separated numbers: "00:01:30:250" gives 0 hours, 1
                // minute, 30 seconds and 250 milliseconds. Days are passed as 0, and TimeSpan
                // normalizes parts that overflow, so 90 minutes still adds 1:30:00.
                int hours = int.Parse(parts[0]);
                int minutes = int.Parse(parts[1]);
                int seconds = int.Parse(parts[2]);
                int milliseconds = int.Parse(parts[3]);

                // Create a TimeSpan object
                TimeSpan timeSpan = new TimeSpan(0, hours, minutes, seconds, milliseconds);
                // For example, adding 0:01:30.250 and 0:02:45.800 gives 0:04:16.050, which
                // TimeSpan's default format prints as 00:04:16.0500000 in the body.
                totalDuration = totalDuration.Add(timeSpan);
            }

            StringBuilder sbBody = new StringBuilder();
            sbBody.AppendLine("<br><b>Summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Scenario Name</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Scheme Name</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Application Number</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Status</th>");
            sbBody.AppendLine("</tr>");
            // Rows follow dtCSVReportsForKB order, which is file by file and line by line as
            // readCsvForKB added them, with no sorting or grouping.
            for (int row = 0; row < NUnitMergedReport.dtCSVReportsForKB.Rows.Count; row++)
            {            
                string scenarioName = NUnitMergedReport.dtCSVReportsForKB.Rows[row]["ScenarioName"].ToString();
                string schemeName = NUnitMergedReport.dtCSVReportsForKB.Rows[row]["SchemeName"].ToString();
                string appNumber = NUnitMergedReport.dtCSVReportsForKB.Rows[row]["ApplicationNumber"].ToString();
                string status = NUnitMergedReport.dtCSVReportsForKB.Rows[row]["Status"].ToString();
                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + scenarioName + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + schemeName.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + appNumber.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + status.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</tr>");
            }

            sbBody.AppendLine("</table>");
            int failureCount = 0;
            string reportName = "";
            for (int row = 0; row < NUnitMergedReport.dtReports.Rows.Count; row++)
            {
                failureCount++;

                if (row == 0)
                {
                    reportName = NUnitMergedReport.dtReports.Rows[row]["ReportName"].ToString();

                }
                else if (reportName != NUnitMergedReport.dtReports.Rows[row]["ReportName"].ToString())
                {
                    reportName = NUnitMergedReport.dtReports.Rows[row]["ReportName"].ToString();
                    failureCount = 1;
                }
            }

            sbBody.AppendLine("<br>");
            sbBody.AppendLine("<br><b>Failure summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Scenario Outline</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failure Reason</th>");
            sbBody.AppendLine("</tr>");
            // The counter restarts for the failure table. Rows must be contiguous by ReportName,
            // because a heading row and a restart to 1 happen each time the name differs from the
            // previous row's. Example: names A, A, B, A give headings A, B, A and numbers 1, 2, 1,
            // 1.
            failureCount = 0;
            for (int row = 0; row < NUnitMergedReport.dtFailedReports.Rows.Count; row++)
            {
                failureCount++;
                if (row == 0)
                {
                    reportName = NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString();
                    sbBody.AppendLine("<tr>");
                    // Row 0 always opens a heading, even when ReportName is empty, as it is for
                    // rows from the single-folder readers.
                    sbBody.AppendLine("<th colspan=\"8\"; style='padding: 5px 4px;text-align: center;background-color: #5e2cc9;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>" + NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString() + "</th>");
                    sbBody.AppendLine("</tr>");
                }
                else if (reportName != NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString())
                {
                    reportName = NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString();
                    sbBody.AppendLine("<tr>");
                    sbBody.AppendLine("<th colspan=\"8\"; style='padding: 5px 4px;text-align: center;background-color: #5e2cc9;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>" + NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString() + "</th>");
                    sbBody.AppendLine("</tr>");
                    failureCount = 1;
                }
                // Column names Module, TestCase and failureReason must match the table's columns
                // exactly, or the indexer throws ArgumentException.
                string module = NUnitMergedReport.dtFailedReports.Rows[row]["Module"].ToString();
                string testcase = NUnitMergedReport.dtFailedReports.Rows[row]["TestCase"].ToString();
                string failuremessage = NUnitMergedReport.dtFailedReports.Rows[row]["failureReason"].ToString();
                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + failureCount + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + module.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + testcase.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + failuremessage.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</tr>");
            }
            
            sbBody.AppendLine("</table>");
            sbBody.AppendLine("<br><b>Executed By: " + username + "</b> <br>");
            // Uses the UTC calendar date, which can differ from the local date around midnight.
            sbBody.AppendLine("<br><b>Date: " + DateTime.UtcNow.Date.ToString("yyyy-MM-dd") + "</b> <br>");
            sbBody.AppendLine("<br><b>Step details:</b> <br>");
            sbBody.AppendLine("<pre>");
            // Step counts appear inside a pre block with each line prefixed by <br>, so both line
            // breaks and spacing show in the mail.
            sbBody.AppendLine("<br>   Total Steps: " + totalSteps);
            sbBody.AppendLine("<br>   Passed Steps: " + passedSteps);
            sbBody.AppendLine("<br>   Failed Steps: " + failedSteps);
            sbBody.AppendLine("<br>   Skipped Steps: " + skippedSteps);
            sbBody.AppendLine("</pre>");
            sbBody.AppendLine("<br>");
            sbBody.AppendLine("<br><b>Total Duration: " + totalDuration + "</b> <br>");
            emailBody = sbBody.ToString();

            string subject = "";
            // Same urgent rule as SendEmail: the subject is marked and, when the additional list
            // contains an @, that list is appended to the To list.
            if (Program.sendUrgentMail)
            {
                subject = NUnitMergedReport.portalName + ": Test Execution Report ***Important";
                if (To_additionalReceiver.Contains("@"))
                {
                    to = to + "," + To_additionalReceiver;
                }
            }
            else
            {
                subject = NUnitMergedReport.portalName + ": Test Execution Report";
            }
                      
            string oupath = Path.Combine(path, "ExecutionReport");
            if (Directory.Exists(oupath))
            {
            }
            else
            {
                oupath = Path.Combine(path, "output");
            }

            // The zip path is built the same way as in SendEmail, but this method creates no zip
            // before handing the path to SendEmails.
            string target = Path.Combine(path, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");

            EmailUtil.SendEmails(from, to, password, subject, EmailTemplate.EmailBody(emailBody), target, true);
           
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Renders dtReports and dtFailedReports with one heading row per ReportName and restarts
        /// S.No under each heading, then sends the body; it neither zips nor deletes.
        /// </summary>
        public static void SendEmailWithoutDeleteForMultipleModulewiseReport(string path)
        {
            StringBuilder sbBody = new StringBuilder();
            sbBody.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            sbBody.AppendLine("</tr>");
            int i = 0;
            string reportName = "";
            for (int row = 0; row < NUnitMergedReport.dtReports.Rows.Count; row++)
            {
                i = i + 1;

                // Row 0 always opens a heading. A later row opens one only when its ReportName
                // differs from the previous row's, and i goes back to 1, so each folder is
                // numbered from 1 with its Total row numbered last.
                if (row == 0)
                {
                    reportName = NUnitMergedReport.dtReports.Rows[row]["ReportName"].ToString();
                    sbBody.AppendLine("<tr>");
                    sbBody.AppendLine("<th colspan=\"8\"; style='padding: 5px 4px;text-align: center;background-color: #5e2cc9;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["ReportName"].ToString() + "</th>");
                    sbBody.AppendLine("</tr>");
                }
                else if (reportName != NUnitMergedReport.dtReports.Rows[row]["ReportName"].ToString())
                {
                    reportName = NUnitMergedReport.dtReports.Rows[row]["ReportName"].ToString();
                    sbBody.AppendLine("<tr>");
                    sbBody.AppendLine("<th colspan=\"8\"; style='padding: 5px 4px;text-align: center;background-color: #5e2cc9;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["ReportName"].ToString() + "</th>");
                    sbBody.AppendLine("</tr>");
                    i = 1;
                }

                string pass_percentage = NUnitMergedReport.dtReports.Rows[row]["passpercentage"].ToString();
                string fail_percentage = NUnitMergedReport.dtReports.Rows[row]["failpercentage"].ToString();
                // Strips any percent sign before parsing, so "25%" and "25" both count as 25 when
                // raising failPercent.
                int failPercentValue = int.Parse(fail_percentage.Replace("%", ""));
                if (failPercentValue > failPercent)
                {
                    failPercent = failPercentValue;
                }
                string total = NUnitMergedReport.dtReports.Rows[row]["total"].ToString();
                string passed = NUnitMergedReport.dtReports.Rows[row]["passed"].ToString();
                string failed = NUnitMergedReport.dtReports.Rows[row]["failed"].ToString();

                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + i + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + NUnitMergedReport.dtReports.Rows[row]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine(pass_percentage + "%");
                sbBody.AppendLine("</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                sbBody.AppendLine("<tr>");

                // Same two-pixel-per-percent bars as SendEmail; a zero pass or fail count leaves
                // that segment out.
                if (passed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(pass_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + passed + " succeeded\" href=\"#pass_summary\"/></td>");
                }
                if (failed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(fail_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</table>");
                sbBody.AppendLine("</tr>");
            }
            sbBody.AppendLine("</table>");

            sbBody.AppendLine("<br><b>Failure summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Scenario Outline</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failure Reason</th>");
            sbBody.AppendLine("</tr>");
            // The failure table reuses the same grouping. reportName carries over from the summary
            // loop, but row 0 of this table sets it afresh and always opens a heading.
            int failureCount = 0;
            for (int row = 0; row < NUnitMergedReport.dtFailedReports.Rows.Count; row++)
            {
                failureCount++;
                if (row == 0)
                {
                    reportName = NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString();
                    sbBody.AppendLine("<tr>");
                    sbBody.AppendLine("<th colspan=\"8\"; style='padding: 5px 4px;text-align: center;background-color: #5e2cc9;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>" + NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString() + "</th>");
                    sbBody.AppendLine("</tr>");
                }
                else if (reportName != NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString())
                {
                    reportName = NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString();
                    sbBody.AppendLine("<tr>");
                    sbBody.AppendLine("<th colspan=\"8\"; style='padding: 5px 4px;text-align: center;background-color: #5e2cc9;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>" + NUnitMergedReport.dtFailedReports.Rows[row]["ReportName"].ToString() + "</th>");
                    sbBody.AppendLine("</tr>");
                    failureCount = 1;
                }
                string module = NUnitMergedReport.dtFailedReports.Rows[row]["Module"].ToString();
                string testcase = NUnitMergedReport.dtFailedReports.Rows[row]["TestCase"].ToString();
                string failuremessage = NUnitMergedReport.dtFailedReports.Rows[row]["failureReason"].ToString();
                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + failureCount + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + module.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + testcase.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + failuremessage.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</tr>");
            }
            sbBody.AppendLine("</table>");
            // The body holds both tables; the settings below are read only after it is complete.
            emailBody = sbBody.ToString();
            // Get Email Receiver Details.
            string appPath = Path.Combine(path, "ApplicationSettings.xml");

            browserNAme = NUnitMergedReport.GetXMLData(appPath, "BrowserType");
            String to = NUnitMergedReport.GetXMLData(appPath, "ToEmail");
            string To_additionalReceiver = NUnitMergedReport.GetXMLData(appPath, "ToEmailAdditionalReceiverList");
            String from = NUnitMergedReport.GetXMLData(appPath, "FromEmail");
            String password = NUnitMergedReport.GetXMLData(appPath, "FromPassword");
            string TestStatusForEmailAlert = NUnitMergedReport.GetXMLData(appPath, "TestStatusForEmailAlert");
            string url = NUnitMergedReport.GetXMLData(appPath, "URL");

            string subject = "";
            // Urgent runs mark the subject and may widen the To list, as in SendEmail.
            if (Program.sendUrgentMail)
            {
                subject = NUnitMergedReport.portalName + ": Test Execution Report ***Important";
                if (To_additionalReceiver.Contains("@"))
                {
                    to = to + "," + To_additionalReceiver;
                }
            }
            else
            {
                subject = NUnitMergedReport.portalName + ": Test Execution Report";
            }

            string oupath = Path.Combine(path, "ExecutionReport");
            if (Directory.Exists(oupath))
            {
            }
            else
            {
                oupath = Path.Combine(path, "output");
            }
            string target = Path.Combine(path, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");

            // Passes the timestamped path although this method does not create that file.
            EmailUtil.SendEmails(from, to, password, subject, EmailTemplate.EmailBody(emailBody), target, true);

            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }



        /// <summary>
        /// Sends a plain two-table email: every dtReports row is numbered in one run, every
        /// dtFailedReports row is numbered in one run, there are no ReportName headings, no urgent
        /// handling and no zip.
        /// </summary>
        public static void SendEmailWithoutDelete(string path)
        {
            StringBuilder sbBody = new StringBuilder();
            sbBody.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            sbBody.AppendLine("</tr>");
            int i = 0;
            for (int row = 0; row < NUnitMergedReport.dtReports.Rows.Count; row++)
            {
                i = i + 1;
                string pass_percentage = NUnitMergedReport.dtReports.Rows[row]["passpercentage"].ToString();
                string fail_percentage = NUnitMergedReport.dtReports.Rows[row]["failpercentage"].ToString();
                string total = NUnitMergedReport.dtReports.Rows[row]["total"].ToString();
                string passed = NUnitMergedReport.dtReports.Rows[row]["passed"].ToString();
                string failed = NUnitMergedReport.dtReports.Rows[row]["failed"].ToString();

                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + i + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + NUnitMergedReport.dtReports.Rows[row]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine(pass_percentage + "%");
                sbBody.AppendLine("</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                sbBody.AppendLine("<tr>");

                if (passed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(pass_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + passed + " succeeded\" href=\"#pass_summary\"/></td>");
                }
                if (failed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(fail_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</table>");
                sbBody.AppendLine("</tr>");
            }
            sbBody.AppendLine("</table>");

            sbBody.AppendLine("<br><b>Failure summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Scenario Outline</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failure Reason</th>");
            sbBody.AppendLine("</tr>");
            int failureCount = 0;
            // failureCount only counts rows here, so it always equals the row position plus one.
            for (int row = 0; row < NUnitMergedReport.dtFailedReports.Rows.Count; row++)
            {
                failureCount++;
                string module = NUnitMergedReport.dtFailedReports.Rows[row]["Module"].ToString();
                string testcase = NUnitMergedReport.dtFailedReports.Rows[row]["TestCase"].ToString();
                string failuremessage = NUnitMergedReport.dtFailedReports.Rows[row]["failureReason"].ToString();
                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + failureCount + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + module.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + testcase.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + failuremessage.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</tr>");
            }
            sbBody.AppendLine("</table>");
            // The body is complete before any setting is read, so a missing settings file fails
            // only after all the HTML has been built.
            emailBody = sbBody.ToString();
            // Get Email Receiver Details.
            string appPath = Path.Combine(path, "ApplicationSettings.xml");

            browserNAme = NUnitMergedReport.GetXMLData(appPath, "BrowserType");
            String to = NUnitMergedReport.GetXMLData(appPath, "ToEmail");
            String from = NUnitMergedReport.GetXMLData(appPath, "FromEmail");
            String password = NUnitMergedReport.GetXMLData(appPath, "FromPassword");
            string TestStatusForEmailAlert = NUnitMergedReport.GetXMLData(appPath, "TestStatusForEmailAlert");
            string url = NUnitMergedReport.GetXMLData(appPath, "URL");

            // The subject never carries the urgent marker, and the additional receiver list is
            // never read.
            string subject = NUnitMergedReport.portalName + ": Test Execution Report";

            string oupath = Path.Combine(path, "ExecutionReport");
            if (Directory.Exists(oupath))
            {
            }
            else
            {
                oupath = Path.Combine(path, "output");
            }

            string target = Path.Combine(path, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");

            // The attachment argument is the timestamped path, which this method does not create.
            EmailUtil.SendEmails(from, to, password, subject, EmailTemplate.EmailBody(emailBody), target, true);
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Sends a summary-only email for one report. It renders dtReports, zips the ExtentReports
        /// folder of singleReportPath into a timestamped zip in path, and sends with that zip path.
        /// </summary>
        public static void SendSingleReportEmail(string path)
        {
            StringBuilder sbBody = new StringBuilder();
            sbBody.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            sbBody.AppendLine("</tr>");
            int i = 0;
            // Same numbered summary rows as SendEmail, except that failPercent is not updated
            // here.
            for (int row = 0; row < NUnitMergedReport.dtReports.Rows.Count; row++)
            {
                i = i + 1;
                string pass_percentage = NUnitMergedReport.dtReports.Rows[row]["passpercentage"].ToString();
                string fail_percentage = NUnitMergedReport.dtReports.Rows[row]["failpercentage"].ToString();
                string total = NUnitMergedReport.dtReports.Rows[row]["total"].ToString();
                string passed = NUnitMergedReport.dtReports.Rows[row]["passed"].ToString();
                string failed = NUnitMergedReport.dtReports.Rows[row]["failed"].ToString();

                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + i + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + NUnitMergedReport.dtReports.Rows[row]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine(pass_percentage + "%");
                sbBody.AppendLine("</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                sbBody.AppendLine("<tr>");

                if (passed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(pass_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #50C878;height: 20px;\" title=\"" + passed + " succeeded\" href=\"#pass_summary\"/></td>");
                }
                if (failed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(fail_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</table>");
                sbBody.AppendLine("</tr>");
            }
            sbBody.AppendLine("</table>");

            emailBody = sbBody.ToString();
            // Get Email Receiver Details.
            string appPath = Path.Combine(path, "ApplicationSettings.xml");
            // Writes the settings path to the console before reading any setting, which makes a
            // wrong path easy to spot in the run log.
            Console.WriteLine("Application setting file path--------------" + appPath);
            browserNAme = NUnitMergedReport.GetXMLData(appPath, "BrowserType");
            String to = NUnitMergedReport.GetXMLData(appPath, "ToEmail");
            String from = NUnitMergedReport.GetXMLData(appPath, "FromEmail");
            String password = NUnitMergedReport.GetXMLData(appPath, "FromPassword");
            string TestStatusForEmailAlert = NUnitMergedReport.GetXMLData(appPath, "TestStatusForEmailAlert");
            string url = NUnitMergedReport.GetXMLData(appPath, "URL");

            // Uses this class's portalName, set by the most recent HTML reader, rather than
            // NUnitMergedReport.portalName.
            string subject = portalName + ": Test Execution Report";

            string oupath = Path.Combine(path, "ExecutionReport");
            if (Directory.Exists(oupath))
            {
            }
            else
            {
                oupath = Path.Combine(path, "output");
            }
            string target = Path.Combine(path, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");
           
            // When singleReportPath is still empty, this becomes the relative path ExtentReports
            // under the working directory.
            string targetSource = Path.Combine(singleReportPath, "ExtentReports");
            try
            {
                // A failed zip is only logged; the send below still runs with the target path.
                ZipFile.CreateFromDirectory(targetSource, target);
            }
            catch (Exception ex)
            {
                // File has alerady zipped.
                System.Console.WriteLine(ex.Message);
            }
            try
            {
                // Send and collection share one try block, so a failed send skips the collection
                // and is only logged.
                EmailUtil.SendEmails(from, to, password, subject, EmailTemplate.EmailBody(emailBody), target, true);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Builds a summary table from dtReports and a failure table from the pairs in
        /// WordUtil.ScinarioAndError, then sends with an empty attachment argument.
        /// </summary>
        public static void SendSingleReportEmailTC(string path)
        {
       
            StringBuilder sbBody = new StringBuilder();
            sbBody.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            sbBody.AppendLine("</tr>");
            int i = 0;
            for (int row = 0; row < NUnitMergedReport.dtReports.Rows.Count; row++)
            {
                i = i + 1;
                string pass_percentage = NUnitMergedReport.dtReports.Rows[row]["passpercentage"].ToString();
                string fail_percentage = NUnitMergedReport.dtReports.Rows[row]["failpercentage"].ToString();
                string total = NUnitMergedReport.dtReports.Rows[row]["total"].ToString();
                string passed = NUnitMergedReport.dtReports.Rows[row]["passed"].ToString();
                string failed = NUnitMergedReport.dtReports.Rows[row]["failed"].ToString();

                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + i + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + NUnitMergedReport.dtReports.Rows[row]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + NUnitMergedReport.dtReports.Rows[row]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine(pass_percentage + "%");
                sbBody.AppendLine("</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                sbBody.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                sbBody.AppendLine("<tr>");

                if (passed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(pass_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #50C878;height: 20px;\" title=\"" + passed + " succeeded\" href=\"#pass_summary\"/></td>");
                }
                if (failed != "0")
                {
                    sbBody.AppendLine("<td><a style=\"width: " + Convert.ToInt32(fail_percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</table>");
                sbBody.AppendLine("</tr>");
            }
            sbBody.AppendLine("</table>");
            sbBody.AppendLine("<br><b>Failure summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            sbBody.AppendLine("<tr>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Scenario Outline</th>");
            sbBody.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #FF0000;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failure Reason</th>");
            sbBody.AppendLine("</tr>");
            int failureCount = 0;   
            // One row per dictionary entry, with the key as the scenario and the value as the
            // reason. Every row reuses the portal of the first dtReports row, so dtReports must
            // hold at least one row whenever there are entries.
            foreach (KeyValuePair<string, string> item in WordUtil.ScinarioAndError)
            {
                failureCount++;
                // Escapes < and > once here; the second Replace below finds none left and changes
                // nothing.
                string module = NUnitMergedReport.dtReports.Rows[0]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") ;
               
                sbBody.AppendLine("<tr>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + "" + failureCount + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + module.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + item.Key.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + item.Value.Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                sbBody.AppendLine("</tr>");
                sbBody.AppendLine("</tr>");
            }

            sbBody.AppendLine("</table>");

            emailBody = sbBody.ToString();
            // Get Email Receiver Details.
            string appPath = Path.Combine(path, "ApplicationSettings.xml");
            Console.WriteLine("Application setting file path--------------" + appPath);
            // Paths containing TestComplete skip the browser and other optional settings, which
            // leaves browserNAme unchanged; the mail settings are read in either case.
            if(!path.Contains("TestComplete"))
            {
                browserNAme = NUnitMergedReport.GetXMLData(appPath, "BrowserType");
                string TestStatusForEmailAlert = NUnitMergedReport.GetXMLData(appPath, "TestStatusForEmailAlert");
                string url = NUnitMergedReport.GetXMLData(appPath, "URL");
            }
        
            String to = NUnitMergedReport.GetXMLData(appPath, "ToEmail");
            String from = NUnitMergedReport.GetXMLData(appPath, "FromEmail");
            String password = NUnitMergedReport.GetXMLData(appPath, "FromPassword");


            // The subject is fixed text and ignores both portalName and the urgent flag.
            string subject = "Test Execution Report";

            try
            {
                // An empty string is passed where the other methods pass a zip path.
                EmailUtil.SendEmails(from, to, password, subject, EmailTemplate.EmailBody(emailBody), "", true);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }



        /// <summary>
        /// Walks every .html file under path except those whose names contain MergedReport_. For
        /// each scenario it adds a dtTestCases row and one dtTestSteps row per step, and for each
        /// file one dtFeatures row, then fills dictSummary from the totals and from the last file's
        /// start time and duration. Any exception is printed and swallowed, so a failure part-way
        /// leaves the tables partly filled and dictSummary incomplete.
        /// </summary>
        public static void ReadXMLAndTextFileConsolidateReport(string path)
        {
            try
            {
                int TotalScenario = 0;
                int Failedscenario = 0;
                int succeededF = 0;
                String time = "";
                string duration = "";
                // A single HtmlDocument is reused for every file. After the loop it still holds
                // the last file loaded, and the start time and duration lookups below read from
                // it.
                HtmlDocument doc = new HtmlDocument();
                // Loop the result XML file and fetch the test results and create a JSON or xml text
                foreach (FileInfo file in new DirectoryInfo(path).EnumerateFiles("*.html", SearchOption.AllDirectories))
                {
                    if (!file.Name.Contains("MergedReport_"))
                    {
                        int total = 0;
                        int failed = 0;
                        // The feature name is the parent folder name plus the file name, for
                        // example "run1/index.html".
                        string filename = Path.GetFileName(Path.GetDirectoryName(file.FullName)) + "/"+ file.Name;
                        int order = 0;
                        string htmlfilename = file.FullName;
                        doc.OptionFixNestedTags = true;
                        doc.Load(htmlfilename);
                        // A new Random for each file. Its values serve only as the anchor ids that
                        // link the error summary to scenario sections.
                        Random r = new Random();

                        // Returns null when the page has no test-collection list, and the foreach
                        // below then throws, ending the whole method through the outer catch.
                        HtmlNodeCollection scenarios = doc.DocumentNode.SelectNodes(@"//ul[@id='test-collection']/li");

                        // Reads the text of the div inside the Time Taken block; a page without
                        // that block gives null here and ends the method.
                        duration = doc.DocumentNode.SelectSingleNode(@"//div[contains(text(),'Time Taken')]/div").InnerText;

                        foreach (HtmlNode element in scenarios)
                        {
                            // This query starts from the document root, so every pass returns the
                            // same first test-time span; time therefore ends up as that span from
                            // the last file read.
                            time = doc.DocumentNode.SelectSingleNode(@"//ul[@id='test-collection']//li//div//span[@class='test-time']").InnerText;

                            HtmlNodeCollection scenariooutline = element.SelectNodes("div//div[@class='scenariooutline node']//ul//li[contains(@class,'node scenario')]");
                            for (int i = 0; i < scenariooutline.Count; i++)
                            {
                                // id is the next row number of dtTestCases, so ids run 1, 2, 3
                                // across all files and tie each step row to its scenario.
                                String id = (dtTestCases.Rows.Count + 1).ToString();
                                // The D6 format zero-pads to six digits, so 42 becomes "000042".
                                String uniqueNumber = r.Next(0, 999999).ToString("D6");

                                String steptime = scenariooutline[i].SelectSingleNode("span[@class='bdd-step-name']").InnerText;
                                String custom = "";
                                try
                                {
                                    // A scenario without a pre div makes this line throw, and the
                                    // empty catch leaves custom empty.
                                    custom = scenariooutline[i].SelectSingleNode("div[@class='pre']").InnerText;
                                }
                                catch
                                {

                                }

                                // Always reads from scenariooutline[0]'s grandparent, so every
                                // scenario of one outline gets the same duration text.
                                String completetime = scenariooutline[0].ParentNode.ParentNode.SelectSingleNode(@"span[contains(@class,'duration')]").InnerText;
                                // A scenario node without a status attribute throws here, which
                                // ends the whole method through the outer catch.
                                String status = scenariooutline[i].Attributes["status"].Value;
                                String tags = scenariooutline[i].SelectSingleNode("div[@class='category-list']").InnerText;
                                // Pass and fail raise both the per-file counter and the overall
                                // counter. Any other status raises neither, though the scenario
                                // still counts toward order and TotalScenario.
                                if (status == "pass")
                                {
                                    total++;
                                    succeededF++;
                                }
                                else if (status == "fail")
                                {
                                    failed++;
                                    Failedscenario++;
                                }
                                //Failure stacktrace
                                HtmlNodeCollection failures = scenariooutline[i].SelectNodes("ul[@class='steps']/li[@status='fail']");
                                String failMsg = "";
                                if (failures != null)
                                {
                                    failMsg = failures[0].InnerText;
                                }
                                HtmlNodeCollection steps = scenariooutline[i].SelectNodes("ul[@class='steps']/li");
                                foreach (HtmlNode step in steps)
                                {
                                    // Takes the step's first span child as its name; a step with
                                    // no span child throws here.
                                    string stepName = step.ChildNodes["span"].InnerText;
                                    string stepresult = step.Attributes["status"].Value.ToString();
                                    string stackTrace = "";
                                    // Only failing steps keep the text of their first div child as
                                    // the stack trace; passing steps store an empty string.
                                    if (stepresult == "fail")
                                    {
                                        stackTrace = step.ChildNodes["div"].InnerText;
                                    }
                                    HtmlNodeCollection steplog = step.ChildNodes;
                                    String steploginformation = "";
                                    // Each div child's text is appended followed by @@. For
                                    // example, two divs "Expected Result 5" and "Actual Result 4"
                                    // give "Expected Result 5@@Actual Result 4@@", which
                                    // CreateJSONReport later splits on @@.
                                    foreach (HtmlNode divElement in steplog)
                                    {
                                        if (divElement.OriginalName == "div")
                                        {
                                            steploginformation = steploginformation + divElement.InnerText + "@@";

                                        }

                                    }

                                    // This reader always stores an empty screenshot path.
                                    String screenshotpath = "";
                                    dtTestSteps.Rows.Add(id, stepName, stepresult, screenshotpath, stackTrace, steploginformation);
                                }
                                // The scenario name fills both the Scenario and info columns.
                                // status keeps its lowercase form from the HTML so that the
                                // renderers can map it, and trailing commas are trimmed from tags.
                                dtTestCases.Rows.Add(id, filename, steptime, steptime, completetime, status, "", failMsg, uniqueNumber, tags.TrimEnd(','), custom);

                                order++;
                                TotalScenario++;
                            }

                        }
                        // Values map by column position: order, the number of scenarios in the
                        // file, goes to total, and total, its passes, goes to passed. For example,
                        // 4 scenarios with 3 passes and 1 fail give total 4, passed 3 and failed
                        // 1.
                        dtFeatures.Rows.Add(filename, filename, time, order, total, failed, "0", "0", "0", duration);
                    }
                }
                // These lookups read the last file's document; if no file was read, the empty
                // document gives null and the outer catch ends the method before dictSummary is
                // filled.
                String startTime = doc.DocumentNode.SelectSingleNode(@"//span[@class='test-time']").InnerText;
                // The duration label is split on spaces and needs at least three parts. The fourth
                // space-separated token of startTime is also indexed below, so a shorter start
                // time throws before any summary key is added.
                string[] times = doc.DocumentNode.SelectSingleNode(@"//span[@class='duration right label']").InnerText.Split(' ');
                String finishtime = startTime.Split(' ')[3];
                DateTime initTime = Convert.ToDateTime(startTime);
                // Digits from part 0, part 1 and part 2 up to its '+' are added as hours, minutes
                // and seconds. Example: a start of 10:00:00 with a label "1h 2m 3s+45ms" gives an
                // end of 11:02:03; a third part without '+' makes Substring throw.
                initTime = initTime.AddHours(Convert.ToDouble(Regex.Match(times[0], @"\d+").Value));
                initTime = initTime.AddMinutes(Convert.ToDouble(Regex.Match(times[1], @"\d+").Value));
                DateTime endTime = initTime.AddSeconds(Convert.ToDouble(Regex.Match(times[2].Substring(0, times[2].IndexOf('+')), @"\d+").Value));


                // Add throws on keys that are already present, so this runs only once per process
                // unless dictSummary is emptied. The catch prints the error, and the remaining
                // keys stay unset.
                dictSummary.Add("totalTests", TotalScenario.ToString());
                dictSummary.Add("failed", Failedscenario.ToString());
                dictSummary.Add("pending", "0");
                dictSummary.Add("ignored", "0");
                dictSummary.Add("skipped", "0");
                // projectname is fixed, so the HTML report is titled "Custom Test Execution
                // Report".
                dictSummary.Add("projectname", "Custom");
                // time is the test-time text of the last file read, as picked up inside the loop.
                dictSummary.Add("time", time);
                dictSummary.Add("starttime", Convert.ToDateTime(startTime).ToString());
                dictSummary.Add("endtime", endTime.ToString());
                dictSummary.Add("duration", "");

                dictSummary.Add("succeeded", succeededF.ToString());
                // For example, 7 passed and 2 failed out of 10 scenarios give "70" and "20"; the
                // remaining scenario counts in neither. With no scenarios, both default to "0".
                if (TotalScenario > 0)
                {
                    dictSummary.Add("percentage", Math.Round(((float)(100 * succeededF) / TotalScenario)).ToString());
                    dictSummary.Add("failpercentage", Math.Round(((float)(100 * Failedscenario) / TotalScenario)).ToString());
                }
                else
                {
                    dictSummary.Add("percentage", "0");
                    dictSummary.Add("failpercentage", "0");
                }
                dictSummary.Add("pendingpercentage", "0");
                dictSummary.Add("skippedpercentage", "0");
                dictSummary.Add("os-version", "");
                dictSummary.Add("user", "");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }



        /// <summary>
        /// Writes a complete HTML report to reportPath from dictSummary, dtFeatures, dtTestCases
        /// and dtTestSteps. The report has a header with a pie chart, an overall bar, a per-file
        /// table, an error summary for scenarios with status fail, and one section per scenario
        /// listing its steps. It also leaves a compact summary table in emailBody.
        /// </summary>
        public static void CreateHTMLReport()
        {
            String projectNamespace = dictSummary["projectname"];
            String reportName = projectNamespace + " Test Execution Report";
            String dllName = projectNamespace + ".dll";
            String time = dictSummary["time"];
            String exeDuration = dictSummary["duration"];
            String percentage = dictSummary["percentage"];

            String failpercentage = dictSummary["failpercentage"];
            String pendingpercentage = dictSummary["pendingpercentage"];
            String skippedpercentage = dictSummary["skippedpercentage"];

            String totalTests = dictSummary["totalTests"];
            String succeeded = dictSummary["succeeded"];
            String failed = dictSummary["failed"];
            String pending = dictSummary["pending"];
            String ignored = dictSummary["ignored"];
            String skipped = dictSummary["skipped"];
            String os_version = dictSummary["os-version"];
            string user = dictSummary["user"];

            String finalresult = string.Empty;
            // Compares the count strings, so "5" against "5" reads as all passed, and anything
            // else prints the failed count.
            if (totalTests == succeeded)
            {
                finalresult = "all tests passed";
            }
            else
            {
                finalresult = failed + " failed";
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("<meta http-equiv = \"content-type\" content = \"text/html; charset=UTF-8\" />");
            sb.AppendLine("<title> " + reportName + "</title>");
            sb.AppendLine("<script type = \"text/javascript\" src = \"http://code.jquery.com/jquery-1.6.2.min.js\" ></script>");
            sb.AppendLine("<script type=\"text/javascript\" src=\"https://www.gstatic.com/charts/loader.js\"></script>");
            sb.AppendLine("<script type=\"text/javascript\">");
            sb.AppendLine("google.charts.load('current', {'packages':['corechart']});");
            sb.AppendLine("google.charts.setOnLoadCallback(drawChart);");
            sb.AppendLine("function drawChart() {");

            // The counts are written straight into the chart script, so they must be plain numbers
            // for the script to be valid.
            sb.AppendLine("var data = google.visualization.arrayToDataTable([");
            sb.AppendLine("['Type', 'Count'],");
            sb.AppendLine("['Passed',     " + succeeded + "],");
            sb.AppendLine("['Failed',      " + failed + "],");
            sb.AppendLine("['Pending',  " + pending + "],");
            sb.AppendLine("['Skipped', " + skipped + "],");
            sb.AppendLine("['Ignored',    " + ignored + "]");
            sb.AppendLine("]);");
            sb.AppendLine("var options = {");
            sb.AppendLine("title: 'Execution Summary',colors: ['Green', 'Red', '#CCCCFF', '#D47BED', '#FFFF85']");
            sb.AppendLine("};");
            sb.AppendLine("var chart = new google.visualization.PieChart(document.getElementById('piechart'));");
            sb.AppendLine("chart.draw(data, options);");
            sb.AppendLine("}");
            sb.AppendLine("</script>");
            sb.AppendLine("<style type = \"text/css\">");
            // The stylesheet text comes from Program.GetCSS and is embedded inline in the page
            // head.
            sb.AppendLine(Program.GetCSS());
            sb.AppendLine("</style>");
            sb.AppendLine("</head>");


            sb.AppendLine("<body>");
            // Add image and report info.
            sb.AppendLine("<table class=\"testEvents\" width=\"100%\">");
            sb.AppendLine("<tr><td>");
            sb.AppendLine("<img class=\"logo_default\" src=\"https://www.logo-host.example/wp-content/uploads/2020/07/logo-05.png\" onerror=\"this.style.display = 'none'\"  alt=\"Company_logo\">");
            sb.AppendLine("<h1 class=\"h1_heading\" > " + reportName + " </h1>");
            sb.AppendLine("<ul class=\"ul_heading\">");
            sb.AppendLine("<li>Project: " + projectNamespace + "</li>");
            sb.AppendLine("<li>Start Time: " + time + "</li>");
            // browserNAme is empty unless an email method ran earlier, in which case its
            // BrowserType value is shown.
            if (browserNAme != "")
            {
                sb.AppendLine("<li>Browser Name: " + browserNAme + "</li>");
            }
            sb.AppendLine("</ul>");
            sb.AppendLine("</td>");
            sb.AppendLine("<td><div id = \"piechart\" style = \"width: 400px; height: 200px;\" ></div></td>");
            sb.AppendLine("</tr>");
            sb.AppendLine("</table>");
            sb.AppendLine("<h2> Result: " + finalresult + " </h2>");
            sb.AppendLine("<table class=\"testEvents\">");
            sb.AppendLine("<tr>");
            sb.AppendLine("<th colspan = \"2\" > Success rate</th>");
            sb.AppendLine("<th>Tests</th>");
            sb.AppendLine("<th>Succeeded</th>");
            sb.AppendLine("<th>Failed</th>");
            sb.AppendLine("<th>Pending</th>");
            sb.AppendLine("<th>Ignored</th>");
            sb.AppendLine("<th>Skipped</th>");
            sb.AppendLine("</tr>");
            sb.AppendLine("<tr>");

            sb.AppendLine("<td>");
            sb.AppendLine(percentage + "%");
            sb.AppendLine("</td>");
            sb.AppendLine("<td>");
            sb.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            sb.AppendLine("<tr>");
            // Same two-pixels-per-percent bars as the emails; each segment is drawn only when its
            // count is not "0".
            if (succeeded != "0")
            {
                sb.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + Convert.ToInt32(percentage) * 2 + "px;\" title=\"" + succeeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                sb.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + Convert.ToInt32(failpercentage) * 2 + "px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                sb.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + Convert.ToInt32(pendingpercentage) * 2 + "px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                sb.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + Convert.ToInt32(skippedpercentage) * 2 + "px;\" title=\"" + skipped + " pending\"/></td>");
            }
            sb.AppendLine("</tr>");
            sb.AppendLine("</table>");
            sb.AppendLine("</td>");

            sb.AppendLine(" <td>" + totalTests + "</td>");
            sb.AppendLine("<td>" + succeeded + "</td>");
            sb.AppendLine("<td>" + failed + "</td>");
            sb.AppendLine("<td>" + pending + "</td>");
            sb.AppendLine("<td>" + ignored + "</td>");
            sb.AppendLine("<td>" + skipped + "</td>");
            sb.AppendLine("</tr>");
            sb.AppendLine("</table>");


            // A second, inline-styled copy of the summary table built for the mail body, since the
            // class-based styles of the page do not travel with it.
            StringBuilder sb1 = new StringBuilder();
            sb1.AppendLine("<table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\">");
            sb1.AppendLine("<tr>");
            sb1.AppendLine("<th colspan = \"2\" style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> Success rate</th>");
            sb1.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Tests</th>");
            sb1.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Succeeded</th>");
            sb1.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed</th>");
            sb1.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Pending</th>");
            sb1.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Ignored</th>");
            sb1.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Skipped</th>");
            sb1.AppendLine("</tr>");
            sb1.AppendLine("<tr>");

            sb1.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            sb1.AppendLine(percentage + "%");
            sb1.AppendLine("</td>");
            sb1.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");

            sb1.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            sb1.AppendLine("<tr>");
            if (succeeded != "0")
            {
                sb1.AppendLine("<td><a style=\"width: " + Convert.ToInt32(percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + succeeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {

                sb1.AppendLine("<td><a style=\"width: " + Convert.ToInt32(failpercentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                sb1.AppendLine("<td><a style=\"width: " + Convert.ToInt32(pendingpercentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #D47BED;height: 20px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {

                sb1.AppendLine("<td><a style=\"width: " + Convert.ToInt32(skippedpercentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #CCCCFF;height: 20px;\" title=\"" + skipped + " pending\"/></td>");
            }
            sb1.AppendLine("</tr>");
            sb1.AppendLine("</table>");
            sb1.AppendLine("</td>");

            sb1.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + totalTests + "</td>");
            sb1.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + succeeded + "</td>");
            sb1.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + failed + "</td>");
            sb1.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + pending + "</td>");
            sb1.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + ignored + "</td>");
            sb1.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + skipped + "</td>");
            sb1.AppendLine("</tr>");
            sb1.AppendLine("</table>");


            // Only the compact table in sb1 goes to emailBody; the full report stays in sb and is
            // written to the file.
            emailBody = sb1.ToString();

            // General test summary
            sb.AppendLine("<h2>Test Summary</h2>");
            sb.AppendLine("<table class=\"testEvents\">");
            sb.AppendLine("<tr>");
            sb.AppendLine("<th>File</th>");
            sb.AppendLine("<th colspan = \"2\"> Success rate</th>");
            sb.AppendLine("<th>Tests</th>");
            sb.AppendLine("<th>Succeeded</th>");
            sb.AppendLine("<th>Failed</th>");
            sb.AppendLine("<th>Pending</th>");
            sb.AppendLine("<th>Ignored</th>");
            sb.AppendLine("<th>Skipped</th>");
            sb.AppendLine("<th>Duration</th>");
            sb.AppendLine("</tr>");
            for (int row = 0; row < dtFeatures.Rows.Count; row++)
            {
                // The per-file pass rate divides the passed column by the total column; for
                // example, 3 of 4 gives "75" and a 150px bar. The same variable is reused below
                // for the fail, pending and skipped bars.
                string passpercentage = Math.Round(((float)(100 * Convert.ToInt32(dtFeatures.Rows[row]["passed"])) / Convert.ToInt32(dtFeatures.Rows[row]["total"]))).ToString();

                sb.AppendLine("<tr>");
                sb.AppendLine("<td><a href = \"#f-1120906331\" > " + dtFeatures.Rows[row]["feature"] + " </a></td>");
                sb.AppendLine("<td>");
                sb.AppendLine(passpercentage + "%");
                sb.AppendLine("</td>");
                sb.AppendLine("<td>");
                sb.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                sb.AppendLine("<tr>");
                if (dtFeatures.Rows[row]["passed"].ToString() != "0")
                {
                    sb.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + Convert.ToInt32(passpercentage) * 2 + "px;\" title=\"" + dtFeatures.Rows[row]["passed"] + " succeeded\"/></td>");
                }
                if (dtFeatures.Rows[row]["failed"].ToString() != "0")
                {
                    passpercentage = Math.Round(((float)(100 * Convert.ToInt32(dtFeatures.Rows[row]["failed"])) / Convert.ToInt32(dtFeatures.Rows[row]["total"]))).ToString();
                    sb.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + Convert.ToInt32(passpercentage) * 2 + "px;\" title=\"" + dtFeatures.Rows[row]["failed"] + " failed\" href=\"#error_summary\"/></td>");
                }
                if (dtFeatures.Rows[row]["pending"].ToString() != "0")
                {
                    passpercentage = Math.Round(((float)(100 * Convert.ToInt32(dtFeatures.Rows[row]["pending"])) / Convert.ToInt32(dtFeatures.Rows[row]["total"]))).ToString();
                    sb.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + Convert.ToInt32(passpercentage) * 2 + "px;\" title=\"" + dtFeatures.Rows[row]["pending"] + " pending\"/></td>");
                }
                if (dtFeatures.Rows[row]["skipped"].ToString() != "0")
                {
                    passpercentage = Math.Round(((float)(100 * Convert.ToInt32(dtFeatures.Rows[row]["skipped"])) / Convert.ToInt32(dtFeatures.Rows[row]["total"]))).ToString();
                    sb.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + Convert.ToInt32(passpercentage) * 2 + "px;\" title=\"" + dtFeatures.Rows[row]["skipped"] + " skipped\"/></td>");
                }
                sb.AppendLine("</tr>    ");
                sb.AppendLine("</table>");
                sb.AppendLine("</td>");
                sb.AppendLine("<td>" + dtFeatures.Rows[row]["total"] + "</td>");
                sb.AppendLine("<td>" + dtFeatures.Rows[row]["passed"] + "</td>");
                sb.AppendLine("<td>" + dtFeatures.Rows[row]["failed"] + "</td>");
                sb.AppendLine("<td>" + dtFeatures.Rows[row]["pending"] + "</td>");
                sb.AppendLine("<td>" + dtFeatures.Rows[row]["ignored"] + "</td>");
                sb.AppendLine("<td>" + dtFeatures.Rows[row]["skipped"] + "</td>");
                sb.AppendLine("<td>" + dtFeatures.Rows[row]["duration"] + "</td>");
                sb.AppendLine("</tr>");
            }

            sb.AppendLine("</table>");

            // Failed report
            // get a datatable by filtering the DataTable
            DataView dv = dtTestCases.DefaultView;
            // Setting RowFilter on the table's DefaultView leaves that filter in place on the
            // shared view after this method returns, and ToTable copies only the matching rows
            // into a new table.
            dv.RowFilter = "status='fail'";
            DataTable dtFailReport = dv.ToTable();
            // The error summary and its anchor appear only when at least one scenario has status
            // fail.
            if (dtFailReport.Rows.Count > 0)
            {
                sb.AppendLine("<a name = \"error_summary\" />"); 
                sb.AppendLine("<h2> Error Summary</h2>");
                sb.AppendLine("<table class=\"testEvents\" width=\"100%\">");
                sb.AppendLine("<tr>");
                sb.AppendLine("<th>Test</th>");
                sb.AppendLine("<th>Status</th>");
                sb.AppendLine("</tr>");

                for (int row = 0; row < dtFailReport.Rows.Count; row++)
                {

                    sb.AppendLine("<tr>");
                    sb.AppendLine("<td style='width:90%;'>");

                    sb.AppendLine("<a href=\"#" + dtFailReport.Rows[row]["navigationid"] + "\">" + dtFailReport.Rows[row]["Scenario"] + "</a>");
                    // The error text is the scenario's stacktrace column, the first failing step's
                    // text, with < and > escaped. The link points to the scenario anchor written
                    // further down from the same navigationid.
                    sb.AppendLine("<div class=\"errorMessage error_display\">" + dtFailReport.Rows[row]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div></td>");
                    sb.AppendLine("<td>Failed</td>");
                    sb.AppendLine("</tr>");
                }
                sb.AppendLine("</table>");
            }


            // Detailed report
            sb.AppendLine("<h2>Execution Details</h2>");
            for (int i = 0; i < dtTestCases.Rows.Count; i++)
            {
                string headerClass = "h3_failed";
                // Status "Success" or "pass" gets the success style; every other status, skip
                // included, gets the failed style.
                if (dtTestCases.Rows[i]["status"].ToString() == "Success" || dtTestCases.Rows[i]["status"].ToString() == "pass")

                {
                    headerClass = "h3_success";
                }

                sb.AppendLine("<a name = \"" + dtTestCases.Rows[i]["navigationid"].ToString() + "\" />");

                sb.AppendLine("<h3> Scenario: " + dtTestCases.Rows[i]["Scenario"].ToString() + "</h3>");
                sb.AppendLine("<div class=\"description\">  tags: " + dtTestCases.Rows[i]["tags"].ToString() + "</div>");
                sb.AppendLine("<ul class='ul_stepsummary'>");
                String testStatus = dtTestCases.Rows[i]["status"].ToString();
                // Maps raw status text to a label: fail becomes Failed, Failure becomes Pending,
                // pass becomes Passed and skip becomes Skipped; anything else is shown unchanged.
                if (testStatus == "fail")
                {
                    testStatus = "Failed";
                }
                else if (testStatus == "Failure")
                {
                    testStatus = "Pending";
                }
                else if (testStatus == "pass")
                {
                    testStatus = "Passed";
                }
                else if (testStatus == "skip")
                {
                    testStatus = "Skipped";
                }

                sb.AppendLine("<li class='" + headerClass + "'>Status: " + testStatus + "</li>");
                sb.AppendLine("<li>Execution time(sec): " + dtTestCases.Rows[i]["time"].ToString() + "</li>");
                sb.AppendLine("</ul>");


                sb.AppendLine("<table class=\"testEvents\" width=\"98%\">");
                sb.AppendLine("<tr>");
                sb.AppendLine("<th>Steps</th>");
                sb.AppendLine("<th>Result</th>");
                sb.AppendLine("<th>Screenshot</th>");
                sb.AppendLine("</tr>");
                // Get Test Step details

                String caseId = dtTestCases.Rows[i]["id"].ToString();

                DataView dv1 = dtTestSteps.DefaultView;
                // Filters the steps by this scenario's id. The ids are plain numbers from the
                // reader, so the quoted filter needs no escaping, and the filter is replaced on
                // every pass.
                dv1.RowFilter = "id='" + caseId + "'";
                DataTable testStepsrow = dv1.ToTable();

                StringBuilder testLogSb = new StringBuilder();
                String screenshots = string.Empty;

                for (int j = 0; j < testStepsrow.Rows.Count; j++)
                {

                    String stepLog = string.Empty;

                    if (testStepsrow.Rows[j]["stepinfo"].ToString().Contains("screenshot|"))
                    {

                        string imagpath = betweenStrings(testStepsrow.Rows[j]["stepinfo"].ToString(), "Screenshot|", "|Screenshot");
                        screenshots = screenshots + "<a href=\"" + imagpath + ".Jpeg\" target=\"_blank\">Screenshot</a>";

                        string teststep = testStepsrow.Rows[j]["stepinfo"].ToString().Replace("Screenshot|", "").Replace("|Screenshot", "").Replace(imagpath, "");

                        if (string.IsNullOrEmpty(teststep.Trim()))
                        {
                            testLogSb.AppendLine("<pre class=\"log\">" + teststep + " </pre>");
                        }

                    }
                    else if (testStepsrow.Rows[j]["stepinfo"].ToString().Contains("error:"))
                    {
                        screenshots = testStepsrow.Rows[j]["screenshots"].ToString();
                        testLogSb.AppendLine("<div class=\"errorMessage\">" + testStepsrow.Rows[j]["stepinfo"].ToString() + "</div>");
                        testLogSb.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString() + " </pre>");
                    }
                    else
                    {
                        testLogSb.AppendLine("<pre class=\"log\">" + testStepsrow.Rows[j]["stepinfo"].ToString() + " </pre>");
                    }

                    screenshots = screenshots + "</br>";

                    sb.AppendLine("<tr>");
                    sb.AppendLine("<td>");
                    sb.AppendLine("    <!-- [Initialization: Feature - GWT file1] -->");

                    // A step with a non-empty stacktrace, which the reader sets only for failing
                    // steps, is shown as an escaped error message plus the scenario's stack trace.
                    // Other steps print their text unescaped in a log block.
                    if (!string.IsNullOrEmpty(testStepsrow.Rows[j]["stacktrace"].ToString()))
                    {

                        sb.AppendLine("<div class=\"errorMessage\">" + testStepsrow.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                        sb.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                        sb.AppendLine("</td>");
                        sb.AppendLine("<td>" + testStepsrow.Rows[j]["result"].ToString() + "</td>");
                        if (!string.IsNullOrEmpty(testStepsrow.Rows[j]["screenshots"].ToString()))
                        {
                            sb.AppendLine("<td> <a href =\"screenshots/" + testStepsrow.Rows[j]["screenshots"].ToString() + "\" target=\"_blank\">Screenshot</a> </td>");
                            sb.AppendLine("<td></td>");
                        }
                        else
                        {
                            sb.AppendLine("<td></td>");
                        }

                    }
                    else
                    {
                        sb.AppendLine("    <pre class=\"log\">" + testStepsrow.Rows[j]["stepinfo"].ToString() + "</pre>");
                        sb.AppendLine("</td>");
                        sb.AppendLine("<td>" + testStepsrow.Rows[j]["result"].ToString() + "</td>");
                        if (!string.IsNullOrEmpty(testStepsrow.Rows[j]["screenshots"].ToString()))
                        {
                            sb.AppendLine("<td> <a href =\"screenshots/" + testStepsrow.Rows[j]["screenshots"].ToString() + "\" target=\"_blank\">Screenshot</a> </td>");
                        }
                        else
                        {
                            sb.AppendLine("<td></td>");
                        }
                    }

                    sb.AppendLine("</tr>");

                }
                sb.AppendLine("</table>");
            }



            // Categories: causes for failed or pending test cases

            DataTable dtcategories = new DataTable();
            // Builds a table of distinct failure messages, each with how many failed scenarios
            // share it and the tags of those scenarios.
            dtcategories.Columns.Add("Message");
            dtcategories.Columns.Add("count");
            dtcategories.Columns.Add("tags");

            List<string> list = new List<string>();

            foreach (DataRow row in dtFailReport.Rows)
            {
                // Contains<object> compares through object.Equals, which for strings compares the
                // text, so each distinct message is listed once.
                if (!list.Contains<object>(row["message"]))
                {
                    list.Add(row["message"].ToString());
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                int count = 0;
                string tag = string.Empty;
                for (int j = 0; j < dtFailReport.Rows.Count; j++)
                {

                    if (list[i] == dtFailReport.Rows[j]["message"].ToString())
                    {
                        count++;
                        string tcnumber = string.Empty;
                        string[] Tags = dtFailReport.Rows[j]["tags"].ToString().Split(',');
                        // Only the last tag containing "test" survives for each row, and a row
                        // with no such tag adds an empty string. For example, tags
                        // "smoke,testid_7" give "testid_7".
                        for (int k = 0; k < Tags.Count(); k++)
                        {
                            if (Tags[k].Contains("test"))
                            {
                                tcnumber = Tags[k];
                            }
                        }
                        // Tags are joined with ", "; for example, two failures sharing a message
                        // with tags testid_1 and testid_2 give "testid_1, testid_2" and a count of
                        // 2.
                        if (count == 1)
                        {
                            tag = tcnumber;
                        }
                        else
                        {
                            tag = tag + ", " + tcnumber;
                        }
                    }

                }

                dtcategories.Rows.Add(list[i], count, tag);

            }

            sb.AppendLine("</body>");
            sb.AppendLine("</html>");

            // FileMode.Create overwrites any existing file at reportPath, and the UTF-8 writer is
            // flushed and closed when the using blocks end.
            using (FileStream fs = new FileStream(reportPath, FileMode.Create))
            {
                using (StreamWriter w = new StreamWriter(fs, UTF8Encoding.UTF8))
                {
                    w.WriteLine(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Writes one JSON file per dtTestCases row, named reportPath plus its 1-based index and
        /// .json. Each file holds the ids taken from tags and custom, the shared start and end
        /// times, the mapped status, and one entry per step with the expected and actual text
        /// pulled from steplog.
        /// </summary>
        public static void CreateJSONReport()
        {
            String projectNamespace = dictSummary["projectname"];
            String dllName = projectNamespace + ".dll";
            String JSONstarttime = dictSummary["starttime"];
            String JSONendtime = dictSummary["endtime"];
            String exeDuration = dictSummary["duration"];
            String percentage = dictSummary["percentage"];

            String failpercentage = dictSummary["failpercentage"];
            String pendingpercentage = dictSummary["pendingpercentage"];
            String skippedpercentage = dictSummary["skippedpercentage"];

            String totalTests = dictSummary["totalTests"];
            String succeeded = dictSummary["succeeded"];
            String failed = dictSummary["failed"];
            String pending = dictSummary["pending"];
            String ignored = dictSummary["ignored"];
            String skipped = dictSummary["skipped"];
            String os_version = dictSummary["os-version"];
            string user = dictSummary["user"];

            // finalresult is computed as in CreateHTMLReport but is not written into any of the
            // JSON files.
            String finalresult = string.Empty;
            if (totalTests == succeeded)
            {
                finalresult = "all tests passed";
            }
            else
            {
                finalresult = failed + " failed";
            }
            for (int i = 0; i < dtTestCases.Rows.Count; i++)
            {
                StringBuilder sb = new StringBuilder();
                // For example, a reportPath of out/run gives out/run1.json, out/run2.json and so
                // on.
                String JSONReportPath = reportPath + (i + 1) + ".json";
                sb.AppendLine("{");
                // custom is split on @@. With two or more pieces, the first piece minus
                // TestPointID_ is the test point and the second minus TestRunID_ is the run, so
                // "TestPointID_11@@TestRunID_22" gives 11 and 22.
                String[] custtmparry = dtTestCases.Rows[i]["custom"].ToString().Trim().Split(new string[] { "@@" }, StringSplitOptions.None);
                String testrunID = "";
                String testPointID = "";
                if (custtmparry.Length > 1)
                {
                    testPointID = custtmparry[0].Replace("TestPointID_", "");
                    testrunID = custtmparry[1].Replace("TestRunID_", "");
                }

                // The tags are split on @, and the first piece containing testid_ is used, so
                // "@smoke@testid_123" gives 123; when no piece matches, the id is empty.
                var testCaseID = dtTestCases.Rows[i]["tags"].ToString().Trim().Split('@').FirstOrDefault(name => name.Contains("testid_"));
                testCaseID = testCaseID == null ? "" : testCaseID;
                sb.AppendLine("	\"testCaseId\": \"" + testCaseID.Replace("testid_", "").ToString().Trim() + "\",");
                sb.AppendLine("	\"testPointId\": \"" + testPointID + "\",");
                sb.AppendLine("	\"testRunId\": \"" + testrunID + "\",");
                // Every case receives the same start and end times from dictSummary, not times of
                // its own.
                sb.AppendLine("	\"testCaseStartTime\": \"" + JSONstarttime + "\",");
                sb.AppendLine("	\"testCaseEndTime\": \"" + JSONendtime + "\",");
                // Same status mapping as the HTML report, applied to the raw status text.
                String testStatus = dtTestCases.Rows[i]["status"].ToString();
                if (testStatus == "fail")
                {
                    testStatus = "Failed";
                }
                else if (testStatus == "Failure")
                {
                    testStatus = "Pending";
                }
                else if (testStatus == "pass")
                {
                    testStatus = "Passed";
                }
                else if (testStatus == "skip")
                {
                    testStatus = "Skipped";
                }
                sb.AppendLine("	\"testCaseStatus\": \"" + testStatus + "\",");
                sb.AppendLine("	\"testCaseDuration\": \"" + dtTestCases.Rows[i]["time"].ToString() + "\",");
                sb.AppendLine("	\"comments\": \"\",");
                sb.AppendLine("	\"testSteps\": [");

                String caseId = dtTestCases.Rows[i]["id"].ToString();
                DataView dv1 = dtTestSteps.DefaultView;
                dv1.RowFilter = "id='" + caseId + "'";
                DataTable testStepsrow = dv1.ToTable();

                StringBuilder testLogSb = new StringBuilder();
                String screenshots = string.Empty;

                for (int j = 0; j < testStepsrow.Rows.Count; j++)
                {
                    sb.AppendLine("	  {");
                    // Uses the @@-joined div texts from the reader. Piece 0 must mention Expected
                    // Result and piece 1 Actual Result, compared without regard to case; otherwise
                    // the matching field stays empty.
                    String[] steplogary = testStepsrow.Rows[j]["steplog"].ToString().Split(new string[] { "@@" }, StringSplitOptions.None);
                    String actualresult = String.Empty;
                    String expresult = String.Empty;
                    if (steplogary.Length > 1)
                    {
                        if (steplogary[0].ToUpper().Contains("Expected Result".ToUpper()))
                        {
                            expresult = steplogary[0].Replace("Expected Result", "").Trim();
                        }

                        if (steplogary[1].ToUpper().Contains("Actual Result".ToUpper()))
                        {
                            actualresult = steplogary[1].Replace("Actual Result", "").Trim();
                        }
                    }
                    sb.AppendLine("		\"actualResponse\": \"" + actualresult + "\",");
                    sb.AppendLine("		\"expecedResponse\": \"" + expresult + "\",");
                    sb.AppendLine("		\"stepDuration\": \"\",");
                    // Step numbers are 1-based, in the order the filtered view returns the steps.
                    sb.AppendLine("		\"stepNumber\": " + (j + 1) + ",");
                    String teststepstatus = testStepsrow.Rows[j]["result"].ToString();
                    if (teststepstatus == "fail")
                    {
                        teststepstatus = "Failed";
                    }
                    else if (teststepstatus == "Failure")
                    {
                        teststepstatus = "Pending";
                    }
                    else if (teststepstatus == "pass")
                    {
                        teststepstatus = "Passed";
                    }
                    else if (teststepstatus == "skip")
                    {
                        teststepstatus = "Skipped";
                    }
                    sb.AppendLine("		\"StepStatus\": \"" + teststepstatus + "\"");
                    // The last step closes with } and earlier steps with },, which keeps the array
                    // free of a trailing comma.
                    if (j == testStepsrow.Rows.Count - 1)
                    {
                        sb.AppendLine("	  }");
                    }
                    else
                    {
                        sb.AppendLine("	  },");
                    }
                }

                String datanew = sb.ToString().TrimEnd(',');
                sb.AppendLine("	]");
                // Appended without a newline, so the last character of the builder is the comma
                // that the Substring below removes.
                sb.Append("},");

                // Drops the final character, which turns the closing "}," into "}" and leaves a
                // single JSON object.
                var str = sb.ToString().Substring(0, sb.ToString().Length - 1);
                // Files are overwritten one by one; numbered files from an earlier run that had
                // more cases are left as they were.
                using (FileStream fs = new FileStream(JSONReportPath, FileMode.Create))
                {
                    using (StreamWriter w = new StreamWriter(fs, UTF8Encoding.UTF8))
                    {
                        w.WriteLine(str);
                    }
                }
            }
        }



        /// <summary>
        /// Returns the text between the first start marker and the next end marker after it. For
        /// example, "aScreenshot|img|Screenshotb" with "Screenshot|" and "|Screenshot" gives p1 = 1
        /// + 11 = 12 and p2 = 15, so the result is "img".
        /// </summary>
        public static string betweenStrings(string text, string start, string end)
        {
            int p1 = text.IndexOf(start) + start.Length;
            int p2 = text.IndexOf(end, p1);

            // An empty end returns everything after start. A non-empty end that is not found gives
            // p2 = -1, and Substring throws ArgumentOutOfRangeException.
            if (end == "") return (text.Substring(p1));
            else return text.Substring(p1, p2 - p1);
        }

        /// <summary>
        /// Defines the string columns of the three tables in the order that the reader's positional
        /// Rows.Add calls rely on. Call it once before any reader, because a second call throws
        /// DuplicateNameException on the first repeated column name.
        /// </summary>
        public static void CreateColumns()
        {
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



            // Step columns in the order the reader adds them: id, step name, result, screenshot
            // path, stack trace and the @@-joined div log.
            dtTestSteps.Columns.Add("id");
            dtTestSteps.Columns.Add("stepinfo");
            dtTestSteps.Columns.Add("result");
            dtTestSteps.Columns.Add("screenshots");
            dtTestSteps.Columns.Add("stacktrace");
            dtTestSteps.Columns.Add("steplog");


            // Feature columns. The reader's positional values put the scenario count in total and
            // the pass count in passed.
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
        /// Returns every file path under sDir, depth first, listing a folder's files before those
        /// of its subfolders. An error at one level is printed, and that level returns what it had
        /// gathered so far.
        /// </summary>
        private List<string> DirSearch(string sDir)
        {
            var foundFiles = new List<string>();
            try
            {
                foreach (string f in Directory.GetFiles(sDir))
                {
                    foundFiles.Add(f);
                }
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    // Recursion adds each subfolder's full list, so a failure inside one subfolder
                    // drops only that subtree's remaining files.
                    foundFiles.AddRange(DirSearch(d));
                }
            }
            catch (Exception excpt)
            {
                // Only the exception text goes to the console; the caller still receives a list,
                // possibly empty.
                Console.WriteLine(excpt);
            }

            return foundFiles;
        }




    }

}
