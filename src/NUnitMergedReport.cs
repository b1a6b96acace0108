/*
 * Merges NUnit 2-style XML result files and their matching step-log text files into one HTML
 * execution report, and also builds a per-module summary table that is sent by email. All state
 * lives in static DataTables and a summary dictionary, so calls must come in order. The
 * column-setup methods run first. ReadXMLAndTextFile then fills the feature, test-case and step
 * tables and the run totals, and CreateHTMLReport renders them to reportPath. A second path runs
 * ReadXMLAndTextFileConsolidateReport and then SendEmail, which turn each results file into one
 * dtReports row and mail the table. Settings such as the browser type and email details are read
 * through GetXMLData from an ApplicationSettings.xml file.
 */
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace mivoBex
{
    /// <summary>
    /// Every member is static, so all callers share one set of tables and fields. No method here
    /// clears them, so a second run in the same process adds rows on top of the first.
    /// </summary>
    internal class NUnitMergedReport
    {
        /// <summary>
        /// Output file for CreateHTMLReport. FileMode.Create there replaces any existing file at
        /// this path, and an empty value makes FileStream throw, so it has to be set before that
        /// call.
        /// </summary>
        public static string reportPath = "";
        /// <summary>
        /// Summary values stored as strings under fixed keys such as "totalTests", "succeeded" and
        /// "percentage". ReadXMLAndTextFile adds them with Add, so a second call throws on the
        /// duplicate keys. CreateHTMLReport throws KeyNotFoundException if it runs before they
        /// exist.
        /// </summary>
        public static Dictionary<string, string> dictSummary = new Dictionary<string, string>();
        /// <summary>
        /// One row per NUnit test case. Its 1-based id links it to its dtTestSteps rows, and its
        /// random navigationid is the anchor used by the report's internal links.
        /// </summary>
        public static DataTable dtTestCases = new DataTable();
        /// <summary>
        /// Log lines for each test case, keyed by that test case's id. The stacktrace column is
        /// filled only for lines containing "error:".
        /// </summary>
        public static DataTable dtTestSteps = new DataTable();
        /// <summary>
        /// One row per TestFixture suite. passed holds the count of Success cases, failed the count
        /// of Error cases and pending the count of Failure cases; ignored and skipped are always
        /// "0".
        /// </summary>
        public static DataTable dtFeatures = new DataTable();
        /// <summary>
        /// Per-file totals for the consolidated email, one row for each results file that
        /// ReadXMLAndTextFileConsolidateReport reads.
        /// </summary>
        public static DataTable dtReports = new DataTable();
        public static DataTable dtFailedReports = new DataTable();
        public static DataTable dtCSVReportsForKB = new DataTable();
        public static DataTable dtStepInfo = new DataTable();
        static DataTable FailuredtFeatures = new DataTable();
        static DataTable FailingTestCaes = new DataTable();
        /// <summary>
        /// Paths of the text log and XML file currently being read; ReadXMLAndTextFile resets both
        /// on each pass of its file loop.
        /// </summary>
        static string txtFile = string.Empty;
        static string xmlFile = string.Empty;
        static string jsonFolder = string.Empty;
        static string reportFormat = string.Empty;
        /// <summary>
        /// Browser type read from the settings file. The HTML header shows it only when it is not
        /// empty.
        /// </summary>
        static string browserNAme = string.Empty;
        static string AppNAme = string.Empty;
        static string stepNuberFromTxt = string.Empty;
        static string SeparateFailureReport = string.Empty;
        static string MobileOS = string.Empty;
        /// <summary>
        /// HTML fragment used as the email body. CreateHTMLReport stores its inline-styled summary
        /// here, and SendEmail replaces it with the per-module table before sending.
        /// </summary>
        static string emailBody = string.Empty;
        /// <summary>
        /// Used as the project name in the summary and in the email subject. Nothing in this class
        /// assigns it, so it stays empty unless a caller sets it.
        /// </summary>
        public static string portalName = string.Empty;

        /// <summary>
        /// Defines the columns of the three tables that ReadXMLAndTextFile fills, and must run
        /// exactly once before that method. With no columns, Rows.Add with ten values throws
        /// ArgumentException; a second call throws DuplicateNameException because the names already
        /// exist.
        /// </summary>
        public static void CreateColumns()
        {
            // Rows are added by position, so ReadXMLAndTextFile passes its values in exactly this
            // column order.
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

            dtTestSteps.Columns.Add("id");
            dtTestSteps.Columns.Add("stepinfo");
            dtTestSteps.Columns.Add("result");
            dtTestSteps.Columns.Add("screenshots");
            dtTestSteps.Columns.Add("stacktrace");
            dtTestSteps.Columns.Add("steplog");

            // featureinfo and feature both receive the module name. time is the fixture's time
            // attribute, and duration is left empty.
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
        /// Adds the same six columns as CreateColumnsConsolidating plus ReportName. Both add
        /// "Portal" to the shared dtReports, so calling both throws DuplicateNameException and only
        /// one may run. ReadXMLAndTextFileConsolidateReport adds six values, which fit either
        /// layout and leave ReportName as DBNull.
        /// </summary>
        public static void CreateColumnsConsolidatingForMultipleModuleWise()
        {
            dtReports.Columns.Add("Portal");
            dtReports.Columns.Add("total");
            dtReports.Columns.Add("passed");
            dtReports.Columns.Add("failed");
            dtReports.Columns.Add("passpercentage");
            dtReports.Columns.Add("failpercentage");
            dtReports.Columns.Add("ReportName");

        }


        /// <summary>
        /// Follows the same collision rule: this method and CreateColumnsConsolidatingFailedReport
        /// both add "Module" to dtFailedReports, so only one of them may be called.
        /// </summary>
        public static void CreateColumnsConsolidatingFailedReportForMultipleModuleWise()
        {
            dtFailedReports.Columns.Add("Module");
            dtFailedReports.Columns.Add("TestCase");
            dtFailedReports.Columns.Add("failureReason");
            dtFailedReports.Columns.Add("ReportName");
        }

        /// <summary>
        /// Sets the four columns of dtCSVReportsForKB. Like the other setup methods, calling it a
        /// second time throws DuplicateNameException.
        /// </summary>
        public static void CreateColumnsConsolidatingCSVReportForKB()
        {
            dtCSVReportsForKB.Columns.Add("ScenarioName");
            dtCSVReportsForKB.Columns.Add("SchemeName");
            dtCSVReportsForKB.Columns.Add("ApplicationNumber");
            dtCSVReportsForKB.Columns.Add("Status");
        }

        /// <summary>
        /// Sets the four columns of dtStepInfo, following the same one-call rule as the other setup
        /// methods.
        /// </summary>
        public static void CreateColumnsConsolidatingStepInfoKB()
        {
            dtStepInfo.Columns.Add("PassedSteps");
            dtStepInfo.Columns.Add("FailedSteps");
            dtStepInfo.Columns.Add("SkippedSteps");
            dtStepInfo.Columns.Add("ExecutionDuration");

        }

        /// <summary>
        /// Six-column layout for dtReports that matches the six values
        /// ReadXMLAndTextFileConsolidateReport adds per file.
        /// </summary>
        public static void CreateColumnsConsolidating()
        {
            dtReports.Columns.Add("Portal");
            dtReports.Columns.Add("total");
            dtReports.Columns.Add("passed");
            dtReports.Columns.Add("failed");
            dtReports.Columns.Add("passpercentage");
            dtReports.Columns.Add("failpercentage");
        }

        public static void CreateColumnsConsolidatingFailedReport()
        {
            dtFailedReports.Columns.Add("Module");
            dtFailedReports.Columns.Add("TestCase");
            dtFailedReports.Columns.Add("failureReason");

        }

        /// <summary>
        /// Walks every .xml file under xmlFilePath, including subfolders, and reads the matching
        /// .txt step log for each. It adds fixture rows to dtFeatures, test-case rows to
        /// dtTestCases and log lines to dtTestSteps, and sums the run totals. After the loop it
        /// writes the totals and percentages into dictSummary. CreateColumns must run first. Only
        /// the settings read is guarded, so a missing .txt file or a missing attribute throws and
        /// stops the whole run.
        /// </summary>
        public static void ReadXMLAndTextFile(string xmlFilePath)
        {
            // These sum across all files. PassedCount holds the sum of each file's total
            // attribute, not of passed tests, and FailedCount sums only errors.
            int PassedCount = 0;
            int FailedCount = 0;
            int SucceededCount = 0;
            // Overwritten by each file's test-results node, so the summary keeps the start time of
            // the last file enumerated.
            string ExecutionDuration = "";
            int iCountPage = 0;
            var allFiles = new DirectoryInfo(xmlFilePath).EnumerateFiles("*.xml", SearchOption.AllDirectories);

            foreach (var fileName in allFiles)
            {
                // Any XML file whose name contains "MergedReport_" is skipped and adds nothing to
                // the tables or totals.
                if (!fileName.Name.Contains("MergedReport_"))
                {
                    int passed = 0;
                    int succeeded = 0;
                    int failed = 0;

                    // The module label is the parent folder plus the file name. For example,
                    // ...\Results\Login\run1.xml gives "Login/run1.xml".
                    string ModuleName = Path.GetFileName(Path.GetDirectoryName(fileName.FullName)) + "/" + fileName.Name;

                    // Replace acts on the whole path, so every ".xml" in it changes, not only the
                    // extension. For C:\out\Login\run1.xml the log file is C:\out\Login\run1.txt.
                    txtFile = fileName.FullName.Replace(".xml", ".txt");
                    xmlFile = fileName.FullName;

                    try
                    {
                        // On a folder path, GetDirectoryName drops the last segment and GetParent
                        // drops one more. For xmlFilePath C:\a\b\Results this reads
                        // C:\a\ApplicationSettings.xml; with a trailing backslash,
                        // C:\a\b\Results\, it reads from C:\a\b instead. Any failure leaves the
                        // three fields as they were.
                        string appSettingsPath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(xmlFilePath)).FullName, "ApplicationSettings.xml");
                        SeparateFailureReport = GetXMLData(appSettingsPath, "EnableSeparateFailureReport");
                        // GetXMLData returns "False" when BrowserType is missing. That value is
                        // not empty, so the report header would show "False" as the browser name.
                        browserNAme = GetXMLData(appSettingsPath, "BrowserType");
                        AppNAme = GetXMLData(appSettingsPath, "ApplicationPath");
                    }
                    catch
                    {
                        //ignore
                    }
                    var xmlParserForCount = new XmlDocument();
                    xmlParserForCount.Load(xmlFile);


                    // The whole log is read once per file, and the step search below rescans it
                    // from the top for each test case.
                    List<string> tempTestCases = new List<string>(File.ReadAllLines(txtFile));

                    // One query returns, in document order, the test-results root, each
                    // TestFixture suite and the environment node; the loop branches on the element
                    // name.
                    XmlNodeList nodes = xmlParserForCount.SelectNodes("//test-results | //test-suite[@type='TestFixture'] | //environment");
                    XmlNodeList nodestestcase = xmlParserForCount.SelectNodes("//test-case");

                    foreach (XmlNode node in nodes)
                    {
                        if (node.Name == "test-results")
                        {
                            // An empty total skips the counts for this file. A missing total,
                            // date, time or count attribute makes Attributes[...] null, and
                            // reading Value throws NullReferenceException.
                            if (!string.IsNullOrEmpty(node.Attributes["total"].Value.Trim()))
                            {

                                // Despite its name, passed takes the total attribute; it is later
                                // added to PassedCount, which serves as the run total.
                                passed = System.Convert.ToInt32(node.Attributes["total"].Value.Trim());
                                // The start time shown in the report, taken from the run's date and time.
                                ExecutionDuration = node.Attributes["date"].Value.Trim() + " " + node.Attributes["time"].Value.Trim();
                                // Only the errors attribute counts as failed; the failures
                                // attribute is not added here.
                                failed = System.Convert.ToInt32(node.Attributes["errors"].Value.Trim());
                                iCountPage = xmlParserForCount.SelectNodes("//test-suite[@type='Assembly']").Count;
                                // Succeeded is total minus errors, failures, not-run, ignored and
                                // skipped. For example, total 10, errors 2, failures 0, not-run 1,
                                // ignored 0 and skipped 1 gives 6.
                                succeeded = System.Convert.ToInt32(node.Attributes["total"].Value.Trim()) - (System.Convert.ToInt32(node.Attributes["errors"].Value.Trim()) + System.Convert.ToInt32(node.Attributes["failures"].Value.Trim()) + System.Convert.ToInt32(node.Attributes["not-run"].Value.Trim()) + System.Convert.ToInt32(node.Attributes["ignored"].Value.Trim()) + System.Convert.ToInt32(node.Attributes["skipped"].Value.Trim()));
                            }

                        }
                        else if (node.Name == "environment")
                        {
                        }
                        else if (node.Name == "test-suite")
                        {
                            // The query already limits test-suite nodes to type TestFixture, so
                            // this check passes for each of them.
                            if (node.Attributes["type"].Value.Trim().ToUpper() == "TESTFIXTURE")
                            {
                                // The counts are of this fixture's own test cases.
                                int succeededNodeCount = node.SelectNodes(".//results//test-suite//test-case[@result='Success']").Count;
                                // Each XPath needs a results element and a nested test-suite
                                // between the fixture and its cases. Test cases sitting directly
                                // in the fixture's results are not counted.
                                int errorNodeCount = node.SelectNodes(".//results//test-suite//test-case[@result='Error']").Count;
                                int totalNodeCount = node.SelectNodes(".//results//test-suite//test-case").Count;
                                int failureNodeCount = node.SelectNodes(".//results//test-suite//test-case[@result='Failure']").Count;

                                // Values go in by position: both feature columns get ModuleName,
                                // failed gets the Error count and pending gets the Failure count.
                                // A fixture with 5 cases, 3 Success, 1 Error and 1 Failure gives
                                // 5, 3, 1, 1, "0", "0".
                                dtFeatures.Rows.Add(ModuleName, ModuleName, node.Attributes["time"].Value.Trim(), totalNodeCount, succeededNodeCount.ToString(), errorNodeCount.ToString(), failureNodeCount, "0", "0", "");
                            }
                        }

                    }

                    // Test-case rows come only from ParameterizedTest suites. A case outside such
                    // a suite gets no dtTestCases row, though it still counts in the file totals.
                    XmlNodeList nodestest = xmlParserForCount.SelectNodes("//test-suite[@type='ParameterizedTest']");

                    // A new Random is made per file; its values serve only as anchor names.
                    Random random = new Random();
                    foreach (XmlNode node in nodestest)
                    {
                        // The suite's description becomes the scenario heading. A suite without a
                        // description attribute throws NullReferenceException.
                        string scenarioName = node.Attributes["description"].Value.Trim();

                        // The suite's own test cases and categories.
                        XmlNodeList nodeTest = node.SelectNodes(".//test-case");

                        // Category names are joined with trailing commas, for example
                        // "smoke,login,", which becomes "smoke,login" when trimmed on the row.
                        // Every test case in the suite gets the same tag string.
                        XmlNodeList nodeTags = node.SelectNodes(".//categories//category");
                        string tags = string.Empty;
                        foreach (XmlNode tag in nodeTags)
                        {
                            tags = tags + tag.Attributes["name"].Value.Trim() + ",";
                        }

                        foreach (XmlNode subnode in nodeTest)
                        {
                            // Always true, since every node comes from the ".//test-case" query.
                            if (subnode.Name == "test-case")
                            {
                                // XmlDocument has already decoded entities in attribute values, so
                                // this only turns any remaining literal "&quot;" text into a
                                // quote.
                                string testcaseName = subnode.Attributes["name"].Value.Trim().Replace("&quot;", "\"");
                                // The feature name is the dotted segment that contains
                                // "Feature_NUnit". For "Tests.LoginFeature_NUnit.ValidLogin" the
                                // feature is "Login". A name with no such segment gives index -1,
                                // and parts[-1] throws IndexOutOfRangeException.
                                string[] parts = testcaseName.Split('.');
                                int lastNamespaceIndexFeature = Array.FindIndex(parts, w => w.Contains("Feature_NUnit"));
                                string time = subnode.Attributes["time"].Value.Trim();
                                string status = subnode.Attributes["result"].Value.Trim();
                                // Ids run 1, 2, 3 and on across all files in one run, because the
                                // count comes from the shared table. The step rows added below use
                                // this same id.
                                string id = (dtTestCases.Rows.Count + 1).ToString();
                                string message = string.Empty;
                                string stacktrace = string.Empty;

                                // Only Error and Failure cases have their first failure message
                                // and stack trace captured; for any other result both stay empty.
                                if (status == "Error" || status == "Failure")
                                {
                                    XmlNodeList testFailureMessageNodes = subnode.SelectNodes(".//failure//message") as XmlNodeList;
                                    if (testFailureMessageNodes.Count > 0)
                                    {
                                        message = testFailureMessageNodes[0].InnerText;
                                    }

                                    XmlNodeList testFailureTraceNodes = subnode.SelectNodes(".//failure//stack-trace") as XmlNodeList;
                                    if (testFailureTraceNodes.Count > 0)
                                    {
                                        stacktrace = testFailureTraceNodes[0].InnerText;
                                    }


                                }
                                // The report works with pass/fail: NUnit's Success and Error are
                                // mapped to them, and Failure stays as it is (shown as Pending).
                                status = status == "Error" ? "fail" : status == "Success" ? "pass" : status;
                                // Random.Next excludes its upper bound, so values run from 0 to
                                // 999998, and D6 pads them, 42 becoming "000042". This value is
                                // the anchor the error summary links to.
                                int randomInt = random.Next(0, 999999);

                                string navigationid = randomInt.ToString("D6");
                                // Ten values in column order: the feature segment stripped of
                                // "Feature_NUnit", the suite description as Scenario, and the full
                                // test-case name as info.
                                dtTestCases.Rows.Add(
                                    id
                                    , parts[lastNamespaceIndexFeature].Replace("Feature_NUnit", "")
                                    , scenarioName
                                    , testcaseName
                                    , time
                                    , status
                                    , message
                                    , stacktrace
                                    , navigationid
                                    , tags.TrimEnd(','));

                                //Need to Elaborate the Steps and store in Data table
                                int r = 0;
                                // r counts stored lines. A "=>" line met before anything is
                                // stored, such as a matching header line, is skipped instead of
                                // ending the block.
                                bool isStartRead = false;
                                // Reading starts at the first line that contains the test-case
                                // name, ignoring case. It stops at the next line containing "=>"
                                // once at least one step has been stored. Lines with "=>" are
                                // never stored, and "->" is stripped from the rest. The step that
                                // logged the error carries the test case's stack trace.
                                foreach (string line in tempTestCases)
                                {
                                    // Both sides are upper-cased, so the match ignores case. It is
                                    // a substring match, so reading starts at the first line that
                                    // contains the name anywhere in it.
                                    if (line.ToUpper().Contains(testcaseName.ToUpper()) || isStartRead)
                                    {
                                        isStartRead = true;
                                        if (line.Contains("=>") && r != 0)
                                        {
                                            isStartRead = false;
                                            break;
                                        }
                                        if (!line.Contains("=>"))
                                        {
                                            // result, screenshots and steplog stay empty.
                                            // CreateHTMLReport treats a non-empty stacktrace as
                                            // the mark of the failing step.
                                            dtTestSteps.Rows.Add(id, line.Replace("->", ""), "", "", line.Contains("error:") ? stacktrace : "", "");
                                            r++;
                                        }
                                    }
                                }

                                // Every line containing "VideoCaptured|" is added to each test
                                // case in this file, not only the one it was logged under, and it
                                // keeps the marker text.
                                foreach (string line in tempTestCases)
                                {
                                    if (line.Contains("VideoCaptured|"))
                                    {
                                        dtTestSteps.Rows.Add(id, line, "", "", "", "");
                                    }
                                }
                            }
                        }

                    }

                    // Per-file counts are added to the run totals only after the file has been
                    // fully processed.
                    PassedCount = PassedCount + passed;
                    SucceededCount = SucceededCount + succeeded;
                    FailedCount = FailedCount + failed;

                }
            }

            // "totalTests" receives PassedCount, the summed total attribute. pending, ignored and
            // skipped are fixed at "0", and starttime, endtime and duration stay empty.
            dictSummary.Add("totalTests", PassedCount.ToString());
            dictSummary.Add("failed", FailedCount.ToString());
            dictSummary.Add("pending", "0");
            dictSummary.Add("ignored", "0");
            dictSummary.Add("skipped", "0");
            dictSummary.Add("projectname", portalName);
            // Holds the date and time of the last file read; the HTML header shows it as the start
            // time.
            dictSummary.Add("time", ExecutionDuration);
            dictSummary.Add("starttime", "");
            dictSummary.Add("endtime", "");
            dictSummary.Add("duration", "");
            dictSummary.Add("succeeded", SucceededCount.ToString());

            // With no tests counted, both percentages are set to "0" instead of dividing by zero.
            if (PassedCount > 0)
            {
                // Math.Round uses banker's rounding. Six succeeded of 10 gives 60, 2 errors of 10
                // gives 20, and 1 of 8 (12.5) gives 12.
                dictSummary.Add("percentage", "" + (int)Math.Round((double)(100 * SucceededCount) / PassedCount));
                dictSummary.Add("failpercentage", "" + (int)Math.Round((double)(100 * FailedCount) / PassedCount));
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

        /// <summary>
        /// Returns the text of the child element keyName under the ApplicationSettings root of the
        /// file at path, or "False" when that child is absent. Any load error, not only a missing
        /// file, is rethrown as "XML file not found". If the root element is absent, rootnode is
        /// null and the indexer throws, which comes back as the key-not-found message. Callers
        /// cannot tell an absent key from one set to False.
        /// </summary>
        public static string GetXMLData(string path, string keyName)
        {
            string value = string.Empty;

            var doc = new XmlDocument();
            try
            {
                doc.Load(path);
            }
            catch
            {
                throw new Exception("XML file not found: " + path);
            }
            try
            {
                XmlNode rootnode = doc.SelectSingleNode("ApplicationSettings");
                // XmlNode's string indexer returns the first child element with that name, or null
                // if there is none.
                if (rootnode[keyName] != null)
                {
                    value = rootnode[keyName].InnerText;
                }
                else
                {
                    value = "False";
                }
            }
            catch
            {
                throw new Exception("XML Key with Name '" + keyName + "' not found.");
            }
            return value;
        }

        /// <summary>
        /// Renders dictSummary, dtFeatures, dtTestCases and dtTestSteps into one HTML page written
        /// to reportPath, so ReadXMLAndTextFile must have filled them first. The page has a header
        /// with a pie chart, an overall success bar, a per-file table, an error summary and
        /// per-scenario step tables. The overall table is also built with inline styles and stored
        /// in emailBody.
        /// </summary>
        public static void CreateHTMLReport()
        {
            string projectName = dictSummary["projectname"];
            string Title = projectName + " Test Execution Report";
            string dll = projectName + ".dll";
            string time = dictSummary["time"];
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

            // Compared as strings. With totalTests "10", succeeded "6" and failed "2" the heading
            // reads "2 failed"; it says "all tests passed" only when the two strings are equal.
            if (totalTests == succeeded)
            {
                result = "all tests passed";
            }
            else
            {
                result = failed + " failed";
            }


            StringBuilder str = new StringBuilder();
            str.AppendLine("<!DOCTYPE html>");
            str.AppendLine("<html>");
            str.AppendLine("<head>");
            str.AppendLine("<meta http-equiv = \"content-type\" content = \"text/html; charset=UTF-8\" />");
            str.AppendLine("<title> " + Title + "</title>");
            str.AppendLine("<script type = \"text/javascript\" src = \"http://code.jquery.com/jquery-1.6.2.min.js\" ></script>");
            str.AppendLine("<script type=\"text/javascript\" src=\"https://www.gstatic.com/charts/loader.js\"></script>");
            // The script draws a Google Charts pie once the corechart package has loaded. The five
            // counts are written straight into the JavaScript array, so each must be a plain
            // number string.
            str.AppendLine("<script type=\"text/javascript\">");
            str.AppendLine("google.charts.load('current', {'packages':['corechart']});");
            str.AppendLine("google.charts.setOnLoadCallback(drawChart);");
            str.AppendLine("function drawChart() {");
            str.AppendLine("var data = google.visualization.arrayToDataTable([");
            str.AppendLine("['Type', 'Count'],");
            str.AppendLine("['Passed',     " + succeeded + "],");
            str.AppendLine("['Failed',      " + failed + "],");
            str.AppendLine("['Pending',  " + pending + "],");
            str.AppendLine("['Skipped', " + skipped + "],");
            str.AppendLine("['Ignored',    " + ignored + "]");
            str.AppendLine("]);");
            str.AppendLine("var options = {");
            // Colours pair by order with the data rows above: Passed green, Failed red, then
            // Pending, Skipped and Ignored.
            str.AppendLine("title: 'Execution Summary',colors: ['Green', 'Red', '#CCCCFF', '#D47BED', '#FFFF85']");
            str.AppendLine("};");
            str.AppendLine("var chart = new google.visualization.PieChart(document.getElementById('piechart'));");
            str.AppendLine("chart.draw(data, options);");
            str.AppendLine("}");
            str.AppendLine("</script>");

            str.AppendLine("<style type = \"text/css\">");
            // The page has no other style element, so the classes used below, such as bar,
            // colorSucceeded and testEvents, rely on the text Program.GetCSS returns.
            str.AppendLine(Program.GetCSS());
            str.AppendLine("</style>");
            str.AppendLine("</head>");
            str.AppendLine("<body>");
            str.AppendLine("<table class=\"testEvents\" width=\"100%\">");
            str.AppendLine("<tr><td>");
            // The onerror handler hides the logo image when it cannot be loaded, so the rest of
            // the header still renders.
            str.AppendLine("<img class=\"logo_default\" src=\"https://www.vendor-site.example/wp-content/uploads/2020/07/logo-05.png\" onerror=\"this.style.display = 'none'\"  alt=\"Vendor_logo\">");
            str.AppendLine("<h1 class=\"h1_heading\" > " + Title + " </h1>");
            str.AppendLine("<ul class=\"ul_heading\">");
            str.AppendLine("<li>Project: " + projectName + "</li>");
            str.AppendLine("<li>Start Time: " + time + "</li>");
            // browserNAme keeps whatever the last settings read gave it, including "False" when
            // the key was missing.
            if (browserNAme != "")
            {
                str.AppendLine("<li>Browser Name: " + browserNAme + "</li>");
            }
            str.AppendLine("</ul>");
            str.AppendLine("</td>");
            str.AppendLine("<td><div id = \"piechart\" style = \"width: 400px; height: 200px;\" ></div></td>");
            str.AppendLine("</tr>");
            str.AppendLine("</table>");

            str.AppendLine("<h2> Result: " + result + " </h2>");

            str.AppendLine("<table class=\"testEvents\">");
            str.AppendLine("<tr>");
            str.AppendLine("<th colspan = \"2\" > Success rate</th>");
            str.AppendLine("<th>Tests</th>");
            str.AppendLine("<th>Succeeded</th>");
            str.AppendLine("<th>Failed</th>");
            str.AppendLine("<th>Pending</th>");
            str.AppendLine("<th>Ignored</th>");
            str.AppendLine("<th>Skipped</th>");
            str.AppendLine("</tr>");
            str.AppendLine("<tr>");
            str.AppendLine("<td>");
            str.AppendLine(percentage + "%");
            str.AppendLine("</td>");
            str.AppendLine("<td>");
            str.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            str.AppendLine("<tr>");
            // Each bar is two pixels per percent, so 60% draws a 120 px bar and a full bar is 200
            // px. A segment is left out when its count string is "0".
            if (succeeded != "0")
            {
                str.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + System.Convert.ToInt32(percentage) * 2 + "px;\" title=\"" + succeeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                str.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + System.Convert.ToInt32(failpercentage) * 2 + "px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                str.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + System.Convert.ToInt32(pendingpercentage) * 2 + "px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                str.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + System.Convert.ToInt32(skippedpercentage) * 2 + "px;\" title=\"" + skipped + " pending\"/></td>");
            }
            str.AppendLine("</tr>");
            str.AppendLine("</table>");
            str.AppendLine("</td>");
            str.AppendLine(" <td>" + totalTests + "</td>");
            str.AppendLine("<td>" + succeeded + "</td>");
            str.AppendLine("<td>" + failed + "</td>");
            str.AppendLine("<td>" + pending + "</td>");
            str.AppendLine("<td>" + ignored + "</td>");
            str.AppendLine("<td>" + skipped + "</td>");

            str.AppendLine("</tr>");
            str.AppendLine("</table>");


            // An inline-styled copy of the summary table that does not depend on the page's CSS
            // classes; it is kept in emailBody.
            StringBuilder htmlTestSummary = new StringBuilder();
            htmlTestSummary.AppendLine("<table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\">");
            htmlTestSummary.AppendLine("<tr>");
            htmlTestSummary.AppendLine("<th colspan = \"2\" style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> Success rate</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Tests</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Succeeded</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Pending</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Ignored</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Skipped</th>");
            htmlTestSummary.AppendLine("</tr>");
            htmlTestSummary.AppendLine("<tr>");
            htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            htmlTestSummary.AppendLine(percentage + "%");
            htmlTestSummary.AppendLine("</td>");
            htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            htmlTestSummary.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            htmlTestSummary.AppendLine("<tr>");
            if (succeeded != "0")
            {
                htmlTestSummary.AppendLine("<td><a style=\"width: " + System.Convert.ToInt32(percentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + succeeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                htmlTestSummary.AppendLine("<td><a style=\"width: " + System.Convert.ToInt32(failpercentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                htmlTestSummary.AppendLine("<td><a style=\"width: " + System.Convert.ToInt32(pendingpercentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #D47BED;height: 20px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                htmlTestSummary.AppendLine("<td><a style=\"width: " + System.Convert.ToInt32(skippedpercentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #CCCCFF;height: 20px;\" title=\"" + skipped + " pending\"/></td>");
            }
            htmlTestSummary.AppendLine("</tr>");
            htmlTestSummary.AppendLine("</table>");
            htmlTestSummary.AppendLine("</td>");
            htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + totalTests + "</td>");
            htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + succeeded + "</td>");
            htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + failed + "</td>");
            htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + pending + "</td>");
            htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + ignored + "</td>");
            htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + skipped + "</td>");

            htmlTestSummary.AppendLine("</tr>");
            htmlTestSummary.AppendLine("</table>");

            //Sending to Email Alert Template
            emailBody = htmlTestSummary.ToString();

            str.AppendLine("<h2>Test Summary</h2>");
            str.AppendLine("<table class=\"testEvents\">");
            str.AppendLine("<tr>");
            str.AppendLine("<th>File</th>");
            str.AppendLine("<th colspan = \"2\"> Success rate</th>");
            str.AppendLine("<th>Tests</th>");
            str.AppendLine("<th>Succeeded</th>");
            str.AppendLine("<th>Failed</th>");
            str.AppendLine("<th>Pending</th>");
            str.AppendLine("<th>Ignored</th>");
            str.AppendLine("<th>Skipped</th>");
            str.AppendLine("<th>Duration</th>");
            str.AppendLine("</tr>");
            // One row per dtFeatures entry, that is per TestFixture. The success percentage
            // divides passed by total, so 3 of 4 shows 75% and a 150 px bar.
            for (int i = 0; i < dtFeatures.Rows.Count; i++)
            {
                string percentagevalue = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["passed"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();
                str.AppendLine("<tr>");
                str.AppendLine("<td><a href = \"#f-1120906331\" > " + dtFeatures.Rows[i]["feature"] + " </a></td>");
                str.AppendLine("<td>");
                str.AppendLine(percentagevalue + "%");
                str.AppendLine("</td>");
                str.AppendLine("<td>");
                str.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                str.AppendLine("<tr>");
                if (dtFeatures.Rows[i]["passed"].ToString() != "0")
                {
                    str.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + System.Convert.ToInt32(percentagevalue) * 2 + "px;\" title=\"" + dtFeatures.Rows[i]["passed"] + " succeeded\"/></td>");
                }
                if (dtFeatures.Rows[i]["failed"].ToString() != "0")
                {
                    // percentagevalue is reused for each segment and recomputed from that
                    // segment's count over the row's total.
                    percentagevalue = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["failed"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();
                    str.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + System.Convert.ToInt32(percentagevalue) * 2 + "px;\" title=\"" + dtFeatures.Rows[i]["failed"] + " failed\" href=\"#error_summary\"/></td>");
                }
                if (dtFeatures.Rows[i]["pending"].ToString() != "0")
                {
                    percentagevalue = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["pending"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();
                    str.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + System.Convert.ToInt32(percentagevalue) * 2 + "px;\" title=\"" + dtFeatures.Rows[i]["pending"] + " pending\"/></td>");
                }
                if (dtFeatures.Rows[i]["skipped"].ToString() != "0")
                {
                    percentagevalue = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["skipped"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();
                    str.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + System.Convert.ToInt32(percentagevalue) * 2 + "px;\" title=\"" + dtFeatures.Rows[i]["skipped"] + " skipped\"/></td>");
                }
                str.AppendLine("</tr>    ");
                str.AppendLine("</table>");
                str.AppendLine("</td>");
                str.AppendLine("<td>" + dtFeatures.Rows[i]["total"] + "</td>");
                str.AppendLine("<td>" + dtFeatures.Rows[i]["passed"] + "</td>");
                str.AppendLine("<td>" + dtFeatures.Rows[i]["failed"] + "</td>");
                str.AppendLine("<td>" + dtFeatures.Rows[i]["pending"] + "</td>");
                str.AppendLine("<td>" + dtFeatures.Rows[i]["ignored"] + "</td>");
                str.AppendLine("<td>" + dtFeatures.Rows[i]["skipped"] + "</td>");

                // The Duration column shows the fixture's time attribute.
                str.AppendLine("<td>" + dtFeatures.Rows[i]["time"] + "</td>");
                str.AppendLine("</tr>");
            }

            str.AppendLine("</table>");

            // Only rows with status "fail", which came from NUnit Error results, are listed;
            // Failure results keep their own status and are left out. RowFilter is set on the
            // table's shared DefaultView, so the filter stays on dtTestCases.DefaultView after
            // this method returns.
            DataView dvError = dtTestCases.DefaultView;
            dvError.RowFilter = "status='fail'";
            DataTable Errortable = dvError.ToTable();
            // The Error Summary section and its error_summary anchor are written only when at
            // least one case has status "fail".
            if (Errortable.Rows.Count > 0)
            {
                str.AppendLine("<a name = \"error_summary\" />");
                str.AppendLine("<h2> Error Summary</h2>");
                str.AppendLine("<table class=\"testEvents\" width=\"100%\">");
                str.AppendLine("<tr>");
                str.AppendLine("<th>Test</th>");
                str.AppendLine("<th>Status</th>");
                str.AppendLine("</tr>");
                for (int i = 0; i < Errortable.Rows.Count; i++)
                {
                    str.AppendLine("<tr>");
                    str.AppendLine("<td style='width:90%;'>");
                    // Links to the scenario's anchor in Execution Details through its
                    // navigationid. The stack trace has < and > replaced so it displays as text.
                    str.AppendLine("<a href=\"#" + Errortable.Rows[i]["navigationid"] + "\">" + Errortable.Rows[i]["Scenario"] + "</a>");
                    str.AppendLine("<div class=\"errorMessage error_display\">" + Errortable.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div></td>");
                    str.AppendLine("<td>Failed</td>");
                    str.AppendLine("</tr>");
                }
                str.AppendLine("</table>");
            }

            str.AppendLine("<h2>Execution Details</h2>");



            for (int i = 0; i < dtTestCases.Rows.Count; i++)
            {
                // The failed style is the default and only "Success" or "pass" switches it, so a
                // Failure result shown as Pending also gets the failed style.
                string statusClass = "h3_failed";
                if (dtTestCases.Rows[i]["status"].ToString() == "Success" || dtTestCases.Rows[i]["status"].ToString() == "pass")
                {
                    statusClass = "h3_success";
                }
                // Writes the anchor that the error summary links to.
                str.AppendLine("<a name = \"" + dtTestCases.Rows[i]["navigationid"].ToString() + "\" />");
                str.AppendLine("<h3> Scenario: " + dtTestCases.Rows[i]["Scenario"].ToString() + "</h3>");
                str.AppendLine("<div class=\"description\">  tags: " + dtTestCases.Rows[i]["tags"].ToString() + "</div>");
                str.AppendLine("<ul class='ul_stepsummary'>");
                // Maps the stored status to display text: fail becomes Failed, Failure becomes
                // Pending, pass becomes Passed and skip becomes Skipped; any other value is shown
                // unchanged.
                string status = dtTestCases.Rows[i]["status"].ToString();
                if (status == "fail")
                {
                    status = "Failed";
                }
                else if (status == "Failure")
                {
                    status = "Pending";
                }
                else if (status == "pass")
                {
                    status = "Passed";
                }
                else if (status == "skip")
                {
                    status = "Skipped";
                }
                str.AppendLine("<li class='" + statusClass + "'>Status: " + status + "</li>");
                str.AppendLine("<li>Execution time(sec): " + dtTestCases.Rows[i]["time"].ToString() + "</li>");

                str.AppendLine("</ul>");

                str.AppendLine("<table class=\"testEvents\" width=\"98%\">");
                str.AppendLine("<tr>");
                str.AppendLine("<th>Steps</th>");
                str.AppendLine("<th>Result</th>");
                str.AppendLine("<th>Screenshot</th>");
                str.AppendLine("</tr>");



                //Code to Show Steps
                string branchID = dtTestCases.Rows[i]["id"].ToString();
                // Steps are found by the test case's id through a DataView filter such as id='7';
                // ToTable copies the matching rows in table order.
                DataView dvsteps = dtTestSteps.DefaultView;
                dvsteps.RowFilter = "id='" + branchID + "'";
                DataTable branches = dvsteps.ToTable();

                StringBuilder stepLog = new StringBuilder();
                string screenshotLink = string.Empty;

                for (int j = 0; j < branches.Rows.Count; j++)
                {
                    if (branches.Rows[j]["stepinfo"].ToString().Contains("screenshot|"))
                    {
                        string fileName = NUnitMergedReport.betweenStrings(branches.Rows[j]["stepinfo"].ToString(), "Screenshot|", "|Screenshot");
                        screenshotLink = screenshotLink + "<a href=\"" + fileName + ".Jpeg\" target=\"_blank\">Screenshot</a>";
                        string info = branches.Rows[j]["stepinfo"].ToString().Replace("Screenshot|", "").Replace("|Screenshot", "").Replace(fileName, "");
                        if (string.IsNullOrEmpty(info.Trim()))
                        {
                            stepLog.AppendLine("<pre class=\"log\">" + info + " </pre>");
                        }
                    }
                    else if (branches.Rows[j]["stepinfo"].ToString().Contains("error:"))
                    {
                        screenshotLink = branches.Rows[j]["screenshots"].ToString();
                        stepLog.AppendLine("<div class=\"errorMessage\">" + branches.Rows[j]["stepinfo"].ToString() + "</div>");
                        stepLog.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString() + " </pre>");
                    }
                    else
                    {
                        stepLog.AppendLine("<pre class=\"log\">" + branches.Rows[j]["stepinfo"].ToString() + " </pre>");
                    }
                    screenshotLink = screenshotLink + "</br>";

                    str.AppendLine("<tr>");
                    str.AppendLine("<td>");
                    str.AppendLine("    <!-- [Initialization: Feature - GWT file1] -->");
                    // A non-empty stacktrace marks the step that logged "error:". That step is
                    // shown as an error with the test case's full stack trace beneath it, both
                    // with < and > escaped.
                    if (!string.IsNullOrEmpty(branches.Rows[j]["stacktrace"].ToString()))
                    {
                        str.AppendLine("<div class=\"errorMessage\">" + branches.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                        str.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                        str.AppendLine("</td>");
                        str.AppendLine("<td>" + branches.Rows[j]["result"].ToString() + "</td>");
                        if (!string.IsNullOrEmpty(branches.Rows[j]["screenshots"].ToString()))
                        {
                            // The screenshot link points into a screenshots folder relative to the
                            // report file.
                            str.AppendLine("<td> <a href =\"screenshots/" + branches.Rows[j]["screenshots"].ToString() + "\" target=\"_blank\">Screenshot</a> </td>");
                            str.AppendLine("<td></td>");
                        }
                        else
                        {
                            str.AppendLine("<td></td>");
                        }
                    }
                    else
                    {
                        // Any other step is shown in a log block exactly as it was written in the
                        // text file.
                        str.AppendLine("    <pre class=\"log\">" + branches.Rows[j]["stepinfo"].ToString() + "</pre>");
                        str.AppendLine("</td>");
                        str.AppendLine("<td>" + branches.Rows[j]["result"].ToString() + "</td>");
                        if (!string.IsNullOrEmpty(branches.Rows[j]["screenshots"].ToString()))
                        {
                            str.AppendLine("<td> <a href =\"screenshots/" + branches.Rows[j]["screenshots"].ToString() + "\" target=\"_blank\">Screenshot</a> </td>");
                        }
                        else
                        {
                            str.AppendLine("<td></td>");
                        }
                    }
                    str.AppendLine("</tr>");
                }

                str.AppendLine("</table>");

            }

            DataTable dtFailureType;
            dtFailureType = new DataTable();
            dtFailureType.Columns.Add("Message");
            dtFailureType.Columns.Add("count");
            dtFailureType.Columns.Add("tags");
            var testNames = new List<string>();

            foreach (DataRow myRow in Errortable.Rows)
            {
                if (!testNames.Contains(myRow["message"].ToString()))
                {
                    testNames.Add(myRow["message"].ToString());
                }
            }

            for (int k = 0; k < testNames.Count; k++)
            {
                int count = 0;
                string strTags = "";
                for (int j = 0; j < Errortable.Rows.Count; j++)
                {
                    if (testNames[k] == Errortable.Rows[j]["message"].ToString())
                    {
                        count++;
                        string testcaseID = string.Empty;
                        string[] strArrayTags = Errortable.Rows[j]["tags"].ToString().Split(',');

                        for (int i = 0; i < strArrayTags.Count(); i++)
                        {
                            if (strArrayTags[i].Contains("test"))
                            {
                                testcaseID = strArrayTags[i];
                            }
                        }
                        if (count == 1)
                        {
                            strTags = testcaseID;
                        }
                        else
                        {
                            strTags = strTags + ", " + testcaseID;
                        }
                    }
                }
                dtFailureType.Rows.Add(testNames[k], count, strTags);
            }

            str.AppendLine("</body>");
            str.AppendLine("</html>");

            // FileMode.Create makes a new file or truncates an existing one, and Encoding.UTF8
            // writes a byte-order mark before the HTML.
            using (FileStream fs = new FileStream(NUnitMergedReport.reportPath, FileMode.Create))
            {
                using (StreamWriter w = new StreamWriter(fs, Encoding.UTF8))
                {
                    w.WriteLine(str.ToString());
                }
            }
        }

        #region Helpers
        /// <summary>
        /// Returns the text between the first start and the next end after it. For
        /// "Screenshot|img1|Screenshot" with start "Screenshot|" and end "|Screenshot", p1 is 11
        /// and p2 is 15, giving "img1". An empty end returns everything after start. If end is not
        /// found, p2 is -1 and Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public static string betweenStrings(string text, string start, string end)
        {
            int p1 = text.IndexOf(start) + start.Length;
            int p2 = text.IndexOf(end, p1);

            if (end == "")
            {
                return text.Substring(p1);
            }
            else
            {
                return text.Substring(p1, p2 - p1);
            }
        }
        #endregion

        #region Consolidate Reports

        /// <summary>
        /// Reads only the .xml files directly in path, not subfolders, newest first by last write
        /// time. It adds one dtReports row per file from that file's test-results totals. dtReports
        /// needs its columns from CreateColumnsConsolidating or the module-wise variant before this
        /// runs.
        /// </summary>
        public static void ReadXMLAndTextFileConsolidateReport(string path)
        {
            var doc = new XmlDocument();
            var folder = new DirectoryInfo(path);
            // Rows follow this sort, so the email table lists the most recently written file
            // first.
            var fileCollection = folder.GetFiles("*.xml").OrderByDescending(p => p.LastWriteTime).ToArray();

            for (int i = 0; i < fileCollection.Length; i++)
            {
                // This local hides the static portalName field, so the label goes only into the
                // row and not into the email subject.
                string portalName = string.Empty;
                try
                {
                    // Keeps the file name up to the first underscore, so "Billing_run1.xml" gives
                    // "Billing". With no underscore, IndexOf returns -1, Remove throws, and the
                    // empty catch leaves the label empty.
                    portalName = fileCollection[i].Name.Remove(fileCollection[i].Name.IndexOf("_"));
                }
                catch { }

                string filePath = Path.Combine(path, fileCollection[i].Name);
                // One XmlDocument is reused for every file; Load replaces its previous content.
                doc.Load(filePath);

                XmlNodeList testresults = doc.SelectNodes("//test-results | //test-suite[@type='TestFixture'] | //environment");
                XmlNodeList testcases = doc.SelectNodes("//test-case");

                // Only the test-results node is used here; the fixture and environment nodes
                // returned by the same query fall through unused.
                foreach (XmlNode node in testresults)
                {
                    if (node.Name == "test-results")
                    {
                        if (!string.IsNullOrEmpty(node.Attributes["total"].Value.Trim()))
                        {
                            // Counts are taken the same way as in ReadXMLAndTextFile. passed holds
                            // the total attribute and failed holds the errors; succeeded is the
                            // total minus errors, failures, not-run, ignored and skipped.
                            int passed = System.Convert.ToInt32(node.Attributes["total"].Value.Trim());
                            int failed = System.Convert.ToInt32(node.Attributes["errors"].Value.Trim());
                            int succeeded = System.Convert.ToInt32(node.Attributes["total"].Value.Trim()) - (System.Convert.ToInt32(node.Attributes["errors"].Value.Trim()) + System.Convert.ToInt32(node.Attributes["failures"].Value.Trim()) + System.Convert.ToInt32(node.Attributes["not-run"].Value.Trim()) + System.Convert.ToInt32(node.Attributes["ignored"].Value.Trim()) + System.Convert.ToInt32(node.Attributes["skipped"].Value.Trim()));

                            string passPercentage = "0";
                            string failPercentage = "0";
                            // A file with a total of zero keeps "0" for both percentages instead
                            // of dividing by zero.
                            if (passed > 0)
                            {
                                passPercentage = "" + (int)Math.Round((double)(100 * succeeded) / passed);
                                failPercentage = "" + (int)Math.Round((double)(100 * failed) / passed);
                            }

                            // The column order is Portal, total, passed, failed, passpercentage,
                            // failpercentage. The total therefore lands under total and the
                            // succeeded count under passed.
                            dtReports.Rows.Add(portalName, passed, succeeded, failed, passPercentage, failPercentage);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Builds an HTML table with one numbered row per dtReports entry and sends it by email.
        /// Sender, recipient and sender password are read from ApplicationSettings.xml in the
        /// parent of path's directory. The subject uses the static portalName. Any exception from
        /// GetXMLData propagates before anything is sent.
        /// </summary>
        public static void SendEmail(string path)
        {
            StringBuilder htmlTestSummary = new StringBuilder();
            htmlTestSummary.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            htmlTestSummary.AppendLine("<tr>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Module</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            htmlTestSummary.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            htmlTestSummary.AppendLine("</tr>");
            // count supplies the 1-based S.No column.
            int count = 0;
            for (int i = 0; i < dtReports.Rows.Count; i++)
            {
                count = count + 1;

                string passpercentage = dtReports.Rows[i]["passpercentage"].ToString();
                string failurepercentage = dtReports.Rows[i]["failpercentage"].ToString();
                string total = dtReports.Rows[i]["total"].ToString();
                string passed = dtReports.Rows[i]["passed"].ToString();
                string failed = dtReports.Rows[i]["failed"].ToString();

                htmlTestSummary.AppendLine("<tr>");
                htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + count + "</td>");
                // The row indexer finds "portal" even though the column is named "Portal", because
                // DataColumnCollection falls back to a case-insensitive name match.
                htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + dtReports.Rows[i]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + dtReports.Rows[i]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + dtReports.Rows[i]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + dtReports.Rows[i]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                htmlTestSummary.AppendLine(passpercentage + "%");
                htmlTestSummary.AppendLine("</td>");
                htmlTestSummary.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                htmlTestSummary.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");

                htmlTestSummary.AppendLine("<tr>");
                // Bars use the same two pixels per percent as the HTML report, and passed and
                // failed are compared as strings against "0".
                if (passed != "0")
                {
                    htmlTestSummary.AppendLine("<td><a style=\"width: " + System.Convert.ToInt32(passpercentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + passed + " succeeded\"/></td>");
                }
                if (failed != "0")
                {
                    htmlTestSummary.AppendLine("<td><a style=\"width: " + System.Convert.ToInt32(failurepercentage) * 2 + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }

                htmlTestSummary.AppendLine("</tr>");
                htmlTestSummary.AppendLine("</table>");
                htmlTestSummary.AppendLine("</tr>");
            }
            htmlTestSummary.AppendLine("</table>");

            //Sending to Email Alert Template
            emailBody = htmlTestSummary.ToString();
            // For path C:\a\b\Results this resolves to C:\a, the same folder ReadXMLAndTextFile
            // uses for its settings.
            System.IO.DirectoryInfo portalFolder = System.IO.Directory.GetParent(Path.GetDirectoryName(path));
            string appSettingsPath = Path.Combine(portalFolder.FullName, "ApplicationSettings.xml");
            browserNAme = GetXMLData(appSettingsPath, "BrowserType");

            // A missing key comes back as "False", so for example an absent ToEmail key passes
            // "False" as the recipient.
            string toEmail = GetXMLData(appSettingsPath, "ToEmail");
            string fromEmail = GetXMLData(appSettingsPath, "FromEmail");
            string fPassword = GetXMLData(appSettingsPath, "FromPassword");
            string testStatus = GetXMLData(appSettingsPath, "TestStatusForEmailAlert");
            string URL = GetXMLData(appSettingsPath, "URL");

            string mailSub = portalName + ": Test Execution Report";
            string reportpath = Path.Combine(portalFolder.FullName, "ExecutionReport");
            var attachsPath = Path.Combine(portalFolder.FullName, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");
            attachsPath = null;
            // The table fragment goes through EmailTemplate.EmailBody, and the result is sent as
            // the message body.
            EmailUtil.SendEmails(fromEmail, toEmail, fPassword, mailSub, EmailTemplate.EmailBody(emailBody), attachsPath, true);
            try
            {
                // Forces a full garbage collection and waits for finalizers after sending; any
                // exception there is only written to the console.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion Consolidate Reports
    }
}
