using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using static System.Net.Mime.MediaTypeNames;


namespace mivoBex
{
    /// <summary>
    /// Keeps every reader, builder and mail step as static members working over shared static
    /// tables. The steps coordinate through field values rather than return values, so the order in
    /// which Main calls them is part of the contract. The public fields can be reached from other
    /// classes in the program.
    /// </summary>
    class Program
    {
        #region global variables

        /// <summary>
        /// Summary values as text under fixed keys such as "totalTests", "failed", "succeeded",
        /// "percentage", "projectname", "time" and "duration". Readers write them with Add, so
        /// writing a key twice throws ArgumentException. Builders read them with the indexer, which
        /// throws KeyNotFoundException for a missing key unless the read is wrapped in a try.
        /// </summary>
        public static Dictionary<String, String> dictSummary = new Dictionary<string, string>();
        /// <summary>
        /// Output path of the main HTML report. Main sets it before the builder runs, and the
        /// builder opens it with FileMode.Create, so any earlier file at that path is replaced.
        /// </summary>
        static String reportPath = "";
        /// <summary>
        /// Set by the readers just before CreateFailureHTMLReport is called, and only when
        /// SeparateFailureReport is exactly "True".
        /// </summary>
        static String FailurereportPath = "";
        /// <summary>
        /// One row per test case. Its columns depend on reportFormat at the time CreateColumns
        /// runs, so reportFormat must be set first. Rows are added positionally, so each reader's
        /// value order must match that column order.
        /// </summary>
        public static DataTable dtTestCases = new DataTable();
        /// <summary>
        /// Step rows whose "id" equals the owning dtTestCases id. Builders collect a test's steps
        /// with the filter id='n', in insertion order.
        /// </summary>
        public static DataTable dtTestSteps = new DataTable();
        /// <summary>
        /// Per-feature counts used for the feature summary and for grouping. NUnit adds one row per
        /// TestFixture, Behave aggregates rows from dtTestCases by feature name, and Sikuli adds a
        /// single row.
        /// </summary>
        public static DataTable dtFeatures = new DataTable();
        /// <summary>
        /// One row per XML file in the NUnit Summary mode. ReadXMLAndTextFileConsolidateReport
        /// fills it and CreateHTMLMergedReport turns it into the mail table.
        /// </summary>
        static DataTable dtReports = new DataTable();
        static DataTable FailuredtFeatures = new DataTable();
        /// <summary>
        /// Replaced inside CreateFailureHTMLReport with the tests whose status is "Error". Its rows
        /// drive the execution-details loop of the failure report.
        /// </summary>
        static DataTable FailingTestCaes = new DataTable();
        /// <summary>
        /// Either the NUnit text log or the Report.txt of a Behave or Sikuli folder. VideoLink
        /// builds its video links relative to this file's folder.
        /// </summary>
        static string txtFile = string.Empty;
        /// <summary>
        /// Holds the NUnit XML path in single-report mode and a folder in the Summary and Merged
        /// modes. The settings file is looked up in the parent of its directory.
        /// </summary>
        static string xmlFile = string.Empty;
        /// <summary>
        /// Folder of *.json result files. FailureReport.html is written into it, and readBuildInfo
        /// looks for build-info.txt two levels above it.
        /// </summary>
        static string jsonFolder = string.Empty;
        /// <summary>
        /// args[0] as typed. It is always compared after ToUpper, so "SIKULI" and "BEHAVE" select
        /// their column layouts and HTML branches whatever the case of the input.
        /// </summary>
        static string reportFormat = string.Empty;
        /// <summary>
        /// Value of BrowserType. GetXMLData returns "False" for a missing key, and the builders
        /// treat both "False" and an empty string as no browser.
        /// </summary>
        static string browserNAme = string.Empty;
        /// <summary>
        /// Value of ApplicationPath. It follows the same "False" convention as browserNAme.
        /// </summary>
        static string AppNAme = string.Empty;
        static string stepNuberFromTxt = string.Empty;
        /// <summary>
        /// Only the exact text "True" turns on the separate failure report. It comes from
        /// EnableSeparateFailureReport for NUnit and from a separateFailReport= line of Report.txt
        /// for Behave.
        /// </summary>
        static string SeparateFailureReport = string.Empty;
        /// <summary>
        /// Set from a mobileOSVersion= line of Report.txt. Once it is non-empty, CreateHTMLReport
        /// shows it whatever the format.
        /// </summary>
        static string MobileOS = string.Empty;
        /// <summary>
        /// HTML fragment with inline styles, handed to EmailTemplate.EmailBody for mails. Unlike
        /// the report itself, it does not rely on the style block from GetCSS. Each builder
        /// overwrites it, so the last builder to run decides its content.
        /// </summary>
        static string emailBody = string.Empty;
        /// <summary>
        /// Set to true only by CreateHTMLReport, when the failure analysis has at least one row.
        /// Main reads it afterwards to choose the failure mail.
        /// </summary>
        static bool testCasesFailed = false;
        /// <summary>
        /// Set from args[3] in the NUnit Summary mode and used in the subject of
        /// CreateHTMLMergedReport.
        /// </summary>
        static string portalName = string.Empty;

        /// <summary>
        /// Main raises this flag only around the extra send in the JUnitSpark Summary and multiple
        /// ModuleWise modes, and lowers it straight after.
        /// </summary>
        public static bool sendUrgentMail = false;
        #endregion


