/*
 * Turns plain-text test-run logs into a Word report, a JSON batch upload and a summary row for a
 * merged report. The parsers read each log line by line: marker lines open a scenario row and fill
 * in its name, test-case id, tags and times, and the remaining lines are stored as step lines with
 * a Pass, Fail or Warning status. GenerateWordDoc groups those step lines into Given, When/And and
 * Then rows, drives Microsoft Word through COM to write summary and per-scenario tables, and
 * copies each step's evidence files into folders beside the log. BatchRunDetails condenses the
 * same tables into one batch record, and createPayload sends it as JSON to the address held in a
 * settings token. State passes through static fields, so a parser must run before GenerateWordDoc
 * (featureDirectory, systemInfo), and ReadTestCompleteLog must run before createPayload (the
 * stored tables).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Word = Microsoft.Office.Interop.Word;
using System.IO;
using System.Net;
using System.Collections;
using Newtonsoft.Json;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Office.Interop.Word;


namespace mivoBex
{
    /// <summary>
    /// All state lives in static fields shared by every method. A report or payload call therefore
    /// relies on the values the last parse left behind, and two runs at once in one process would
    /// overwrite each other's values.
    /// </summary>
    static class WordUtil
    {
        /// <summary>
        /// Time from the first "Start Time:" line of the most recent parse. Each parser resets it
        /// to DateTime.MinValue first, and MinValue is the marker for "not yet seen".
        /// </summary>
        private static DateTime batchExecutionStartDate = DateTime.MinValue;
        /// <summary>
        /// Minutes from the first scenario start to the last "End Time:" read, formatted by the
        /// parsers with two decimals; for example, 90 seconds gives "1.50".
        /// </summary>
        private static string duration=string.Empty;
        /// <summary>
        /// Starts as "Pass" and becomes "Fail" once any parser meets a "|| Log Error:" line.
        /// Nothing in this class sets it back, so it stays "Fail" for the rest of the process.
        /// </summary>
        private static string overalStatus = "Pass";
        /// <summary>
        /// Folder next to the log file, named after the log file name up to its first underscore.
        /// GenerateWordDoc reads it to place and link evidence copies, so a parser must set it
        /// before the report is built.
        /// </summary>
        private static string featureDirectory = "";
        /// <summary>
        /// Last line that begins with "|| Log Message:"; a later such line replaces an earlier one.
        /// GenerateWordDoc prints it in the "Sys info" cell.
        /// </summary>
        private static string systemInfo = string.Empty;
        private static string emailBody=string.Empty;
        /// <summary>
        /// Scenario table and step-line table kept by the last BatchRunDetails call, so that
        /// createPayload can rebuild the batch summary without parsing the log again.
        /// </summary>
        private static DataTable batchTable;
        private static DataTable batchExecuionTable;
        private static string errorPart;
        /// <summary>
        /// Filled by BatchRunDetails1 with one outline name per scenario row and one entry per
        /// failing step line. Nothing in this class clears these lists, so they grow across calls.
        /// </summary>
        public static List<string> scenarioOutlines = new List<string>();
        public static List<string> failedReasons = new List<string>();
        /// <summary>
        /// Maps a scenario outline name to its first error text. A later error of the same outline
        /// (another example row) is not added.
        /// </summary>
        public static Dictionary<string, string> ScinarioAndError = new Dictionary<string, string>();
        /// <summary>
        /// Input contract: dtSteps holds one raw log line per row, with the scenario number in
        /// column 0, the line in column 1 and a "Tags" column, and the lines of one scenario must
        /// be adjacent. dtScenarios needs the name at index 1, the status at 3 and the duration at
        /// 6, plus "Scenario Number", "StartTime", "TestCaseID" and a writable "RowCount".
        /// Microsoft Word is started through COM, so it must be installed.
        /// </summary>
        public static void GenerateWordDoc(DataTable dtScenarios,DataTable dtSteps,string fileName)
        {

            try
            {
                // One row per log entry found inside a step line. "Step Number" holds the value of
                // j at that moment, which is the number the next summary row will get, and that
                // number later joins the logs to their table row.
                DataTable dtScinarioLogs = new DataTable();
                dtScinarioLogs.Columns.Add("Scenario Number");
                dtScinarioLogs.Columns.Add("Step Number");
                dtScinarioLogs.Columns.Add("Log");
                dtScinarioLogs.Columns.Add("Type");
                // One row per grouped step. "GWT Step" holds the Given line or the When/And lines,
                // "Expected" holds the Then lines, "Screenhot" holds the '|'-joined evidence paths
                // and "Step Number" holds the running j. The "Log" column is always written empty.
                DataTable dtSummary = new DataTable();
                dtSummary.Columns.Add("Scenario Number");
                dtSummary.Columns.Add("GWT Step");
                dtSummary.Columns.Add("Expected");
                dtSummary.Columns.Add("Log");
                dtSummary.Columns.Add("Tags");
                dtSummary.Columns.Add("Step Status");
                dtSummary.Columns.Add("Screenhot");
                dtSummary.Columns.Add("Step Number");
                // i counts the When/And lines gathered in the current group: the first keeps its
                // own wording, and later ones have "When " turned into "And ". j is one running
                // number over all scenarios and is not reset when the scenario changes.
                int i =0;
                int j = 1;
                StringBuilder sbGiven = new StringBuilder();
                StringBuilder sbGIvenAndThen = new StringBuilder();
                StringBuilder stepScreenshots = new StringBuilder();
                // Stays "Fail" from the first error (or "Warning" from the first warning, when
                // nothing failed) until the next summary row is written. The status of a grouped
                // step therefore covers every line folded into it.
                string step_status = "Pass";
                // Each dtSteps row is classed by its first '|'-separated piece and either closes a
                // summary row or adds to the open group. The log pieces of every row are recorded
                // whatever the class.
                for (int rowIndex=0;rowIndex<dtSteps.Rows.Count;rowIndex++)
                {

                    int k = 0;
                    string step = "";
                    string[] arrListStr = dtSteps.Rows[rowIndex][1].ToString().Split(new char[] { '|', '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in arrListStr)
                    {
                        // The first piece is the step text itself; the pieces after it are the log
                        // parts attached to that step.
                        if (k == 0)
                        {
                            step = line;
                        }
                        // This test stands apart from the chain below. A "Log Message:" piece is
                        // recorded here and is then still checked against the
                        // Event/Error/Warning/Picture tests, which it matches only if its text
                        // also holds one of those markers.
                        if (line.Trim().StartsWith("Log Message:"))
                        {
                            dtScinarioLogs.Rows.Add(dtSteps.Rows[rowIndex][0].ToString(), j, line.Trim().Replace("Log Message:", "") + ". ","Message");
                        }
                        if (line.Trim().StartsWith("Log Event:"))
                        {
                            dtScinarioLogs.Rows.Add(dtSteps.Rows[rowIndex][0].ToString(), j, line.Trim().Replace("Log Event:", "") + ". ", "Event");
                        }
                        else if (line.Trim().Contains("Log Error:"))
                        {
                            // Any piece containing "Log Error:" fails the whole open group,
                            // including lines gathered before this one, until the next summary row
                            // is written.
                            step_status = "Fail";
                            dtScinarioLogs.Rows.Add(dtSteps.Rows[rowIndex][0].ToString(), j, line.Trim().Replace("Log Error:", "") + ". ", "Error");
                        }
                        else if (line.Trim().Contains("Log Warning:"))
                        {
                            // A warning makes the step a Warning unless it already failed.
                            if (step_status != "Fail")
                                step_status = "Warning";
                            dtScinarioLogs.Rows.Add(dtSteps.Rows[rowIndex][0].ToString(), j, line.Trim().Replace("Log Warning:", "") + ". ", "Warning");
                        }
                        else if (line.Trim().Contains("Log Picture:"))
                        {
                            
                            // Evidence paths are kept with a trailing '|', for example
                            // "a.png|b.log|". After splitting, the empty last piece fails the
                            // File.Exists test and is skipped.
                            stepScreenshots.Append(line.Trim().Replace("Log Picture:", "").ToString()+"|");
                            
                        }
                        k++;
                    }
                    // Then lines close a group. Consecutive Then rows are stacked into Expected,
                    // and the summary row is written only at the last of them, together with the
                    // When/And lines gathered before. "When A", "When B", "Then C", "Then D" give
                    // one row with GWT Step "When A / And B" and Expected "Then C / Then D".
                    if (step.StartsWith("Then "))
                    {
                        if (rowIndex < dtSteps.Rows.Count - 1)
                        {
                            // The next row's raw text is tested, so its own first piece decides
                            // whether it continues this run of Then lines.
                            if (dtSteps.Rows[rowIndex + 1][1].ToString().StartsWith("Then "))
                            {
                                sbGIvenAndThen.AppendLine(step);
                            }
                            else
                            {
                                sbGIvenAndThen.AppendLine(step);
                                dtSummary.Rows.Add(dtSteps.Rows[rowIndex][0].ToString(), sbGiven.ToString(), sbGIvenAndThen.ToString(), "", dtSteps.Rows[rowIndex]["Tags"], step_status, stepScreenshots.ToString(), j);
                                // Resetting the status, the builders and i, and advancing j, is
                                // what starts a fresh group; any later log entry is tied to the
                                // new j.
                                step_status = "Pass";
                                sbGiven = new StringBuilder();
                                sbGIvenAndThen = new StringBuilder();
                                stepScreenshots = new StringBuilder();
                                i = 0;
                                j++;
                            }
                        }
                        else
                        {
                            // At the last dtSteps row there is no next row to look at, so the run
                            // of Then lines is closed here.
                            sbGIvenAndThen.AppendLine(step);
                            dtSummary.Rows.Add(dtSteps.Rows[rowIndex][0].ToString(), sbGiven.ToString(), sbGIvenAndThen.ToString(), "", dtSteps.Rows[rowIndex]["Tags"], step_status, stepScreenshots.ToString(), j);
                            step_status = "Pass";
                            sbGiven = new StringBuilder();
                            sbGIvenAndThen = new StringBuilder();
                            stepScreenshots = new StringBuilder();
                            i = 0;
                            j++;
                        }
                    }
                    else if (step.StartsWith("Given "))
                    {
                        // A Given line becomes a row on its own with an empty Expected, using the
                        // status and evidence collected so far.
                        dtSummary.Rows.Add(dtSteps.Rows[rowIndex][0].ToString(), step, "", "", dtSteps.Rows[rowIndex]["Tags"], step_status, stepScreenshots.ToString(), j);
                        step_status = "Pass";
                        stepScreenshots = new StringBuilder();
                        i = 0;
                        j++;
                    }
                    else
                    {
                        // Any line that is neither Given nor Then, such as When or And, is
                        // gathered into the open group.
                        if (i == 0)
                        {
                            sbGiven.AppendLine(step);

                        }
                        else
                        {
                            sbGiven.AppendLine(step.Replace("When ", "And "));
                        }
                        i++;

                    }
                    // When/And lines still gathered at a scenario's last line close there as a
                    // row of their own, so they do not carry into the next scenario.
                    if (sbGiven.Length > 0 && (rowIndex == dtSteps.Rows.Count - 1 || dtSteps.Rows[rowIndex + 1][0].ToString() != dtSteps.Rows[rowIndex][0].ToString()))
                    {
                        dtSummary.Rows.Add(dtSteps.Rows[rowIndex][0].ToString(), sbGiven.ToString(), "", "", dtSteps.Rows[rowIndex]["Tags"], step_status, stepScreenshots.ToString(), j);
                        step_status = "Pass";
                        sbGiven = new StringBuilder();
                        stepScreenshots = new StringBuilder();
                        i = 0;
                        j++;
                    }
                }
                #region "DevReport1"
                // Starts a Word instance through COM interop. Type.Missing fills each optional COM
                // argument, so Word uses its own default for it.
                Word.Application word_app = new Word.Application();
                Word.Documents docs = word_app.Documents;
                object missingObject = Type.Missing;
                // Blank document built on Word's default template.
                Word.Document doc = docs.Add(ref missingObject, ref missingObject, ref missingObject, ref missingObject);


                #region "Header"
                // Each heading is a paragraph added at the end of the document and given its text
                // and font. InsertParagraphAfter then closes it, so the next Add starts on a new
                // line.
                Word.Paragraphs paras = doc.Paragraphs;


                Word.Paragraph testSetOne_paragraph = paras.Add(ref missingObject);
                testSetOne_paragraph.Format.SpaceAfter = 10;
                testSetOne_paragraph.Range.Text = "1 Test Set";
                testSetOne_paragraph.Range.Font.Size = 16;
                testSetOne_paragraph.Range.Font.Bold = 1;
                testSetOne_paragraph.Range.InsertParagraphAfter();

                Word.Paragraphs testSetIDParagraphs = doc.Paragraphs;

                Word.Paragraph testSetID_paragraph = testSetIDParagraphs.Add(ref missingObject);
                testSetID_paragraph.Format.SpaceAfter = 10;
                testSetID_paragraph.Range.Font.Size = 14;
                testSetID_paragraph.Range.Font.Bold = 1;
                testSetID_paragraph.Range.Text = "1.1 Test Set ID: Automation";
                testSetID_paragraph.Range.InsertParagraphAfter();


                Word.Paragraphs testSetExecSummaryParagraphs = doc.Paragraphs;

                Word.Paragraph testSetExecSummary_paragraph = testSetExecSummaryParagraphs.Add(ref missingObject);
                testSetExecSummary_paragraph.Format.SpaceAfter = 10;
                testSetExecSummary_paragraph.Range.Font.Size = 14;
                testSetExecSummary_paragraph.Range.Font.Bold = 1;
                testSetExecSummary_paragraph.Range.Text = "1.1.1 Test Execution Summary";
                testSetExecSummary_paragraph.Range.InsertParagraphAfter();

                // Tables are later reached through doc.Tables by number. The document's top-level
                // tables are counted in order, and tables nested inside cells are not counted.
                // This summary is therefore table 1, the scenario table is 2, and the step tables
                // are 3, 4 and so on.
                int tbl_execution_summary = 1;



                Word.Paragraphs execution_summary_Paragraphs = doc.Paragraphs;

                Word.Paragraph execution_summary_paragraph = execution_summary_Paragraphs.Add(ref missingObject);
                Word.Tables execution_summary_tables = doc.Tables;
                Word.Range execution_summary_wrdRng = execution_summary_paragraph.Range;
                int execution_summary_wrdTable_rows = 3;
                int execution_summary_wrdTable_cols = 2;
                // Three rows by two columns: the header, the run name and the system information.
                execution_summary_tables.Add(execution_summary_wrdRng, execution_summary_wrdTable_rows, execution_summary_wrdTable_cols, ref missingObject, ref missingObject);

                doc.Tables[tbl_execution_summary].Range.Font.Bold = 0;
                doc.Tables[tbl_execution_summary].Range.Font.Size = 10;
                doc.Tables[tbl_execution_summary].Range.Paragraphs.SpaceAfter = 0;
                doc.Tables[tbl_execution_summary].Range.Paragraphs.SpaceBefore = 0;
                doc.Tables[tbl_execution_summary].Columns.AutoFit();
                doc.Tables[tbl_execution_summary].AutoFitBehavior(WdAutoFitBehavior.wdAutoFitContent);
                doc.Tables[tbl_execution_summary].Borders.InsideLineStyle =
                Word.WdLineStyle.wdLineStyleSingle;
                doc.Tables[tbl_execution_summary].Borders.OutsideLineStyle =
                Word.WdLineStyle.wdLineStyleSingle;

                doc.Tables[tbl_execution_summary].Cell(1,1).Range.Text = "Field Label";
                doc.Tables[tbl_execution_summary].Cell(1, 2).Range.Text = "Field Value";
                doc.Tables[tbl_execution_summary].Rows[1].Range.Paragraphs.SpaceAfter = 0;
                doc.Tables[tbl_execution_summary].Rows[1].Range.Paragraphs.SpaceBefore = 0;

                doc.Tables[tbl_execution_summary].Rows[1].Shading.BackgroundPatternColor = WdColor.wdColorDarkBlue;
                doc.Tables[tbl_execution_summary].Rows[1].Range.Font.Color = WdColor.wdColorWhite;

                doc.Tables[tbl_execution_summary].Cell(2, 1).Range.Text = "Run Name";
                // The run name uses the current local time at report creation, not a time read
                // from the log, formatted as day, month, year, hours, minutes and seconds without
                // separators.
                doc.Tables[tbl_execution_summary].Cell(2, 2).Range.Text = "TestExecution_" + DateTime.Now.ToString("ddMMyyyyHHmmss");

                StringBuilder sysInformation = new StringBuilder();
                // systemInfo is the last "|| Log Message:" line of the parse. The marker text is
                // removed and each pipe-separated piece goes on its own line in the cell; the cell
                // stays empty if no such line was read.
                foreach (string line in systemInfo.Replace("Log Message:", "").Split(new char[] { '|', '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    sysInformation.AppendLine(line.Trim());
                }
                doc.Tables[tbl_execution_summary].Cell(3, 1).Range.Text = "Sys info";
                doc.Tables[tbl_execution_summary].Cell(3, 2).Range.Text = sysInformation.ToString();
                #endregion
                #region "Sceinario Summary"
                int tbl_step_level_details, tbl_details;

                // Step tables start at number 3 because tables 1 and 2 are the two summary tables;
                // the number rises by one after each scenario.
                tbl_step_level_details = 3;

                Word.Paragraphs testSetExecIndSummaryParagraphs = doc.Paragraphs;

                Word.Paragraph testSetExecIndSummary_paragraph = testSetExecIndSummaryParagraphs.Add(ref missingObject);
                testSetExecIndSummary_paragraph.Format.SpaceAfter = 10;
                testSetExecIndSummary_paragraph.Range.Font.Size = 14;
                testSetExecIndSummary_paragraph.Range.Font.Bold = 1;
                testSetExecIndSummary_paragraph.Range.Text = "1.1.1.1 Test Scenario Summary";
                testSetExecIndSummary_paragraph.Range.InsertParagraphAfter();


                Word.Paragraphs scSummaryParagraphs = doc.Paragraphs;

                Word.Paragraph scSummary_paragraph = scSummaryParagraphs.Add(ref missingObject);
                Word.Tables scSummary_tables = doc.Tables;
                Word.Range scSummary_wrdRng = scSummary_paragraph.Range;
                // Passed as the row count: one row per scenario plus the header row, so 4
                // scenarios give 5 rows.
                int wrdTableCol = dtScenarios.Rows.Count + 1;  // add 1 row for repea the headers in the word table
                // Passed as the column count: S No, Scenario Name, Status, Execution date and
                // Time, and Test Duration.
                int wrdTableRows = 5;

                scSummary_tables.Add(scSummary_wrdRng, wrdTableCol, wrdTableRows, ref missingObject, ref missingObject);
                tbl_details = 2;
                doc.Tables[tbl_details].AllowAutoFit = true;
                doc.Tables[tbl_details].AutoFitBehavior(WdAutoFitBehavior.wdAutoFitContent);
                doc.Tables[tbl_details].Range.Paragraphs.SpaceAfter = 0;
                doc.Tables[tbl_details].Range.Paragraphs.SpaceBefore = 0;

                doc.Tables[tbl_details].Range.Font.Size = 10;
                doc.Tables[tbl_details].Borders.InsideLineStyle =
                   Word.WdLineStyle.wdLineStyleSingle;
                doc.Tables[tbl_details].Borders.OutsideLineStyle =
                  Word.WdLineStyle.wdLineStyleSingle;
                // Set Column Header Name

                doc.Tables[tbl_details].Cell(1, 1).Range.Text = "S No";
                doc.Tables[tbl_details].Cell(1, 2).Range.Text = "Scenario Name";
                doc.Tables[tbl_details].Cell(1, 3).Range.Text = "Status";
                doc.Tables[tbl_details].Cell(1, 4).Range.Text = "Execution date and Time";
                doc.Tables[tbl_details].Cell(1, 5).Range.Text = "Test Duration";

                doc.Tables[tbl_details].Rows[1].Shading.BackgroundPatternColor = WdColor.wdColorDarkBlue;
                doc.Tables[tbl_details].Rows[1].Range.Font.Color = WdColor.wdColorWhite;

                // Scenario k (counted from 0) fills table row k + 2, because row 1 is the header.
                for (int iScenCount = 0; iScenCount < dtScenarios.Rows.Count; iScenCount++)
                {
                  
                    doc.Tables[tbl_details].Cell(iScenCount + 2, 1).Range.Text = (iScenCount + 1).ToString();
                    doc.Tables[tbl_details].Cell(iScenCount + 2, 2).Range.Text = dtScenarios.Rows[iScenCount][1].ToString();
                    doc.Tables[tbl_details].Cell(iScenCount + 2, 3).Range.Text = dtScenarios.Rows[iScenCount][3].ToString();
                    // Status text is coloured green for Pass, red for Fail and yellow for Warning;
                    // any other text keeps the table's default colour.
                    if (dtScenarios.Rows[iScenCount][3].ToString()=="Pass")
                    {
                        doc.Tables[tbl_details].Cell(iScenCount + 2, 3).Range.Font.Color = Word.WdColor.wdColorGreen;
                    }
                    else if (dtScenarios.Rows[iScenCount][3].ToString() == "Fail")
                    {
                        doc.Tables[tbl_details].Cell(iScenCount + 2, 3).Range.Font.Color = Word.WdColor.wdColorRed;
                    }
                    else if (dtScenarios.Rows[iScenCount][3].ToString() == "Warning")
                    {
                        doc.Tables[tbl_details].Cell(iScenCount + 2, 3).Range.Font.Color = Word.WdColor.wdColorYellow;
                    }
                    doc.Tables[tbl_details].Cell(iScenCount + 2, 4).Range.Text = dtScenarios.Rows[iScenCount]["StartTime"].ToString();
                    // Column 6 is the "Duration" text the parser wrote as hours:minutes:seconds.
                    doc.Tables[tbl_details].Cell(iScenCount + 2, 5).Range.Text = dtScenarios.Rows[iScenCount][6].ToString();
                }
                #endregion
                #region "Step Level"
                Word.Paragraphs testStepIndSummaryParagraphs = doc.Paragraphs;

                Word.Paragraph testStepIndSummary_paragraph = testStepIndSummaryParagraphs.Add(ref missingObject);
                testStepIndSummary_paragraph.Format.SpaceAfter = 10;
                testStepIndSummary_paragraph.Range.Font.Size = 14;
                testStepIndSummary_paragraph.Range.Font.Bold = 1;
                testStepIndSummary_paragraph.Range.Text = "1.1.1.1.1 Test Step Summary";
                testStepIndSummary_paragraph.Range.InsertParagraphAfter();

                // Counts each scenario's step-table rows before any step table is built. Every
                // summary row takes one table row, and a row with evidence paths takes a second
                // one for the evidence links; three summary rows, one with evidence, give a
                // RowCount of 4.
                for (int iCount = 0; iCount < dtScenarios.Rows.Count; iCount++)
                {
                    DataView dvScenarioSteps = new DataView(dtSummary);
                    // Scenario numbers are stored as text, so the filter compares quoted strings.
                    dvScenarioSteps.RowFilter = "[Scenario Number]='" + dtScenarios.Rows[iCount]["Scenario Number"] + "'";
                    DataTable dtScSteps = dvScenarioSteps.ToTable();
                    int counter = 0;
                    for (int r = 0; r < dtScSteps.Rows.Count; r++)
                    {
                        if (!string.IsNullOrEmpty(dtScSteps.Rows[r][6].ToString()))
                            counter++;
                        counter++;
                    }
                    dtScenarios.Rows[iCount]["RowCount"] = counter;
                }


                #endregion
                for (int iFeatureCount=0; iFeatureCount < dtScenarios.Rows.Count; iFeatureCount++)
                {
                    string featureDirPath="";
                    // Evidence for a scenario goes in a subfolder named by its trimmed TestCaseID
                    // under featureDirectory. With no TestCaseID, featureDirPath stays empty, and
                    // Path.Combine then gives the step folders as paths relative to the current
                    // working directory.
                    if (!string.IsNullOrEmpty(dtScenarios.Rows[iFeatureCount]["TestCaseID"].ToString()))
                    {

                        featureDirPath = Path.Combine(featureDirectory, dtScenarios.Rows[iFeatureCount]["TestCaseID"].ToString().Trim());
                        if (!Directory.Exists(featureDirPath))
                        {
                            Directory.CreateDirectory(featureDirPath);
                        }
                    }
                    Word.Paragraphs feature_Paragraphs = doc.Paragraphs;
                    Word.Paragraph feature_tbl_paragraph= feature_Paragraphs.Add(ref missingObject);
                    feature_tbl_paragraph.Format.SpaceBefore = 10;
                    feature_tbl_paragraph.Format.SpaceAfter = 0;
                    feature_tbl_paragraph.Range.Font.Size = 10;
                    feature_tbl_paragraph.Range.Font.Bold = 1;
                    // The heading shows the scenario name as it was read, including its "Scenario
                    // outline:" text, indented by four spaces.
                    feature_tbl_paragraph.Range.Text = "    " + (iFeatureCount + 1).ToString() + ". " + dtScenarios.Rows[iFeatureCount][1].ToString();
                    feature_tbl_paragraph.Range.InsertParagraphAfter();
                    DataView dvScenarioSteps = new DataView(dtSummary);
                    dvScenarioSteps.RowFilter = "[Scenario Number]='" + dtScenarios.Rows[iFeatureCount]["Scenario Number"] + "'";
                    DataTable dtScSteps = dvScenarioSteps.ToTable();


                    Word.Paragraphs feature_tbl_Paragraphs = doc.Paragraphs;

                    // The step table is inserted at this empty paragraph.
                    Word.Paragraph feature_tbl_paragraphBlank = feature_tbl_Paragraphs.Add(ref missingObject);
                    int count = 0;
                    try
                    {
                        // RowCount was filled just above. If it does not convert, two rows per
                        // summary row plus two are assumed; for example, 3 steps give 8 rows.
                        count = Convert.ToInt32(dtScenarios.Rows[iFeatureCount]["RowCount"].ToString());
                    }
                    catch
                    {
                        count = 2 * (dtScSteps.Rows.Count + 1);
                    }
                    Word.Tables feature_tbl_even_tables = doc.Tables;
                    Word.Range feature_tbl_even_wrdRng = feature_tbl_paragraphBlank.Range;
                    // One extra row for the header.
                    int wrdtableRows = count + 1;
                    int wrdTableCols = 5;

                    feature_tbl_even_tables.Add(feature_tbl_even_wrdRng, wrdtableRows, wrdTableCols, ref missingObject, ref missingObject);

                    doc.Tables[tbl_step_level_details].AllowAutoFit = true;
                    doc.Tables[tbl_step_level_details].AutoFitBehavior(WdAutoFitBehavior.wdAutoFitContent);
                    doc.Tables[tbl_step_level_details].Range.Paragraphs.SpaceAfter = 0;
                    doc.Tables[tbl_step_level_details].Range.Paragraphs.SpaceBefore = 0;

                    doc.Tables[tbl_step_level_details].Range.Font.Size = 10;
                    doc.Tables[tbl_step_level_details].Range.Font.Bold = 0;
                    doc.Tables[tbl_step_level_details].Borders.InsideLineStyle =
                       Word.WdLineStyle.wdLineStyleSingle;
                    doc.Tables[tbl_step_level_details].Borders.OutsideLineStyle =
                      Word.WdLineStyle.wdLineStyleSingle;


                    doc.Tables[tbl_step_level_details].Cell(1, 1).Range.Text = "Step No";
                    doc.Tables[tbl_step_level_details].Cell(1, 2).Range.Text = "Status";
                    doc.Tables[tbl_step_level_details].Cell(1, 3).Range.Text = "Description";
                    doc.Tables[tbl_step_level_details].Cell(1, 4).Range.Text = "Expected Results";
                    doc.Tables[tbl_step_level_details].Cell(1, 5).Range.Text = "Actual Results";

                    doc.Tables[tbl_step_level_details].Rows[1].Shading.BackgroundPatternColor = WdColor.wdColorDarkBlue;
                    doc.Tables[tbl_step_level_details].Rows[1].Range.Font.Color = WdColor.wdColorWhite;
                    // index is the table-row offset and is kept apart from the step counter. Each
                    // step uses row index + 2, and a step with evidence moves index one further so
                    // its links take the row below. Step 1 with evidence uses rows 2 and 3, and
                    // step 2 then lands on row 4.
                    int index = 0;
                    for (int jStepCount = 0; jStepCount < dtScSteps.Rows.Count; jStepCount++)
                    {

                        // Step numbers restart at 1 for each scenario, unlike j in the summary
                        // table.
                        doc.Tables[tbl_step_level_details].Cell(index + 2, 1).Range.Text = (jStepCount + 1).ToString();
                        doc.Tables[tbl_step_level_details].Cell(index + 2, 2).Range.Text = dtScSteps.Rows[jStepCount][5].ToString();
                        if (dtScSteps.Rows[jStepCount][5].ToString() == "Pass")
                        {
                            doc.Tables[tbl_step_level_details].Cell(index + 2, 2).Range.Font.Color = Word.WdColor.wdColorGreen;
                        }
                        else if (dtScSteps.Rows[jStepCount][5].ToString() == "Fail")
                        {
                            doc.Tables[tbl_step_level_details].Cell(index + 2, 2).Range.Font.Color = Word.WdColor.wdColorRed;
                        }
                        else if (dtScSteps.Rows[jStepCount][5].ToString() == "Warning")
                        {
                            doc.Tables[tbl_step_level_details].Cell(index + 2, 2).Range.Font.Color = Word.WdColor.wdColorYellow;
                        }
                        // Expected holds the gathered Then lines. Given rows, and When/And rows
                        // closed at the end of a scenario, have none and show "None".
                        string expected= "None";
                        if (!string.IsNullOrEmpty(dtScSteps.Rows[jStepCount][2].ToString()))
                        {
                            expected = dtScSteps.Rows[jStepCount][2].ToString();
                        }
                        doc.Tables[tbl_step_level_details].Cell(index + 2, 4).Range.Text = expected;
                        doc.Tables[tbl_step_level_details].Cell(index + 2, 3).Range.Text = dtScSteps.Rows[jStepCount][1].ToString();
                        if (dtScSteps.Rows[jStepCount][5].ToString() == "Pass")
                        {
                            doc.Tables[tbl_step_level_details].Cell(index + 2, 2).Range.Font.Color = Word.WdColor.wdColorGreen;
                        }
                        else if (dtScSteps.Rows[jStepCount][5].ToString() == "Fail")
                        {
                            doc.Tables[tbl_step_level_details].Cell(index + 2, 2).Range.Font.Color = Word.WdColor.wdColorRed;
                        }
                        else if (dtScSteps.Rows[jStepCount][5].ToString() == "Warning")
                        {
                            doc.Tables[tbl_step_level_details].Cell(index + 2, 2).Range.Font.Color = Word.WdColor.wdColorYellow;
                        }
                        DataView dvScenarioLogs = new DataView(dtScinarioLogs);
                        // Logs are matched on the scenario and on the summary row's Step Number,
                        // which is the j value both tables got while the step lines were grouped.
                        dvScenarioLogs.RowFilter = "[Scenario Number]='" + dtScenarios.Rows[iFeatureCount]["Scenario Number"] + "' and [Step Number]='" + dtScSteps.Rows[jStepCount][7] + "'";
                        DataTable dtScenarioLogs = dvScenarioLogs.ToTable();
                        doc.Tables[tbl_step_level_details].Cell(index + 2, 5).Range.Text= doc.Tables[tbl_step_level_details].Cell(index + 2, 5).Range.Text ?? "";
                        if (dtScenarioLogs.Rows.Count > 0)
                        {
                            // Log entries are listed in a one-column table nested in the Actual
                            // Results cell, one row per entry. Such nested tables do not shift the
                            // doc.Tables numbering.
                            Word.Table objNestedTbl = doc.Tables[tbl_step_level_details].Cell(index + 2, 5).Range.Tables
                            .Add(doc.Tables[tbl_step_level_details].Cell(index + 2, 5).Range, dtScenarioLogs.Rows.Count, 1, ref missingObject, ref missingObject);

                            for (int k = 0; k < dtScenarioLogs.Rows.Count; k++)
                            {
                                // The "Type" column decides the colour: Error entries are red, and
                                // Message, Event and Warning entries are black.
                                if (dtScenarioLogs.Rows[k][3].ToString().Contains("Error"))
                                {
                                    objNestedTbl.Rows[k + 1].Cells[1].Range.Text = dtScenarioLogs.Rows[k][2].ToString();
                                    objNestedTbl.Rows[k + 1].Cells[1].Range.Font.Color = Word.WdColor.wdColorRed;
                                }
                                else
                                {
                                    objNestedTbl.Rows[k + 1].Cells[1].Range.Text = dtScenarioLogs.Rows[k][2].ToString();
                                    objNestedTbl.Rows[k + 1].Cells[1].Range.Font.Color = Word.WdColor.wdColorBlack;
                                }
                                
                            }
                        }
                        string screenShots = dtScSteps.Rows[jStepCount][6].ToString();
                        if (!string.IsNullOrEmpty(screenShots))
                        {
                            string screenCaptureLinks = "Test step evidence:";
                            // Moves to the row after the step's own row, which becomes the
                            // evidence row.
                            index++;
                            // The folder "Step N" (N counted from 1 within each scenario) under
                            // the test-case folder collects copies of the step's evidence.
                            string path = Path.Combine(featureDirPath, "Step " + (jStepCount+1).ToString());
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            int sccount = 1;
                            // Each stored path is checked as it stands. Existing files whose path
                            // contains ".png" are copied as pictures, other existing files are
                            // copied as logs, and paths that do not exist, such as the empty last
                            // piece, are skipped.
                            foreach (string filepath in screenShots.Split('|'))
                            {
                                
                                if (File.Exists(filepath) && filepath.Contains(".png"))
                                {
                                    // Copies are renamed StepN_M.png. File.Copy with true
                                    // overwrites a file of that name left by an earlier run.
                                    string destinationPath = Path.Combine(path, "Step" + ((jStepCount+1).ToString()) + "_" +sccount + ".png");
                                    // The link is relative and starts at featureDirectory's own
                                    // folder name. For a featureDirectory ending in "Login",
                                    // TestCaseID "TC01" and the second picture of step 2, the link
                                    // is "Login/TC01/Step 2/Step2_2.png".
                                    string filelink=Path.GetFileName(featureDirectory) + "/" + Path.GetFileName(Directory.GetParent(path).ToString()) + "/"+ Path.GetFileName(path)+ "/Step"+((jStepCount + 1).ToString()) + "_" + sccount + ".png";
                                    File.Copy(filepath.Trim(), destinationPath, true);
                                    sccount++;
                                    screenCaptureLinks+="<<" + filelink + ">>"+Environment.NewLine;

                                }
                                else if(File.Exists(filepath))
                                {
                                    // Non-picture files go into a "Logs" subfolder of the step
                                    // folder and keep their own file name.
                                    string Logpath = Path.Combine(path,"Logs");
                                    if (!Directory.Exists(Logpath))
                                    {
                                        Directory.CreateDirectory(Logpath);
                                    }
                                    string logFileName=Path.GetFileName(filepath);

                                    string destinationPath = Path.Combine(Logpath, logFileName);
                                    string filelink = Path.GetFileName(featureDirectory) + "/" + Path.GetFileName(Directory.GetParent(path).ToString()) + "/" + Path.GetFileName(path) + "/" + Path.GetFileName(Logpath) + "/" + logFileName ;
                                    File.Copy(filepath.Trim(), destinationPath, true);
                                    Thread.Sleep(500);
                                    // The same counter numbers pictures and logs, so picture, log,
                                    // picture gives Step1_1.png and then Step1_3.png.
                                    sccount++;
                                    screenCaptureLinks += "<<" + filelink + ">>"+ Environment.NewLine;
                                }
                            }
                            
                            // The evidence row's five cells are merged into one, and the
                            // "<<link>>" lines go into a new paragraph of that cell at font size
                            // 10.
                            Word.Cell mCell = doc.Tables[tbl_step_level_details].Cell(index + 2, 1);
                            mCell.Merge(doc.Tables[tbl_step_level_details].Cell(index + 2, 5));
                            Word.Paragraphs collCell = mCell.Range.Paragraphs;
                            Word.Paragraph collCellParagraph = collCell.Add(ref missingObject);
                            collCellParagraph.Range.Text = screenCaptureLinks;
                            collCellParagraph.Range.Font.Size = 10;
                        }
                        index++;
                    }                                    
                    // The next scenario's table is the next top-level table in the document.
                    tbl_step_level_details++;
                }
              
                // Saves to fileName, leaving every optional argument as Type.Missing so that Word
                // decides the defaults.
                doc.SaveAs2(fileName, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject, ref missingObject);

                // Closes the Word instance started above.
                word_app.Quit(ref missingObject, ref missingObject, ref missingObject);

                #endregion


            }
            catch (Exception ex)
            {
                // Any exception raised while grouping the steps or building the document is
                // written to the console and not rethrown. The caller returns normally without
                // knowing whether a file was saved.
                Console.WriteLine(ex.Message+" Stack trace: "+ ex.StackTrace);
               
            }
          
        }
        /// <summary>
        /// Parses one log file into the scenario table and the step-line table, sets the shared
        /// fields, and then builds the Word report at outputFile. Recognised lines are handled in a
        /// fixed order and most end with continue, so a line counts as a step line only when no
        /// earlier test matched it.
        /// </summary>
        public static void ReadTestCompleteLogAndGenerateWordReport(string text_file, string outputFile)
        {
            
            // One row per step-related log line: the scenario number, the raw line, the tags
            // current when it was read, and that line's own status.
            DataTable dtScinarioLogs = new DataTable();
            dtScinarioLogs.Columns.Add("Scenario Number");
            dtScinarioLogs.Columns.Add("GWT Step");
            dtScinarioLogs.Columns.Add("Tags");
            dtScinarioLogs.Columns.Add("Step Status");

            // One row per "Scenario Start" marker. Later lines fill the name, test-case id, times
            // and duration into the last row added, and RowCount is left for GenerateWordDoc.
            DataTable dtScenario = new DataTable();
            dtScenario.Columns.Add("Scenario Number");
            dtScenario.Columns.Add("Scenario Name");
            dtScenario.Columns.Add("Tags");
            dtScenario.Columns.Add("Status");
            dtScenario.Columns.Add("StartTime");
            dtScenario.Columns.Add("EndTime");
            dtScenario.Columns.Add("Duration");
            dtScenario.Columns.Add("TestCaseID");
            dtScenario.Columns.Add("RowCount");
            int iScenario = 0;

            string scTags = "";
            string scStatus = "Pass";
            DateTime startTime = DateTime.MinValue;
            DateTime endTime = DateTime.MinValue;
            

            // Reset so that the first "Start Time:" in this file becomes the batch start.
            batchExecutionStartDate= DateTime.MinValue;
            duration = string.Empty;
            
            foreach (string line in File.ReadLines(text_file))
            {

                // The status is reset for each line, so each stored line carries only its own
                // markers.
                string step_status = "Pass";
                // A line starting with "|| Log Message:" is kept only as system information and is
                // not stored as a step line; each such line replaces the previous one.
                if (line.StartsWith("|| Log Message:"))
                {
                    systemInfo=line;
                    continue;
                }
                if (line.Contains("**************** Scenario Start*************************"))
                {
                    iScenario++;
                    // A new scenario starts as "Pass" with the tags last seen. scStatus never
                    // changes, and a later error line turns the row to "Fail".
                    dtScenario.Rows.Add(iScenario.ToString(), "", scTags, scStatus, "", "", "", "", "");
                    continue;
                }

                if (line.Contains("Scenaro Tags:"))
                {
                    // Takes only the text between the first and second colons; for example,
                    // "Scenaro Tags: @smoke" gives " @smoke", with its leading space.
                    scTags = line.Split(':')[1];
                    continue;
                }
                if (line.Contains("Scenario outline:"))
                {
                    // The name is the first pipe-separated piece, prefix included. TestCaseID is
                    // the text after the prefix up to the first '-', so "Scenario
                    // outline:TC01-Login works" gives "TC01". A "Scenario outline:" line before
                    // any "Scenario Start" has no row to write to and throws.
                    string scenarioName = line.ToString().Split(new char[] { '|', '|' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["Scenario Name"] = scenarioName;
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["TestCaseID"] = scenarioName.Replace("Scenario outline:","").Split('-')[0];                   
                    continue;
                }
                

                if (line.Contains("**************** Scenario End*************************")) continue;

                if (line.Contains("Start Time:"))
                {
                    // DateTime.Parse uses the current culture, so the log's time format must parse
                    // on the machine running this. A line it cannot read throws FormatException,
                    // which this method does not catch.
                    startTime = DateTime.Parse(line.Replace("Start Time:", "").Trim());
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["StartTime"] = startTime;
                    if (batchExecutionStartDate == DateTime.MinValue)
                    {
                        batchExecutionStartDate = startTime;
                    }
                    continue;
                }
                if (line.Contains("End Time:"))
                {
                    endTime = DateTime.Parse(line.Replace("End Time:", "").Trim());
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["EndTime"] = endTime;
                    TimeSpan diff = endTime.Subtract(startTime);
                    // Only the Hours, Minutes and Seconds parts are shown, without padding; for
                    // example, 1 minute 5 seconds gives "0:1:5". A span of a day or more shows no
                    // days part.
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["Duration"] = string.Format("{0}:{1}:{2}", diff.Hours, diff.Minutes, diff.Seconds);
					continue;
                }
                
                // Blank lines are dropped only after the marker tests, none of which match an
                // empty string.
                if (string.IsNullOrEmpty(line)) continue;

                // An error line fails the current scenario and the process-wide overalStatus, and
                // its own row is stored as "Fail".
                if (line.Contains("|| Log Error:"))
                {
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["Status"] = "Fail";
                    step_status = "Fail";
                    overalStatus = "Fail";
                }
                // This test runs after the error test, so a line with both markers is stored as
                // "Warning" while its scenario stays "Fail".
                if (line.Contains("|| Log Warning:"))
                {
                    step_status = "Warning";
                }
                dtScinarioLogs.Rows.Add(iScenario.ToString(), line, scTags, step_status);
            }
            // Batch length in minutes, from the first start time to the last end time read; for
            // example, 1 minute 30 seconds gives "1.50". With no time lines, both values stay
            // MinValue and the result is "0.00".
            duration=string.Format("{0:0.00}", endTime.Subtract(batchExecutionStartDate).TotalMinutes);

            // The feature name is the log file name up to its first underscore, so
            // "Login_run1.txt" gives "Login", and the folder is created beside the log. It must be
            // set before GenerateWordDoc, which reads it for evidence paths.
            string featureName=Path.GetFileName(text_file).Split('_')[0];
            featureDirectory = Path.Combine(Path.GetDirectoryName(text_file), featureName);
            if (!Directory.Exists(featureDirectory))
            {
                Directory.CreateDirectory(featureDirectory);
            }
            GenerateWordDoc(dtScenario, dtScinarioLogs, outputFile);
        }

        /// <summary>
        /// Parses the log the same way as the report method, but hands the tables to
        /// BatchRunDetails, which keeps them for a later createPayload call. The summary that
        /// BatchRunDetails returns is not used here.
        /// </summary>
        public static void ReadTestCompleteLog(string text_file)
        {
            DataTable dtScinarioLogs = new DataTable();
            dtScinarioLogs.Columns.Add("Scenario Number");
            dtScinarioLogs.Columns.Add("GWT Step");
            dtScinarioLogs.Columns.Add("Tags");
            dtScinarioLogs.Columns.Add("Step Status");

            DataTable dtScenario = new DataTable();
            dtScenario.Columns.Add("Scenario Number");
            dtScenario.Columns.Add("Scenario Name");
            dtScenario.Columns.Add("Tags");
            dtScenario.Columns.Add("Status");
            dtScenario.Columns.Add("StartTime");
            dtScenario.Columns.Add("EndTime");
            dtScenario.Columns.Add("Duration");
            dtScenario.Columns.Add("TestCaseID");
            dtScenario.Columns.Add("RowCount");
            int iScenario = 0;

            string scTags = "";
            string scStatus = "Pass";
            DateTime startTime = DateTime.MinValue;
            DateTime endTime = DateTime.MinValue;


            batchExecutionStartDate = DateTime.MinValue;
            duration = string.Empty;

            foreach (string line in File.ReadLines(text_file))
            {

                string step_status = "Pass";
                if (line.StartsWith("|| Log Message:"))
                {
                    systemInfo = line;
                    continue;
                }
                if (line.Contains("**************** Scenario Start*************************"))
                {
                    iScenario++;
                    dtScenario.Rows.Add(iScenario.ToString(), "", scTags, scStatus, "", "", "", "", "");
                    continue;
                }

                if (line.Contains("Scenaro Tags:"))
                {
                    scTags = line.Split(':')[1];
                    continue;
                }
                if (line.Contains("Scenario outline:"))
                {
                    string scenarioName = line.ToString().Split(new char[] { '|', '|' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["Scenario Name"] = scenarioName;
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["TestCaseID"] = scenarioName.Replace("Scenario outline:", "").Split('-')[0];
                    continue;
                }


                if (line.Contains("**************** Scenario End*************************")) continue;

                if (line.Contains("Start Time:"))
                {
                    startTime = DateTime.Parse(line.Replace("Start Time:", "").Trim());
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["StartTime"] = startTime;
                    if (batchExecutionStartDate == DateTime.MinValue)
                    {
                        batchExecutionStartDate = startTime;
                    }
                    continue;
                }
                if (line.Contains("End Time:"))
                {
                    endTime = DateTime.Parse(line.Replace("End Time:", "").Trim());
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["EndTime"] = endTime;
                    TimeSpan diff = endTime.Subtract(startTime);
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["Duration"] = string.Format("{0}:{1}:{2}", diff.Hours, diff.Minutes, diff.Seconds);
                    continue;
                }

                if (string.IsNullOrEmpty(line)) continue;

                if (line.Contains("|| Log Error:"))
                {
                    dtScenario.Rows[dtScenario.Rows.Count - 1]["Status"] = "Fail";
                    step_status = "Fail";
                    overalStatus = "Fail";
                }
                if (line.Contains("|| Log Warning:"))
                {
                    step_status = "Warning";
                }
                dtScinarioLogs.Rows.Add(iScenario.ToString(), line, scTags, step_status);
            }
            duration = string.Format("{0:0.00}", endTime.Subtract(batchExecutionStartDate).TotalMinutes);

            string featureName = Path.GetFileName(text_file).Split('_')[0];
            featureDirectory = Path.Combine(Path.GetDirectoryName(text_file), featureName);
            if (!Directory.Exists(featureDirectory))
            {
                Directory.CreateDirectory(featureDirectory);
            }
            BatchRunDetails(dtScenario, dtScinarioLogs);

        }



        /// <summary>
        /// Reads the newest ".txt" log in reportpath and records the first error of each scenario
        /// in ScinarioAndError. It then counts scenario results and appends one summary row,
        /// labelled by a tag from the first feature file, to NUnitMergedReport.dtReports.
        /// </summary>
        public static void ReadTestCompleteLogForEmailAlert(string reportpath)
        {
            DataTable dtScinarioLogs = new DataTable();
            dtScinarioLogs.Columns.Add("Scenario Number");
            dtScinarioLogs.Columns.Add("GWT Step");
            dtScinarioLogs.Columns.Add("Tags");
            dtScinarioLogs.Columns.Add("Step Status");

            DataTable dtScenario = new DataTable();
            dtScenario.Columns.Add("Scenario Number");
            dtScenario.Columns.Add("Scenario Name");
            dtScenario.Columns.Add("Tags");
            dtScenario.Columns.Add("Status");
            dtScenario.Columns.Add("StartTime");
            dtScenario.Columns.Add("EndTime");
            dtScenario.Columns.Add("Duration");
            dtScenario.Columns.Add("TestCaseID");
            dtScenario.Columns.Add("RowCount");

            int scCount = 0;
            int passCount = 0;
            int failCount = 0;
            int skipCount = 0;
            int iScenario = 0;

            string scTags = "";
            string scStatus = "Pass";
            DateTime startTime = DateTime.MinValue;
            DateTime endTime = DateTime.MinValue;

            string message = "";
            string currentStep = "";
            int next = 0;

            batchExecutionStartDate = DateTime.MinValue;
            duration = string.Empty;
            // Picks the newest file by last write time among the top-level .txt files. If there
            // are none, FirstOrDefault returns null and File.ReadLines throws.
            string newestFile = Directory.GetFiles(@reportpath, "*.txt", SearchOption.TopDirectoryOnly)
                                 .OrderByDescending(f => File.GetLastWriteTime(f))
                                 .FirstOrDefault();


            foreach (string line in File.ReadLines(newestFile))
            {

                string step_status = "Pass";
                // Only non-empty lines are looked at; all the tests below sit inside this check.
                if (!line.Equals(""))
                {
                    // Remembers the last Given/When/Then step text. It is put in front of an error
                    // line whose own first piece does not start with a step keyword.
                    if (line.StartsWith("Given") || line.StartsWith("When") || line.StartsWith("Then"))
                    {
                        currentStep = line.Split(new char[] { '|', '|' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    }
                    if (line.StartsWith("|| Log Message:"))
                    {
                        systemInfo = line;
                        continue;
                    }
                    if (line.Contains("**************** Scenario Start*************************"))
                    {
                        iScenario++;
                        dtScenario.Rows.Add(iScenario.ToString(), "", scTags, scStatus, "", "", "", "", "");
                        continue;
                    }

                    if (line.Contains("Scenaro Tags:"))
                    {
                        scTags = line.Split(':')[1];
                        continue;
                    }
                    if (line.Contains("Scenario outline:"))
                    {
                        string scenarioName = line.ToString().Split(new char[] { '|', '|' }, StringSplitOptions.RemoveEmptyEntries)[0];
                        dtScenario.Rows[dtScenario.Rows.Count - 1]["Scenario Name"] = scenarioName;
                        dtScenario.Rows[dtScenario.Rows.Count - 1]["TestCaseID"] = scenarioName.Replace("Scenario outline:", "").Split('-')[0];
                        // next marks that this scenario's first error is still to be recorded. It
                        // is cleared after one error, so later errors of the same scenario are not
                        // looked at.
                        next = 1;
                        // message becomes the dictionary key: the name with the prefix removed,
                        // for example "TC01-Login works". Rows of the same outline share this key.
                        message = scenarioName.Replace("Scenario outline:", "");
                        continue;
                    }


                    if (line.Contains("**************** Scenario End*************************")) continue;

                    if (line.Contains("Start Time:"))
                    {
                        startTime = DateTime.Parse(line.Replace("Start Time:", "").Trim());
                        dtScenario.Rows[dtScenario.Rows.Count - 1]["StartTime"] = startTime;
                        if (batchExecutionStartDate == DateTime.MinValue)
                        {
                            batchExecutionStartDate = startTime;
                        }
                        continue;
                    }
                    if (line.Contains("End Time:"))
                    {
                        endTime = DateTime.Parse(line.Replace("End Time:", "").Trim());
                        dtScenario.Rows[dtScenario.Rows.Count - 1]["EndTime"] = endTime;
                        TimeSpan diff = endTime.Subtract(startTime);
                        dtScenario.Rows[dtScenario.Rows.Count - 1]["Duration"] = string.Format("{0}:{1}:{2}", diff.Hours, diff.Minutes, diff.Seconds);
                        continue;
                    }

                    if (string.IsNullOrEmpty(line)) continue;

                    if (line.Contains("|| Log Error:"))
                    {
                        dtScenario.Rows[dtScenario.Rows.Count - 1]["Status"] = "Fail";
                        step_status = "Fail";
                        overalStatus = "Fail";

                        if (next == 1)
                        {
                            // The reason keeps the line's first piece plus every later piece that
                            // starts with "Log Error:" or "Log Picture:", joined with "|| ". Other
                            // pieces, such as "Log Event:", are left out.
                            List<string> trimmedLines = line.Split(new[] { "||" }, StringSplitOptions.None)
                                                     .Select(p => p.Trim())
                                                     .ToList();
                            string originalReason = trimmedLines[0];
                            foreach (string trimmedLine in trimmedLines.Skip(1))
                            {
                                if (trimmedLine.StartsWith("Log Error:") || trimmedLine.StartsWith("Log Picture:"))
                                {
                                    originalReason = originalReason + "|| " + trimmedLine;
                                }

                            }
                            if (!(originalReason.StartsWith("Given") || originalReason.StartsWith("When") || originalReason.StartsWith("Then")))
                            {
                                originalReason = currentStep + originalReason;
                            }
                            // ScinarioAndError is static and is not cleared here, so keys from
                            // earlier calls stay and keep their first values.
                            ScinarioAndError.TryAdd(message, originalReason);
                            next = 0;
                        }
                    }
                    if (line.Contains("|| Log Warning:"))
                    {
                        step_status = "Warning";
                    }
                    dtScinarioLogs.Rows.Add(iScenario.ToString(), line, scTags, step_status);
                }
            }


            // Scenario rows carry only "Pass" or "Fail" from this parse, and the comparison
            // ignores case.
            foreach (DataRow row in dtScenario.Rows)
            {
                scCount++;
                // Check the value of the current row in the desired column
                string value = row["Status"].ToString();

                // Increment the respective count based on the value condition
                if (value.Equals("Pass", StringComparison.OrdinalIgnoreCase))
                    passCount++;
                else if (value.Equals("Fail", StringComparison.OrdinalIgnoreCase))
                    failCount++;
                else if (value.Equals("Skip", StringComparison.OrdinalIgnoreCase))
                    skipCount++;
            }
            string total = "0";
            string failPercentage = "0";
            if (scCount > 0)
            {
                // Percentages are rounded to whole numbers with Math.Round's default round-to-even
                // rule: 2 passes out of 3 give "67", and 1 out of 8 gives 12.5 and then "12".
                total = (Math.Round((100.0 * passCount) / scCount)).ToString();
                failPercentage = (((Math.Round((100.0 * failCount) / scCount)).ToString()));
            }
            // Tags come from the first .feature file in the "Scenarios" subfolder. If that folder
            // holds no such file, null is passed and reading it throws.
            List<string> scenarioTags = getScenarioAndTags(Directory.GetFiles(Path.Combine(@reportpath,"Scenarios"), "*.feature", SearchOption.TopDirectoryOnly).FirstOrDefault());
            string projectName = "";

            // The first tag in file order that matches one of the four names, ignoring case, picks
            // the project label; with no match the label stays empty.
            foreach (string tag in scenarioTags)
            {
                if (tag.ToLower().Equals("priority1"))
                {
                    projectName = "Priority1";
                    break;
                }
                if (tag.ToLower().Equals("priority2"))
                {
                    projectName = "Priority2";
                    break;
                }
                if (tag.ToLower().Equals("unified"))
                {
                    projectName = "Unified";
                    break;
                }
                if (tag.ToLower().Equals("serverside"))
                {
                    projectName = "Serverside";
                    break;
                }
            }

            // Values go in this order: project label, scenario count, passes, fails, pass
            // percentage and fail percentage.
            NUnitMergedReport.dtReports.Rows.Add(projectName, scCount, passCount, failCount, total, failPercentage);
        }

        /// <summary>
        /// text_file is used as a folder: every ".txt" file in it is parsed into one pair of
        /// tables, in the order the file system returns them, and a single Word report is written
        /// to outputFile.
        /// </summary>
        public static void ReadTestCompleteLogAndGenerateWordMergedReport(string text_file,string outputFile)
        {
            try
            {
                DataTable dtScinarioLogs = new DataTable();
                dtScinarioLogs.Columns.Add("Scenario Number");
                dtScinarioLogs.Columns.Add("GWT Step");
                dtScinarioLogs.Columns.Add("Tags");
                dtScinarioLogs.Columns.Add("Step Status");

                DataTable dtScenario = new DataTable();
                dtScenario.Columns.Add("Scenario Number");
                dtScenario.Columns.Add("Scenario Name");
                dtScenario.Columns.Add("Tags");
                dtScenario.Columns.Add("Status");
                dtScenario.Columns.Add("StartTime");
                dtScenario.Columns.Add("EndTime");
                dtScenario.Columns.Add("Duration");
                dtScenario.Columns.Add("TestCaseID");
                dtScenario.Columns.Add("RowCount");
                // Scenario numbers, tags and times are not reset between files, so numbering
                // continues across files and each scenario keeps a unique number in the merged
                // tables.
                int iScenario = 0;

                string scTags = "";
                string scStatus = "Pass";
                DateTime startTime = DateTime.MinValue;
                DateTime endTime = DateTime.MinValue;


                batchExecutionStartDate = DateTime.MinValue;
                duration = string.Empty;

                DirectoryInfo d = new DirectoryInfo(text_file);
                foreach (var file in d.EnumerateFiles("*.txt"))
                {
                    foreach (string line in File.ReadLines(file.FullName))
                    {

                        string step_status = "Pass";
                        if (line.StartsWith("|| Log Message:"))
                        {
                            systemInfo = line;
                            continue;
                        }

                        if (line.Contains("**************** Scenario Start*************************"))
                        {
                            iScenario++;
                            dtScenario.Rows.Add(iScenario.ToString(), "", scTags, scStatus, "", "", "", "", "");
                            continue;
                        }

                        if (line.Contains("Scenaro Tags:"))
                        {
                            scTags = line.Split(':')[1];
                            continue;
                        }
                        if (line.Contains("Scenario outline:"))
                        {
                            string scenarioName = line.ToString().Split(new char[] { '|', '|' }, StringSplitOptions.RemoveEmptyEntries)[0];
                            dtScenario.Rows[dtScenario.Rows.Count - 1]["Scenario Name"] = scenarioName;
                            dtScenario.Rows[dtScenario.Rows.Count - 1]["TestCaseID"] = scenarioName.Replace("Scenario outline:", "").Split('-')[0];
                            continue;
                        }


                        if (line.Contains("**************** Scenario End*************************")) continue;

                        if (line.Contains("Start Time:"))
                        {
                            startTime = DateTime.Parse(line.Replace("Start Time:", "").Trim());
                            dtScenario.Rows[dtScenario.Rows.Count - 1]["StartTime"] = startTime;
                            if (batchExecutionStartDate == DateTime.MinValue)
                            {
                                batchExecutionStartDate = startTime;
                            }
                            continue;
                        }
                        if (line.Contains("End Time:"))
                        {
                            endTime = DateTime.Parse(line.Replace("End Time:", "").Trim());
                            dtScenario.Rows[dtScenario.Rows.Count - 1]["EndTime"] = endTime;
                            TimeSpan diff = endTime.Subtract(startTime);
                            dtScenario.Rows[dtScenario.Rows.Count - 1]["Duration"] = string.Format("{0}:{1}:{2}", diff.Hours, diff.Minutes, diff.Seconds);
                            continue;
                        }

                        if (string.IsNullOrEmpty(line)) continue;

                        if (line.Contains("|| Log Error:"))
                        {
                            dtScenario.Rows[dtScenario.Rows.Count - 1]["Status"] = "Fail";
                            step_status = "Fail";
                            overalStatus = "Fail";
                        }
                        if (line.Contains("|| Log Warning:"))
                        {
                            step_status = "Warning";
                        }
                        dtScinarioLogs.Rows.Add(iScenario.ToString(), line, scTags, step_status);
                    }
                    // featureDirectory is set again for each file, so the report uses the last
                    // file's folder for every scenario's evidence.
                    string featureName = Path.GetFileName(file.FullName).Split('_')[0];
                    featureDirectory = Path.Combine(Path.GetDirectoryName(file.FullName), featureName);
                    if (!Directory.Exists(featureDirectory))
                    {
                        Directory.CreateDirectory(featureDirectory);
                    }
                }
                // Measured from the first start time across all files to the last end time read,
                // which comes from the last file processed.
                duration = string.Format("{0:0.00}", endTime.Subtract(batchExecutionStartDate).TotalMinutes);
                GenerateWordDoc(dtScenario, dtScinarioLogs, outputFile);

            }
            catch(Exception ex)
            {
                // Any exception, such as a missing folder or an unreadable time, is written to the
                // console and not rethrown.
                Console.WriteLine(ex.Message+" Stack trace: "+ ex.StackTrace);
            }

        }

        /// <summary>
        /// Every scenario row adds its outline name to scenarioOutlines. For each failed scenario,
        /// every "Fail" line in the whole steps table, whatever its scenario, is added to
        /// failedReasons, so with two failed scenarios those lines are added once for each.
        /// </summary>
        public static void BatchRunDetails1(DataTable table, DataTable steps)
        {
            foreach (DataRow row in table.Rows)
            {
                string scenarioOutline = GetScenarioOutline(row["Scenario Name"].ToString());
                scenarioOutlines.Add(scenarioOutline);
                if (row["Status"].ToString().Equals("Fail", StringComparison.OrdinalIgnoreCase))
                {
                    
                    foreach (DataRow stepRow in steps.Rows)
                    {
                        if (stepRow["Step Status"].ToString() == "Fail")
                        {
                            string step = stepRow["GWT Step"].ToString();
                            failedReasons.Add(step);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds one batch record from the parsed tables and also stores both tables for
        /// createPayload. The ArrayList holds that record as its only item, or is empty when the
        /// table is null or has no rows.
        /// </summary>
        public static ArrayList BatchRunDetails(DataTable table, DataTable steps)
        {
            batchTable = table;
            batchExecuionTable=steps;
            ArrayList batchExecutionData = new ArrayList();
            
            // First IPv4 address of this host, or an empty string.
            string ipAddress = GetLocalIPAddress();

            string machineName= Environment.MachineName;
            // Batch and file names use the current local time, not times from the log, so each
            // call produces new names.
            string batch_name = "TestExecution_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            string file_name = "WordReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss")+".docx";

            if (table != null && table.Rows.Count > 0)
            {
                
                int total_scenarios = 0;
                int total_pass = 0;
                int total_fail = 0;
                int total_skip = 0;
                

                // The start begins at MaxValue and the end at MinValue, so the first scenario's
                // times replace both.
                DateTime executionStartTime = DateTime.MaxValue;
                DateTime executionEndTime = DateTime.MinValue;
                TimeSpan totalElapsTime = TimeSpan.Zero;
                List<Dictionary<string, object>> executionResults = new List<Dictionary<string, object>>();
                foreach (DataRow row in table.Rows)
                {
                    total_scenarios++;
                    string status = row["Status"].ToString();
                    if (status.Equals("Pass", StringComparison.OrdinalIgnoreCase))
                    {
                        total_pass = total_pass + 1;
                    }
                    else if (status.Equals("Fail", StringComparison.OrdinalIgnoreCase))
                    {
                        total_fail = total_fail + 1;
                    }
                    else if (status.Equals("Skip", StringComparison.OrdinalIgnoreCase))
                    {
                        total_skip = total_skip + 1;
                    }
                    // Calculate execution start time, end time, and elapsed time
                    DateTime scenarioStartTime = Convert.ToDateTime(row["StartTime"]);
                    // StartTime and EndTime must both be set on every row. An empty value, as left
                    // by a scenario without time lines, makes Convert.ToDateTime throw
                    // FormatException.
                    DateTime scenarioEndTime = Convert.ToDateTime(row["EndTime"]);
                    TimeSpan elapsedTime = scenarioEndTime - scenarioStartTime;

                    // Update executionStartTime if the current scenario's start time is earlier
                    if (executionStartTime > scenarioStartTime)
                    {
                        executionStartTime = scenarioStartTime;
                    }

                    // Update executionEndTime if the current scenario's end time is later
                    if (executionEndTime < scenarioEndTime)
                    {
                        executionEndTime = scenarioEndTime;
                    }

                    // Accumulate the total elapsed time
                    totalElapsTime += elapsedTime;

                    string testCaseID = row["TestCaseID"].ToString();
                    // Outline name without its prefix; for example, "Scenario outline:TC01-Login
                    // works" gives "TC01-Login works".
                    string scenarioOutline = GetScenarioOutline(row["Scenario Name"].ToString());
                    string comments = "";
                    // Check if the test case failed and retrieve failed reason
                    if (status.Equals("Fail", StringComparison.OrdinalIgnoreCase))
                    {
                        // Collects this scenario's step lines marked Fail in the steps table and
                        // joins them with ", ".
                        List<string> rowValues = new List<string>();
                        foreach (DataRow stepRow in steps.Rows)
                        {
                            //prepre the failed reasons in comma seperated format
                            if (stepRow["Scenario Number"].ToString() == row["Scenario Number"].ToString() && stepRow["Step Status"].ToString() == "Fail")
                            {
                                string step = stepRow["GWT Step"].ToString();
                                rowValues.Add(step);
                            }
                        }
                        // Joins this scenario's failing step lines, so two lines give "line1,
                        // line2".
                        comments = string.Join(", ", rowValues);
                        // Longer text is cut to 200 characters and then back to the last space
                        // within them; a space at position 195 leaves 195 characters.
                        if (comments.Length > 200)
                        {
                            // Trim the string to the desired length
                            comments = comments.Substring(0, 200);

                            // Find the last occurrence of a space within the substring
                            int lastSpaceIndex = comments.LastIndexOf(' ');

                            // Trim the substring further if a space is found
                            comments = comments.Substring(0, lastSpaceIndex);
                        }

                    }

                    // Create a new execution result entry
                    var executionResult = new Dictionary<string, object>
                 {
                     { "testcase_id", testCaseID },                    
                     { "tags",string.IsNullOrEmpty(row["Tags"].ToString())?"":row["Tags"].ToString()},
                     { "scenario_outline", scenarioOutline },
                     { "start_time", scenarioStartTime.ToString("yyyy-MM-dd HH:mm:ss.fff") },
                     { "end_time", scenarioEndTime.ToString("yyyy-MM-dd HH:mm:ss.fff") },
                     { "status", status },
                     { "created_at", scenarioStartTime.ToString("yyyy-MM-dd HH:mm:ss.fff") },
                     { "comments", comments }
                 };

                    // Add the execution result to the list
                    executionResults.Add(executionResult);
                    comments = "";
                }

                TimeSpan elapsTime;
                // With several scenarios, the elapsed time is the sum of their own durations, so
                // gaps between scenarios are left out. Runs of 2 and 1 minutes that start 3
                // minutes apart give 3 minutes, not the 4-minute span. With one scenario, end
                // minus start gives the same value as the sum.
                if (total_scenarios > 1)
                {
                    elapsTime = totalElapsTime; // Use the accumulated elapsed time for multiple scenarios
                }
                else
                {
                    elapsTime = executionEndTime - executionStartTime; // Use the difference between start and end time for a single scenario
                }

                // The "hh" format shows only hours 0 to 23; for example, 1 hour 2 minutes 3.5
                // seconds gives "01:02:03:500".
                var batchExecutionResult = new Dictionary<string, object>
                {
                    { "execution_end_time", executionEndTime.ToString("yyyy-MM-dd HH:mm:ss.fff") },
                    { "execution_start_time", executionStartTime.ToString("yyyy-MM-dd HH:mm:ss.fff") },                   
                    { "elapse_time", String.Format("{0:hh\\:mm\\:ss\\:fff}", elapsTime) },
                    { "total_fail", total_fail },
                    { "total_pass", total_pass },
                    { "total_skip", total_skip },
                    { "batch_name", batch_name },
                    { "file_name", file_name },
                    { "ip_address", ipAddress },
                    { "machine_name", machineName },
                    { "total_scenarios",total_scenarios },
                    { "execution_result", executionResults }
                };

                batchExecutionData.Add(batchExecutionResult);
            }
            else
            {
                // The null-or-empty case only writes a message. The returned list is empty, and
                // createPayload stops when it sees that.
                Console.WriteLine("The DataTable is null or empty.");
            }
            return batchExecutionData;
        }


        /// <summary>
        /// Collects tags from lines starting with '@' up to the first "Scenario Outline:" line, so
        /// it returns the feature's own tags and the first outline's tags. The test is
        /// case-sensitive, and every '@' in a tag is removed.
        /// </summary>
        public static List<string> getScenarioAndTags(string filePath)
        {
            List<string> tags = new List<string>();
            foreach (string line in File.ReadLines(filePath))
            {
                string trimmedLine = line.Trim();
                if (trimmedLine.StartsWith("@"))
                {
                    // Each tag on the line counts on its own: "@Priority2 @checkout" gives two.
                    tags.AddRange(trimmedLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(tag => tag.Replace("@", "")));
                }
                if (trimmedLine.StartsWith("Scenario Outline:"))
                {
                    break;                   
                }           
            }
            return tags;
        }

        /// <summary>
        /// "Scenario outline:TC01-Login" gives "TC01-Login". A name without that exact prefix, with
        /// its lowercase "o", comes back unchanged.
        /// </summary>
        private static string GetScenarioOutline(string scenarioName)
        {
            if (scenarioName.StartsWith("Scenario outline:"))
            {
                return scenarioName.Substring("Scenario outline:".Length).Trim();
            }
            return scenarioName;
        }






        /// <summary>
        /// Fields named after the claims in the token's JSON payload. Json.NET fills them by name,
        /// and any missing claim leaves 0 or null.
        /// </summary>
        public class TokenInfo
        {
            public int user_id { get; set; }
            public int project_id { get; set; }
            public string user_name { get; set; }
            public string base_url { get; set; }
        }



        /// <summary>
        /// Returns the first IPv4 address DNS reports for this machine's own name. IPv6 addresses
        /// are skipped, and an empty string means none was found.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            foreach (var ip in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the JSON batch payload from the tables stored by the last BatchRunDetails call,
        /// with project_id, user_id and user_name from the dashboard token, and posts it to the
        /// token's base_url.
        /// </summary>
        public static void createPayload()
        {

            // Recomputes the batch record from the stored tables, so ReadTestCompleteLog, or
            // another BatchRunDetails call, must have run first. The batch and file names get
            // fresh times here.
            var executionResults = BatchRunDetails(batchTable, batchExecuionTable);
            if (executionResults.Count == 0)
            {
                Console.WriteLine("No batch executions found.");
                return;
            }

            var batchData = executionResults[0] as Dictionary<string, object>;
            if (batchData == null)
            {
                Console.WriteLine("Invalid batch execution data.");
                return;
            }

            // The token is the dashboard's JWT: its middle part is the base64url-encoded JSON payload.
            TokenInfo tokenInfo = JsonConvert.DeserializeObject<TokenInfo>(Encoding.UTF8.GetString(System.Buffers.Text.Base64Url.DecodeFromChars(ReadApplicationSettings().Split('.')[1])));

            // Run totals come from the batch record, while project_id, user_id and user_name come
            // from the token. The token step above needs a settings value with at least two
            // '.'-separated parts; a null value from ReadApplicationSettings throws there.
            var finalPayload = new
            {
                execution_end_time = batchData["execution_end_time"],
                execution_start_time = batchData["execution_start_time"],
                elapse_time = batchData["elapse_time"],
                total_fail = batchData["total_fail"],
                total_pass = batchData["total_pass"],
                total_skip = batchData["total_skip"],
                batch_name = batchData["batch_name"],
                file_name = batchData["file_name"],
                ip_address = batchData["ip_address"],
                machine_name = batchData["machine_name"],
                project_id = tokenInfo.project_id,
                user_id = tokenInfo.user_id,
                user_name = tokenInfo.user_name,
                total_scenarios = batchData["total_scenarios"],
                execution_result = batchData["execution_result"]
            };

            // Serialize the final payload to JSON
            string jsonPayload = JsonConvert.SerializeObject(new { batch_executions = new[] { finalPayload } }, Formatting.Indented);

            // Failures while sending are not caught here and reach the caller.
            webClientAPI(jsonPayload, tokenInfo.base_url);
        }



        /// <summary>
        /// StreamWriter creates the file or overwrites it. Only IOException is caught; other
        /// errors, such as access being denied, reach the caller.
        /// </summary>
        public static void SaveJsonToFile(string jsonPayload, string filePath)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    writer.Write(jsonPayload);
                    Console.WriteLine("JSON payload saved to file: " + filePath);
                }
            }
            catch (IOException ex)
            {
                Console.Error.WriteLine("Error while saving JSON payload to file: " + ex.Message);
                Console.Error.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks for ApplicationSettings.xml in the parent of the application base folder and
        /// returns the text of the first Token element found anywhere in it. A missing file or a
        /// missing Token element ends in an exception that the catch turns into a null return.
        /// </summary>
        public static string ReadApplicationSettings()
        {
            try
            {
                string parentDirectoryPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
                string xmlFilePath = Path.Combine(parentDirectoryPath, "ApplicationSettings.xml");

                // A missing file is only reported here. XDocument.Load then throws, and the catch
                // returns null.
                if (!File.Exists(xmlFilePath))
                {
                    Console.WriteLine("The application settings XML file was not found.", xmlFilePath);
                }

                XDocument xmlDocument = XDocument.Load(xmlFilePath);
                XElement tokenElement = xmlDocument.Descendants("Token").FirstOrDefault();

                // A missing Token is only reported here. Reading Value then throws, and null is
                // returned.
                if (tokenElement == null)
                {
                    Console.WriteLine("The 'Token' tag was not found in the application settings XML file.");
                }

                return tokenElement.Value;
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
                return null;
            }
        }




        /// <summary>
        /// POSTs jsonpayload to url as JSON and writes the server's answer to the console.
        /// </summary>
        public static void webClientAPI(string jsonpayload, string url)
        {
            // UploadString sends the request synchronously and returns the response body. A
            // non-success status raises WebException, which is not caught here.
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                Console.WriteLine(client.UploadString(url, "POST", jsonpayload));

            }
        }
    }
}