        /// <summary>
        /// Chooses a mode by comparing upper-cased args[0], and for several modes args[1], to fixed
        /// words, so "nunit", "NUnit" and "NUNIT" behave alike. Branches are tested top-down and
        /// the first match wins, which matters for the JUnit words. Too few arguments make an array
        /// index throw. That exception, like any other not handled inside a branch, reaches the
        /// outer catch, which only prints it, so the process still ends without a failing exit
        /// code.
        /// </summary>
        static void Main(string[] args)
        {

            try
            {
                //NUNIT parsing method started
                //args[2] is the report directory argument
                // args[3] is the portal name argument for total summary report
                if (args[0].ToUpper() == "NUnit".ToUpper())
                {
                    // NUnit Summary mode: args[2] is a folder of NUnit XML files and args[3] the
                    // portal name for the mail subject. Each XML file becomes one dtReports row,
                    // and CreateHTMLMergedReport mails that table and then clears the folder.
                    if (args[1].ToUpper() == "Summary".ToUpper())
                    {
                        // xmlFile holds a folder here, not a file. The consolidating reader and
                        // the mail step both take args[2] directly.
                        xmlFile = args[2];
                        // This sets the static field. The settings block further down declares a
                        // local with the same name, taken from the URL, and does not use this
                        // value.
                        portalName = args[3];
                        // dtReports needs its six columns before the reader adds rows by position.
                        // A second call in the same process would throw on the duplicate column
                        // names.
                        CreateColumnsConsolidating();
                        ReadXMLAndTextFileConsolidateReport(args[2]);
                        CreateHTMLMergedReport(args[2]);
                        return;
                    }
                    else if (args[1].ToUpper() == "Merged".ToUpper())
                    {
                        // Merged mode hands every step to NUnitMergedReport. Its static portalName
                        // and reportPath are set first because the methods called below read them.
                        xmlFile = args[2];
                        NUnitMergedReport.portalName = args[3];
                        NUnitMergedReport.CreateColumnsConsolidating();
                        // The file name carries a yyyyMMdd_HHmmss stamp, so runs at least a second
                        // apart write separate files into the XML folder.
                        NUnitMergedReport.reportPath = Path.Combine(xmlFile, "MergedReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".html");
                        NUnitMergedReport.CreateColumns();
                        // The columns for the per-test report and the consolidated rows are
                        // created before the readers fill them. The consolidated read goes over
                        // the same folder after the HTML report has been written, and the mail is
                        // sent last.
                        NUnitMergedReport.ReadXMLAndTextFile(xmlFile);
                        NUnitMergedReport.CreateHTMLReport();
                        NUnitMergedReport.ReadXMLAndTextFileConsolidateReport(args[2]);
                        NUnitMergedReport.SendEmail(args[2]);
                        return;
                    }
                    else
                    {
                        // Single-report mode: args[0] is the format word kept in reportFormat,
                        // args[1] the NUnit XML, args[2] the text log, and args[3] an output path
                        // that may be empty.
                        reportFormat = args[0];
                        xmlFile = args[1];
                        txtFile = args[2];
                        // The default output sits beside the text log with the extension changed,
                        // so C:\run\log.txt gives C:\run\log.html. The joiner is a literal
                        // backslash, which suits Windows paths.
                        reportPath = Path.GetDirectoryName(txtFile) + "\\" + Path.GetFileNameWithoutExtension(txtFile) + ".html";
                        // args[3] must be present, even as an empty string. A missing fourth
                        // argument throws here, and the outer catch prints the error before any
                        // report is made.
                        if (!String.IsNullOrEmpty(args[3]))
                        {
                            reportPath = args[3];
                        }
                        // CreateColumns reads reportFormat, set above, to choose the NUnit layout.
                        // The reader then adds rows by position and fills dictSummary, and only
                        // after that can CreateHTMLReport read them.
                        CreateColumns();
                        ReadXMLAndTextFile();
                        CreateHTMLReport();
                    }
                    // This block runs for the single-report mode only; Summary and Merged return
                    // above. It reads ApplicationSettings.xml from the parent of the folder that
                    // holds xmlFile.
                    String ResultsDir = "";
                    // ResultsDir is declared before this try so that the catch below can still
                    // empty the folder if sending fails after the folder path has been set.
                    try
                    {
                        // For C:\proj\Results\TestResult.xml the directory is C:\proj\Results and
                        // its parent is C:\proj, so the settings file must be
                        // C:\proj\ApplicationSettings.xml. GetXMLData throws when it cannot load
                        // the file, and the catch below then skips all mail.
                        DirectoryInfo dir = Directory.GetParent(Path.GetDirectoryName(xmlFile));
                        string path = Path.Combine(dir.FullName, "ApplicationSettings.xml");
                        browserNAme = GetXMLData(path, "BrowserType");
                        string ToEmail = GetXMLData(path, "ToEmail");
                        string FromEmail = GetXMLData(path, "FromEmail");
                        string from_Password = GetXMLData(path, "FromPassword");
                        // This is the status that UpdateXML stored on the last run, or "False"
                        // when the element is missing. Only "FAILED", in any case, can start the
                        // recovery branch.
                        string ExecutionFailure = GetXMLData(path, "TestStatusForEmailAlert");
                        string url = GetXMLData(path, "URL");
                        // The portal name is the second dot-separated part of the URL. A URL whose
                        // parts are "www", "shop" and "net" gives "shop". A URL without a dot
                        // throws, and the catch below then sends nothing.
                        string portalName = url.Split('.')[1];
                        // Only the first letter is upper-cased, so "shop" becomes "Shop". An empty
                        // second part makes the [0] index throw.
                        portalName = char.ToUpper(portalName[0]) + portalName.Substring(1);
                        string subject = portalName + ": Test Execution Report";
                        // testCasesFailed is set only by CreateHTMLReport when the failure
                        // analysis has rows.
                        if (testCasesFailed)
                        {
                            // The ExecutionReport folder beside the settings file collects the
                            // files that the failure mail sends.
                            ResultsDir = Path.Combine(dir.FullName, "ExecutionReport");
                            // The archive name carries a dd_MM_yyyy_HH_mm_ss stamp and is placed
                            // next to the folder rather than inside it. This keeps the archive
                            // being written out of the folder being zipped.
                            string docPath = Path.Combine(dir.FullName, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");
                            try
                            {
                                // The report is copied into the folder so it goes out with the
                                // other collected files. Overwriting is allowed, and any copy
                                // failure, such as a missing folder, is silently ignored.
                                string file = Path.Combine(ResultsDir, Path.GetFileName(reportPath));
                                File.Copy(reportPath, file, true);
                            }
                            catch
                            {

                            }
                            try
                            {
                                // CreateFromDirectory throws when the folder is missing or an
                                // archive with the same name exists. The message is printed and
                                // the mail below is still attempted.
                                ZipFile.CreateFromDirectory(ResultsDir, docPath);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }

                            subject = portalName + ": Batch execution failed";
                            // Mail goes out only when all three settings have text. An empty
                            // element suppresses both the mail and the status update.
                            if (!string.IsNullOrEmpty(ToEmail) && !string.IsNullOrEmpty(FromEmail) && !string.IsNullOrEmpty(from_Password))
                            {
                                // Storing "Failed" means a later run in which every test passes
                                // takes the recovery branch below. Each further failing run stores
                                // "Failed" again.
                                UpdateXML(path, "/ApplicationSettings/TestStatusForEmailAlert", "Failed");
                                // This call passes the folder and false as its last two arguments,
                                // while the recovery mail passes the single report file and true.
                                // emailBody here is the totals table that CreateHTMLReport
                                // extended with its failure analysis.
                                EmailUtil.SendEmails(FromEmail, ToEmail, from_Password, subject, EmailTemplate.EmailBody(emailBody), ResultsDir, false);
                                try
                                {
                                    // After mailing, files directly in the folder are deleted so
                                    // the next failing run collects only its own files. Subfolders
                                    // are left alone, and a file that cannot be deleted ends the
                                    // loop with its message printed.
                                    DirectoryInfo DownloadPath = new DirectoryInfo(ResultsDir);
                                    foreach (FileInfo file in DownloadPath.GetFiles())
                                        file.Delete();
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                            }
                        }
                        else if (!testCasesFailed && ExecutionFailure.ToUpper() == "FAILED")
                        {
                            // Recovery case: this run has no failed test, but the stored status
                            // says the previous run failed.
                            subject = portalName + ": Batch execution is back to normal - All test cases Passed";
                            if (!string.IsNullOrEmpty(ToEmail) && !string.IsNullOrEmpty(FromEmail) && !string.IsNullOrEmpty(from_Password))
                            {
                                // Storing "Passed" makes later passing runs fall into the plain
                                // else branch, which writes the status and sends no mail.
                                UpdateXML(path, "/ApplicationSettings/TestStatusForEmailAlert", "Passed");
                                EmailUtil.SendEmails(FromEmail, ToEmail, from_Password, subject, EmailTemplate.EmailBody(emailBody), reportPath, true);
                            }
                        }
                        else
                            UpdateXML(path, "/ApplicationSettings/TestStatusForEmailAlert", "Passed");
                    }
                    catch (Exception e)
                    {
                        // Any failure above is printed, including a missing settings file or an
                        // unusable URL. ResultsDir is non-empty only once the failure branch has
                        // started, and only then is its content cleared.
                        Console.WriteLine(e.Message);
                        try
                        {
                            if (!string.IsNullOrEmpty(ResultsDir))
                            {
                                DirectoryInfo DownloadPath = new DirectoryInfo(ResultsDir);
                                foreach (FileInfo file in DownloadPath.GetFiles())
                                    file.Delete();
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
                //Behave parsing method start
                else if (args[0].ToUpper() == "Behave".ToUpper())
                {
                    // Behave mode: args[1] is the folder of per-scenario JSON result files with
                    // Report.txt inside it, and args[2] an output path that must be given but may
                    // be empty.
                    try
                    {
                        reportFormat = args[0];
                        jsonFolder = args[1];
                        txtFile = Path.Combine(args[1], "Report.txt");
                        // The default output is a sibling of the folder, so C:\run\results gives
                        // C:\run\resultsTestReport.html. With a trailing backslash the name part
                        // is empty, so C:\run\results\ gives C:\run\results\TestReport.html inside
                        // the folder.
                        reportPath = Path.Combine(Path.GetDirectoryName(jsonFolder), Path.GetFileNameWithoutExtension(jsonFolder) + "TestReport.html");
                        if (!string.IsNullOrEmpty(args[2]))
                        {
                            reportPath = args[2];
                        }
                        CreateColumns();
                        // The reader must run before readBuildInfo and the builder. It fills
                        // dictSummary and the tables, and it may already have written
                        // FailureReport.html. readBuildInfo adds the version keys that
                        // CreateHTMLReport shows, and the builder falls back to "na" for any that
                        // are missing.
                        readJsonandTextfile(jsonFolder, txtFile);
                        readBuildInfo(jsonFolder);
                        CreateHTMLReport();
                    }
                    catch (Exception e)
                    {
                        // Duplicate dictSummary keys, malformed JSON and missing tokens all end up
                        // here. The message and stack trace are printed, and no report is written
                        // if the builder had not yet been reached.
                        Console.WriteLine(e.Message + e.StackTrace);
                    }
                }
                //Sikulli parsing method start
                else if (args[0].ToUpper() == "SIKULI".ToUpper())
                {
                    // Sikuli mode takes the same arguments as the Behave mode, and its default
                    // output path is built the same way.
                    try
                    {
                        reportFormat = args[0];
                        jsonFolder = args[1];
                        txtFile = Path.Combine(args[1], "Report.txt");
                        reportPath = Path.Combine(Path.GetDirectoryName(jsonFolder), Path.GetFileNameWithoutExtension(jsonFolder) + "TestReport.html");
                        if (!String.IsNullOrEmpty(args[2]))
                        {
                            reportPath = args[2];
                        }
                        CreateColumns();
                        // Sikuli uses the same folder layout as Behave but has its own reader and
                        // HTML builder. CreateColumns leaves out time, stacktrace and screenshots
                        // for SIKULI and puts message last, and the rows added below match that
                        // narrower layout.
                        readJsonForSikuli(jsonFolder, txtFile);
                        CreateHTMLReportWithJson();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message + e.StackTrace);
                    }
                }
                else if (args[0].ToUpper() == "JUnit".ToUpper() && args[1].ToUpper() == "JSON".ToUpper())
                {
                    // JUnit JSON mode: args[2] is the results folder. The JsonReport_ name gets a
                    // yyyyMMdd_HHmmss stamp, and unlike the HTML mode further down, no extension
                    // is appended here.
                    string reportFolder = args[2];
                    JUnitReport.reportPath = Path.Combine(reportFolder, "JsonReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                    // JUnitReport's columns are created before its consolidating reader adds rows,
                    // and the JSON writer runs last.
                    JUnitReport.CreateColumns();
                    JUnitReport.ReadXMLAndTextFileConsolidateReport(reportFolder);
                    JUnitReport.CreateJSONReport();
                }
                else if (args[0].ToUpper() == "JUnit".ToUpper() && args[1].ToUpper() == "EmailAlerts".ToUpper())
                {
                    // This branch and the JUnitSpark one below make the same calls. args[2] names
                    // an existing report that is read back for its figures, after
                    // NUnitMergedReport's consolidated columns exist to receive them.
                    reportPath = args[2];
                    NUnitMergedReport.CreateColumnsConsolidating();
                    JUnitSparkReport.ReadHtmlReportData(reportPath);
                    JUnitSparkReport.SendSingleReportEmail(args[2]);
                }
                else if (args[0].ToUpper() == "JUnitSpark".ToUpper() && args[1].ToUpper() == "EmailAlerts".ToUpper())
                {
                    reportPath = args[2];
                    NUnitMergedReport.CreateColumnsConsolidating();
                    JUnitSparkReport.ReadHtmlReportData(reportPath);
                    JUnitSparkReport.SendSingleReportEmail(args[2]);
                }
                //JUnitSpark
                #region Summary report
                else if (args[0].ToUpper() == "JUnitSpark".ToUpper() && args[1].ToUpper() == "Summary".ToUpper())
                {
                    // Summary over several Spark reports: args[2] is their folder, which must also
                    // hold ApplicationSettings.xml, and args[3] is the portal name used by the
                    // mail code.
                    reportPath = args[2];
                    NUnitMergedReport.portalName = args[3];
                    NUnitMergedReport.CreateColumnsConsolidating();
                    // Reading fills the consolidated table and failPercent before the first mail.
                    // That first mail is sent on every run of this mode.
                    JUnitSparkReport.ReadMultipleHtmlReportData(reportPath);
                    JUnitSparkReport.SendEmail(args[2]);
                    //for failing condition
                    string SendEmailForFailurePercentage = NUnitMergedReport.GetXMLData(Path.Combine(args[2], "ApplicationSettings.xml"), "SendEmailForFailurePercentage");
                    // The urgent mail is sent in addition to the normal one when the fail
                    // percentage is strictly above the threshold; an empty or missing ("False")
                    // threshold sends none. sendUrgentMail is static state that the mail code
                    // reads during the call, so it is reset straight after.
                    if (SendEmailForFailurePercentage != "" && SendEmailForFailurePercentage != "False" && JUnitSparkReport.failPercent > int.Parse(SendEmailForFailurePercentage))
                    {
                        // int.Parse in the test above throws on any threshold that is not a whole
                        // number, and the outer catch prints the error after the normal mail has
                        // already gone. For example, threshold 30 with failPercent 31 sends both
                        // mails, and with failPercent 30 sends only one.
                        sendUrgentMail = true;
                        JUnitSparkReport.SendEmail(args[2]);
                        sendUrgentMail = false;
                    }
                }
                #endregion
                //summary report end
                else if (args[0].ToUpper() == "JUnitSpark".ToUpper() && args[1].ToUpper() == "ModuleWise".ToUpper())
                {
                    // ModuleWise mode: args[2] is the folder and args[3] the portal name. Both the
                    // consolidated and the failed-report columns must exist before
                    // moduleWiseReport fills them.
                    reportPath = args[2];
                    NUnitMergedReport.portalName = args[3];

                    NUnitMergedReport.CreateColumnsConsolidating();
                    NUnitMergedReport.CreateColumnsConsolidatingFailedReport();
                    JUnitSparkReport.moduleWiseReport(reportPath);
                    JUnitSparkReport.SendEmailWithoutDelete(args[2]);
                }
                else if (args[0].ToUpper() == "JUnitSpark".ToUpper() && args[1].ToUpper() == "multiple ModuleWise".ToUpper())
                {
                    // The mode word contains a space, so the caller must pass "multiple
                    // ModuleWise" as one quoted argument. The same holds for "ModuleWise KB"
                    // below.
                    reportPath = args[2];
                    NUnitMergedReport.portalName = args[3];

                    NUnitMergedReport.CreateColumnsConsolidatingForMultipleModuleWise();
                    NUnitMergedReport.CreateColumnsConsolidatingFailedReportForMultipleModuleWise();
                    JUnitSparkReport.moduleWiseReportForMultipleReport(reportPath);
                    JUnitSparkReport.SendEmailWithoutDeleteForMultipleModulewiseReport(args[2]);
                    // The urgent second mail here uses a fixed limit: failPercent must be strictly
                    // above 50, so 50 sends one mail and 51 sends two. The JUnitSpark Summary mode
                    // reads its limit from the settings file instead.
                    if (JUnitSparkReport.failPercent > 50)
                    {
                        sendUrgentMail = true;
                        JUnitSparkReport.SendEmailWithoutDeleteForMultipleModulewiseReport(args[2]);
                        sendUrgentMail = false;
                    }
                }
                else if (args[0].ToUpper() == "JUnitSpark".ToUpper() && args[1].ToUpper() == "ModuleWise KB".ToUpper())
                {
                    // KB variant: four column sets, including the CSV and step-info ones, are
                    // prepared before the reader runs. This mode sends one mail and no urgent
                    // follow-up.
                    reportPath = args[2];
                    NUnitMergedReport.portalName = args[3];

                    NUnitMergedReport.CreateColumnsConsolidatingForMultipleModuleWise();
                    NUnitMergedReport.CreateColumnsConsolidatingFailedReportForMultipleModuleWise();
                    NUnitMergedReport.CreateColumnsConsolidatingCSVReportForKB();
                    NUnitMergedReport.CreateColumnsConsolidatingStepInfoKB();
                    JUnitSparkReport.moduleWiseReportForMultipleReportForKB(reportPath);
                    JUnitSparkReport.SendEmailWithoutDeleteForMultipleModulewiseReportForKB(args[2]);
                }
                else if (args[0].ToUpper() == "JUnit".ToUpper())
                {
                    // Any args[0] of "JUnit" with another args[1] lands here, so this test must
                    // stay after the JSON and EmailAlerts checks above. args[1] is not read, and
                    // args[2] is the results folder that receives a stamped MergedReport_ HTML
                    // file.
                    string reportFolder = args[2];
                    JUnitReport.reportPath = Path.Combine(reportFolder, "MergedReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".html");
                    JUnitReport.CreateColumns();
                    JUnitReport.ReadXMLAndTextFileConsolidateReport(reportFolder);
                    JUnitReport.CreateHTMLReport();
                }
                else if (args[0].ToUpper() == "pdfReport".ToUpper())
                {
                    // pdfReport mode: args[1] is the result XML and args[2] an optional PDF path.
                    // When args[2] is given, ALMFilePath stays empty and is still passed to
                    // GenerateTextReport.
                    string xmlPath = args[1];
                    string pdfPath = "";
                    string ALMFilePath = "";
                    if (args.Length > 2)
                    {
                        pdfPath = args[2];
                    }
                    else
                    {
                        // Without args[2], both outputs go to the XML file's folder, so
                        // C:\run\TestResult.xml gives C:\run\PdfReport_<stamp>.pdf and
                        // C:\run\ALMIntegration_<stamp>.txt. The two stamps are read separately
                        // and can differ if the clock passes a second between them.
                        pdfPath = Directory.GetParent(args[1]) + "\\PdfReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".pdf";
                        ALMFilePath = Directory.GetParent(args[1]) + "\\ALMIntegration_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";

                    }
                    PdfConverter.generatePDFReport(xmlPath, pdfPath);
                    PdfConverter.GenerateTextReport(xmlPath, ALMFilePath);
                }
                else if (args[0].ToUpper() == "wordReport".ToUpper())
                {

                    // wordReport mode: args[1] is one log file or a folder of logs, and args[2] is
                    // either an optional output path or a word containing "dashboard".
                    string logPath = args[1];
                    string wordreportpath = "";
                    // Without args[2] the report gets the default name below.
                    if (args.Length > 2 && args[2].Contains("dashboard") && logPath.Contains(".txt"))
                    {
                        // Only a path containing ".txt" together with "dashboard" in args[2] takes
                        // this route; both tests are case-sensitive. The log is read and a payload
                        // is built, and no Word file is written.
                        WordUtil.ReadTestCompleteLog(logPath);
                        WordUtil.createPayload();
                        return;
                    }
                    if (args.Length > 2)
                    {
                        wordreportpath = args[2];
                    }
                    else
                    {
                        wordreportpath = Directory.GetParent(args[1]) + "\\WordReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".docx";
                    }
                    // A path containing ".txt" is treated as one log. Anything else is treated as
                    // a folder to merge, and any args[2] is then replaced by a stamped WordReport_
                    // name inside that folder.
                    if (logPath.Contains(".txt"))
                    {
                        WordUtil.ReadTestCompleteLogAndGenerateWordReport(logPath, wordreportpath);
                    }
                    else
                    {
                        wordreportpath = logPath + "\\WordReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".docx";
                        WordUtil.ReadTestCompleteLogAndGenerateWordMergedReport(logPath, wordreportpath);
                    }

                }
                else if (args[0].ToUpper() == "pdfSeparateReport".ToUpper())
                {
                    string xmlPath = args[1];
                    string pdfPath = "";
                    string ALMFilePath = "";
                    if (args.Length > 2)
                    {
                        pdfPath = args[2];
                    }
                    else
                    {
                        // pdfSeparateReport mode: without args[2], pdfPath is the XML file's
                        // folder itself rather than a file name, and GenerateSeparatePDFReport
                        // receives that folder.
                        pdfPath = Directory.GetParent(args[1]).ToString();
                        ALMFilePath = Directory.GetParent(args[1]) + "\\ALMIntegration_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";
                    }
                    PdfConverter.GenerateSeparatePDFReport(xmlPath, pdfPath);
                    PdfConverter.GenerateTextReport(xmlPath, ALMFilePath);
                }
                else if (args[0].ToUpper() == "TestComplete".ToUpper() && args[1].ToUpper() == "EmailAlerts".ToUpper())
                {
                    // TestComplete alert mode: args[2] is the log read for the alert figures. The
                    // consolidated table it fills is created first.
                    reportPath = args[2];
                    NUnitMergedReport.CreateColumnsConsolidating();
                    WordUtil.ReadTestCompleteLogForEmailAlert(reportPath);
                    JUnitSparkReport.SendSingleReportEmailTC(args[2]);
                }
                else
                {
                    // Reached when args[0] matches no mode, whatever the other arguments hold.
                    // With no arguments at all, args[0] throws earlier and the outer catch reports
                    // that instead.
                    Console.WriteLine("args is null");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + " Stack trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Adds four version entries to dictSummary from the first two lines of build-info.txt,
        /// each written as key:value, so "Platform Version:5.2" gives key "Platform Version" and
        /// value "5.2". A missing file, fewer than two lines, a line without a colon or an existing
        /// key is swallowed, and entries added before the failure stay. A value that itself
        /// contains a colon keeps only the text before it, so "Build:12:30" gives "12".
        /// </summary>
        public static void readBuildInfo(string path)
        {
            // Path.Combine does not resolve the relative steps; the file system does, so for
            // C:\run\proj\results the file read is C:\run\build-info.txt.
            path = Path.Combine(path, "..//..//build-info.txt");
            string[] foldersList = null;
            try
            {
                foldersList = File.ReadAllLines(path);
                var platformVersion = foldersList[0].Split(':')[1];
                var appVersion = foldersList[1].Split(':')[1];
                var platformVersionKey = foldersList[0].Split(':')[0];
                var appVersionKey = foldersList[1].Split(':')[0];
                dictSummary.Add("platformVersionKey", platformVersionKey);
                dictSummary.Add("appVersionKey", appVersionKey);
                dictSummary.Add("platformVersion", platformVersion);
                dictSummary.Add("appVersion", appVersion);
            }
            catch
            {

            }

        }
        /// <summary>
        /// Builds the Behave data in two passes. The first pass walks Report.txt, taking header
        /// values and, for each step block, log messages and screenshot lists into local tables
        /// keyed by step number, tag line and scenario line. The second pass reads each JSON file
        /// in the folder as one scenario and adds its test row and step rows. A step picks up a
        /// message or screenshot row when that row's tag line contains the scenario's test tag, its
        /// scenario line equals the scenario name and its step number equals the step's position.
        /// Feature totals and the summary figures are computed last.
        /// </summary>
        public static void readJsonandTextfile(string path, string FilePath)
        {
            TimeSpan TS = new TimeSpan();
            string featureName = string.Empty;
            DataTable DTfeatures = new DataTable();
            DTfeatures.Columns.Add("featureinfo"); DTfeatures.Columns.Add("feature"); DTfeatures.Columns.Add("time"); DTfeatures.Columns.Add("total"); DTfeatures.Columns.Add("passed"); DTfeatures.Columns.Add("failed"); DTfeatures.Columns.Add("pending"); DTfeatures.Columns.Add("ignored"); DTfeatures.Columns.Add("skipped"); DTfeatures.Columns.Add("Tags");
            string projectName = string.Empty; string osVersion = string.Empty; string user = string.Empty; string failureMessage = string.Empty; string failureTrace = string.Empty;
            string autName = string.Empty; string autType = string.Empty;
            DateTime runStartTime = new DateTime(); DateTime runEndTime = new DateTime();
            string[] txtFileLines = null;
            //only context data
            try
            {
                // A missing or unreadable Report.txt becomes one empty line. The run then reports
                // from the JSON files alone, without OS, user, messages or screenshots, and the
                // builder tolerates the missing os-version and user keys.
                txtFileLines = File.ReadAllLines(FilePath);
            }
            catch
            {
                txtFileLines = new string[] { "" };
            }
            //Testcaaes datatable
            DataTable DTStep = new DataTable(); DTStep.Columns.Add("Step"); DTStep.Columns.Add("Tags"); DTStep.Columns.Add("Name"); DTStep.Columns.Add("Index");
            // Messages and screenshots are keyed three ways. Step Index is the block's StepNumber,
            // Tag is the block's first line, and TC_Index is the line after it, which the JSON
            // pass compares with the scenario name.
            DataTable DTLogMessages = new DataTable(); DTLogMessages.Columns.Add("Message"); DTLogMessages.Columns.Add("Step Index"); DTLogMessages.Columns.Add("Tag"); DTLogMessages.Columns.Add("TC_Index");


            //screenshots datatables
            DataTable DTScreenShots = new DataTable(); DTScreenShots.Columns.Add("Screenshot"); DTScreenShots.Columns.Add("Step Index"); DTScreenShots.Columns.Add("Tag"); DTScreenShots.Columns.Add("TC_Index");


            List<string> stepTags = new List<string>();
            List<string> stepNames = new List<string>();
            List<string> stepNumber = new List<string>();
            List<string> LogMessages = new List<string>();
            List<string> screenShots = new List<string>();
            bool endTimeLogged = false;
            // Every line is tested against every key word with Contains, so a key counts anywhere
            // in the line. The value is the text between the first and second '=', so "OS=Windows
            // 10" gives "Windows 10" and "k=a=b" gives "a".
            for (int i = 0; i < txtFileLines.Count(); i++)
            {
                if (txtFileLines[i].Contains("OS="))
                {
                    osVersion = txtFileLines[i].Split('=')[1];
                    // A second OS= or User= line throws on the duplicate key. The exception leaves
                    // this method and Main's Behave catch prints it, so no report is built.
                    dictSummary.Add("os-version", osVersion);
                }
                if (txtFileLines[i].Contains("User="))
                {
                    user = txtFileLines[i].Split('=')[1];
                    dictSummary.Add("user", user);

                }
                if (txtFileLines[i].Contains("Start_Time="))
                {
                    // Start_Time and End_Time are parsed with the current culture, so their text
                    // must follow that culture's date format or Convert throws.
                    runStartTime = Convert.ToDateTime(txtFileLines[i].Split('=')[1]);
                }
                if (txtFileLines[i].Contains("End_Time="))
                {
                    runEndTime = Convert.ToDateTime(txtFileLines[i].Split('=')[1]);
                    endTimeLogged = true;
                }

                if (txtFileLines[i].Contains("autName="))
                {
                    autName = txtFileLines[i].Split('=')[1];
                }
                if (txtFileLines[i].Contains("autType="))
                {
                    autType = txtFileLines[i].Split('=')[1];
                }
                if (txtFileLines[i].Contains("mobileOSVersion="))
                {
                    MobileOS = txtFileLines[i].Split('=')[1];

                }
                if (txtFileLines[i].Contains("AllStepScreenshot="))
                {
                    var stepSshotValue = txtFileLines[i].Split('=')[1];
                }

                if (txtFileLines[i].Contains("SuccessScreenshot="))
                {
                    var stepPassvalue = txtFileLines[i].Split('=')[1];
                }

                if (txtFileLines[i].Contains("FailureScreenshot="))
                {
                    var stepFailureValue = txtFileLines[i].Split('=')[1];
                }
                if (txtFileLines[i].Contains("separateFailReport="))
                {
                    SeparateFailureReport = txtFileLines[i].Split('=')[1];
                }

                // A step block starts at a line containing "['", which holds its tag list. The
                // block is read by offset: i+1 is the scenario line, i+2 the StepNumber line, and
                // from i+3 come screenshot| lines followed by Message| lines.
                if (txtFileLines[i].Contains("['"))
                {
                    string stepcontenttags = "";
                    int index = 0;
                    // A "['" line that also contains "Message" is not recorded as a step, but the
                    // offsets below are still read from it.
                    if (!txtFileLines[i].Contains("Message"))
                    {
                        stepcontenttags = txtFileLines[i];
                        stepNames.Add(txtFileLines[i]);
                        // Reading i+1 throws if the "['" line is the last line of the file, and
                        // that exception ends the whole Behave run.
                        stepTags.Add(txtFileLines[i + 1]);
                    }
                    // stepNumber gains an entry only when the third line exists and contains "<",
                    // while stepNames gains one for every non-message block. The loop after this
                    // scan pairs the two lists by position, so Report.txt must give every block
                    // its StepNumber line.
                    if (i + 2 < txtFileLines.Count() && txtFileLines[i + 2].Contains("<"))
                    {
                        stepNumber.Add(txtFileLines[i + 2]);
                        // "<StepNumber|3|StepNumber>" gives 3. The text between the markers must
                        // be an integer, or Convert throws.
                        index = Convert.ToInt32(betweenStrings(txtFileLines[i + 2], "StepNumber|", "|StepNumber"));
                    }
                    bool loopendrunning = false;
                    int contentmsgIndex = 0;
                    bool checkScreenshot = false;
                    if (i + 3 < txtFileLines.Count())
                    {
                        //i+3 means scrrenshotstart
                        if (txtFileLines[i + 3].Contains("screenshot|"))
                        {
                            // Consecutive screenshot lines are joined with each later name placed
                            // in front, so lines naming a.png and then b.png give "b.png,a.png".
                            // The scan stops at the first line without "screenshot|", and that
                            // line must exist, or indexing past the end throws.
                            screenShots.Add(txtFileLines[i + 3]);
                            checkScreenshot = true;
                            var allscreenshot = betweenStrings(txtFileLines[i + 3], "screenshot|", "|screenshot");
                            int allscreenshotscont = 3;
                            while (checkScreenshot)
                            {
                                allscreenshotscont = allscreenshotscont + 1;
                                if (!txtFileLines[i + allscreenshotscont].Contains("screenshot|"))
                                {
                                    checkScreenshot = false;
                                }
                                else
                                {
                                    allscreenshot = betweenStrings(txtFileLines[i + allscreenshotscont], "screenshot|", "|screenshot") + "," + allscreenshot;
                                }
                            }
                            allscreenshot = allscreenshot.TrimEnd(',');

                            // One row per block holds the whole comma list. The JSON pass later
                            // looks this row up by step position, tag and scenario line.
                            DTScreenShots.Rows.Add(allscreenshot, index, stepcontenttags, txtFileLines[i + 1]);

                            // The line that ended the screenshot run may start the message run, so
                            // message reading continues from that offset.
                            if (txtFileLines[i + allscreenshotscont].Contains("Message|"))
                            {
                                loopendrunning = true;
                                contentmsgIndex = allscreenshotscont;
                            }

                        }
                        else if (txtFileLines[i + 3].Contains("Message|"))
                        {
                            // i+3 means messageStart
                            loopendrunning = true;
                            contentmsgIndex = 3;
                        }
                        // Each consecutive line containing "Message" adds one row with the text
                        // between the Message| markers. A line that contains "Message" but lacks
                        // both markers makes betweenStrings throw. The loop stops at the first
                        // line without "Message", and that line must exist.
                        while (loopendrunning)
                        {
                            var message1 = betweenStrings(txtFileLines[i + contentmsgIndex], "Message|", "|Message");
                            DTLogMessages.Rows.Add(message1, index, stepcontenttags, txtFileLines[i + 1]);
                            contentmsgIndex = contentmsgIndex + 1;
                            if (!txtFileLines[i + contentmsgIndex].Contains("Message"))
                            {
                                loopendrunning = false;
                            }
                        }

                    }
                }
            }
            // Without an End_Time line, the end is the moment of parsing, so the Behave duration
            // that CreateHTMLReport shows runs from Start_Time to that moment.
            if (!endTimeLogged)
            {
                runEndTime = DateTime.Now;
            }
            // Step names are paired with StepNumber lines by position. Each stepNumber entry must
            // hold both markers, or Convert throws.
            for (int i = 0; i < stepNames.Count(); i++)
            {
                int index = Convert.ToInt32(betweenStrings(stepNumber[i], "StepNumber|", "|StepNumber"));
                DTStep.Rows.Add(stepNumber[i], stepNames[i], stepTags[i], index);
            }
            // projectName is autName_autType, so "Shop" and "Web" give "Shop_Web".
            // CreateHTMLReport's URL cell later shows the part before the first underscore.
            projectName = autName + "_" + autType;
            //append all reports data to dictionary
            dictSummary.Add("time", runStartTime.ToString());
            // With no Start_Time line, runStartTime keeps DateTime's default value and that text
            // is stored. CreateHTMLReport parses "time" and "endTime" back to compute the Behave
            // duration.
            dictSummary.Add("endTime", runEndTime.ToString());
            dictSummary.Add("projectname", projectName);
            string finalTimes = string.Empty;
            List<string> successesscenario = new List<string>();
            List<string> failurelist = new List<string>();
            int passedscenario = 0;
            List<string> successeslist = new List<string>();
            string TCstatus = string.Empty;
            List<string> failurestatus = new List<string>();
            List<string> skippedlist = new List<string>();
            string tcnumber = string.Empty;
            List<string> endTime = new List<string>();
            DateTime starttest = new DateTime();
            DateTime LastExecutiontime = new DateTime();
            List<string> startTime = new List<string>();
            string ScenarioName = string.Empty;
            string scenarioduration = string.Empty;
            // Files are taken newest write time first. This order sets the test numbers and the
            // order of scenarios in the report.
            var files = new System.IO.DirectoryInfo(jsonFolder).GetFiles("*.json").OrderByDescending(p => p.LastWriteTime).ToArray();
            files.OrderByDescending(p => p.LastWriteTime).ToArray().Reverse();
            // Navigation ids are random six-digit strings: Next(0, 999999) gives 0 to 999998, and
            // "D6" pads 42 to "000042". They link Error Summary and Scenario Summary entries to
            // the anchors in Execution Details.
            Random rnd = new Random();
            TimeSpan scenario_endtime = new TimeSpan();
            for (int i = 0; i < files.Length; i++)
            {
                DirectoryInfo currentDirectory = Directory.GetParent(Path.GetDirectoryName(jsonFolder));
                string jsonfilepath = Path.Combine(jsonFolder, Path.GetFileName(files[i].Name));
                string tags = string.Empty;
                string script = File.ReadAllText(jsonfilepath);
                JObject resultJson = JObject.Parse(script);
                List<string> steplist = new List<string>();
                string tcjoinedtags = string.Empty;
                // The id is one more than the number of rows already in dtTestCases, so the third
                // row gets "3". Step rows carry the same id so the builders can filter them with
                // id='3'.
                tcnumber = (dtTestCases.Rows.Count + 1).ToString();
                List<string> durationtimes = new List<string>();
                if (resultJson != null)
                {
                    JObject json = JObject.Parse(script);
                    // start and stop are epoch milliseconds, and a missing token converts to 0,
                    // the epoch itself. A scenario running from 1000 to 66200 lasts 65.2 s, whose
                    // TimeSpan text "00:01:05.2000000" is shown as "01m 05s 200ms".
                    DateTime firstusttime = Epoch2UTCNow(Convert.ToInt64(json.SelectToken("start")));
                    DateTime lastustttime = Epoch2UTCNow(Convert.ToInt64(json.SelectToken("stop")));
                    TS = lastustttime.Subtract(firstusttime);
                    scenarioduration = TS.ToString();
                    scenarioduration = TimeFomatConverter(scenarioduration);
                    // name and status must be present. A missing one makes ToString throw on null,
                    // which ends the run.
                    ScenarioName = json.SelectToken("name").ToString();
                    TCstatus = (json.SelectToken("status")).ToString();
                    (json.SelectToken("labels")).ToString().Trim();
                    string stpes = (json.SelectToken("steps")).ToString().Trim();
                    // broken and failed scenarios take their message and trace from statusDetails.
                    // Both statuses later count as failures under the status "Error".
                    if (TCstatus == "broken" || TCstatus == "failed")
                    {
                        try
                        {
                            // statusDetails, message or trace may be missing; what is missing
                            // stays empty.
                            failureMessage = "";
                            failureTrace = "";
                            JObject statusDetails = (JObject)resultJson["statusDetails"];
                            failureMessage = (statusDetails["message"]).ToString().TrimStart().TrimEnd();
                            failureTrace = (statusDetails["trace"]).ToString().TrimStart().TrimEnd();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Labels named "tag" are joined into a comma list. For labels named "feature",
                    // the last one wins and becomes the scenario's feature.
                    JArray pages = (JArray)resultJson["labels"];
                    string tempjsontags = "";
                    foreach (JToken t in pages)
                    {
                        if (t["name"].ToString() == "tag")
                        {
                            tempjsontags = tempjsontags + (t["value"]).ToString() + ",";
                        }
                        if (t["name"].ToString() == "feature")
                        {
                            featureName = (t["value"]).ToString();
                        }
                    }
                    tags = tempjsontags.TrimEnd(',');

                    // The scenario's test id is the last tag containing "test", matched
                    // case-sensitively, so "smoke,test_101,regression" gives "test_101". With no
                    // such tag the id stays empty, and the LIKE filters below then match every tag
                    // line, because '%%' matches any value.
                    string[] ResultTags = tags.Split(',');
                    for (int iy = 0; iy < ResultTags.Count(); iy++)
                    {
                        if (ResultTags[iy].Contains("test"))
                        {
                            tcjoinedtags = ResultTags[iy];
                        }
                    }
                    string[] stepLengths = stpes.Split('{');
                    string stepName = string.Empty;
                    string stepStatus = string.Empty;
                    string stepMessage = string.Empty;
                    int passescout = 0; int failsscout = 0;
                    JArray steps = (JArray)resultJson["steps"];
                    int stepNumberscount = 0;
                    // Steps are numbered from 1 in JSON order, so the nth step takes the
                    // Report.txt entries logged under StepNumber n.
                    foreach (JToken t in steps)
                    {
                        failsscout = failsscout + 1;
                        stepNumberscount = stepNumberscount + 1;
                        stepName = (t["name"]).ToString().Trim();
                        stepStatus = ((t["status"])).ToString().Trim();
                        string stepStartTime = (t["start"]).ToString().Trim();
                        string stepStopTime = (t["stop"]).ToString().Trim();
                        string Screenshots = string.Empty;
                        startTime.Add(stepStartTime);
                        endTime.Add(stepStopTime);
                        // Only passed and broken or failed steps produce rows. Steps with any
                        // other status, such as skipped, still take a number, so later steps keep
                        // their positions.
                        if (stepStatus.Contains("passed"))
                        {
                            passescout = passescout + 1;
                            // Passed steps parse start and stop with long.Parse, which throws on a
                            // missing value. The step message is the formatted span, so 2150 ms
                            // gives "Passed in 02s 150ms".
                            DateTime stepFisttimeConverted = Epoch2UTCNow(long.Parse((t["start"]).ToString().Trim()));
                            DateTime stepLasttimeConverted = Epoch2UTCNow(long.Parse((t["stop"]).ToString().Trim()));
                            steplist.Add(stepLasttimeConverted.ToString());
                            TimeSpan stepSpan = stepLasttimeConverted - stepFisttimeConverted;
                            string stepdurationNonformated = stepSpan.ToString();
                            durationtimes.Add(stepdurationNonformated);
                            stepdurationNonformated = TimeFomatConverter(stepdurationNonformated);
                            if (stepStatus.Contains("passed"))
                                stepMessage = "Passed in " + stepdurationNonformated;

                            string[] ResultTags1 = tags.Split(',');
                            string temptags = string.Empty;
                            for (int iy = 0; iy < ResultTags1.Count(); iy++)
                            {
                                if (ResultTags1[iy].Contains("test"))
                                {
                                    temptags = ResultTags1[iy];
                                }
                            }

                            string innerMessage = "";
                            DataView LogMesages = new DataView(DTLogMessages);
                            // Quotes in the tag and scenario name are doubled for the filter.
                            LogMesages.RowFilter = "[Tag] like '%" + temptags.Replace("'", "''") + "%' AND [TC_index] = '" + ScenarioName.Trim().Replace("'", "''") + "'";
                            // The first filter keeps this scenario's rows. The second copies them
                            // into a new table and narrows them to the current step position.
                            DataView LogMesages1 = new DataView(LogMesages.ToTable());
                            LogMesages1.RowFilter = "[Step Index] = " + stepNumberscount;
                            if (LogMesages.Count != 0)
                            {
                                innerMessage = "";
                                DataTable dsaLog1 = LogMesages1.ToTable();
                                if (dsaLog1.Rows.Count != 0)
                                {
                                    for (int k = 0; k < dsaLog1.Rows.Count; k++)
                                    {
                                        // Each message is followed by "@@", so two messages give
                                        // "opened@@clicked@@". CreateHTMLReport splits on "@@" and
                                        // drops the empty tail.
                                        innerMessage += dsaLog1.Rows[k]["Message"].ToString() + "@@";
                                    }
                                }
                            }
                            DataView ScreenShot = new DataView(DTScreenShots);
                            ScreenShot.RowFilter = "[Tag] like '%" + temptags.Replace("'", "''") + "%' AND [TC_index] = '" + ScenarioName.Trim().Replace("'", "''") + "'";
                            DataView ScreenShot1 = new DataView(ScreenShot.ToTable());
                            ScreenShot1.RowFilter = "[Step Index] = " + stepNumberscount;
                            if (ScreenShot1.Count != 0)
                            {
                                string outerMessage = "";
                                DataTable dsascreen = ScreenShot1.ToTable();
                                if (dsascreen.Rows.Count != 0)
                                {
                                    for (int k = 0; k < dsascreen.Rows.Count; k++)
                                    {
                                        // Each matching row already holds a comma list. When
                                        // several rows match, the list from the last one is kept.
                                        Screenshots = outerMessage + dsascreen.Rows[k]["Screenshot"].ToString();
                                    }
                                }
                            }
                            innerMessage = innerMessage.Trim();
                            // Five values in the Behave step layout: id, stepinfo, result,
                            // screenshots and messageLog.
                            dtTestSteps.Rows.Add(tcnumber, stepName, stepMessage, Screenshots, innerMessage);
                        }
                        // A failing step adds two rows. The first is the step itself with result
                        // "Failed" and no screenshots. The second is an "error:" row carrying the
                        // scenario's failure message and the step's screenshots, which the builder
                        // renders as error text followed by the scenario's stack trace.
                        if (stepStatus.Contains("broken") || stepStatus.Contains("failed"))
                        {
                            Screenshots = string.Empty;
                            string[] ResultTags1 = tags.Split(',');
                            string temptags = string.Empty;
                            for (int iy = 0; iy < ResultTags1.Count(); iy++)
                            {
                                if (ResultTags1[iy].Contains("test"))
                                {
                                    temptags = ResultTags1[iy];
                                }
                            }

                            string innerMessage = "";
                            DataView LogMesages = new DataView(DTLogMessages);
                            LogMesages.RowFilter = "[Tag] like '%" + temptags.Replace("'", "''") + "%' AND [TC_index] = '" + ScenarioName.Trim().Replace("'", "''") + "'";
                            DataView LogMesages1 = new DataView(LogMesages.ToTable());
                            LogMesages1.RowFilter = "[Step Index] = " + stepNumberscount;
                            if (LogMesages1.Count != 0)
                            {
                                innerMessage = "";
                                DataTable dsaLog1 = LogMesages1.ToTable();
                                if (dsaLog1.Rows.Count != 0)
                                {
                                    for (int k = 0; k < dsaLog1.Rows.Count; k++)
                                    {
                                        innerMessage += dsaLog1.Rows[k]["Message"].ToString() + "@@";
                                    }
                                }
                            }
                            DataView ScreenShot = new DataView(DTScreenShots);
                            ScreenShot.RowFilter = "[Tag] like '%" + temptags.Replace("'", "''") + "%' AND [TC_index] = '" + ScenarioName.Trim().Replace("'", "''") + "'";
                            DataView ScreenShot1 = new DataView(ScreenShot.ToTable());
                            ScreenShot1.RowFilter = "[Step Index] = " + stepNumberscount;
                            if (ScreenShot1.Count != 0)
                            {
                                string outerMessage = "";
                                DataTable dsascreen = ScreenShot1.ToTable();
                                if (dsascreen.Rows.Count != 0)
                                {
                                    for (int k = 0; k < dsascreen.Rows.Count; k++)
                                    {
                                        Screenshots = outerMessage + dsascreen.Rows[k]["Screenshot"].ToString();
                                    }
                                }
                            }
                            dtTestSteps.Rows.Add(tcnumber, stepName, "Failed", "", innerMessage);
                            dtTestSteps.Rows.Add(tcnumber, "error:" + failureMessage, "Failed", Screenshots, innerMessage);
                        }

                    }
                    // broken and failed both become "Error" and count as failures, and skipped
                    // goes to its own list. Any other status is counted in none of the lists.
                    if (TCstatus == "broken")
                    {
                        TCstatus = "Error";
                        failurestatus.Add(TCstatus);
                        failurelist.Add(tcjoinedtags);
                    }
                    if (TCstatus == "passed")
                    {
                        successeslist.Add(TCstatus);
                        successesscenario.Add(tcjoinedtags);
                    }
                    if (TCstatus == "skipped")
                    {
                        skippedlist.Add(TCstatus);
                    }
                    if (TCstatus == "failed")
                    {
                        TCstatus = "Error";
                        failurestatus.Add(TCstatus);
                        failurelist.Add(tcjoinedtags);
                    }
                }
                // startTime and endTime gather steps from every file read so far. This therefore
                // takes the first step of the first file and the latest step overall, and
                // startTime[0] throws if no file has had a step yet.
                DateTime scenario_StartTime = Epoch2UTCNow(long.Parse(startTime[0]));
                DateTime scenario_endTime = Epoch2UTCNow(long.Parse(endTime.LastOrDefault()));
                scenario_endtime = scenario_endTime.Subtract(scenario_StartTime);
                int totalfailedandpassed = successeslist.Count + failurestatus.Count + skippedlist.Count;
                scenario_endtime.ToString().Replace("-", "").Trim();
                DTfeatures.Rows.Add(featureName, featureName, TS, totalfailedandpassed, successeslist.Count.ToString(), failurestatus.Count.ToString(), "0", "0", "0", tags);
                string tcID = rnd.Next(0, 999999).ToString("D6");
                // TCstatus is "Error" for failures and the JSON status text otherwise. Skipped
                // scenarios get no row, so they appear nowhere in the report.
                if (TCstatus != "skipped")
                {
                    //"id", "feature","Scenario", "info", "time", "status", "message", "stacktrace", "navigationid", "tags"
                    dtTestCases.Rows.Add(tcnumber, featureName, ScenarioName, featureName, scenarioduration, TCstatus, failureMessage, failureTrace, tcID, tags);
                }
            }
            DataView DT2 = new DataView(DTfeatures);
            DataTable DTfeatures1 = DT2.ToTable(true, new string[] { "featureinfo" });
            List<string> executionDurations = new List<string>();
            int days = 0;
            double sumOfSeconds = 0;
            try
            {
                // Feature totals come from dtTestCases. Each row's feature is found by a linear
                // search or created, then one counter and the total go up and the row's seconds
                // are added.
                for (int s = 0; s < dtTestCases.Rows.Count; s++)
                {
                    string scenario = dtTestCases.Rows[s]["feature"].ToString();
                    string result = dtTestCases.Rows[s]["status"].ToString();
                    // The time column holds TimeFomatConverter text such as "01m 05s 200ms".
                    // ParseDuration takes it back to seconds, with the 3-digit fraction read as
                    // whole milliseconds.
                    double timeInSeconds = ParseDuration(dtTestCases.Rows[s]["time"].ToString());
                    // Check whether the feature is already added
                    DataRow existingRow = null;
                    foreach (DataRow row in dtFeatures.Rows)
                    {
                        if (row["feature"].ToString() == scenario)
                        {
                            existingRow = row;
                            break;
                        }
                    }

                    if (existingRow == null)
                    { // Feature does not exist, create a new row
                        // Columns added by name alone hold strings, so numbers are stored as text
                        // here and every update below parses the value and stores it again.
                        existingRow = dtFeatures.NewRow();
                        existingRow["featureinfo"] = scenario;
                        existingRow["feature"] = scenario;
                        existingRow["time"] = 0.0;
                        existingRow["total"] = 0;
                        existingRow["passed"] = 0;
                        existingRow["failed"] = 0;
                        existingRow["pending"] = 0; // Not Implemented in Behave Framework
                        existingRow["ignored"] = 0; // Not Implemented in Behave Framework
                        existingRow["skipped"] = 0;

                        dtFeatures.Rows.Add(existingRow);
                    }

                    // Update the existing row
                    if (result.Equals("Passed", StringComparison.OrdinalIgnoreCase))
                    {
                        // Behave rows carry "passed", which matches "Passed" when case is ignored,
                        // and rows with "Error" count as failed.
                        existingRow["passed"] = int.Parse(existingRow["passed"].ToString()) + 1;
                    }
                    else if (result.Equals("Error", StringComparison.OrdinalIgnoreCase))
                    {
                        existingRow["failed"] = int.Parse(existingRow["failed"].ToString()) + 1;
                    }
                    else if (result.Equals("skipped", StringComparison.OrdinalIgnoreCase))
                    {
                        existingRow["skipped"] = int.Parse(existingRow["skipped"].ToString()) + 1;
                    }

                    // total counts every row, including rows whose status matched no counter
                    // above.
                    existingRow["total"] = int.Parse(existingRow["total"].ToString()) + 1;
                    // time adds seconds, so rows of 65.2 and 4.8 seconds give 70. Parsing and
                    // storing both use the current culture, so the text round-trips.
                    existingRow["time"] = double.Parse(existingRow["time"].ToString()) + timeInSeconds;
                }
                for (int f = 0; f < dtFeatures.Rows.Count; f++)
                {
                    sumOfSeconds = double.Parse(dtFeatures.Rows[f]["time"].ToString()) + sumOfSeconds;
                }
                // duration is the plain sum of seconds as text, such as "70".
                // CreateFailureHTMLReport reads it, while CreateHTMLReport's Behave path works out
                // its own duration from the start and end times.
                dictSummary.Add("duration", sumOfSeconds.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            string PassedScenarios = string.Join(",", successesscenario);
            string FailedScenarios = string.Join(",", failurelist);
            DateTime FirstStart = Convert.ToDateTime(starttest.ToString("hh:mm:ss"));
            DateTime LastEnd = Convert.ToDateTime(LastExecutiontime.ToString("hh:mm:ss"));

            //Get total time taken
            DateTime totalexecutiontime = new DateTime();
            DateTime StartTime = Convert.ToDateTime("00:00:00");
            totalexecutiontime = (StartTime);
            for (int i = 0; i < executionDurations.Count(); i++)
            {
                totalexecutiontime = totalexecutiontime.Add(Convert.ToDateTime(executionDurations[i]).TimeOfDay);
            }

            TimeSpan difference = totalexecutiontime.Subtract((StartTime));

            finalTimes = difference.ToString();
            finalTimes = TimeFomatConverter(finalTimes);
            if (days != 0)
            {
                finalTimes = days + "d " + finalTimes;
            }
            // totalTests counts passed and failed scenarios only, leaving skipped ones out. With 7
            // passed and 3 failed, percentage is 70 and failpercentage is 30.
            passedscenario = successeslist.Count + failurestatus.Count;
            dictSummary.Add("totalTests", passedscenario.ToString());
            dictSummary.Add("failed", (failurestatus.Count).ToString());
            // skipped, pending, ignored and their percentages are fixed at "0" in the summary.
            dictSummary.Add("skipped", "0");
            dictSummary.Add("succeeded", (successeslist.Count).ToString());
            dictSummary.Add("percentage", ((int)Math.Round((double)(100 * successeslist.Count) / passedscenario)).ToString());
            dictSummary.Add("failpercentage", ((int)Math.Round((double)(100 * failurestatus.Count) / passedscenario)).ToString());
            dictSummary.Add("pending", "0");
            dictSummary.Add("ignored", "0");
            dictSummary.Add("pendingpercentage", "0");
            dictSummary.Add("skippedpercentage", "0");
            // Only the exact text "True" from a separateFailReport= line writes FailureReport.html
            // into the JSON folder. It is written before the main report and uses the tables and
            // keys filled above.
            if (SeparateFailureReport == "True")
            {
                FailurereportPath = jsonFolder + "/FailureReport.html";
                CreateFailureHTMLReport();
            }
        }

        /// <summary>
        /// Formats seconds for the feature Duration column, so 3725.5 gives "01h 02m 05s 500ms".
        /// Only the Hours component is printed, so whole days drop out: 90000 seconds (25 hours)
        /// prints as "01h 00m 00s 000ms".
        /// </summary>
        static string FormatDuration(double totalSeconds)
        {
            var ts = TimeSpan.FromSeconds(totalSeconds);
            return $"{ts.Hours:D2}h {ts.Minutes:D2}m {ts.Seconds:D2}s {ts.Milliseconds:D3}ms";
        }

        // Helper: Parse "XmYs ZZZms" to double seconds
        static double ParseDuration(string input)
        {
            // The three optional groups take minutes not followed by "s", seconds, and
            // milliseconds, so "01m 05s 200ms" gives 60 + 5 + 0.2 = 65.2. Hours are not parsed.
            // Because every group is optional, the first match can be empty at position 0, as for
            // "02h 03m" or "0 ms", and the result is then 0.
            double minutes = 0, seconds = 0, milliseconds = 0;

            var match = Regex.Match(input, @"(?:(\d+)m(?!s))?\s*(?:(\d+)s)?\s*(?:(\d+)ms)?");
            if (match.Success)
            {
                if (!string.IsNullOrEmpty(match.Groups[1].Value))
                    minutes = double.Parse(match.Groups[1].Value);

                if (!string.IsNullOrEmpty(match.Groups[2].Value))
                    seconds = double.Parse(match.Groups[2].Value);

                if (!string.IsNullOrEmpty(match.Groups[3].Value))
                    milliseconds = double.Parse(match.Groups[3].Value);
            }

            return minutes * 60 + seconds + (milliseconds / 1000.0);
        }

        /// <summary>
        /// Fills the Sikuli tables from every *.json file in the folder and the header values from
        /// Report.txt. Each file holds one object, or an array of one, whose "elements" are
        /// scenarios with name, status, location, steps and tags. Every scenario adds one step row
        /// per step, each carrying the scenario's status, and a dtTestCases row unless it was
        /// skipped. The counts end up in one dtFeatures row and in the dictSummary totals.
        /// </summary>
        static public void readJsonForSikuli(string path, string FilePath)
        {
            string featureFile = string.Empty;
            DataTable DTfeatures = new DataTable();
            DTfeatures.Columns.Add("featureinfo"); DTfeatures.Columns.Add("feature"); DTfeatures.Columns.Add("time"); DTfeatures.Columns.Add("total"); DTfeatures.Columns.Add("passed"); DTfeatures.Columns.Add("failed"); DTfeatures.Columns.Add("pending"); DTfeatures.Columns.Add("ignored"); DTfeatures.Columns.Add("skipped"); DTfeatures.Columns.Add("Tags");
            string autName = string.Empty; string autType = string.Empty;
            DateTime runStartTime = new DateTime();
            string[] txtFileLines = null;
            try
            {
                // A missing Report.txt becomes one empty line, which leaves all header values
                // empty.
                txtFileLines = File.ReadAllLines(FilePath);
            }
            catch
            {
                txtFileLines = new string[] { "" };
            }

            DataTable DTStep = new DataTable(); DTStep.Columns.Add("Step"); DTStep.Columns.Add("Tags"); DTStep.Columns.Add("Name"); DTStep.Columns.Add("Index");
            DataTable DTLogMessages = new DataTable(); DTLogMessages.Columns.Add("Message"); DTLogMessages.Columns.Add("Step Index"); DTLogMessages.Columns.Add("Tag");

            DataTable DTScreenShots = new DataTable(); DTScreenShots.Columns.Add("Screenshot"); DTScreenShots.Columns.Add("Step Index"); DTScreenShots.Columns.Add("Tag");

            List<string> stepTags = new List<string>();
            List<string> stepNames = new List<string>();
            List<string> stepNumber = new List<string>();
            List<string> LogMessages = new List<string>();
            List<string> screenShots = new List<string>();
            // Report.txt gives the header values as in the Behave reader.
            foreach (string line in txtFileLines)
            {
                // A second OS= or User= line throws on the duplicate key and ends the Sikuli run.
                if (line.Contains("OS="))
                    dictSummary.Add("os-version", line.Split('=')[1]);
                if (line.Contains("User="))
                    dictSummary.Add("user", line.Split('=')[1]);
                if (line.Contains("autName="))
                    autName = line.Split('=')[1];
                if (line.Contains("autType="))
                    autType = line.Split('=')[1];
                if (line.Contains("mobileOSVersion="))
                    MobileOS = line.Split('=')[1];
            }
            // The project name is autName_autType, or "_" when Report.txt has neither.
            string projectName = autName + "_" + autType;
            dictSummary.Add("time", runStartTime.ToString());
            dictSummary.Add("projectname", projectName);
            List<string> successesscenario = new List<string>();
            List<string> failurelist = new List<string>();
            List<string> otherscenario = new List<string>();
            string tcnumber = string.Empty;
            // Newest file first. This order sets the order of scenarios in the report.
            var files = new System.IO.DirectoryInfo(jsonFolder).GetFiles("*.json").OrderByDescending(p => p.LastWriteTime).ToArray();
            files.OrderByDescending(p => p.LastWriteTime).ToArray().Reverse();
            Random rnd = new Random();
            for (int i = 0; i < files.Length; i++)
            {
                DirectoryInfo currentDirectory = Directory.GetParent(Path.GetDirectoryName(jsonFolder));
                string jsonfilepath = Path.Combine(jsonFolder, Path.GetFileName(files[i].Name));
                string tcjoinedtags = string.Empty;
                string script = File.ReadAllText(jsonfilepath).ToString().Trim();
                // Stripping the outer brackets (after the white space around them) turns a
                // single-element JSON array into one object. A file holding several top-level
                // objects would not parse.
                script = script.TrimStart('[');
                script = script.TrimEnd(']');
                JObject json = JObject.Parse(script);

                if (json != null)
                {
                    string scenario = "";
                    string scenarioStatus = "";
                    string stepNodeData = "";
                    // A file without "elements" makes the foreach throw on null and ends the run.
                    foreach (JObject test in json["elements"])
                    {
                        //testscount
                        tcnumber = tcnumber + 1;
                        // name, status and location must all be present, or ToString throws on
                        // null.
                        scenario = (test["name"]).ToString().Trim();
                        scenarioStatus = (test["status"]).ToString().Trim();
                        // The feature file is the last '/' part of location without its ":line"
                        // suffix, so "features/login.feature:12" gives "login.feature".
                        // Backslashes are not split, so a location written with them keeps its
                        // folders.
                        string[] infopath = (test["location"]).ToString().Trim().Split('/');
                        featureFile = infopath[infopath.Length - 1].Split(':')[0];

                        foreach (JObject step in test["steps"])
                        {
                            stepNodeData = (step["name"]).ToString().Trim();
                            // Sikuli steps have three values: id, stepinfo and result. Every step
                            // shows the scenario's status because the JSON step status is not
                            // read.
                            dtTestSteps.Rows.Add(tcnumber, stepNodeData, scenarioStatus);
                        }

                        // tags must be an array of strings. The joined list is shown in the report
                        // and stored on the test row.
                        tcjoinedtags = string.Join(",", test["tags"].Values<string>());
                        // PASSED and FAILED match in any case. Every other status goes to a list
                        // that no count uses.
                        if (scenarioStatus.ToUpper() == "PASSED")
                            successesscenario.Add(scenario);
                        else if (scenarioStatus.ToUpper() == "FAILED")
                            failurelist.Add(scenario);
                        else
                            otherscenario.Add(scenario);
                        string[] ResultTags1 = tcjoinedtags.Split(',');
                        for (int iy = 0; iy < ResultTags1.Count(); iy++)
                        {
                            if (ResultTags1[iy].Contains("test"))
                            {
                                var tempname = ResultTags1[iy];
                            }
                        }

                        // Only the exact lowercase "skipped" is left out of dtTestCases.
                        if (scenarioStatus != "skipped")
                        {
                            string tcID = rnd.Next(0, 999999).ToString("D6");
                            // Seven values fill the SIKULI dtTestCases layout: id, feature,
                            // Scenario, info, status, navigationid, tags. Scenario and info hold
                            // the scenario name, and "failed" maps to "Error" as in the Behave reader.
                            dtTestCases.Rows.Add(tcnumber, featureFile, scenario, scenario, scenarioStatus == "failed" ? "Error" : scenarioStatus, tcID, tcjoinedtags);
                        }
                    }
                }
            }
            // Only passed and failed scenarios count. One feature row holds the totals of all
            // files under the feature file name seen last, with values in the Sikuli order:
            // featureinfo, feature, total, passed, failed, pending, ignored, skipped.
            int totalTCs = successesscenario.Count + failurelist.Count;
            if (totalTCs != 0)
            {
                dtFeatures.Rows.Add(featureFile, featureFile, totalTCs, successesscenario.Count, failurelist.Count, "0", "0", "0");
            }
            dictSummary.Add("totalTests", totalTCs.ToString());
            dictSummary.Add("failed", failurelist.Count.ToString());
            dictSummary.Add("skipped", "0");
            dictSummary.Add("succeeded", successesscenario.Count.ToString());
            // Percentages round to whole numbers, so 2 passed out of 3 gives 67 and 33.
            dictSummary.Add("percentage", ((int)Math.Round((double)(100 * successesscenario.Count) / totalTCs)).ToString());
            dictSummary.Add("failpercentage", ((int)Math.Round((double)(100 * failurelist.Count) / totalTCs)).ToString());
            dictSummary.Add("pending", "0");
            dictSummary.Add("ignored", "0");
            dictSummary.Add("pendingpercentage", "0");
            dictSummary.Add("skippedpercentage", "0");
            // The failure report reads dictSummary and the tables as they stand at this point,
            // before the main builder runs.
            if (SeparateFailureReport == "True")
            {
                FailurereportPath = jsonFolder + "/FailureReport.html";
                CreateFailureHTMLReport();
            }
        }

        /// <summary>
        /// Counts milliseconds from the Unix epoch in UTC, so 65000 gives one minute and five
        /// seconds past it. Negative values fall before it.
        /// </summary>
        public static DateTime Epoch2UTCNow(Int64 epoch)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(epoch);
        }
        /// <summary>
        /// Turns a TimeSpan string such as "hh:mm:ss" or "hh:mm:ss.fffffff" into a compact label
        /// and leaves out the zero parts. The input needs at least three ':' parts. When there is a
        /// fraction it needs at least three digits after the dot, or Substring throws.
        /// </summary>
        public static string TimeFomatConverter(string timeSplitted)
        {
            // The first part keeps any day count and sign that the TimeSpan text carries. So
            // "1.02:03:04" shows as "1.02h 03m 04s", and "-00:00:05" is not read as zero hours and
            // gives "-00h 05s".
            string[] timeOptions = timeSplitted.Split(':');
            if (timeOptions[2].Contains("."))
            {
                string[] timeOptionsvalues = timeOptions[2].Split('.');
                // Only the first three fraction digits are kept, and they are labelled "ms". For
                // example, "00:00:01.2345678" becomes "01s 234ms".
                timeOptionsvalues[1] = timeOptionsvalues[1].Substring(0, 3);
                timeSplitted = timeOptions[0] + "h" + timeOptions[1] + "m" + timeOptionsvalues[0] + "s" + timeOptionsvalues[1] + "ms";

                // Zero parts are dropped and spaces separate the rest. Some labels end in a space:
                // "00:00:05.0001000" keeps the fraction "000" and gives "05s ".
                if (timeOptions[0] == "00")
                {
                    if (timeOptions[1] == "00")
                    {
                        if (timeOptionsvalues[0] == "00")
                        {
                            if (timeOptionsvalues[1] == "000")
                            {
                                // An all-zero span with a fraction, such as "00:00:00.0004000",
                                // gives "0 ms", with a space before the unit.
                                timeSplitted = "0 ms";
                            }
                            else
                            {
                                timeSplitted = timeOptionsvalues[1] + "ms ";
                            }
                        }
                        else if (timeOptionsvalues[1] == "000")
                        {
                            timeSplitted = timeOptionsvalues[0] + "s ";
                        }
                        else
                        {
                            timeSplitted = timeOptionsvalues[0] + "s " + timeOptionsvalues[1] + "ms";
                        }
                    }
                    else
                    {
                        // With minutes but no hours, each of the four seconds and milliseconds
                        // combinations has its own label, so "00:02:00.5000000" gives "02m 500ms".
                        if (timeOptionsvalues[0] == "00" && timeOptionsvalues[1] != "000")
                        {
                            timeSplitted = timeOptions[1] + "m " + timeOptionsvalues[1] + "ms";
                        }
                        if (timeOptionsvalues[0] != "00" && timeOptionsvalues[1] == "000")
                        {
                            timeSplitted = timeOptions[1] + "m " + timeOptionsvalues[0] + "s ";
                        }
                        if (timeOptionsvalues[0] != "00" && timeOptionsvalues[1] != "000")
                        {
                            timeSplitted = timeOptions[1] + "m " + timeOptionsvalues[0] + "s " + timeOptionsvalues[1] + "ms";
                        }
                        if (timeOptionsvalues[0] == "00" && timeOptionsvalues[1] == "000")
                        {
                            timeSplitted = timeOptions[1] + "m ";
                        }
                    }
                }
                else
                {
                    // With hours present, each of the eight combinations of zero minutes, seconds
                    // and milliseconds is listed, so "01:00:03.2500000" gives "01h 03s 250ms".
                    if (timeOptions[1] == "00" && timeOptionsvalues[0] == "00" && timeOptionsvalues[1] == "000")
                    {
                        timeSplitted = timeOptions[0] + "h ";
                    }
                    if (timeOptions[1] == "00" && timeOptionsvalues[0] == "00" && timeOptionsvalues[1] != "000")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptionsvalues[1] + "ms";
                    }
                    if (timeOptions[1] == "00" && timeOptionsvalues[0] != "00" && timeOptionsvalues[1] != "000")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptionsvalues[0] + "s " + timeOptionsvalues[1] + "ms";
                    }
                    if (timeOptions[1] != "00" && timeOptionsvalues[0] == "00" && timeOptionsvalues[1] != "000")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptions[1] + "m " + timeOptionsvalues[1] + "ms";
                    }
                    if (timeOptions[1] == "00" && timeOptionsvalues[0] != "00" && timeOptionsvalues[1] == "000")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptionsvalues[0] + "s ";
                    }
                    if (timeOptions[1] != "00" && timeOptionsvalues[0] != "00" && timeOptionsvalues[1] == "000")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptions[1] + "m " + timeOptionsvalues[0] + "s ";
                    }
                    if (timeOptions[1] != "00" && timeOptionsvalues[0] == "00" && timeOptionsvalues[1] == "000")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptions[1] + "m ";
                    }
                    if (timeOptions[1] != "00" && timeOptionsvalues[0] != "00" && timeOptionsvalues[1] != "000")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptions[1] + "m " + timeOptionsvalues[0] + "s " + timeOptionsvalues[1] + "ms";
                    }
                }
            }
            else
            {
                // Whole-second text: "02:00:30" gives "02h 30s", and "00:00:00" gives "0s".
                timeSplitted = timeOptions[0] + "h" + timeOptions[1] + "m" + timeOptions[2] + "s";
                if (timeOptions[0] == "00")
                {
                    if (timeOptions[1] == "00")
                    {
                        if (timeOptions[2] == "00")
                        {
                            timeSplitted = "0s";
                        }
                        else
                        {
                            timeSplitted = timeOptions[2] + "s";
                        }
                    }
                    else
                    {
                        if (timeOptions[2] == "00")
                        {

                            timeSplitted = timeOptions[1] + "m ";
                        }
                        else
                        {

                            timeSplitted = timeOptions[1] + "m " + timeOptions[2] + "s";
                        }
                    }
                }
                else
                {

                    if (timeOptions[1] == "00" && timeOptions[2] == "00")
                    {
                        timeSplitted = timeOptions[0] + "h ";
                    }
                    if (timeOptions[1] != "00" && timeOptions[2] == "00")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptions[1] + "m ";
                    }
                    if (timeOptions[1] == "00" && timeOptions[2] != "00")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptions[2] + "s";
                    }
                    if (timeOptions[1] != "00" && timeOptions[2] != "00")
                    {
                        timeSplitted = timeOptions[0] + "h " + timeOptions[1] + "m " + timeOptions[2] + "s";
                    }
                }
            }

            return timeSplitted;
        }
        /// <summary>
        /// Shapes the three shared tables for reportFormat, which must already be set, because rows
        /// are later added by position in this column order. Non-SIKULI test cases have id,
        /// feature, Scenario, info, time, status, message, stacktrace, navigationid and tags;
        /// SIKULI leaves out time, message and stacktrace and puts message last. Steps get
        /// screenshots except for SIKULI and messageLog only for BEHAVE. Calling this twice throws
        /// on duplicate column names.
        /// </summary>
        public static void CreateColumns()
        {
            dtTestCases.Columns.Add("id"); dtTestCases.Columns.Add("feature"); dtTestCases.Columns.Add("Scenario"); dtTestCases.Columns.Add("info");
            if (reportFormat.ToUpper() != "SIKULI")
            {
                dtTestCases.Columns.Add("time");
            }
            dtTestCases.Columns.Add("status");
            if (reportFormat.ToUpper() != "SIKULI")
            {
                dtTestCases.Columns.Add("message"); dtTestCases.Columns.Add("stacktrace");
            }
            dtTestCases.Columns.Add("navigationid"); dtTestCases.Columns.Add("tags");
            if (reportFormat.ToUpper() == "SIKULI")
            {
                // Last, so the SIKULI rows leave it empty: the Error Summary reads it.
                dtTestCases.Columns.Add("message");
            }

            dtTestSteps.Columns.Add("id");
            dtTestSteps.Columns.Add("stepinfo"); dtTestSteps.Columns.Add("result");
            if (reportFormat.ToUpper() != "SIKULI")
            {
                dtTestSteps.Columns.Add("screenshots");

            }
            if (reportFormat.ToUpper() == "BEHAVE")
            {
                dtTestSteps.Columns.Add("messageLog");
            }

            dtFeatures.Columns.Add("featureinfo"); dtFeatures.Columns.Add("feature");
            if (reportFormat.ToUpper() != "SIKULI")
            {
                dtFeatures.Columns.Add("time");
            }
            dtFeatures.Columns.Add("total"); dtFeatures.Columns.Add("passed"); dtFeatures.Columns.Add("failed"); dtFeatures.Columns.Add("pending"); dtFeatures.Columns.Add("ignored"); dtFeatures.Columns.Add("skipped");
        }
        /// <summary>
        /// Replaces only the first match, so ("a-b-c", "-", "+") gives "a+b-c". When Find is
        /// absent, IndexOf returns -1 and Remove throws. An empty Find matches at 0, so Replace is
        /// put in front.
        /// </summary>
        public static string ReplaceFirstOccurrence(string Source, string Find, string Replace)
        {
            int Place = Source.IndexOf(Find);
            string result = Source.Remove(Place, Find.Length).Insert(Place, Replace);
            return result;
        }
        /// <summary>
        /// Shapes dtReports for the NUnit Summary mode: portal name, total, passed, failed and the
        /// two percentages, in the order ReadXMLAndTextFileConsolidateReport adds them.
        /// </summary>
        public static void CreateColumnsConsolidating()
        {
            dtReports.Columns.Add("Portal"); dtReports.Columns.Add("total"); dtReports.Columns.Add("passed"); dtReports.Columns.Add("failed"); dtReports.Columns.Add("passpercentage"); dtReports.Columns.Add("failpercentage");

        }
        /// <summary>
        /// Returns the style sheet placed in the head of every HTML report. The builders rely on
        /// its class names, such as colorSucceeded, colorFailed, errorMessage, stackTrace, log,
        /// h3_failed and h3_success, for bar colours and text styles. Mail tables carry inline
        /// styles and do not use it.
        /// </summary>
        public static string GetCSS()
        {
            return "body{\r\n" +
                "color: #000000;\r\n" +
                "font-family: Arial,Liberation Sans, DejaVu Sans,sans-serif;\r\n" +
                "line-height: 130 %;\r\n" +
            "}\r\n" +
            "h1 {\r\n" +
                "font-family: Trebuchet MS, Liberation Sans,DejaVu Sans, sans-serif;\r\n" +
                "font-size: 170 %;\r\n" +
                "font-weight: bold;\r\n" +
            "}\r\n" +
            "h2 {\r\n" +
                "font-family: Trebuchet MS, Liberation Sans,DejaVu Sans, sans-serif;\r\n" +
                "font-size: 16px;\r\n" +
                "font-weight: bold;\r\n" +
                "margin-bottom: 5px;\r\n" +
            "}\r\n" +
            "h3 {\r\n" +
                "font-family: Trebuchet MS, Liberation Sans,DejaVu Sans, sans-serif;\r\n" +
                "font-size: 15px;\r\n" +
                "font-weight: bold;\r\n" +
                "margin-bottom: 5px;\r\n" +
            "}\r\n" +
            "a.bar\r\n" +
            "{\r\n" +
                "text-decoration: none;\r\n" +
                "display: block;\r\n" +
                "line-height: 1px;\r\n" +
            "}\r\n" +
            ".description\r\n" +
            "{\r\n" +
                "font-style: italic;\r\n" +
            "}\r\n" +
            ".log\r\n" +
            "{\r\n" +
                "white-space: pre-wrap;\r\n" +
                "display: block;\r\n" +
                "margin: 0px;\r\n" +
            "}\r\n" +
            ".errorMessage\r\n" +
            "{\r\n" +
                "width: 600px;\r\n" +
                "color: Red;\r\n" +
                "font-weight: bold;font-size:13px;\r\n" +
            "}\r\n" +
            ".errorIDs{\r\n" +
                "\r\n" +
                "font-weight: bold;font-size:13px;\r\n" +
            "}\r\n" +
             ".errorTags{\r\n" +
                "\r\n" +
                "font-weight: bold;font-size:13px;\r\n" +
            "}\r\n" +
            ".error_display {\r\n" +
			"white-space: nowrap;\r\n" +
			"overflow: hidden;\r\n" +
			"text-overflow: ellipsis;\r\n" +
			"display:block;\r\n" +
			"width : 500px; /* this could be defined on any parent */\r\n" +
		  "}\r\n" +
            ".errorMessage xmp\r\n" +
            "{width:70% !important;}\r\n" +
            ".stackTrace\r\n" +
            "{\r\n" +
                "width: 600px;\r\n" +
                "white-space: pre-wrap;\r\n" +
                "font-style: italic;\r\n" +
                "color: Red;\r\n" +
                "display: block;\r\n" +
            "}\r\n" +
            "table.testEvents\r\n" +
            "{\r\n" +
                "border: solid 1px #e8eef4;\r\n" +
                "border-collapse: collapse;\r\n" +
            "}\r\n" +
            "table.testEvents td\r\n" +
            "{\r\n" +
                "vertical-align: top;\r\n" +
                "padding: 5px;\r\n" +
                "border: solid 1px #e8eef4;font-size:13px;\r\n" +
            "}\r\n" +
            "table.testEvents th\r\n" +
            "{\r\n" +
                "padding: 5px 4px;\r\n" +
                "text-align: left;\r\n" +
                "background-color: #127FAC;\r\n" +
                "border: solid 1px #127FAC;font-size:12px;color: #FFFFFF;\r\n" +
            "}\r\n" +
            ".comment\r\n" +
            "{\r\n" +
                "font-style: italic;\r\n" +
                "font-size: smaller;\r\n" +
            "}\r\n" +
            ".startupBar\r\n" +
            "{\r\n" +
                "background-color: #EEEEEE;\r\n" +
                "cursor: default;\r\n" +
            "}\r\n" +
            "\r\n" +
            ".colorSucceeded\r\n" +
            "{\r\n" +
                "background-color: #90ED7B;\r\n" +
            "}\r\n" +
            ".colorIgnored\r\n" +
            "{\r\n" +
                "background-color: #FFFF85;\r\n" +
            "}\r\n" +
            ".colorPending\r\n" +
            "{\r\n" +
                "background-color: #D47BED;\r\n" +
            "}            \r\n" +
            ".colorNothingToRun\r\n" +
            "{\r\n" +
                "background-color: #CCCCFF;\r\n" +
            "}\r\n" +
            ".colorSkipped\r\n" +
            "{\r\n" +
                "background-color: #CCCCFF;\r\n" +
            "}\r\n" +
            ".colorInconclusive\r\n" +
            "{\r\n" +
                "background-color: #7BEDED;\r\n" +
            "}\r\n" +
            ".colorCleanupFailed\r\n" +
            "{\r\n" +
                "background-color: #FFCCCC;\r\n" +
            "}\r\n" +
            ".colorRandomlyFailed\r\n" +
            "{\r\n" +
                "background-color: #EDB07B;\r\n" +
            "}\r\n" +
            ".colorFailed\r\n" +
            "{\r\n" +
                "background-color: #ED5F5F;\r\n" +
            "}\r\n" +
            ".colorInitializationFailed\r\n" +
            "{\r\n" +
                "background-color: #FF0000;\r\n" +
            "}\r\n" +
            ".colorFrameworkError\r\n" +
            "{\r\n" +
                "background-color: #FF0000;\r\n" +
            "}\r\n" +
            "ul.subNodeLinks\r\n" +
            "{\r\n" +
                "padding-left: 20px;\r\n" +
                "margin: 0px;\r\n" +
            "}\r\n" +
            "ul.subNodeLinks li\r\n" +
            "{\r\n" +
                "list-style: none;\r\n" +
            "}\r\n" +
            "\r\n" +
            "/* views general */\r\n" +
            "div.scrollable\r\n" +
            "{\r\n" +
                "/*overflow: auto; -thsi has to be set from js, because of an IE9 bug */\r\n" +
            "}\r\n" +
            "div.viewbox\r\n" +
            "{\r\n" +
                "position: relative;\r\n" +
                "border: 3px solid #e8eef4;\r\n" +
            "}\r\n" +
            "div.viewbox table\r\n" +
            "{\r\n" +
                "border: 0px;\r\n" +
            "}\r\n" +
            "\r\n" +
            "/* testview */\r\n" +
            "#testview\r\n" +
            "{\r\n" +
                "padding-top: 23px;\r\n" +
            "}\r\n" +
            "\r\n" +
            "table.testview-items td\r\n" +
            "{\r\n" +
                "vertical-align: bottom;\r\n" +
                "padding: 0px 1px 0px 1px;\r\n" +
            "}\r\n" +
            "td.right-padding, td.left-padding\r\n" +
            "{\r\n" +
                "width: 25px;\r\n" +
                "min-width: 25px;\r\n" +
            "}\r\n" +
            "table.testview-items a.bar\r\n" +
            "{\r\n" +
                "width: 5px;\r\n" +
            "}\r\n" +
            "table.testview-items tr.testview-items-row\r\n" +
            "{\r\n" +
                "height: 60px;\r\n" +
            "}\r\n" +
            "\r\n" +
            "/* scale */\r\n" +
            "table.vertical-scale\r\n" +
            "{\r\n" +
                "position: absolute;\r\n" +
                "top: 23px;\r\n" +
                "left: 0px;\r\n" +
                "width: 100 %;\r\n" +
                "z-index: -100;\r\n" +
            "}\r\n" +
            "table.vertical-scale td, tr.horizontal-scale td\r\n" +
            "{\r\n" +
                "font-size: 60 %;\r\n" +
                "line-height: normal;\r\n" +
            "}\r\n" +
            "table.vertical-scale tr.scale-max, table.vertical-scale tr.scale-mid\r\n" +
            "{\r\n" +
                "height: 30px;\r\n" +
            "}\r\n" +
            "tr.horizontal-scale, table.vertical-scale tr.scale-min\r\n" +
            "{\r\n" +
                "height: 12px;\r\n" +
            "}\r\n" +
            "\r\n" +
            "td.scale-max-label, td.scale-mid-label, td.scale-min-label\r\n" +
            "{\r\n" +
                "border-top: solid 1px #E6E6E6;\r\n" +
                "text-align: left;\r\n" +
                "vertical-align: top;\r\n" +
            "}\r\n" +
            "td.scale-10-label\r\n" +
            "{\r\n" +
                "border-left: solid 1px #E6E6E6;\r\n" +
                "text-align: left;\r\n" +
                "vertical-align: bottom;\r\n" +
                "padding-left: 1px;\r\n" +
            "}\r\n" +
            "tr.scale-mid td, tr.scale-min td, tr.scale-max td\r\n" +
            "{\r\n" +
                "border-top: solid 1px #E6E6E6;\r\n" +
            "}\r\n" +
            "\r\n" +
            "\r\n" +
            "/* bar-control */\r\n" +
            "#bar-control\r\n" +
            "{\r\n" +
                "font-size: 60 %;\r\n" +
                "line-height: normal;\r\n" +
                "position: absolute;\r\n" +
                "right: 0px;\r\n" +
                "top: 0px;\r\n" +
            "}\r\n" +
            "#bar-control label\r\n" +
            "{\r\n" +
                "font-weight: bold;\r\n" +
                "vertical-align: middle;\r\n" +
            "}\r\n" +
            "#bar-control .option\r\n" +
            "{\r\n" +
                "vertical-align: middle;\r\n" +
                "text-transform: lowercase;\r\n" +
            "}\r\n" +
            "#bar-control input[type='checkbox']\r\n" +
            "{\r\n" +
                "padding: 0 2px 0 3px;\r\n" +
            "}\r\n" +
            "#bar-control input\r\n" +
            "{\r\n" +
                "vertical-align: top;\r\n" +
                "height: 12px;\r\n" +
                "margin: 0px;\r\n" +
                "padding: 0px;\r\n" +
            "}\r\n" +
            "#bar-control div\r\n" +
            "{\r\n" +
                "float: right;\r\n" +
                "margin: 3px 5px 3px 5px;\r\n" +
            "}\r\n" +
            "\r\n" +
            "\r\n" +
            "/* timeline view */\r\n" +
            "#timelineview\r\n" +
            "{\r\n" +
                "padding-top: 5px;\r\n" +
            "}\r\n" +
            "table.timelineview a\r\n" +
            "{\r\n" +
                "height: 20px;\r\n" +
            "}\r\n" +
            "table.timelineview td\r\n" +
            "{\r\n" +
                "vertical-align: bottom;\r\n" +
                "padding: 0px 1px 0px 0px;\r\n" +
                "border: 0px;\r\n" +
            "}\r\n" +
            "tr.thread-items-row\r\n" +
            "{\r\n" +
                "height: 25px;\r\n" +
            "}\r\n" +
            "tr.thread-items-row td\r\n" +
            "{\r\n" +
                "vertical-align: bottom;\r\n" +
            "}\r\n" +
            "td.thread-label\r\n" +
            "{\r\n" +
                "padding: 0px 6px 0px 6px;\r\n" +
                "text-align: right;\r\n" +
                "line-height: 18px;\r\n" +
                "vertical-align: bottom;\r\n" +
            "}\r\n" +
            "th.thread-label\r\n" +
            "{\r\n" +
                "padding: 3px 6px 0px 6px;\r\n" +
                "line-height: 18px;\r\n" +
                "text-align: left;\r\n" +
                "vertical-align: bottom;\r\n" +
            "}\r\n" +
            ".ul_heading{padding: 1px 0px 2px 16px;font-size:14px;}\r\n" +
            ".h1_heading{margin: 0px;font-size:24px;}\r\n" +
             ".logo_default{position: relative;height: 55px;width: 130px;background-size: 80% auto;}\r\n" +
            ".testEvents tr td a{font-size:13px;}\r\n" +
            ".ul_stepsummary{padding: 1px 0px 2px 16px;font-size:14px;margin: 2px;}\r\n" +
            ".h3_failed{color:#ED5F5F;font-weight:bold;}\r\n" +
            ".h3_success{color:#32CD32;font-weight:bold;}";
        }
        /// <summary>
        /// Writes the Sikuli report to reportPath from dictSummary and the Sikuli-shaped tables: a
        /// header with a pie chart, the overall bar, a feature summary, an error summary, a
        /// scenario list, and a step table with results for each scenario. It also leaves the
        /// inline-styled totals table in emailBody. Unlike CreateHTMLReport, it reads no time or
        /// duration keys and does not set testCasesFailed.
        /// </summary>
        public static void CreateHTMLReportWithJson()
        {
            // These keys must exist, or the indexer throws and Main's Sikuli catch prints the
            // error. Only os-version and user are optional.
            string projectName = dictSummary["projectname"];
            string FeatureTittle = projectName + " Test Execution Report";
            string Testdll = projectName + ".dll";
            string succeedpercentage = dictSummary["percentage"];
            string failedpercentage = dictSummary["failpercentage"];
            string pendingpercentage = dictSummary["pendingpercentage"];
            string skippedpercentage = dictSummary["skippedpercentage"];
            string totalTests = dictSummary["totalTests"];
            string succeded = dictSummary["succeeded"];
            string failed = dictSummary["failed"];
            string pending = dictSummary["pending"];
            string ignored = dictSummary["ignored"];
            string skipped = dictSummary["skipped"];
            string osVersion = "";
            string user = "";
            try { osVersion = dictSummary["os-version"]; } catch { }
            try { user = dictSummary["user"]; } catch { }
            string exectionResultStatus = string.Empty;
            // The counts are compared as text, so "5" and "5" give "all tests passed". Otherwise
            // the heading shows the failed count, such as "2 failed".
            if (totalTests == succeded)
            {
                exectionResultStatus = "all tests passed";
            }
            else
            {
                exectionResultStatus = failed + " failed";
            }


            StringBuilder emailBodyHTML = new StringBuilder();
            emailBodyHTML.AppendLine("<!DOCTYPE html>");
            emailBodyHTML.AppendLine("<html>");
            emailBodyHTML.AppendLine("<head>");
            emailBodyHTML.AppendLine("<meta http-equiv = \"content-type\" content = \"text/html; charset=UTF-8\" />");
            emailBodyHTML.AppendLine("<title> " + FeatureTittle + "</title>");
            // The pie chart is drawn in the browser by scripts loaded from the network. A page
            // opened offline keeps an empty chart area while its tables still show.
            emailBodyHTML.AppendLine("<script type = \"text/javascript\" src = \"http://code.jquery.com/jquery-1.6.2.min.js\" ></script>");
            emailBodyHTML.AppendLine("<script type=\"text/javascript\" src=\"https://www.gstatic.com/charts/loader.js\"></script>");
            emailBodyHTML.AppendLine("<script type=\"text/javascript\">");
            emailBodyHTML.AppendLine("google.charts.load('current', {'packages':['corechart']});");
            emailBodyHTML.AppendLine("google.charts.setOnLoadCallback(drawChart);");
            emailBodyHTML.AppendLine("function drawChart() {");
            emailBodyHTML.AppendLine("var data = google.visualization.arrayToDataTable([");
            emailBodyHTML.AppendLine("['Type', 'Count'],");
            // The chart rows embed the counts as number literals inside the script, so each value
            // must be numeric text.
            emailBodyHTML.AppendLine("['Passed',     " + succeded + "],");
            emailBodyHTML.AppendLine("['Failed',      " + failed + "],");
            emailBodyHTML.AppendLine("['Pending',  " + pending + "],");
            emailBodyHTML.AppendLine("['Skipped', " + skipped + "],");
            emailBodyHTML.AppendLine("['Ignored',    " + ignored + "]");
            emailBodyHTML.AppendLine("]);");
            emailBodyHTML.AppendLine("var options = {");
            emailBodyHTML.AppendLine("title: 'Execution Summary',colors: ['Green', 'Red', '#CCCCFF', '#D47BED', '#FFFF85']");
            emailBodyHTML.AppendLine("};");

            emailBodyHTML.AppendLine("var chart = new google.visualization.PieChart(document.getElementById('piechart'));");
            emailBodyHTML.AppendLine("chart.draw(data, options);");
            emailBodyHTML.AppendLine("}");
            emailBodyHTML.AppendLine("</script>");
            emailBodyHTML.AppendLine("<style type = \"text/css\">");
            emailBodyHTML.AppendLine(GetCSS());
            emailBodyHTML.AppendLine("</style>");
            emailBodyHTML.AppendLine("</head>");
            emailBodyHTML.AppendLine("<body>");
            //Project details
            emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"100%\">");
            emailBodyHTML.AppendLine("<tr><td>");
            emailBodyHTML.AppendLine("<img class=\"logo_default\" src=\"https://www.vendor.example/wp-content/uploads/2020/07/logo-05.png\" onerror=\"this.style.display = 'none'\"  alt=\"Vendor_logo\">");

            emailBodyHTML.AppendLine("<h1 class=\"h1_heading\" > " + FeatureTittle + " </h1>");
            emailBodyHTML.AppendLine("<ul class=\"ul_heading\">");
            emailBodyHTML.AppendLine("<li>Project: " + projectName + "</li>");
            if (reportFormat.ToUpper() != "SIKULI")
            {
                emailBodyHTML.AppendLine("<li>Test Assemblies: " + Testdll + "</li>");
            }
            emailBodyHTML.AppendLine("<li>OS: " + osVersion + "</li>");
            emailBodyHTML.AppendLine("<li>User: " + user + "</li>");
            if (reportFormat.ToUpper() == "SIKULI")
            {
                emailBodyHTML.AppendLine("<li>Mobile OS Version: " + MobileOS + "</li>");
            }
            // GetXMLData returns "False" for a missing key, so "False" and an empty value both
            // mean no browser line.
            if (browserNAme != "False" && !String.IsNullOrEmpty(browserNAme))
            {
                emailBodyHTML.AppendLine("<li>Browser Name: " + browserNAme + "</li>");
            }
            if (AppNAme != "False" && !String.IsNullOrEmpty(AppNAme))
            {
                emailBodyHTML.AppendLine("<li>Application Name: " + AppNAme + "</li>");
            }
            // VideoLink returns the links from the first test whose steps carry VideoCaptured
            // markers, or an empty string if none do.
            string videoLink = VideoLink();
            if (videoLink != "")
            {
                emailBodyHTML.AppendLine("<li>Video Captured: " + videoLink + "</li>");
            }
            emailBodyHTML.AppendLine("</ul>");
            emailBodyHTML.AppendLine("</td>");
            // The div id must stay "piechart", because the chart script looks the element up by
            // that id.
            emailBodyHTML.AppendLine("<td><div id = \"piechart\" style = \"width: 400px; height: 200px;\" ></div></td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");
            emailBodyHTML.AppendLine("<h2> Result: " + exectionResultStatus + " </h2>");
            emailBodyHTML.AppendLine("<table class=\"testEvents\">");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<th colspan = \"2\" > Success rate</th>");
            emailBodyHTML.AppendLine("<th>Tests</th>");
            emailBodyHTML.AppendLine("<th>Succeeded</th>");
            emailBodyHTML.AppendLine("<th>Failed</th>");
            emailBodyHTML.AppendLine("<th>Pending</th>");
            emailBodyHTML.AppendLine("<th>Ignored</th>");
            emailBodyHTML.AppendLine("<th>Skipped</th>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<td>");
            emailBodyHTML.AppendLine(succeedpercentage + "%");
            emailBodyHTML.AppendLine("</td>");
            emailBodyHTML.AppendLine("<td>");
            emailBodyHTML.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            emailBodyHTML.AppendLine("<tr>");
            // Bar widths are 2 px per percent, so 70 % passed and 30 % failed give 140 px and 60
            // px. A zero count draws no bar.
            if (succeded != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + (Convert.ToInt32(succeedpercentage) * 2) + "px;\" title=\"" + succeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                // The failed bar links to the error_summary anchor, which is written only when
                // some test has the status "Error".
                emailBodyHTML.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + (Convert.ToInt32(failedpercentage) * 2) + "px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + (Convert.ToInt32(pendingpercentage) * 2) + "px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + (Convert.ToInt32(skippedpercentage) * 2) + "px;\" title=\"" + skipped + " pending\"/></td>");
            }

            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");
            emailBodyHTML.AppendLine("</td>");
            emailBodyHTML.AppendLine(" <td>" + totalTests + "</td>");
            emailBodyHTML.AppendLine("<td>" + succeded + "</td>");
            emailBodyHTML.AppendLine("<td>" + failed + "</td>");
            emailBodyHTML.AppendLine("<td>" + pending + "</td>");
            emailBodyHTML.AppendLine("<td>" + ignored + "</td>");
            emailBodyHTML.AppendLine("<td>" + skipped + "</td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");

            //Table for email notification
            StringBuilder tableContent = new StringBuilder();
            // The same totals again as a standalone table with inline styles for mail bodies. It
            // ends up in emailBody, which every builder overwrites.
            tableContent.AppendLine("<table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\">");
            tableContent.AppendLine("<tr>");
            tableContent.AppendLine("<th colspan = \"2\" style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> Success rate</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Tests</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Succeeded</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Pending</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Ignored</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Skipped</th>");
            tableContent.AppendLine("</tr>");
            tableContent.AppendLine("<tr>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            tableContent.AppendLine(succeedpercentage + "%");
            tableContent.AppendLine("</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            tableContent.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            tableContent.AppendLine("<tr>");
            if (succeded != "0")
            {
                tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(succeedpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + succeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(failedpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(pendingpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #D47BED;height: 20px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(skippedpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #CCCCFF;height: 20px;\" title=\"" + skipped + " pending\"/></td>");
            }

            tableContent.AppendLine("</tr>");
            tableContent.AppendLine("</table>");
            tableContent.AppendLine("</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + totalTests + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + succeded + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + failed + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + pending + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + ignored + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + skipped + "</td>");

            tableContent.AppendLine("</tr>");
            tableContent.AppendLine("</table>");
            emailBody = tableContent.ToString();

            // Feature summary table
            emailBodyHTML.AppendLine("<h2>Feature Summary</h2>");
            emailBodyHTML.AppendLine("<table class=\"testEvents\">");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<th>Feature</th>");
            emailBodyHTML.AppendLine("<th colspan = \"2\"> Success rate</th>");
            emailBodyHTML.AppendLine("<th>Tests</th>");
            emailBodyHTML.AppendLine("<th>Succeeded</th>");
            emailBodyHTML.AppendLine("<th>Failed</th>");
            emailBodyHTML.AppendLine("<th>Pending</th>");
            emailBodyHTML.AppendLine("<th>Ignored</th>");
            emailBodyHTML.AppendLine("<th>Skipped</th>");
            emailBodyHTML.AppendLine("</tr>");

            for (int i = 0; i < dtFeatures.Rows.Count; i++)
            {
                // Each feature's pass share is rounded to a whole percent, so 3 of 4 gives 75 and
                // a 150 px bar. The variable is then reused for the failed, pending and skipped
                // shares.
                string innerTestpercentage = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["passed"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<td><a href = \"#f-1120906331\" > " + dtFeatures.Rows[i]["feature"] + " </a></td>");
                emailBodyHTML.AppendLine("<td>");
                emailBodyHTML.AppendLine(innerTestpercentage + "%");
                emailBodyHTML.AppendLine("</td>");
                emailBodyHTML.AppendLine("<td>");
                emailBodyHTML.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                emailBodyHTML.AppendLine("<tr>");
                if (dtFeatures.Rows[i]["passed"].ToString() != "0")
                {
                    emailBodyHTML.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + (Convert.ToInt32(innerTestpercentage) * 2) + "px;\" title=\"" + dtFeatures.Rows[i]["passed"] + " succeeded\"/></td>");
                }
                if (dtFeatures.Rows[i]["failed"].ToString() != "0")
                {
                    innerTestpercentage = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["failed"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();

                    emailBodyHTML.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + (Convert.ToInt32(innerTestpercentage) * 2) + "px;\" title=\"" + dtFeatures.Rows[i]["failed"] + " failed\" href=\"#error_summary\"/></td>");
                }
                if (dtFeatures.Rows[i]["pending"].ToString() != "0")
                {
                    innerTestpercentage = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["pending"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();

                    emailBodyHTML.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + (Convert.ToInt32(innerTestpercentage) * 2) + "px;\" title=\"" + dtFeatures.Rows[i]["pending"] + " pending\"/></td>");
                }
                if (dtFeatures.Rows[i]["skipped"].ToString() != "0")
                {
                    innerTestpercentage = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["skipped"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();

                    emailBodyHTML.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + (Convert.ToInt32(innerTestpercentage) * 2) + "px;\" title=\"" + dtFeatures.Rows[i]["skipped"] + " skipped\"/></td>");
                }
                emailBodyHTML.AppendLine("</tr>    ");
                emailBodyHTML.AppendLine("</table>");
                emailBodyHTML.AppendLine("</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["total"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["passed"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["failed"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["pending"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["ignored"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["skipped"] + "</td>");
                emailBodyHTML.AppendLine("</tr>");
            }
            emailBodyHTML.AppendLine("</table>");

            // Setting RowFilter on DefaultView changes the table's shared default view. Every
            // later use sets its own filter before reading, and ToTable copies the filtered rows.
            // Only the exact status "Error" counts as failed.
            DataView DVFailedTCs = dtTestCases.DefaultView;
            DVFailedTCs.RowFilter = "status='Error'";
            DataTable DTfailedTCs = DVFailedTCs.ToTable();
            //Error Summary for the Failed Scenarios
            if (DTfailedTCs.Rows.Count > 0)
            {
                emailBodyHTML.AppendLine("<a name = \"error_summary\" />");
                emailBodyHTML.AppendLine("<h2> Error Summary</h2>");
                emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"100%\">");
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<th>Test</th>");
                emailBodyHTML.AppendLine("<th>Status</th>");
                emailBodyHTML.AppendLine("</tr>");
                for (int i = 0; i < DTfailedTCs.Rows.Count; i++)
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td style='width:90%;'>");
                    // Each entry links to the scenario's random navigation id, which Execution
                    // Details writes out as an anchor.
                    emailBodyHTML.AppendLine("<a href=\"#" + DTfailedTCs.Rows[i]["navigationid"] + "\">" + DTfailedTCs.Rows[i]["Scenario"] + "</a>");
                    // Only < and > are escaped in messages; every other character goes into the
                    // page unchanged.
                    emailBodyHTML.AppendLine("<div class=\"errorMessage\">" + DTfailedTCs.Rows[i]["message"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div></td>");
                    emailBodyHTML.AppendLine("<td>Failed</td>");
                    emailBodyHTML.AppendLine("</tr>");
                }
                emailBodyHTML.AppendLine("</table>");
            }

            //Scenario Summary to list all the scenarios
            emailBodyHTML.AppendLine("<h2>Scenario Summary</h2>");
            emailBodyHTML.AppendLine("<a name = \"scenarioSummary\" />");
            // The inner loop lists every test case for each feature row. With the single feature
            // row that readJsonForSikuli adds, each scenario appears once.
            for (int i = 0; i < dtFeatures.Rows.Count; i++)
            {
                emailBodyHTML.AppendLine("<table class=\"testEvents\">");
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<th>Test</th>");
                emailBodyHTML.AppendLine("<th>Status</th>");
                emailBodyHTML.AppendLine("</tr>");
                for (int j = 0; j < dtTestCases.Rows.Count; j++)
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td style='width:90%;'>");
                    emailBodyHTML.AppendLine("<a href=\"#" + dtTestCases.Rows[j]["navigationid"] + "\">" + dtTestCases.Rows[j]["info"] + "</a></td>");
                    // The status text is mapped to a label and colour. "Error" shows as Failed in
                    // red, SKIPPED in any case as Skipped, and any other text, such as "passed",
                    // is printed unchanged in green.
                    if (dtTestCases.Rows[j]["status"].ToString() == "Error")
                    {
                        emailBodyHTML.AppendLine("<td class=\"colorFailed\">Failed</td>");
                    }
                    else if (dtTestCases.Rows[j]["status"].ToString().ToUpper() == "SKIPPED")
                    {
                        emailBodyHTML.AppendLine("<td class=\"colorSkipped\">Skipped</td>");
                    }
                    else if (dtTestCases.Rows[j]["status"].ToString() == "Success")
                    {
                        emailBodyHTML.AppendLine("<td class=\"colorSucceeded\">Passed</td>");
                    }
                    else
                    {
                        emailBodyHTML.AppendLine("<td class=\"colorSucceeded\">" + dtTestCases.Rows[j]["status"].ToString() + "</td>");
                    }
                    emailBodyHTML.AppendLine("</tr>");
                }
                emailBodyHTML.AppendLine("</table>");
            }
            emailBodyHTML.AppendLine("<h2>Execution Details</h2>");
            //log Report for every Scenario
            for (int i = 0; i < dtTestCases.Rows.Count; i++)
            {
                string spanclassName = "h3_failed";
                // The heading is green for SUCCESS or PASSED in any case, and red for everything
                // else.
                if (dtTestCases.Rows[i]["status"].ToString().ToUpper() == "SUCCESS" || dtTestCases.Rows[i]["status"].ToString().ToUpper() == "PASSED")
                {
                    spanclassName = "h3_success";
                }
                // The anchor is named with the navigation id that the summary links point to.
                emailBodyHTML.AppendLine("<a name = \"" + dtTestCases.Rows[i]["navigationid"].ToString() + "\" />");
                emailBodyHTML.AppendLine("<h3> Scenario: " + dtTestCases.Rows[i]["Scenario"].ToString() + "</h3>");
                emailBodyHTML.AppendLine("<div class=\"description\">  tags: " + dtTestCases.Rows[i]["tags"].ToString() + "</div>");
                emailBodyHTML.AppendLine("<ul class='ul_stepsummary'>");
                string ScearioStatus = dtTestCases.Rows[i]["status"].ToString();
                if (ScearioStatus == "Error") { ScearioStatus = "Failed"; }
                else if (ScearioStatus == "Failure") { ScearioStatus = "Pending"; }
                else if (ScearioStatus == "Success") { ScearioStatus = "Passed"; }
                emailBodyHTML.AppendLine("<li class='" + spanclassName + "'>Status: " + ScearioStatus + "</li>");
                emailBodyHTML.AppendLine("</ul>");
                emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"98%\">");
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<th>Steps</th>");
                emailBodyHTML.AppendLine("<th>Result</th>");
                emailBodyHTML.AppendLine("</tr>");
                string scenarioId = dtTestCases.Rows[i]["id"].ToString();
                DataView DVSteps = dtTestSteps.DefaultView;
                // Step rows share the scenario's id, so this filter collects its steps in the
                // order they were added.
                DVSteps.RowFilter = "id='" + scenarioId + "'";
                DataTable DTSteps = DVSteps.ToTable();
                StringBuilder ss = new StringBuilder();
                if (DTSteps.Rows.Count > 0)
                {
                    for (int j = 0; j < DTSteps.Rows.Count; j++)
                    {
                        // Steps whose text contains "error:" are shown as escaped error text.
                        // Other steps are shown unchanged next to their result.
                        if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("error:"))
                        {
                            ss.AppendLine("<div class=\"errorMessage\">" + DTSteps.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                            if (!String.IsNullOrEmpty(dtTestCases.Rows[i]["stacktrace"].ToString()))
                            {
                                ss.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                            }
                        }
                        else
                        {
                            ss.AppendLine("<tr>");
                            ss.AppendLine("<td>");
                            ss.AppendLine("<pre class=\"log\">" + DTSteps.Rows[j]["stepinfo"].ToString() + " </pre>");
                            ss.AppendLine("</td>");
                            ss.AppendLine("<td>" + DTSteps.Rows[j]["result"].ToString() + "</td>");
                            ss.AppendLine("</tr>");
                        }
                    }
                }
                else
                {
                    ss.AppendLine("<div class=\"errorMessage\">" + dtTestCases.Rows[i]["message"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                    if (!String.IsNullOrEmpty(dtTestCases.Rows[i]["stacktrace"].ToString()))
                    {
                        ss.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                    }
                }
                emailBodyHTML.AppendLine(ss.ToString());
                emailBodyHTML.AppendLine("</table>");
            }
            //Error count Summary start here
            DataTable Errorcount = new DataTable();
            Errorcount.Columns.Add("Message"); Errorcount.Columns.Add("count"); Errorcount.Columns.Add("tags");

            List<string> msgvariable = new List<string>();
            foreach (DataRow message in DTfailedTCs.Rows)
            {
                if (!msgvariable.Contains<object>(message["message"]))
                {
                    msgvariable.Add(message["message"].ToString());
                }
            }
            for (int i = 0; i < msgvariable.Count; i++)
            {
                int scenariocount = 0;
                string testids = string.Empty;
                for (int j = 0; j < DTfailedTCs.Rows.Count; j++)
                {
                    if (msgvariable[i] == DTfailedTCs.Rows[j]["message"].ToString())
                    {
                        scenariocount++;
                        string tid = string.Empty;
                        string[] ResultTags1 = DTfailedTCs.Rows[j]["tags"].ToString().Split(',');
                        for (int iy = 0; iy < ResultTags1.Count(); iy++)
                        {
                            if (ResultTags1[iy].Contains("test"))
                            {
                                tid = ResultTags1[iy];
                            }
                        }
                        if (scenariocount == 1)
                        {
                            testids = tid;
                        }
                        else
                        {
                            testids = testids + ", " + tid;
                        }
                    }
                }
                Errorcount.Rows.Add(msgvariable[i], scenariocount, testids);
            }
            emailBodyHTML.AppendLine("</body>");
            emailBodyHTML.AppendLine("</html>");
            // FileMode.Create replaces any earlier report, and Encoding.UTF8 writes a byte order
            // mark before the HTML.
            using (FileStream fs = new FileStream(reportPath, FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(fs, Encoding.UTF8))
                {
                    writer.WriteLine(emailBodyHTML.ToString());
                }
            }
        }

        /// <summary>
        /// Writes the NUnit or Behave report to reportPath from dictSummary and the shared tables.
        /// The report has environment and header sections, the overall bar, a feature summary with
        /// durations, an error summary, scenarios grouped by feature, execution details for each
        /// test, and a failure analysis. It sets emailBody to the inline-styled totals table and
        /// extends it with the failure analysis. When any test failed it also sets testCasesFailed,
        /// which Main reads afterwards.
        /// </summary>
        public static void CreateHTMLReport()
        {
            string projectName = dictSummary["projectname"];
            string FeatureTittle = projectName + " Test Execution Report";
            string Testdll = projectName + ".dll";
            // time and duration must be present. For NUnit, duration comes from the assembly
            // suite's time attribute, in seconds.
            string time = dictSummary["time"];
            string duration = dictSummary["duration"];
            string succeedpercentage = dictSummary["percentage"];
            string failedpercentage = dictSummary["failpercentage"];
            string pendingpercentage = dictSummary["pendingpercentage"];
            string skippedpercentage = dictSummary["skippedpercentage"];
            string totalTests = dictSummary["totalTests"];
            string succeded = dictSummary["succeeded"];
            string failed = dictSummary["failed"];
            string pending = dictSummary["pending"];
            string ignored = dictSummary["ignored"];
            string skipped = dictSummary["skipped"];
            string platformVersion = "na";
            string appVersion = "na";
            string appVersionKey = "na";
            string platformVersionKey = "na";
            string endtime = "na"; // default value for normal execution engine
            // All five optional reads share one try, so the first missing key ends it and the
            // later values stay "na". An NUnit run, for example, has no endTime, so its version
            // fields stay "na" even when present.
            try { endtime = dictSummary["endTime"]; platformVersion = dictSummary["platformVersion"]; appVersion = dictSummary["appVersion"]; appVersionKey = dictSummary["appVersionKey"]; platformVersionKey = dictSummary["platformVersionKey"]; } catch (Exception) { }
            string osVersion = "";
            string user = "";
            try { osVersion = dictSummary["os-version"]; } catch { }
            try { user = dictSummary["user"]; } catch { }
            string exectionResultStatus = string.Empty;
            if (totalTests == succeded)
            {
                exectionResultStatus = "all tests passed";
            }
            else
            {
                exectionResultStatus = failed + " failed";
            }


            StringBuilder emailBodyHTML = new StringBuilder();
            emailBodyHTML.AppendLine("<!DOCTYPE html>");
            emailBodyHTML.AppendLine("<html>");
            emailBodyHTML.AppendLine("<head>");
            emailBodyHTML.AppendLine("<meta http-equiv = \"content-type\" content = \"text/html; charset=UTF-8\" />");
            emailBodyHTML.AppendLine("<title> " + FeatureTittle + "</title>");
            emailBodyHTML.AppendLine("<script type = \"text/javascript\" src = \"http://code.jquery.com/jquery-1.6.2.min.js\" ></script>");
            emailBodyHTML.AppendLine("<script type=\"text/javascript\" src=\"https://www.gstatic.com/charts/loader.js\"></script>");
            emailBodyHTML.AppendLine("<script type=\"text/javascript\">");
            emailBodyHTML.AppendLine("google.charts.load('current', {'packages':['corechart']});");
            emailBodyHTML.AppendLine("google.charts.setOnLoadCallback(drawChart);");
            emailBodyHTML.AppendLine("function drawChart() {");
            emailBodyHTML.AppendLine("var data = google.visualization.arrayToDataTable([");
            emailBodyHTML.AppendLine("['Type', 'Count'],");
            emailBodyHTML.AppendLine("['Passed',     " + succeded + "],");
            emailBodyHTML.AppendLine("['Failed',      " + failed + "],");
            emailBodyHTML.AppendLine("['Pending',  " + pending + "],");
            emailBodyHTML.AppendLine("['Skipped', " + skipped + "],");
            emailBodyHTML.AppendLine("['Ignored',    " + ignored + "]");
            emailBodyHTML.AppendLine("]);");
            emailBodyHTML.AppendLine("var options = {");
            emailBodyHTML.AppendLine("title: 'Execution Summary',colors: ['Green', 'Red', '#CCCCFF', '#D47BED', '#FFFF85']");
            emailBodyHTML.AppendLine("};");

            emailBodyHTML.AppendLine("var chart = new google.visualization.PieChart(document.getElementById('piechart'));");
            emailBodyHTML.AppendLine("chart.draw(data, options);");
            emailBodyHTML.AppendLine("}");
            emailBodyHTML.AppendLine("</script>");
            emailBodyHTML.AppendLine("<style type = \"text/css\">");
            emailBodyHTML.AppendLine(GetCSS());
            emailBodyHTML.AppendLine("</style>");
            emailBodyHTML.AppendLine("</head>");
            emailBodyHTML.AppendLine("<body>");
            //Project details
            emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"100%\">");
            emailBodyHTML.AppendLine("<tr><td>");
            emailBodyHTML.AppendLine("<img class=\"logo_default\" src=\"https://www.vendor.example/wp-content/uploads/2020/07/logo-05.png\" onerror=\"this.style.display = 'none'\"  alt=\"Vendor_logo\">");

            emailBodyHTML.AppendLine("<h1 class=\"h1_heading\" > " + FeatureTittle + " </h1>");
            emailBodyHTML.AppendLine("<h2> Test Environment Info:</h2>");
            emailBodyHTML.AppendLine("<table class=\"testEvents\">");
            emailBodyHTML.AppendLine("<tr>");
            // The platformVersionKey header is paired with the platform version value, and the
            // appVersionKey header with the app version value.
            emailBodyHTML.AppendLine("<th>" + platformVersionKey + "</th>");
            emailBodyHTML.AppendLine(" <td>" + platformVersion + "</td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<th>" + appVersionKey + "</th>");
            emailBodyHTML.AppendLine("<td>" + appVersion + "</td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<th>URL</th>");
            // The URL cell shows the project name up to its first underscore, so "Shop_Web" gives
            // "Shop". A name without an underscore is shown whole, with ".dll" appended.
            emailBodyHTML.AppendLine("<td>" + Testdll.Split('_')[0] + "</td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");
            emailBodyHTML.AppendLine("<ul class=\"ul_heading\">");
            emailBodyHTML.AppendLine("<li>Project: " + projectName + "</li>");
            emailBodyHTML.AppendLine("<li>Start Time: " + time + "</li>");
            // Non-Behave runs show the assembly name and the stored duration text. Behave runs
            // show the end time and a duration computed from the two times.
            if (reportFormat.ToUpper() != "BEHAVE")
            {
                emailBodyHTML.AppendLine("<li>Test Assemblies: " + Testdll + "</li>");
                emailBodyHTML.AppendLine("<li>Duration: " + duration + "</li>");
            }
            else { //condition different for behave, since time variables are different
                // Both times were stored with ToString, so they parse back in the same culture.
                // Only hours, minutes and seconds are printed, so days drop out: a run of 1 h 2
                // min 5.7 s shows "01h 02m 05s".
                DateTime startTime = DateTime.Parse(time);
                DateTime parsedEndTime = DateTime.Parse(endtime);
                TimeSpan executionTime = parsedEndTime - startTime;
                string result = string.Format("{0:D2}h {1:D2}m {2:D2}s", executionTime.Hours, executionTime.Minutes, executionTime.Seconds);
                emailBodyHTML.AppendLine("<li>End Time: " + endtime + "</li>");
                emailBodyHTML.AppendLine("<li>Duration: " + result + "</li>");
            }
            if (osVersion != "" || !String.IsNullOrEmpty(osVersion))
            {
                emailBodyHTML.AppendLine("<li>OS: " + osVersion + "</li>");
            }
            if (user != "" || !String.IsNullOrEmpty(user))
            {
                emailBodyHTML.AppendLine("<li>User: " + user + "</li>");
            }
            // MobileOS is shown for any format once Report.txt has set it.
            if (MobileOS != "" || !String.IsNullOrEmpty(MobileOS))
            {
                emailBodyHTML.AppendLine("<li>Mobile OS Version: " + MobileOS + "</li>");
            }
            if (browserNAme != "False" && !String.IsNullOrEmpty(browserNAme))
            {
                emailBodyHTML.AppendLine("<li>Browser Name: " + browserNAme + "</li>");
            }
            if (AppNAme != "False" && !String.IsNullOrEmpty(AppNAme))
            {
                emailBodyHTML.AppendLine("<li>Application Name: " + AppNAme + "</li>");
            }
            string videoLink = VideoLink();
            if (videoLink != "")
            {
                emailBodyHTML.AppendLine("<li>Video Captured: " + videoLink + "</li>");
            }
            emailBodyHTML.AppendLine("</ul>");
            emailBodyHTML.AppendLine("</td>");
            // Same element id as in the Sikuli builder; the chart script finds it by "piechart".
            emailBodyHTML.AppendLine("<td><div id = \"piechart\" style = \"width: 400px; height: 200px;\" ></div></td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");
            emailBodyHTML.AppendLine("<h2> Result: " + exectionResultStatus + " </h2>");
            emailBodyHTML.AppendLine("<table class=\"testEvents\">");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<th colspan = \"2\" > Success rate</th>");
            emailBodyHTML.AppendLine("<th>Tests</th>");
            emailBodyHTML.AppendLine("<th>Succeeded</th>");
            emailBodyHTML.AppendLine("<th>Failed</th>");
            emailBodyHTML.AppendLine("<th>Pending</th>");
            emailBodyHTML.AppendLine("<th>Ignored</th>");
            emailBodyHTML.AppendLine("<th>Skipped</th>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<td>");
            emailBodyHTML.AppendLine(succeedpercentage + "%");
            emailBodyHTML.AppendLine("</td>");
            emailBodyHTML.AppendLine("<td>");
            emailBodyHTML.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            emailBodyHTML.AppendLine("<tr>");
            if (succeded != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + (Convert.ToInt32(succeedpercentage) * 2) + "px;\" title=\"" + succeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + (Convert.ToInt32(failedpercentage) * 2) + "px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + (Convert.ToInt32(pendingpercentage) * 2) + "px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + (Convert.ToInt32(skippedpercentage) * 2) + "px;\" title=\"" + skipped + " pending\"/></td>");
            }

            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");
            emailBodyHTML.AppendLine("</td>");
            emailBodyHTML.AppendLine(" <td>" + totalTests + "</td>");
            emailBodyHTML.AppendLine("<td>" + succeded + "</td>");
            emailBodyHTML.AppendLine("<td>" + failed + "</td>");
            emailBodyHTML.AppendLine("<td>" + pending + "</td>");
            emailBodyHTML.AppendLine("<td>" + ignored + "</td>");
            emailBodyHTML.AppendLine("<td>" + skipped + "</td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");

            //Table for email notification
            StringBuilder tableContent = new StringBuilder();
            tableContent.AppendLine("<table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\">");
            tableContent.AppendLine("<tr>");
            tableContent.AppendLine("<th colspan = \"2\" style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> Success rate</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Tests</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Succeeded</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Pending</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Ignored</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Skipped</th>");
            tableContent.AppendLine("</tr>");
            tableContent.AppendLine("<tr>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            tableContent.AppendLine(succeedpercentage + "%");
            tableContent.AppendLine("</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
            tableContent.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            tableContent.AppendLine("<tr>");
            if (succeded != "0")
            {
                tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(succeedpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + succeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(failedpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(pendingpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #D47BED;height: 20px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(skippedpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #CCCCFF;height: 20px;\" title=\"" + skipped + " pending\"/></td>");
            }

            tableContent.AppendLine("</tr>");
            tableContent.AppendLine("</table>");
            tableContent.AppendLine("</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + totalTests + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + succeded + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + failed + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + pending + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + ignored + "</td>");
            tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + skipped + "</td>");

            tableContent.AppendLine("</tr>");
            tableContent.AppendLine("</table>");
            // This is the totals table alone. If any test failed, it is replaced further down by
            // the same table with the failure analysis appended.
            emailBody = tableContent.ToString();

            // Feature summary table
            emailBodyHTML.AppendLine("<h2>Feature Summary</h2>");
            emailBodyHTML.AppendLine("<table class=\"testEvents\">");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<th>Feature</th>");
            emailBodyHTML.AppendLine("<th colspan = \"2\"> Success rate</th>");
            emailBodyHTML.AppendLine("<th>Tests</th>");
            emailBodyHTML.AppendLine("<th>Succeeded</th>");
            emailBodyHTML.AppendLine("<th>Failed</th>");
            emailBodyHTML.AppendLine("<th>Pending</th>");
            emailBodyHTML.AppendLine("<th>Ignored</th>");
            emailBodyHTML.AppendLine("<th>Skipped</th>");
            emailBodyHTML.AppendLine("<th>Duration</th>");
            emailBodyHTML.AppendLine("</tr>");

            for (int i = 0; i < dtFeatures.Rows.Count; i++)
            {
                // Uses the same rounding and bar widths as the overall row. The Duration cell
                // below formats the feature's total seconds.
                string innerTestpercentage = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["passed"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<td> " + dtFeatures.Rows[i]["feature"] + " </td>");
                emailBodyHTML.AppendLine("<td>");
                emailBodyHTML.AppendLine(innerTestpercentage + "%");
                emailBodyHTML.AppendLine("</td>");
                emailBodyHTML.AppendLine("<td>");
                emailBodyHTML.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                emailBodyHTML.AppendLine("<tr>");
                if (dtFeatures.Rows[i]["passed"].ToString() != "0")
                {
                    emailBodyHTML.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + (Convert.ToInt32(innerTestpercentage) * 2) + "px;\" title=\"" + dtFeatures.Rows[i]["passed"] + " succeeded\"/></td>");
                }
                if (dtFeatures.Rows[i]["failed"].ToString() != "0")
                {
                    innerTestpercentage = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["failed"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();

                    emailBodyHTML.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + (Convert.ToInt32(innerTestpercentage) * 2) + "px;\" title=\"" + dtFeatures.Rows[i]["failed"] + " failed\" href=\"#error_summary\"/></td>");
                }
                if (dtFeatures.Rows[i]["pending"].ToString() != "0")
                {
                    innerTestpercentage = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["pending"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();

                    emailBodyHTML.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + (Convert.ToInt32(innerTestpercentage) * 2) + "px;\" title=\"" + dtFeatures.Rows[i]["pending"] + " pending\"/></td>");
                }
                if (dtFeatures.Rows[i]["skipped"].ToString() != "0")
                {
                    innerTestpercentage = ((int)Math.Round((double)(100 * Convert.ToInt32(dtFeatures.Rows[i]["skipped"])) / Convert.ToInt32(dtFeatures.Rows[i]["total"]))).ToString();

                    emailBodyHTML.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + (Convert.ToInt32(innerTestpercentage) * 2) + "px;\" title=\"" + dtFeatures.Rows[i]["skipped"] + " skipped\"/></td>");
                }
                emailBodyHTML.AppendLine("</tr>    ");
                emailBodyHTML.AppendLine("</table>");
                emailBodyHTML.AppendLine("</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["total"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["passed"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["failed"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["pending"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["ignored"] + "</td>");
                emailBodyHTML.AppendLine("<td>" + dtFeatures.Rows[i]["skipped"] + "</td>");
                // time holds seconds as text, so an NUnit fixture time of 12.345 gives "00h 00m
                // 12s 345ms". double.Parse uses the current culture, so the decimal mark in the
                // stored text must match it.
                emailBodyHTML.AppendLine("<td>" + FormatDuration(double.Parse(dtFeatures.Rows[i]["time"].ToString())) + "</td>");
                emailBodyHTML.AppendLine("</tr>");
            }
            emailBodyHTML.AppendLine("</table>");

            DataView DVFailedTCs = dtTestCases.DefaultView;
            DVFailedTCs.RowFilter = "status='Error'";
            DataTable DTfailedTCs = DVFailedTCs.ToTable();
            //Error Summary for the Failed Scenarios
            if (DTfailedTCs.Rows.Count > 0)
            {
                emailBodyHTML.AppendLine("<a name = \"error_summary\" />");
                emailBodyHTML.AppendLine("<h2> Error Summary</h2>");
                emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"100%\">");
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<th>Test</th>");
                emailBodyHTML.AppendLine("<th>Status</th>");
                emailBodyHTML.AppendLine("</tr>");
                for (int i = 0; i < DTfailedTCs.Rows.Count; i++)
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td style='width:90%;'>");
                    emailBodyHTML.AppendLine("<a href=\"#" + DTfailedTCs.Rows[i]["navigationid"] + "\">" + DTfailedTCs.Rows[i]["Scenario"] + "</a>");
                    emailBodyHTML.AppendLine("<div class=\"errorMessage\">" + DTfailedTCs.Rows[i]["message"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div></td>");
                    emailBodyHTML.AppendLine("<td>Failed</td>");
                    emailBodyHTML.AppendLine("</tr>");
                }
                emailBodyHTML.AppendLine("</table>");
            }

            //Scenario Summary to list all the scenarios
            emailBodyHTML.AppendLine("<h2>Scenario Summary</h2>");
            emailBodyHTML.AppendLine("<a name = \"scenarioSummary\" />");
            for (int i = 0; i < dtFeatures.Rows.Count; i++)
            {
                DataView dv = dtTestCases.DefaultView;
                // Test cases are grouped under a feature when their info column contains
                // featureinfo. For NUnit, info is the test-case name, which holds the fixture name.
                dv.RowFilter = "info like '%" + dtFeatures.Rows[i]["featureinfo"].ToString().Replace("'", "''") + "%'";
                // A test whose info contains several feature names appears under each of them.
                // Single quotes in the feature name are doubled for the filter.
                DataTable dtCase = dv.ToTable();
                emailBodyHTML.AppendLine("<h3> Feature: " + dtFeatures.Rows[i]["feature"].ToString() + "</h3>");
                emailBodyHTML.AppendLine("<table class=\"testEvents\">");
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<th>Test</th>");
                emailBodyHTML.AppendLine("<th>Status</th>");
                emailBodyHTML.AppendLine("<th>Duration</th>");
                emailBodyHTML.AppendLine("</tr>");
                for (int j = 0; j < dtCase.Rows.Count; j++)
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td style='width:90%;'>");
                    emailBodyHTML.AppendLine("<a href=\"#" + dtCase.Rows[j]["navigationid"] + "\">" + dtCase.Rows[j]["Scenario"] + "</a></td>");
                    if (dtCase.Rows[j]["status"].ToString() == "Error")
                    {
                        emailBodyHTML.AppendLine("<td class=\"colorFailed\">Failed</td>");
                    }
                    else if (dtCase.Rows[j]["status"].ToString().ToUpper() == "SKIPPED")
                    {
                        emailBodyHTML.AppendLine("<td class=\"colorSkipped\">Skipped</td>");
                    }
                    else if (dtCase.Rows[j]["status"].ToString() == "Success")
                    {
                        emailBodyHTML.AppendLine("<td class=\"colorSucceeded\">Passed</td>");
                    }
                    else
                    {
                        emailBodyHTML.AppendLine("<td class=\"colorSucceeded\">" + dtCase.Rows[j]["status"].ToString() + "</td>");
                    }
                    // time is NUnit's seconds text or, for Behave, the formatted duration such as
                    // "01m 05s 200ms".
                    emailBodyHTML.AppendLine("<td>" + dtCase.Rows[j]["time"] + "</td>");
                    emailBodyHTML.AppendLine("</tr>");
                }
                emailBodyHTML.AppendLine("</table>");
            }
            emailBodyHTML.AppendLine("<h2>Execution Details</h2>");
            //log Report for every Scenario
            for (int i = 0; i < dtTestCases.Rows.Count; i++)
            {
                string spanclassName = "h3_failed";
                if (dtTestCases.Rows[i]["status"].ToString().ToUpper() == "SUCCESS" || dtTestCases.Rows[i]["status"].ToString().ToUpper() == "PASSED")
                {
                    spanclassName = "h3_success";
                }
                emailBodyHTML.AppendLine("<a name = \"" + dtTestCases.Rows[i]["navigationid"].ToString() + "\" />");
                emailBodyHTML.AppendLine("<h3> Scenario: " + dtTestCases.Rows[i]["Scenario"].ToString() + "</h3>");
                emailBodyHTML.AppendLine("<div class=\"description\">  tags: " + dtTestCases.Rows[i]["tags"].ToString() + "</div>");
                emailBodyHTML.AppendLine("<ul class='ul_stepsummary'>");
                string ScearioStatus = dtTestCases.Rows[i]["status"].ToString();
                if (ScearioStatus == "Error") { ScearioStatus = "Failed"; }
                else if (ScearioStatus == "Failure") { ScearioStatus = "Pending"; }
                else if (ScearioStatus == "Success") { ScearioStatus = "Passed"; }
                emailBodyHTML.AppendLine("<li class='" + spanclassName + "'>Status: " + ScearioStatus + "</li>");
                emailBodyHTML.AppendLine("<li>Execution time(sec): " + dtTestCases.Rows[i]["time"].ToString() + "</li>");
                emailBodyHTML.AppendLine("</ul>");
                emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"98%\">");
                // Non-Behave layout: one cell holds all of the test's step text and a second cell
                // holds the screenshot links. One line break is added per step, so the links sit
                // roughly level with their steps.
                if (reportFormat.ToUpper() != "BEHAVE")
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<th>Steps</th>");
                    emailBodyHTML.AppendLine("<th>Screenshot</th>");
                    emailBodyHTML.AppendLine("</tr>");
                    string scenarioId = dtTestCases.Rows[i]["id"].ToString();
                    DataView DVSteps = dtTestSteps.DefaultView;
                    DVSteps.RowFilter = "id='" + scenarioId + "'";
                    DataTable DTSteps = DVSteps.ToTable();
                    StringBuilder ss = new StringBuilder();
                    string screenshotmage = string.Empty;
                   string messagevalue = string.Empty;

                    if (DTSteps.Rows.Count > 0)
                    {
                        for (int j = 0; j < DTSteps.Rows.Count; j++)
                        {
                            // A step such as "Clicked Screenshot|shot1|Screenshot" becomes a link
                            // to shot1.Jpeg beside the report and a log line "Clicked ". A
                            // remainder that is blank adds no log line.
                            if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("Screenshot|"))
                            {
                                string screenshotName = betweenStrings(DTSteps.Rows[j]["stepinfo"].ToString(), "Screenshot|", "|Screenshot");

                                screenshotmage = screenshotmage + "<a href=\"" + screenshotName + ".Jpeg\" target=\"_blank\">Screenshot</a>";


                                var message = DTSteps.Rows[j]["stepinfo"].ToString().Replace("Screenshot|", "").Replace("|Screenshot", "").Replace(screenshotName, "");
                                if (!string.IsNullOrEmpty(message.Trim()))
                                {
                                    ss.AppendLine("<pre class=\"log\">" + message + " </pre>");
                                }
                            }
                            else if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("error:"))
                            {
                                // error: rows are escaped and followed by the test's stack trace
                                // when it has one.
                                ss.AppendLine("<div class=\"errorMessage\">" + DTSteps.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                                if (!String.IsNullOrEmpty(dtTestCases.Rows[i]["stacktrace"].ToString()))
                                {
                                    ss.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                                }
                            }
                            else
                            {
                                ss.AppendLine("<pre class=\"log\">" + DTSteps.Rows[j]["stepinfo"].ToString() + " </pre>");
                            }
                            screenshotmage = screenshotmage + "</br>";
                        }
                    }
                    else
                    {
                        // A test with no step rows shows its failure message, and its stack trace
                        // when there is one, instead.
                        ss.AppendLine("<div class=\"errorMessage\">" + dtTestCases.Rows[i]["message"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                        if (!String.IsNullOrEmpty(dtTestCases.Rows[i]["stacktrace"].ToString()))
                        {
                            ss.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                        }
                    }

                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td style='width:92%;'>");
                    emailBodyHTML.AppendLine(ss.ToString());
                    emailBodyHTML.AppendLine("</td>");
                    emailBodyHTML.AppendLine("<td>" + screenshotmage + "</td>");
                    emailBodyHTML.AppendLine("</tr>");
                    //for web reports
                }
                else
                {
                    // Behave layout: each step gets a group of rows in which its step, result and
                    // screenshot cells span as many rows as the longest message list of the test.
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<th>Steps</th>");
                    emailBodyHTML.AppendLine("<th>Result</th>");
                    emailBodyHTML.AppendLine("<th>Screenshot</th>");
                    emailBodyHTML.AppendLine("<th>Log Message</th>");
                    emailBodyHTML.AppendLine("</tr>");
                    string scenarioId = dtTestCases.Rows[i]["id"].ToString();
                    DataView DVSteps = dtTestSteps.DefaultView;
                    DVSteps.RowFilter = "id='" + scenarioId + "'";
                    DataTable DTSteps = DVSteps.ToTable();
                    StringBuilder ss = new StringBuilder();
                    string screenshotmage = string.Empty;
                    // messageCount is the largest number of log messages on any step of the test,
                    // and at least 1. Steps with 0, 2 and 3 messages give 3, so every step's cells
                    // span three rows.
                    int messageCount = 1;
                    for (int v = 0; v < DTSteps.Rows.Count; v++)
                    {
                        // messageLog holds "@@"-joined messages and empty entries are dropped, so
                        // "a@@b@@" counts as 2.
                        string[] screenShotsArray = DTSteps.Rows[v]["messageLog"].ToString().Split(new string[] { "@@" }, StringSplitOptions.RemoveEmptyEntries);
                        if (screenShotsArray.Length > messageCount)
                        {
                            messageCount = screenShotsArray.Length;
                        }
                    }
                    for (int j = 0; j < DTSteps.Rows.Count; j++)
                    {
                        string[] screenShotsArray = DTSteps.Rows[j]["messageLog"].ToString().Split(new string[] { "@@" }, StringSplitOptions.RemoveEmptyEntries);
                        if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("screenshot|"))
                        {


                            string screenshotName = betweenStrings(DTSteps.Rows[j]["stepinfo"].ToString(), "Screenshot|", "|Screenshot");

                            screenshotmage = screenshotmage + "<a href=\"" + screenshotName + ".Jpeg\" target=\"_blank\">Screenshot</a>";


                            var message = DTSteps.Rows[j]["stepinfo"].ToString().Replace("Screenshot|", "").Replace("|Screenshot", "").Replace(screenshotName, "");
                            if (String.IsNullOrEmpty(message.Trim()))
                            {
                                ss.AppendLine("<pre class=\"log\">" + message + " </pre>");
                            }

                        }
                        else if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("error:"))
                        {
                            screenshotmage = DTSteps.Rows[j]["screenshots"].ToString();
                            ss.AppendLine("<div class=\"errorMessage\">" + DTSteps.Rows[j]["stepinfo"].ToString() + "</div>");
                            ss.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString() + " </pre>");
                        }
                        else
                        {
                            ss.AppendLine("<pre class=\"log\">" + DTSteps.Rows[j]["stepinfo"].ToString() + " </pre>");
                        }
                        // Each step opens a row here. Its step, result and screenshot cells use
                        // rowspan messageCount, and the message cells below fill the spanned rows.
                        screenshotmage = screenshotmage + "</br>"; emailBodyHTML.AppendLine("<tr>");
                        emailBodyHTML.AppendLine("<td rowspan=\"" + messageCount + "\">");
                        emailBodyHTML.AppendLine("    <!-- [Initialization: Feature - GWT file1] -->");
                        // Error rows show the escaped error text and the stack trace, and they get
                        // no log message cells.
                        if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("error:"))
                        {
                            emailBodyHTML.AppendLine("<div class=\"errorMessage\">" + DTSteps.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                            emailBodyHTML.AppendLine("<pre class=\"stackTrace\">" + dtTestCases.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                            emailBodyHTML.AppendLine("</td>");
                            emailBodyHTML.AppendLine("<td rowspan=\"" + messageCount + "\">" + DTSteps.Rows[j]["result"].ToString() + "</td>");
                            if (!String.IsNullOrEmpty(DTSteps.Rows[j]["screenshots"].ToString()))
                            {
                                string screenShotsArrays = DTSteps.Rows[j]["screenshots"].ToString();
                                // Screenshot names in a comma list become one link each under
                                // screenshots/ beside the report, so "b.png,a.png" gives two links
                                // with b.png first.
                                if (screenShotsArrays.Contains(","))
                                {
                                    string[] screenShotsArrayValues = screenShotsArrays.Split(',');
                                    string tdResult = "<td rowspan =\"" + messageCount + "\"> ";
                                    for (int k = 0; k < screenShotsArrayValues.Length; k++)
                                    {
                                        tdResult = tdResult + "<a href =\"screenshots/" + screenShotsArrayValues[k] + "\" target=\"_blank\">Screenshot</a> <br/>";

                                    }
                                    tdResult = tdResult + "</td>";
                                    emailBodyHTML.AppendLine(tdResult);
                                }
                                else
                                {
                                    emailBodyHTML.AppendLine("<td rowspan=\"" + messageCount + "\"> <a href =\"screenshots/" + screenShotsArrays + "\" target=\"_blank\">Screenshot</a> </td>");
                                }
                            }
                            else
                            {
                                emailBodyHTML.AppendLine("<td rowspan=\"" + messageCount + "\"></td>");
                            }
                        }
                        else
                        {
                            emailBodyHTML.AppendLine("    <pre class=\"log\">" + DTSteps.Rows[j]["stepinfo"].ToString() + "</pre>");
                            emailBodyHTML.AppendLine("</td>");
                            emailBodyHTML.AppendLine("<td rowspan=\"" + messageCount + "\">" + DTSteps.Rows[j]["result"].ToString() + "</td>");
                            if (!String.IsNullOrEmpty(DTSteps.Rows[j]["screenshots"].ToString()))
                            {
                                string screenShotsArrays = DTSteps.Rows[j]["screenshots"].ToString();
                                if (screenShotsArrays.Contains(","))
                                {
                                    string[] screenShotsArrayValues = screenShotsArrays.Split(',');
                                    string tdResult = "<td rowspan =\"" + messageCount + "\"> ";
                                    for (int k = 0; k < screenShotsArrayValues.Length; k++)
                                    {
                                        tdResult = tdResult + "<a href =\"screenshots/" + screenShotsArrayValues[k] + "\" target=\"_blank\">Screenshot</a> <br/>";

                                    }
                                    tdResult = tdResult + "</td>";
                                    emailBodyHTML.AppendLine(tdResult);
                                }
                                else
                                {
                                    emailBodyHTML.AppendLine("<td rowspan=\"" + messageCount + "\"> <a href =\"screenshots/" + screenShotsArrays + "\" target=\"_blank\">Screenshot</a> </td>");
                                }
                            }
                            else
                            {
                                emailBodyHTML.AppendLine("<td rowspan=\"" + messageCount + "\"></td>");
                            }
                            // One message cell is written per spanned row, each followed by a row
                            // break. When a step has fewer messages than messageCount, the index
                            // throws and the catch writes an empty cell instead. One message with
                            // messageCount 3 therefore gives one filled row and two empty ones.
                            if (screenShotsArray.Length > 0)
                            {
                                for (int k = 0; k < messageCount; k++)
                                {
                                    try
                                    {
                                        emailBodyHTML.AppendLine("<td>" + screenShotsArray[k] + "</td>");
                                        emailBodyHTML.AppendLine("</tr>");
                                        emailBodyHTML.AppendLine("<tr>");
                                    }
                                    catch (Exception)
                                    {
                                        emailBodyHTML.AppendLine("<td></td>");
                                        emailBodyHTML.AppendLine("</tr>");
                                        emailBodyHTML.AppendLine("<tr>");
                                    }
                                }
                            }
                            else
                            {
                                // A step with no messages gets messageCount empty cells, so the
                                // table stays rectangular.
                                for (int k = 0; k < messageCount; k++)
                                {
                                    emailBodyHTML.AppendLine("<td></td>");
                                    emailBodyHTML.AppendLine("</tr>");
                                    emailBodyHTML.AppendLine("<tr>");
                                }
                            }
                        }
                        // Closes the row that was left open: the step row in the error case, or
                        // the extra row opened after the last message cell otherwise.
                        emailBodyHTML.AppendLine("</tr>");
                    }
                }
                emailBodyHTML.AppendLine("</table>");
            }
            //Error count Summary start here
            DataTable Errorcount = new DataTable();
            // Failed tests are grouped by exact message text, each group with a count and its test
            // ids. Messages A, B, A on tests tagged test_1, test_2, test_3 give (A, 2, "test_1,
            // test_3") and (B, 1, "test_2"). A test's id is its last tag containing "test", or
            // empty if there is none.
            Errorcount.Columns.Add("Message"); Errorcount.Columns.Add("count"); Errorcount.Columns.Add("tags");
            List<string> msgvariable = new List<string>();
            foreach (DataRow message in DTfailedTCs.Rows)
            {
                // The cell value is compared as an object, which for strings means by value. Each
                // distinct message is therefore kept once, in the order first seen.
                if (!msgvariable.Contains<object>(message["message"]))
                {
                    msgvariable.Add(message["message"].ToString());
                }
            }
            for (int i = 0; i < msgvariable.Count; i++)
            {
                int scenariocount = 0;
                string testids = string.Empty;
                for (int j = 0; j < DTfailedTCs.Rows.Count; j++)
                {
                    if (msgvariable[i] == DTfailedTCs.Rows[j]["message"].ToString())
                    {
                        scenariocount++;
                        string tid = string.Empty;
                        string[] ResultTags1 = DTfailedTCs.Rows[j]["tags"].ToString().Split(',');
                        for (int iy = 0; iy < ResultTags1.Count(); iy++)
                        {
                            if (ResultTags1[iy].Contains("test"))
                            {
                                tid = ResultTags1[iy];
                            }
                        }
                        if (scenariocount == 1)
                        {
                            testids = tid;
                        }
                        else
                        {
                            testids = testids + ", " + tid;
                        }
                    }
                }
                Errorcount.Rows.Add(msgvariable[i], scenariocount, testids);
            }
            // Any group means at least one test failed, and testCasesFailed then steers Main to
            // the failure mail.
            if (Errorcount.Rows.Count > 0)
            {
                testCasesFailed = true;
                emailBodyHTML.AppendLine("<a name = \"error_count\" />");
                emailBodyHTML.AppendLine("<h2> Failure Analysis</h2>");
                emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"100%\" >");
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<th>Error</th>");
                emailBodyHTML.AppendLine("<th>Count</th>");
                emailBodyHTML.AppendLine("<th>Test Case Number</th>");
                emailBodyHTML.AppendLine("</tr>");
                // The failure table is appended to the mail table built earlier, and emailBody is
                // replaced with both, so the mail shows totals followed by failures. Its columns
                // run error, test ids, count, while the page shows error, count, test ids.
                tableContent.AppendLine("<br><b>Failure Analysis:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"80%\">");
                tableContent.AppendLine("<tr>");
                tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Error</th>");
                tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
                tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Test Count</th>");
                tableContent.AppendLine("</tr>");
                for (int i = 0; i < Errorcount.Rows.Count; i++)
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td>");
                    string error = Errorcount.Rows[i]["message"].ToString().Replace("<", "&lt;").Replace(">", "&gt;");
                    emailBodyHTML.AppendLine("<div class=\"errorMessage\">" + error + "</div></td>");
                    emailBodyHTML.AppendLine("<td><div class=\"errorIDs\" width=\"2%!important;\">" + Errorcount.Rows[i]["count"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div></td>");
                    emailBodyHTML.AppendLine("<td><div class=\"errorTags\">" + Errorcount.Rows[i]["tags"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div></td>");
                    emailBodyHTML.AppendLine("</tr>");

                    tableContent.AppendLine("<tr>");
                    tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'><div style='color: #FFFFFF;'>" + error + "</div></td>");
                    tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + Errorcount.Rows[i]["tags"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                    tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + Errorcount.Rows[i]["count"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");

                    tableContent.AppendLine("</tr>");
                }
                emailBodyHTML.AppendLine("</table>");
                tableContent.AppendLine("</table>");
                emailBody = tableContent.ToString();
            }
            emailBodyHTML.AppendLine("</body>");
            emailBodyHTML.AppendLine("</html>");
            using (FileStream fs = new FileStream(reportPath, FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(fs, Encoding.UTF8))
                {
                    writer.WriteLine(emailBodyHTML.ToString());
                }
            }
        }
        /// <summary>
        /// Finds video links for the report header. Tests are scanned in dtTestCases order, and the
        /// first test whose steps contain "VideoCaptured|name|VideoCaptured" gives one link per
        /// such step and ends the scan. Each link is the text log's folder, a backslash and the
        /// trimmed name, so C:\run\log.txt with "v1.mp4" gives C:\run\v1.mp4.
        /// </summary>
        public static string VideoLink()
        {
            string videoLink = string.Empty;

            for (int i = 0; i < dtTestCases.Rows.Count; i++)
            {
                string scenarioId = dtTestCases.Rows[i]["id"].ToString();
                DataView DVSteps = dtTestSteps.DefaultView;
                DVSteps.RowFilter = "id='" + scenarioId + "'";
                DataTable DTSteps = DVSteps.ToTable();

                if (DTSteps.Rows.Count > 0)
                {
                    for (int j = 0; j < DTSteps.Rows.Count; j++)
                    {
                        if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("VideoCaptured|"))
                        {
                            string screenshotName = betweenStrings(DTSteps.Rows[j]["stepinfo"].ToString(), "VideoCaptured|", "|VideoCaptured").Trim();
                            videoLink = videoLink + "<a href=\"" + (Path.GetDirectoryName(txtFile) + @"\" + screenshotName) + "\" target=\"_blank\">Video</a>";
                        }
                    }
                }
                if (videoLink != "")
                {
                    break;
                }
            }

            return videoLink;
        }
        /// <summary>
        /// Writes a report of failed tests only to FailurereportPath. The readers call it before
        /// the main report is built. It reads dictSummary without fallbacks, so os-version, user
        /// and duration must all exist. Its header, bar and error summary match the main report,
        /// and its execution details cover the tests whose status is "Error".
        /// </summary>
        public static void CreateFailureHTMLReport()
        {
            string projectName = dictSummary["projectname"];
            string FeatureTittle = "Test Execution(Failure) Report";
            string Testdll = projectName + ".dll";
            string time = dictSummary["time"];
            string duration = dictSummary["duration"];
            string succeedpercentage = dictSummary["percentage"];
            string failedpercentage = dictSummary["failpercentage"];
            string pendingpercentage = dictSummary["pendingpercentage"];
            string skippedpercentage = dictSummary["skippedpercentage"];
            string totalTests = dictSummary["totalTests"];
            string succeded = dictSummary["succeeded"];
            string failed = dictSummary["failed"];
            string pending = dictSummary["pending"];
            string ignored = dictSummary["ignored"];
            string skipped = dictSummary["skipped"];
            string osVersion = dictSummary["os-version"];
            string user = dictSummary["user"];
            string exectionResultStatus = string.Empty;
            if (totalTests == succeded)
            {
                exectionResultStatus = "all tests passed";
            }
            else
            {
                exectionResultStatus = failed + " failed";
            }


            StringBuilder emailBodyHTML = new StringBuilder();
            emailBodyHTML.AppendLine("<!DOCTYPE html>");
            emailBodyHTML.AppendLine("<html>");
            emailBodyHTML.AppendLine("<head>");
            emailBodyHTML.AppendLine("<meta http-equiv = \"content-type\" content = \"text/html; charset=UTF-8\" />");
            emailBodyHTML.AppendLine("<title> " + FeatureTittle + "</title>");
            emailBodyHTML.AppendLine("<script type = \"text/javascript\" src = \"http://code.jquery.com/jquery-1.6.2.min.js\" ></script>");
            emailBodyHTML.AppendLine("<script type=\"text/javascript\" src=\"https://www.gstatic.com/charts/loader.js\"></script>");
            emailBodyHTML.AppendLine("<script type=\"text/javascript\">");
            emailBodyHTML.AppendLine("google.charts.load('current', {'packages':['corechart']});");
            emailBodyHTML.AppendLine("google.charts.setOnLoadCallback(drawChart);");
            emailBodyHTML.AppendLine("function drawChart() {");
            emailBodyHTML.AppendLine("var data = google.visualization.arrayToDataTable([");
            emailBodyHTML.AppendLine("['Type', 'Count'],");
            emailBodyHTML.AppendLine("['Passed',     " + succeded + "],");
            emailBodyHTML.AppendLine("['Failed',      " + failed + "],");
            emailBodyHTML.AppendLine("['Pending',  " + pending + "],");
            emailBodyHTML.AppendLine("['Skipped', " + skipped + "],");
            emailBodyHTML.AppendLine("['Ignored',    " + ignored + "]");
            emailBodyHTML.AppendLine("]);");
            emailBodyHTML.AppendLine("var options = {");
            emailBodyHTML.AppendLine("title: 'Execution Summary',colors: ['Green', 'Red', '#CCCCFF', '#D47BED', '#FFFF85']");
            emailBodyHTML.AppendLine("};");
            emailBodyHTML.AppendLine("var chart = new google.visualization.PieChart(document.getElementById('piechart'));");
            emailBodyHTML.AppendLine("chart.draw(data, options);");
            emailBodyHTML.AppendLine("}");
            emailBodyHTML.AppendLine("</script>");
            emailBodyHTML.AppendLine("<style type = \"text/css\">");
            emailBodyHTML.AppendLine(GetCSS());
            emailBodyHTML.AppendLine("</style>");
            emailBodyHTML.AppendLine("</head>");
            emailBodyHTML.AppendLine("<body>");
            //Project details
            emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"100%\">");
            emailBodyHTML.AppendLine("<tr><td>");
            emailBodyHTML.AppendLine("<img class=\"logo_default\" src=\"https://www.vendor.example/wp-content/uploads/2020/07/logo-05.png\" onerror=\"this.style.display = 'none'\"  alt=\"Vendor_logo\">");

            emailBodyHTML.AppendLine("<h1 class=\"h1_heading\" > " + FeatureTittle + " </h1>");
            emailBodyHTML.AppendLine("<ul class=\"ul_heading\">");
            emailBodyHTML.AppendLine("<li>Start Time: " + time + "</li>");
            emailBodyHTML.AppendLine("<li>OS: " + osVersion + "</li>");
            if (browserNAme != "")
            {
                emailBodyHTML.AppendLine("<li>Browser Name: " + browserNAme + "</li>");
            }

            emailBodyHTML.AppendLine("</ul>");
            emailBodyHTML.AppendLine("</td>");
            emailBodyHTML.AppendLine("<td><div id = \"piechart\" style = \"width: 400px; height: 200px;\" ></div></td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");
            emailBodyHTML.AppendLine("<h2> Result: " + exectionResultStatus + " </h2>");
            emailBodyHTML.AppendLine("<table class=\"testEvents\">");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<th colspan = \"2\" > Success rate</th>");
            emailBodyHTML.AppendLine("<th>Tests</th>");
            emailBodyHTML.AppendLine("<th>Succeeded</th>");
            emailBodyHTML.AppendLine("<th>Failed</th>");
            emailBodyHTML.AppendLine("<th>Pending</th>");
            emailBodyHTML.AppendLine("<th>Ignored</th>");
            emailBodyHTML.AppendLine("<th>Skipped</th>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("<tr>");
            emailBodyHTML.AppendLine("<td>");
            emailBodyHTML.AppendLine(succeedpercentage + "%");
            emailBodyHTML.AppendLine("</td>");
            emailBodyHTML.AppendLine("<td>");
            emailBodyHTML.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
            emailBodyHTML.AppendLine("<tr>");
            if (succeded != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorSucceeded\" style=\"width: " + (Convert.ToInt32(succeedpercentage) * 2) + "px;\" title=\"" + succeded + " succeeded\"/></td>");
            }
            if (failed != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorFailed\" style=\"width: " + (Convert.ToInt32(failedpercentage) * 2) + "px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
            }
            if (pending != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorPending\" style=\"width: " + (Convert.ToInt32(pendingpercentage) * 2) + "px;\" title=\"" + pending + " pending\"/></td>");
            }
            if (skipped != "0")
            {
                emailBodyHTML.AppendLine("<td><a class=\"bar colorSkipped\" style=\"width: " + (Convert.ToInt32(skippedpercentage) * 2) + "px;\" title=\"" + skipped + " pending\"/></td>");
            }

            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");
            emailBodyHTML.AppendLine("</td>");
            emailBodyHTML.AppendLine(" <td>" + totalTests + "</td>");
            emailBodyHTML.AppendLine("<td>" + succeded + "</td>");
            emailBodyHTML.AppendLine("<td>" + failed + "</td>");
            emailBodyHTML.AppendLine("<td>" + pending + "</td>");
            emailBodyHTML.AppendLine("<td>" + ignored + "</td>");
            emailBodyHTML.AppendLine("<td>" + skipped + "</td>");
            emailBodyHTML.AppendLine("</tr>");
            emailBodyHTML.AppendLine("</table>");

            //Error Summary for the Failed Scenarios
            DataView DVFailedTCs = dtTestCases.DefaultView;
            DVFailedTCs.RowFilter = "status='Error'";
            DataTable DTfailedTCs = DVFailedTCs.ToTable();
            if (DTfailedTCs.Rows.Count > 0)
            {
                emailBodyHTML.AppendLine("<a name = \"error_summary\" />");
                emailBodyHTML.AppendLine("<h2> Error Summary</h2>");
                emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"100%\">");
                emailBodyHTML.AppendLine("<tr>");
                emailBodyHTML.AppendLine("<th>Test</th>");
                emailBodyHTML.AppendLine("<th>Status</th>");
                emailBodyHTML.AppendLine("</tr>");
                for (int i = 0; i < DTfailedTCs.Rows.Count; i++)
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td style='width:90%;'>");
                    emailBodyHTML.AppendLine("<a href=\"#" + DTfailedTCs.Rows[i]["navigationid"] + "\">" + DTfailedTCs.Rows[i]["Scenario"] + "</a>");
                    emailBodyHTML.AppendLine("<div class=\"errorMessage\">" + DTfailedTCs.Rows[i]["message"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div></td>");
                    emailBodyHTML.AppendLine("<td>Failed</td>");
                    emailBodyHTML.AppendLine("</tr>");
                }
                emailBodyHTML.AppendLine("</table>");
            }
            // The counts are stored as text, so "failed > '0'" compares strings: "3" and "12" pass
            // and "0" does not.
            DataView dv = dtFeatures.DefaultView;
            dv.RowFilter = "failed > '0'";
            DataTable FailuredtFeatures = dv.ToTable();
            for (int nv = 0; nv < FailuredtFeatures.Rows.Count; nv++)
            {

                // FailingTestCaes is set to all failed tests, and the value is the same on every
                // pass of the loop. The loop assigns it only when some feature has failures;
                // otherwise it keeps its earlier value.
                DataView DVFailedTestCases = dtTestCases.DefaultView;
                DVFailedTestCases.RowFilter = "status='Error'";
                FailingTestCaes = DVFailedTestCases.ToTable();
                DataView dvcase = FailingTestCaes.DefaultView;
                dvcase.RowFilter = "info like '%" + FailuredtFeatures.Rows[nv]["featureinfo"].ToString().Replace("'", "''") + "%'";
                DataTable dtTestCaes = dvcase.ToTable();
            }

            emailBodyHTML.AppendLine("<h2>Execution Details</h2>");
            DataView DVFailedTCss = dtTestCases.DefaultView;
            DVFailedTCss.RowFilter = "status='Error'";
            // FailingTestCaes and DTfailedTCss come from the same filter on the same table, so
            // index i names the same test in both.
            DataTable DTfailedTCss = DVFailedTCss.ToTable();
            //log Report for every Scenario
            for (int i = 0; i < FailingTestCaes.Rows.Count; i++)
            {
                string spanclassName = "h3_failed";
                if (DTfailedTCss.Rows[i]["status"].ToString() == "Success" || FailingTestCaes.Rows[i]["status"].ToString() == "Passed")
                {
                    spanclassName = "h3_success";
                }
                emailBodyHTML.AppendLine("<a name = \"" + FailingTestCaes.Rows[i]["navigationid"].ToString() + "\" />");
                emailBodyHTML.AppendLine("<h3> Scenario: " + FailingTestCaes.Rows[i]["Scenario"].ToString() + "</h3>");
                emailBodyHTML.AppendLine("<div class=\"description\">  tags: " + FailingTestCaes.Rows[i]["tags"].ToString() + "</div>");
                emailBodyHTML.AppendLine("<ul class='ul_stepsummary'>");
                string ScearioStatus = FailingTestCaes.Rows[i]["status"].ToString();
                if (ScearioStatus == "Error") { ScearioStatus = "Failed"; }
                else if (ScearioStatus == "Failure") { ScearioStatus = "Pending"; }
                else if (ScearioStatus == "Success") { ScearioStatus = "Passed"; }
                emailBodyHTML.AppendLine("<li class='" + spanclassName + "'>Status: " + ScearioStatus + "</li>");
                emailBodyHTML.AppendLine("<li>Execution time(sec): " + FailingTestCaes.Rows[i]["time"].ToString() + "</li>");
                emailBodyHTML.AppendLine("</ul>");
                emailBodyHTML.AppendLine("<table class=\"testEvents\" width=\"98%\">");
                if (reportFormat.ToUpper() != "BEHAVE")
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<th>Steps</th>");
                    emailBodyHTML.AppendLine("<th>Screenshot</th>");
                    emailBodyHTML.AppendLine("</tr>");
                    string scenarioId = DTfailedTCss.Rows[i]["id"].ToString();
                    DataView DVSteps = dtTestSteps.DefaultView;
                    DVSteps.RowFilter = "id='" + scenarioId + "'";
                    DataTable DTSteps = DVSteps.ToTable();
                    StringBuilder ss = new StringBuilder();
                    string screenshotmage = string.Empty;
                    if (DTSteps.Rows.Count > 0)
                    {

                        for (int j = 0; j < DTSteps.Rows.Count; j++)
                        {
                            if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("Screenshot|"))
                            {
                                string screenshotName = betweenStrings(DTSteps.Rows[j]["stepinfo"].ToString(), "Screenshot|", "|Screenshot");

                                screenshotmage = screenshotmage + "<a href=\"" + screenshotName + ".Jpeg\" target=\"_blank\">Screenshot</a>";


                                var message = DTSteps.Rows[j]["stepinfo"].ToString().Replace("Screenshot|", "").Replace("|Screenshot", "").Replace(screenshotName, "");
                                if (!string.IsNullOrEmpty(message.Trim()))
                                {
                                    ss.AppendLine("<pre class=\"log\">" + message + " </pre>");
                                }
                            }
                            else if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("error:"))
                            {
                                ss.AppendLine("<div class=\"errorMessage\">" + DTSteps.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                                if (!String.IsNullOrEmpty(DTfailedTCss.Rows[i]["stacktrace"].ToString()))
                                {
                                    ss.AppendLine("<pre class=\"stackTrace\">" + DTfailedTCss.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                                }
                            }
                            else if (!DTSteps.Rows[j]["stepinfo"].ToString().Contains("done:"))
                            {
                                // Steps whose text contains "done:" are left out of the failure
                                // log. Other steps render as they do in the main report.
                                ss.AppendLine("<pre class=\"log\">" + DTSteps.Rows[j]["stepinfo"].ToString() + " </pre>");
                            }
                            screenshotmage = screenshotmage + "</br>";
                        }
                    }
                    else
                    {
                        ss.AppendLine("<div class=\"errorMessage\">" + DTfailedTCss.Rows[i]["message"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                        if (!String.IsNullOrEmpty(DTfailedTCss.Rows[i]["stacktrace"].ToString()))
                        {
                            ss.AppendLine("<pre class=\"stackTrace\">" + DTfailedTCss.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                        }
                    }

                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td style='width:92%;'>");
                    emailBodyHTML.AppendLine(ss.ToString());
                    emailBodyHTML.AppendLine("</td>");
                    emailBodyHTML.AppendLine("<td>" + screenshotmage + "</td>");
                    emailBodyHTML.AppendLine("</tr>");
                }
                else if (reportFormat.ToUpper() != "SIKULI")
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<th>Steps</th>");
                    emailBodyHTML.AppendLine("<th>Screenshot</th>");
                    emailBodyHTML.AppendLine("</tr>");
                    string scenarioId = DTfailedTCss.Rows[i]["id"].ToString();
                    DataView DVSteps = dtTestSteps.DefaultView;
                    DVSteps.RowFilter = "id='" + scenarioId + "'";
                    DataTable DTSteps = DVSteps.ToTable();
                    StringBuilder ss = new StringBuilder();
                    string screenshotmage = string.Empty;
                    if (DTSteps.Rows.Count > 0)
                    {

                        for (int j = 0; j < DTSteps.Rows.Count; j++)
                        {
                            if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("Screenshot|"))
                            {
                                string screenshotName = betweenStrings(DTSteps.Rows[j]["stepinfo"].ToString(), "Screenshot|", "|Screenshot");

                                screenshotmage = screenshotmage + "<a href=\"" + screenshotName + ".Jpeg\" target=\"_blank\">Screenshot</a>";


                                var message = DTSteps.Rows[j]["stepinfo"].ToString().Replace("Screenshot|", "").Replace("|Screenshot", "").Replace(screenshotName, "");
                                if (!string.IsNullOrEmpty(message.Trim()))
                                {
                                    ss.AppendLine("<pre class=\"log\">" + message + " </pre>");
                                }
                            }
                            else if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("error:"))
                            {
                                ss.AppendLine("<div class=\"errorMessage\">" + DTSteps.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                                if (!String.IsNullOrEmpty(DTfailedTCss.Rows[i]["stacktrace"].ToString()))
                                {
                                    ss.AppendLine("<pre class=\"stackTrace\">" + DTfailedTCss.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                                }
                            }
                            else if (!DTSteps.Rows[j]["stepinfo"].ToString().Contains("done:"))
                            {
                                ss.AppendLine("<pre class=\"log\">" + DTSteps.Rows[j]["stepinfo"].ToString() + " </pre>");
                            }
                            screenshotmage = screenshotmage + "</br>";
                        }
                    }
                    else
                    {
                        ss.AppendLine("<div class=\"errorMessage\">" + DTfailedTCss.Rows[i]["message"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                        if (!String.IsNullOrEmpty(DTfailedTCss.Rows[i]["stacktrace"].ToString()))
                        {
                            ss.AppendLine("<pre class=\"stackTrace\">" + DTfailedTCss.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                        }
                    }

                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<td style='width:92%;'>");
                    emailBodyHTML.AppendLine(ss.ToString());
                    emailBodyHTML.AppendLine("</td>");
                    emailBodyHTML.AppendLine("<td>" + screenshotmage + "</td>");
                    emailBodyHTML.AppendLine("</tr>");
                }
                else
                {
                    emailBodyHTML.AppendLine("<tr>");
                    emailBodyHTML.AppendLine("<th>Steps</th>");
                    emailBodyHTML.AppendLine("<th>Result</th>");
                    emailBodyHTML.AppendLine("<th>Screenshot</th>");
                    emailBodyHTML.AppendLine("</tr>");
                    string scenarioId = FailingTestCaes.Rows[i]["id"].ToString();
                    DataView DVSteps = dtTestSteps.DefaultView;
                    DVSteps.RowFilter = "id='" + scenarioId + "'";
                    DataTable DTSteps = DVSteps.ToTable();
                    StringBuilder ss = new StringBuilder();
                    string screenshotmage = string.Empty;

                    for (int j = 0; j < DTSteps.Rows.Count; j++)
                    {
                        if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("screenshot|"))
                        {
                            string screenshotName = betweenStrings(DTSteps.Rows[j]["stepinfo"].ToString(), "Screenshot|", "|Screenshot");
                            screenshotmage = screenshotmage + "<a href=\"" + screenshotName + ".Jpeg\" target=\"_blank\">Screenshot</a>";


                            var message = DTSteps.Rows[j]["stepinfo"].ToString().Replace("Screenshot|", "").Replace("|Screenshot", "").Replace(screenshotName, "");
                            if (String.IsNullOrEmpty(message.Trim()))
                            {
                                ss.AppendLine("<pre class=\"log\">" + message + " </pre>");
                            }

                        }
                        else if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("error:"))
                        {
                            screenshotmage = DTSteps.Rows[j]["screenshots"].ToString();
                            ss.AppendLine("<div class=\"errorMessage\">" + DTSteps.Rows[j]["stepinfo"].ToString() + "</div>");
                            ss.AppendLine("<pre class=\"stackTrace\">" + FailingTestCaes.Rows[i]["stacktrace"].ToString() + " </pre>");
                        }
                        else
                        {
                            ss.AppendLine("<pre class=\"log\">" + DTSteps.Rows[j]["stepinfo"].ToString() + " </pre>");
                        }
                        screenshotmage = screenshotmage + "</br>"; emailBodyHTML.AppendLine("<tr>");
                        emailBodyHTML.AppendLine("<td>");
                        emailBodyHTML.AppendLine("    <!-- [Initialization: Feature - GWT file1] -->");
                        if (DTSteps.Rows[j]["stepinfo"].ToString().Contains("error:"))
                        {
                            emailBodyHTML.AppendLine("<div class=\"errorMessage\">" + DTSteps.Rows[j]["stepinfo"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</div>");
                            emailBodyHTML.AppendLine("<pre class=\"stackTrace\">" + FailingTestCaes.Rows[i]["stacktrace"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + " </pre>");
                            emailBodyHTML.AppendLine("</td>");
                            emailBodyHTML.AppendLine("<td>" + DTSteps.Rows[j]["result"].ToString() + "</td>");
                            if (!String.IsNullOrEmpty(DTSteps.Rows[j]["screenshots"].ToString()))
                            {
                                emailBodyHTML.AppendLine("<td> <a href =\"screenshots/" + DTSteps.Rows[j]["screenshots"].ToString() + "\" target=\"_blank\">Screenshot</a> </td>");
                            }
                            else
                            {
                                emailBodyHTML.AppendLine("<td></td>");
                            }
                        }
                        else
                        {
                            emailBodyHTML.AppendLine("    <pre class=\"log\">" + DTSteps.Rows[j]["stepinfo"].ToString() + "</pre>");
                            emailBodyHTML.AppendLine("</td>");
                            emailBodyHTML.AppendLine("<td>" + DTSteps.Rows[j]["result"].ToString() + "</td>");
                            if (!String.IsNullOrEmpty(DTSteps.Rows[j]["screenshots"].ToString()))
                            {
                                emailBodyHTML.AppendLine("<td> <a href =\"screenshots/" + DTSteps.Rows[j]["screenshots"].ToString() + "\" target=\"_blank\">Screenshot</a> </td>");
                            }
                            else
                            {
                                emailBodyHTML.AppendLine("<td></td>");
                            }
                        }
                        emailBodyHTML.AppendLine("</tr>");
                    }
                }
                emailBodyHTML.AppendLine("</table>");
            }
            emailBodyHTML.AppendLine("</body>");
            emailBodyHTML.AppendLine("</html>");
            // FileMode.Create replaces any earlier failure report at this path.
            using (FileStream fs = new FileStream(FailurereportPath, FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(fs, Encoding.UTF8))
                {
                    writer.WriteLine(emailBodyHTML.ToString());
                }
            }
        }

        /// <summary>
        /// Returns the text between the first start marker and the next end marker after it, so
        /// ("a|StepNumber|7|StepNumber", "StepNumber|", "|StepNumber") gives "7". A missing end
        /// marker after the start throws, and an empty end returns everything after the start. If
        /// start is absent, IndexOf's -1 makes reading begin at position start.Length - 1.
        /// </summary>
        public static string betweenStrings(string text, string start, string end)
        {
            int p1 = text.IndexOf(start) + start.Length;
            int p2 = text.IndexOf(end, p1);
            if (end == "") return (text.Substring(p1));
            else return text.Substring(p1, p2 - p1);
        }

        /// <summary>
        /// Reads a setting from a file whose root element is ApplicationSettings. The first direct
        /// child named keyName gives its text, and a missing child gives "False". Any load failure,
        /// malformed XML included, is reported as "XML file not found". With a different root,
        /// xRoot is null and the resulting error is reported as the key not being found.
        /// </summary>
        public static string GetXMLData(string path, string keyName)
        {
            string Value = string.Empty;
            XmlDocument doc = new XmlDocument();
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
                XmlNode xRoot = doc.SelectSingleNode("ApplicationSettings");
                if (xRoot[keyName] != null)
                {
                    Value = xRoot[keyName].InnerText;
                }
                else
                {
                    Value = "False";
                }
            }
            catch
            {
                throw new Exception("XML Key with Name '" + keyName + "' not found.");
            }
            return Value;
        }


        /// <summary>
        /// Reads an NUnit result XML with a test-results root, together with its text log. The
        /// root's counts fill the summary keys, and each TestFixture adds a dtFeatures row. Each
        /// test case inside a ParameterizedTest suite adds a dtTestCases row with steps cut from
        /// the text log; test cases outside such suites are not read. Optional settings decide
        /// whether a separate failure report is written at the end.
        /// </summary>
        public static void ReadXMLAndTextFile()
        {
            // Missing settings leave the fields empty, and the failure report is then skipped
            // because SeparateFailureReport is not "True".
            try
            {
                DirectoryInfo dir = Directory.GetParent(Path.GetDirectoryName(xmlFile));
                string path = Path.Combine(dir.FullName, "ApplicationSettings.xml");
                SeparateFailureReport = GetXMLData(path, "EnableSeparateFailureReport");
                browserNAme = GetXMLData(path, "BrowserType");
                AppNAme = GetXMLData(path, "ApplicationPath");
            }
            catch
            {

            }
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFile);
            // The whole text log is read up front. A missing file throws out of this method,
            // Main's outer catch prints it, and no report is written.
            List<string> resultlist = new List<string>(File.ReadAllLines(txtFile));

            // One query returns the root, every TestFixture suite and the environment node, in
            // document order.
            XmlNodeList nodeList = doc.SelectNodes("//test-results | //test-suite[@type='TestFixture'] | //environment");
            XmlNodeList nodeRecord = doc.SelectNodes("//test-case");

            foreach (XmlNode node in nodeList)
            {
                if (node.Name == "test-results")
                {
                    // An empty total attribute skips all summary keys. A missing attribute on the
                    // root throws on null.
                    if (!String.IsNullOrEmpty(node.Attributes["total"].Value.Trim()))
                    {
                        dictSummary.Add("totalTests", node.Attributes["total"].Value.Trim());
                        // failed is the errors attribute alone. Failures lower the succeeded count
                        // without appearing in failed.
                        dictSummary.Add("failed", node.Attributes["errors"].Value.Trim());
                        dictSummary.Add("pending", node.Attributes["not-run"].Value.Trim());
                        dictSummary.Add("ignored", node.Attributes["ignored"].Value.Trim());
                        dictSummary.Add("skipped", node.Attributes["skipped"].Value.Trim());
                        string filename = Path.GetFileNameWithoutExtension(node.Attributes["name"].Value.Trim());
                        dictSummary.Add("projectname", filename);
                        // time is the date and time attributes joined by a space. CreateHTMLReport
                        // parses it back only on the Behave path, so here it is shown as it
                        // stands.
                        dictSummary.Add("time", node.Attributes["date"].Value.Trim() + " " + node.Attributes["time"].Value.Trim());
                        XmlNodeList testSuiteNode = doc.SelectNodes("//test-suite[@type='Assembly']");
                        if (testSuiteNode.Count > 0)
                        {
                            // Only the first assembly suite's time attribute, in seconds, becomes
                            // duration.
                            dictSummary.Add("duration", testSuiteNode[0].Attributes["time"].Value.Trim());
                        }

                        //calculate total,success,fail,passpercentage,failpercentage
                        int total = Convert.ToInt32(node.Attributes["total"].Value.Trim());
                        int failed = Convert.ToInt32(node.Attributes["errors"].Value.Trim());
                        // Success is total minus errors, failures, not-run, ignored and skipped.
                        // For example, total 10, errors 2, failures 0, not-run 1, ignored 0,
                        // skipped 0 gives 7 succeeded, 70 percent.
                        int success = total - (failed + Convert.ToInt32(node.Attributes["failures"].Value.Trim()) + Convert.ToInt32(node.Attributes["not-run"].Value.Trim()) + Convert.ToInt32(node.Attributes["ignored"].Value.Trim()) + Convert.ToInt32(node.Attributes["skipped"].Value.Trim()));
                        dictSummary.Add("succeeded", success.ToString());
                        // Percentages round to whole numbers, so 7 of 10 gives 70.
                        // pendingpercentage is based on not-run, so 1 of 10 gives 10.
                        dictSummary.Add("percentage", ((int)Math.Round((Double)(100 * success) / total)).ToString());
                        dictSummary.Add("failpercentage", ((int)Math.Round((Double)(100 * failed) / total)).ToString());
                        dictSummary.Add("pendingpercentage", ((int)Math.Round((Double)(100 * Convert.ToInt32(node.Attributes["not-run"].Value.Trim())) / total)).ToString());
                        dictSummary.Add("skippedpercentage", ((int)Math.Round((Double)(100 * 0) / total)).ToString());
                    }
                }
                else if (node.Name == "environment")
                {
                    // environment must carry os-version and user attributes. A second environment
                    // node throws on the duplicate key.
                    dictSummary.Add("os-version", node.Attributes["os-version"].Value.Trim());
                    dictSummary.Add("user", node.Attributes["user"].Value.Trim());
                }
                else if (node.Name == "test-suite" && node.Attributes["type"].Value.Trim().ToUpper() == "TESTFIXTURE")
                {
                    // The counts are of this fixture's own test cases.
                    int passcount = node.SelectNodes(".//results//test-suite//test-case[@result='Success']").Count;
                    int failedcount = node.SelectNodes(".//results//test-suite//test-case[@result='Error']").Count;
                    int total = node.SelectNodes(".//results//test-suite//test-case").Count;
                    int failure = node.SelectNodes(".//results//test-suite//test-case[@result='Failure']").Count;
                    // Fixture rows follow the NUnit feature layout: name as featureinfo,
                    // description as feature, time, total, passed, the Error count as failed, and
                    // the Failure count in the pending column, matching the builders showing
                    // status "Failure" as Pending. A fixture without a description attribute
                    // throws.
                    dtFeatures.Rows.Add(node.Attributes["name"].Value.Trim(), node.Attributes["description"].Value.Trim(), node.Attributes["time"].Value.Trim(), total, passcount.ToString(), failedcount.ToString(), failure, "0", "0");
                }
            }
            #region parameterized
            // Only test cases inside ParameterizedTest suites become rows, and the suite's
            // description becomes each row's Scenario text.
            XmlNodeList Paranodes = doc.SelectNodes("//test-suite[@type='ParameterizedTest']");
            Random rnd = new Random();
            foreach (XmlNode node in Paranodes)
            {
                string infopath = node.Attributes["description"].Value.Trim();
                // The suite's own test cases and categories.
                XmlNodeList testcasesPara = node.SelectNodes(".//test-case");
                // Categories anywhere under the suite are joined into one comma list that all of
                // its test cases share.
                XmlNodeList categpries = node.SelectNodes(".//categories//category");
                string joinedtag = string.Empty;
                foreach (XmlNode Ctags in categpries)
                {
                    joinedtag = joinedtag + Ctags.Attributes["name"].Value.Trim() + ",";
                }
                foreach (XmlNode eachparanode in testcasesPara)
                {
                    if (eachparanode.Name == "test-case")
                    {
                        // Test-case names may still contain the entity "&quot;" as text. It is
                        // turned back into a quote so the name can match the log lines.
                        string name = eachparanode.Attributes["name"].Value.Trim().Replace("&quot;", "\"");
                        string[] nameData = name.Split('.');
                        // The feature is the first dotted part containing "Feature_NUnit", with
                        // that text removed, so "Shop.LoginFeature_NUnit.Valid" gives "Login". A
                        // name without such a part makes the index -1, and nameData[-1] throws.
                        int index = Array.FindIndex(nameData, w => w.Contains("Feature_NUnit"));
                        string duration = eachparanode.Attributes["time"].Value.Trim();
                        string TCstatus = eachparanode.Attributes["result"].Value.Trim();
                        // The id is one more than the rows already added, and step rows carry the
                        // same id for the builders' id filter.
                        int testid = dtTestCases.Rows.Count + 1;
                        string scenarioId = testid.ToString();
                        string message = string.Empty;
                        string stacktrace = string.Empty;
                        // Error and Failure results take the first failure message and stack
                        // trace. Other results keep both empty.
                        if (TCstatus == "Error" || TCstatus == "Failure")
                        {
                            XmlNodeList messageNode = eachparanode.SelectNodes(".//failure//message");
                            if (messageNode.Count > 0)
                            {
                                message = messageNode[0].InnerText;
                            }
                            XmlNodeList stackTraceNode = eachparanode.SelectNodes(".//failure//stack-trace");
                            if (stackTraceNode.Count > 0)
                            {
                                stacktrace = stackTraceNode[0].InnerText;
                            }
                        }
                        int num = rnd.Next(0, 999999);
                        string tcID = num.ToString("D6");
                        // Ten values in the NUnit layout: id, feature, Scenario (the suite
                        // description), info (the full test name), time, status, message,
                        // stacktrace, navigationid and tags.
                        dtTestCases.Rows.Add(scenarioId, nameData[index].Replace("Feature_NUnit", ""), infopath, name, duration, TCstatus, message, stacktrace, tcID, joinedtag.TrimEnd(','));
                        int k = 0;
                        bool stepsStarted = false;
                        // Steps come from the text log. Collection starts at the first line
                        // containing the test name, in any case, and stops at the next "=>" line
                        // once a step has been taken; "->" is removed from each step. Lines "=>
                        // Shop.Login.Valid", "-> open page", "-> click", "=> Shop.Login.Other"
                        // give " open page" and " click". A name that is part of a longer test
                        // name can start at that test's line if it comes first.
                        foreach (string content in resultlist)
                        {
                            if (content.ToUpper().Contains(name.ToUpper()) | stepsStarted)
                            {
                                stepsStarted = true;
                                if (content.Contains("=>") && k != 0)
                                {
                                    stepsStarted = false;
                                    break;
                                }
                                if (!(content.Contains("=>")))
                                {
                                    dtTestSteps.Rows.Add(scenarioId, content.Replace("->", ""), "", "");
                                    k++;
                                }
                            }
                        }
                        // Every VideoCaptured line in the log is added to every test case, so
                        // VideoLink finds them all on the first test.
                        foreach (string content in resultlist)
                        {
                            if (content.Contains("VideoCaptured|"))
                            {
                                dtTestSteps.Rows.Add(scenarioId, content, "", "");
                            }
                        }
                    }
                }
            }
            #endregion
            // The failure report is named after the digits following "TestResult" in the XML path,
            // so ...\TestResult_3.xml gives FailureReport_3.html beside the XML. Without that
            // text, or with it at the very start of the path, no digits are found and the name is
            // FailureReport_.html.
            if (SeparateFailureReport == "True")
            {
                string indexNumber = string.Empty;
                int Index = xmlFile.IndexOf("TestResult");
                if (Index > 0)
                    indexNumber = xmlFile.Substring(Index);
                string digits = new string(indexNumber.Where(char.IsDigit).ToArray());
                FailurereportPath = Path.Combine(Path.GetDirectoryName(xmlFile), "FailureReport_" + digits + ".html");
                CreateFailureHTMLReport();
            }
        }
        /// <summary>
        /// Adds one dtReports row per *.xml file in the folder, newest first, from each file's
        /// test-results root. Files without that root add nothing. Succeeded is computed as in
        /// ReadXMLAndTextFile, and both percentages stay "0" when total is 0.
        /// </summary>
        public static void ReadXMLAndTextFileConsolidateReport(String path)
        {
            XmlDocument doc = new XmlDocument();
            var files = new System.IO.DirectoryInfo(path).GetFiles("*.xml").OrderByDescending(p => p.LastWriteTime).ToArray();
            for (int i = 0; i < files.Length; i++)
            {

                string PortalName = string.Empty;
                try
                {
                    // The portal name is the file name up to its first underscore, so
                    // "Shop_TestResult.xml" gives "Shop". A name without an underscore makes
                    // Remove throw, and the portal name stays empty.
                    PortalName = files[i].Name.Remove(files[i].Name.IndexOf("_"));
                }
                catch
                {

                }
                string finalfilesPath = files[i].FullName;
                // One XmlDocument is reused, and Load replaces its content for each file. A
                // malformed file throws out of the loop and stops the remaining files.
                doc.Load(finalfilesPath);


                XmlNodeList nodeList = doc.SelectNodes("//test-results | //test-suite[@type='TestFixture'] | //environment");
                XmlNodeList nodeRecord = doc.SelectNodes("//test-case");

                foreach (XmlNode node in nodeList)
                {
                    if (node.Name == "test-results")
                    {
                        if (!String.IsNullOrEmpty(node.Attributes["total"].Value.Trim()))
                        {
                            //calculate total,success,fail,passpercentage,failpercentage
                            int total = Convert.ToInt32(node.Attributes["total"].Value.Trim());
                            int failed = Convert.ToInt32(node.Attributes["errors"].Value.Trim());
                            int success = total - (failed + Convert.ToInt32(node.Attributes["failures"].Value.Trim()) + Convert.ToInt32(node.Attributes["not-run"].Value.Trim()) + Convert.ToInt32(node.Attributes["ignored"].Value.Trim()) + Convert.ToInt32(node.Attributes["skipped"].Value.Trim()));
                            string passpercentage = "0";
                            string failpercentage = "0";
                            // With total 0 the division is skipped, which leaves both percentages
                            // at "0".
                            if (total > 0)
                            {
                                passpercentage = ((int)Math.Round((Double)(100 * success) / total)).ToString();
                                failpercentage = ((int)Math.Round((Double)(100 * failed) / total)).ToString();
                            }
                            dtReports.Rows.Add(PortalName, total, success, failed, passpercentage, failpercentage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the text of every node the XPath selects, saves the file and returns true. With no
        /// match the file is still saved, with its content unchanged. Any load, query or save error
        /// returns false, and Main does not check the result.
        /// </summary>
        private static bool UpdateXML(string path, string nodeElement, string value)
        {
            bool result = false;
            try
            {
                XmlDocument xmldocument = new XmlDocument();
                xmldocument.Load(path);
                XmlNodeList elementlist = xmldocument.SelectNodes(nodeElement);
                foreach (XmlNode xn in elementlist)
                {
                    xn.InnerText = value;
                }
                xmldocument.Save(path);
                result = true;
            }
            catch (Exception)
            {
                return false;
            }
            return result;
        }

        /// <summary>
        /// Builds the NUnit Summary mail: a numbered table with one row per dtReports entry showing
        /// its counts and a pass/fail bar, sent with settings found near the XML folder. It zips
        /// the ExecutionReport folder, mails the archive, and then deletes the files in the XML
        /// folder and in ExecutionReport.
        /// </summary>
        public static void CreateHTMLMergedReport(String path)
        {
            StringBuilder tableContent = new StringBuilder();
            tableContent.AppendLine("<br><b>Execution summary:</b> <br><table style=\"border:solid 1px #e8eef4;border-collapse:collapse;\" width=\"70%\">");
            tableContent.AppendLine("<tr>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'> S.No</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Brands</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Total Test Cases</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Passed Test Cases</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;'>Failed Test Cases</th>");
            tableContent.AppendLine("<th style='padding: 5px 4px;text-align: left;background-color: #59578D;border: solid 1px #FFFFFF;font-size: 12px;color: #FFFFFF;' colspan = \"2\" > Success rate</th>");
            tableContent.AppendLine("</tr>");
            int k = 0;
            for (int i = 0; i < dtReports.Rows.Count; i++)
            {
                k = k + 1;
                var passpercentage = dtReports.Rows[i]["passpercentage"].ToString();
                var failpercentage = dtReports.Rows[i]["failpercentage"].ToString();
                string passed = dtReports.Rows[i]["passed"].ToString();
                string failed = dtReports.Rows[i]["failed"].ToString();
                tableContent.AppendLine("<tr>");
                tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + k + "</td>");
                tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;font-weight: normal;'>" + dtReports.Rows[i]["portal"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + dtReports.Rows[i]["total"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + dtReports.Rows[i]["passed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>" + dtReports.Rows[i]["failed"].ToString().Replace("<", "&lt;").Replace(">", "&gt;") + "</td>");
                tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                tableContent.AppendLine(passpercentage + "%");
                tableContent.AppendLine("</td>");
                tableContent.AppendLine("<td style='padding: 5px;border: solid 1px #FFFFFF;'>");
                tableContent.AppendLine("<table class=\"timelineview\" cellpadding=\"0\" cellspacing=\"0\">");
                tableContent.AppendLine("<tr>");
                if (passed != "0")
                {
                    // Bars use 2 px per percent as in the single report, so 80 % gives 160 px.
                    tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(passpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #90ED7B;height: 20px;\" title=\"" + passed + " succeeded\"/></td>");
                }
                if (failed != "0")
                {
                    tableContent.AppendLine("<td><a style=\"width: " + (Convert.ToInt32(failpercentage) * 2) + "px;text-decoration: none;display: block;line-height: 1px;background-color: #ED5F5F;height: 20px;\" title=\"" + failed + " failed\" href=\"#error_summary\"/></td>");
                }
                tableContent.AppendLine("</tr>");
                tableContent.AppendLine("</table>");
                tableContent.AppendLine("</tr>");
            }
            tableContent.AppendLine("</table>");
            // The table becomes the whole mail body. No report totals or failure analysis are
            // added in this mode.
            emailBody = tableContent.ToString();
            // Path.GetDirectoryName of a folder path without a trailing backslash is its parent,
            // so C:\proj\Results\Xml gives C:\proj\Results, and its parent C:\proj must hold
            // ApplicationSettings.xml. With a trailing backslash the search starts one level
            // lower, at C:\proj\Results.
            DirectoryInfo dir = Directory.GetParent(Path.GetDirectoryName(path));
            string configPath = Path.Combine(dir.FullName, "ApplicationSettings.xml");
            browserNAme = GetXMLData(configPath, "BrowserType");
            String ToEmail = GetXMLData(configPath, "ToEmail");
            String FromEmail = GetXMLData(configPath, "FromEmail");
            String from_Password = GetXMLData(configPath, "FromPassword");
            String ExecutionFailure = GetXMLData(configPath, "TestStatusForEmailAlert");
            String url = GetXMLData(configPath, "URL");
            // The subject uses the portal name given in args[3].
            string subject = portalName + ": Test execution report";

            String filePath = Path.Combine(dir.FullName, "ExecutionReport");
            // The archive name carries a dd_MM_yyyy_HH_mm_ss stamp, and the archive sits beside
            // ExecutionReport rather than inside it.
            string docPath = Path.Combine(dir.FullName, "ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".zip");
            try
            {
                string file = Path.Combine(filePath, Path.GetFileName(reportPath));
                File.Copy(reportPath, file, true);
            }
            catch
            {

            }
            try
            {
                ZipFile.CreateFromDirectory(filePath, docPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // The archive path is passed to the mail even if zipping failed above.
            EmailUtil.SendEmails(FromEmail, ToEmail, from_Password, subject, EmailTemplate.EmailBody(emailBody), docPath, true);
            try
            {
                // Forcing a collection and waiting for finalizers lets objects awaiting
                // finalization release their file handles before the deletes.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // The source XML files are deleted after mailing, so a later Summary run sees only
                // new files. Subfolders stay, and the first file that cannot be deleted ends the
                // loop with its message printed.
                DirectoryInfo DownloadPath = new DirectoryInfo(path);
                foreach (FileInfo file in DownloadPath.GetFiles())
                    file.Delete();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // ExecutionReport is emptied the same way once its archive has been sent.
                DirectoryInfo DownloadPath = new DirectoryInfo(filePath);
                foreach (FileInfo file in DownloadPath.GetFiles())
                    file.Delete();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }
    }
}
