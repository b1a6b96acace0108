/*
 * Reads a test-run XML log and turns it into reports: one PDF for the whole run, one PDF per
 * scenario outline that yields step rows, or blocks of lines appended to a text file. Each entry
 * point loads the XML itself. It walks nested test elements by their type attribute (testcase,
 * scenariooutline, step, skippedTest) and by their prolog, epilog, message and verification
 * children. For every outline the step rows are first collected in the shared static DataTable,
 * and the step tables and text lines are then built from that table alone. The two PDF methods
 * reset the table and define its columns, while the text method reuses whatever columns exist, so
 * a PDF method has to run first in the same process. Screenshot names found in message text are
 * resolved against a Screenshots folder two levels above the XML file, and failures after loading
 * are printed to the console rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text.pdf;
using System.Data;
using System.Xml;
using iTextSharp.text;
using System.IO;
using System.Text.RegularExpressions;

namespace mivoBex
{
    /// <summary>
    /// Has only static members, and every report method clears and fills the same static table, so
    /// two report calls must not run at the same time or interleave.
    /// </summary>
    class PdfConverter
    {
        /// <summary>
        /// Holds the rows of one scenario outline at a time: FirstWord (step keyword), Description
        /// (step text), Observation (joined message text), Result, Screenshot (file name, "NA" for
        /// skipped PDF rows, or empty) and, only after generatePDFReport, Duration. Rows are
        /// cleared at the start of each outline, so after a call the table still holds the last
        /// outline's rows. It has no columns until a PDF method adds them.
        /// </summary>
        public static DataTable dtTestCaseDetails = new DataTable();

        /// <summary>
        /// Builds a single PDF at pdfPath: a title banner, a nine-column run summary, a
        /// start/end/execution-time table, then for each scenario outline that produced rows a
        /// heading with its duration and a seven-column step table. The summary numbers come from a
        /// first pass over the XML and the detailed tables from a second, separate pass over the
        /// outlines, so both passes must read the same element shapes.
        /// </summary>
        public static void generatePDFReport(string xmlPath, string pdfPath)
        {
            // Marks that a counted child under the current outline failed; it is read and cleared
            // when the summary pass finishes a counted outline.
            bool isStepsFailed = false;

            // Reset drops rows and columns, so the six columns are defined again on each call, in
            // the order that Rows.Add relies on. Rows added with fewer values, such as
            // screenshot-only and skipped rows, leave Duration as DBNull, which prints as an empty
            // string.
            dtTestCaseDetails.Reset();
            dtTestCaseDetails.Columns.Add("FirstWord");
            dtTestCaseDetails.Columns.Add("Description");
            dtTestCaseDetails.Columns.Add("Observation");
            dtTestCaseDetails.Columns.Add("Result");
            dtTestCaseDetails.Columns.Add("Screenshot");
            dtTestCaseDetails.Columns.Add("Duration");

            XmlDocument doc = new XmlDocument();
            // Loading and the folder lookup happen before the try, so a missing or malformed XML
            // file, or a path without two parent folders, throws to the caller instead of being
            // printed.
            doc.Load(xmlPath);
            // The screenshot folder is the XML file's grandparent plus Screenshots. Example:
            // run\xml\out.xml gives run\Screenshots\, resolved to a full path. GetParent returns
            // null at a root, and calling ToString on that throws.
            string ScreenShotFolderPath = Directory.GetParent(Directory.GetParent(xmlPath).ToString()).ToString() + "\\Screenshots\\";

            try
            {
                // Summary counters. An outline counts as passed or failed only if the summary pass
                // met at least one counted child under its steps; skipped iteration rows are
                // counted on their own, and all three add up to the Total Test Cases value.
                int sceanarioOutlinesPassed = 0;
                int sceanarioOutlinesFailed = 0;
                int skippedScenariosCount = 0;
                int errorMessagesCount = 0;


                int totalStepsCount;
                int executedStepsCount;
                int passedStepsCount;
                int faildStepsCount;
                int skippedStepsCount;
                // Counts step prologs whose text contains "given" in any case; this value fills
                // the second summary column.
                int manualStepsCount = 0;

                // FileMode.Create replaces an existing file, and FileShare.None keeps others from
                // opening it until disposal; the nested usings release writer, document and stream
                // in reverse order of creation.
                using (FileStream stream = new FileStream(pdfPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    using (Document pdfDocument = new Document())
                    {

                        // GetInstance ties the document to the stream and has to come before Open;
                        // every Add that follows has to come after Open, or iTextSharp rejects the
                        // content.
                        using (PdfWriter writer = PdfWriter.GetInstance(pdfDocument, stream))
                        {
                            pdfDocument.Open();
                            // writeParagraph leaves the width to the caller, so each banner's
                            // width is locked here to match the other tables.
                            PdfPTable table = writeParagraph("Test Execution Report", BaseColor.White, 30, BaseColor.Gray);

                            // TotalWidth only applies when LockedWidth is true; all tables in this
                            // report use 500 points, so their edges line up.
                            table.TotalWidth = 500f;
                            table.LockedWidth = true;
                            float[] widths = new float[] { 500f };
                            table.SetWidths(widths);
                            pdfDocument.Add(table);


                            // Set when the summary pass finds a counted child under an outline's
                            // steps; testcase nodes never set it, so they stay out of the passed
                            // and failed totals.
                            bool fail = false;
                            PdfPTable table12 = writeParagraph("Test Result Summary", BaseColor.White, 15, BaseColor.Gray);

                            table12.TotalWidth = 500f;
                            table12.LockedWidth = true;
                            table12.SetWidths(widths);
                            table12.SpacingBefore = 30f;
                            table12.SpacingAfter = 5f;
                            pdfDocument.Add(table12);

                            // Nine header cells followed by nine value cells make exactly two
                            // rows. A new figure needs a header cell, a value cell, the column
                            // count and the width array changed together, or cells shift into the
                            // wrong columns.
                            PdfPTable table1 = new PdfPTable(9);

                            table1.TotalWidth = 500f;
                            table1.LockedWidth = true;
                            // The widths sum to 500, the locked total, so each column gets exactly
                            // its listed width in points.
                            float[] widths1 = new float[] { 60f, 50f, 42f, 40f, 48f, 50f, 70f, 70f, 70f };
                            table1.SetWidths(widths1);
                           
                            // The first row is a header that iTextSharp repeats if the table
                            // splits across pages.
                            table1.HeaderRows = 1;

                            table1.AddCell("Total Test Cases");
                            table1.AddCell("Total Iterated Test Cases");
                            table1.AddCell("Passed");
                            table1.AddCell("Failed");
                            table1.AddCell("Skipped");
                            table1.AddCell("Total number of steps");
                            table1.AddCell("No of steps Passed");
                            table1.AddCell("No of steps Failed");
                            table1.AddCell("No of steps Skipped");

                            totalStepsCount = 0;
                            executedStepsCount = 0;
                            passedStepsCount = 0;
                            faildStepsCount = 0;
                            skippedStepsCount = 0;

                            // With no testcase node in the XML, start and end keep the default
                            // DateTime value and the execution time stays empty; with several
                            // testcases, the last one's values win.
                            DateTime startTime = new DateTime();
                            DateTime endTime = new DateTime();
                            TimeSpan duration = new TimeSpan();
                            string durationInTimeFormat = "";

                            // Counts skipped iterations: a test element with type row under an
                            // outline whose second child is a skippedTest. Example: a row with
                            // children prolog, then skippedTest, counts once. The check reads
                            // FirstChild.NextSibling, so a row test with fewer than two children
                            // throws and ends the report through the outer catch.
                            XmlNodeList rowNodes = doc.SelectNodes("//*[@type='scenariooutline']//*[@type='row']");
                            foreach (XmlNode rowNode in rowNodes)
                            {
                                if (rowNode.Name == "test" && rowNode.FirstChild.NextSibling.Name == "skippedTest")
                                {
                                    skippedScenariosCount = skippedScenariosCount + 1;
                                }

                            }
                            if (doc.SelectNodes("//*[@type='ERROR' or @type='FATAL']").Count == 1)
                            {
                                errorMessagesCount = 1;
                                if (doc.SelectNodes("//*[@type='ERROR']").Count > 0 && doc.SelectNodes("//*[@type='ERROR']")[0].ParentNode.Attributes["type"].Value == "feature")
                                {
                                    errorMessagesCount = 0;
                                }
                            }
                            else
                            {
                                errorMessagesCount = doc.SelectNodes("//*[@type='ERROR' or @type='FATAL']").Count;
                            }
                            // Every element with type step counts toward the total, whether it is
                            // a test or a skippedTest and wherever it sits, including under
                            // testcase nodes.
                            totalStepsCount = doc.SelectNodes("//*[@type='step']").Count;

                            // Summary pass over testcase and outline nodes in document order. A
                            // testcase supplies the run's start, end and duration. An outline is
                            // scanned three levels down, from iteration tests to step tests to
                            // each step's children, to count failed steps, skipped steps and
                            // given-steps and to decide the outline's verdict.
                            foreach (XmlNode oNode in doc.SelectNodes("//*[@type='testcase' or @type='scenariooutline']"))
                            {
                                if (oNode.Name == "test")
                                {
                                    if (oNode.Attributes["type"].Value == "testcase")
                                    {
                                        foreach (XmlNode node in oNode.ChildNodes)
                                        {
                                            if (node.Name == "prolog")
                                            {
                                                // DateTime.Parse uses the current culture; a time it
                                                // cannot read throws and ends the whole report
                                                // through the outer catch.
                                                startTime = DateTime.Parse(node.Attributes["time"].Value);
                                            }
                                            if (node.Name == "epilog")
                                            {
                                                endTime = DateTime.Parse(node.Attributes["time"].Value);
                                            }
                                        }
                                        // A testcase without a prolog or epilog reuses, in this
                                        // subtraction, the time left by an earlier testcase or the
                                        // default.
                                        duration = endTime - startTime;
                                        // The TimeSpan's standard text, such as 00:01:05.2500000
                                        // for 65.25 seconds, is passed to
                                        // Program.TimeFomatConverter, and the result is shown as
                                        // Execution Time.
                                        durationInTimeFormat = Program.TimeFomatConverter(duration.ToString());
                                    }
                                    if (oNode.Attributes["type"].Value == "scenariooutline" && oNode.ChildNodes.Count > 0)
                                    {
                                        foreach (XmlNode node1 in oNode.ChildNodes)
                                        {
                                            if (node1.Name == "test" && node1.ChildNodes.Count > 0)
                                            {
                                                foreach (XmlNode node2 in node1.ChildNodes)
                                                {
                                                    if (node2.Name == "test" && node2.Attributes["type"].Value == "step" && node2.ChildNodes.Count > 0)
                                                    {
                                                        foreach (XmlNode node3 in node2.ChildNodes)
                                                        {
                                                            // The prolog's first child carries the step text.
                                                            // Lowering it makes Given, GIVEN or "and the given
                                                            // user" all match, since the test is a substring
                                                            // check.
                                                            if (node3.Name == "prolog" && node3.FirstChild.InnerText.ToLower().Contains("given"))
                                                            {
                                                                manualStepsCount++;
                                                            }
                                                            // Only a message with children is counted. Each
                                                            // ERROR or FATAL message adds one failed step and
                                                            // marks the outline failed, so a step with two such
                                                            // messages adds two.
                                                            if (node3.Name == "message")
                                                            {
                                                                if (node3.ChildNodes.Count > 0)
                                                                {
                                                                    if (node3.Attributes["type"].Value == "ERROR" || node3.Attributes["type"].Value == "FATAL")
                                                                    {
                                                                        faildStepsCount++;
                                                                        isStepsFailed = true;
                                                                        fail = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        passedStepsCount++;
                                                                        fail = true;
                                                                    }
                                                                }
                                                            }
                                                            else if (node3.Name == "verification")
                                                            {
                                                                if (node3.ChildNodes.Count > 0)
                                                                {
                                                                    // Each scriptedVerificationResult of type ERROR or
                                                                    // FAIL adds one failed step and marks the outline
                                                                    // failed; several failing results in one step add
                                                                    // several.
                                                                    foreach (XmlNode node4 in node3.ChildNodes)
                                                                    {
                                                                        if (node4.Name == "scriptedVerificationResult")
                                                                        {
                                                                            if (node4.Attributes["type"].Value == "ERROR" || node4.Attributes["type"].Value == "FAIL")
                                                                            {
                                                                                faildStepsCount++;
                                                                                isStepsFailed = true;
                                                                                fail = true;
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                            else if (node3.Name != "skippedTest")
                                                            {
                                                                // Any other child except skippedTest, such as a
                                                                // prolog or epilog, still sets fail, so a step that
                                                                // has a prolog is enough for its outline to take
                                                                // part in the pass/fail tally.
                                                                passedStepsCount++;
                                                                fail = true;
                                                            }
                                                        }

                                                    }
                                                    // A skippedTest of type step directly inside an
                                                    // iteration adds one skipped step and also lets the
                                                    // outline take part in the tally.
                                                    if (node2.Name == "skippedTest" && node2.Attributes["type"].Value == "step")
                                                    {
                                                        skippedStepsCount++;
                                                        fail = true;
                                                    }


                                                }
                                            }
                                        }

                                    }
                                }
                                // Outline verdict: a counted outline is failed if any of its
                                // counted children failed, otherwise passed. isStepsFailed is
                                // cleared only after a counted outline, while fail is cleared
                                // after every node. Example: outline A with one ERROR message and
                                // outline B with only prologs and plain messages give 1 failed and
                                // 1 passed.
                                if (fail)
                                {
                                    if (isStepsFailed)
                                    {
                                        sceanarioOutlinesFailed++;
                                    }
                                    else
                                    {
                                        sceanarioOutlinesPassed++;
                                    }
                                    isStepsFailed = false;

                                }
                                fail = false;
                            }
                            // Passed steps are taken as the remainder of the total. Example: 12
                            // step elements, 2 failures and 1 skipped step give 12 - (2 + 1) = 9.
                            passedStepsCount = totalStepsCount - (faildStepsCount + skippedStepsCount);

                            executedStepsCount = totalStepsCount;
                            // Example: 3 passed outlines, 1 failed outline and 2 skipped rows give
                            // 6.
                            int totalTestCases = sceanarioOutlinesPassed + sceanarioOutlinesFailed + skippedScenariosCount;

                            // Values go in the same order as the nine header cells, filling the
                            // second row from left to right; the given-step count fills the second
                            // column.
                            table1.AddCell(totalTestCases.ToString());
                            table1.AddCell(manualStepsCount.ToString());
                            table1.AddCell(sceanarioOutlinesPassed.ToString());
                            table1.AddCell(sceanarioOutlinesFailed.ToString());
                            table1.AddCell(skippedScenariosCount.ToString());
                            table1.AddCell(executedStepsCount.ToString());
                            table1.AddCell(passedStepsCount.ToString());
                            table1.AddCell(faildStepsCount.ToString());
                            table1.AddCell(skippedStepsCount.ToString());

                            pdfDocument.Add(table1);


                            // One header row and one value row: start, end and formatted duration,
                            // as found in the summary pass.
                            PdfPTable table2 = new PdfPTable(3);
                            table2.SpacingAfter = 20;
                            table2.SpacingBefore = 10;
                            table2.TotalWidth = 500f;
                            table2.LockedWidth = true;
                            float[] widths2 = new float[] { 166f, 166f, 168f };
                            table2.SetWidths(widths2);
                            table2.HeaderRows = 1;

                            table2.AddCell("Start Date");
                            table2.AddCell("End Date");
                            table2.AddCell("Execution Time");
                            // DateTime.ToString uses the current culture's general date and time
                            // format.
                            table2.AddCell(startTime.ToString());
                            table2.AddCell(endTime.ToString());
                            table2.AddCell(durationInTimeFormat);
                            pdfDocument.Add(table2);


                            // Banner that separates the summary from the per-outline tables.
                            PdfPTable tab = writeParagraph("Test Execution Detailed Report", BaseColor.White, 15, BaseColor.Gray);

                            tab.TotalWidth = 500f;
                            tab.LockedWidth = true;
                            tab.SetWidths(widths);
                            tab.SpacingBefore = 20f;
                            tab.SpacingAfter = 20f;
                            pdfDocument.Add(tab);
                            // Both live outside the outline loop, so they carry from one outline
                            // to the next; every row write resets them to Passed and empty.
                            // statusOfTest can therefore be empty only before the first step row
                            // of the run.
                            string statusOfTest = "";
                            string scenarioInputFile = "";

                            // Detail pass over outlines only. The rows for one outline are
                            // gathered into dtTestCaseDetails, then a heading table and a step
                            // table are added to the PDF if at least one row was written.
                            foreach (XmlNode oNode in doc.SelectNodes("//*[@type='scenariooutline']"))
                            {
                                DateTime scenarioStartTime = new DateTime();
                                TimeSpan scenarioDuration = new TimeSpan();
                                string dur = "";
                                string TestCaseString = "";
                                string osnm = "";
                                if (oNode.Name == "test")
                                {
                                    if (oNode.Attributes["type"].Value == "scenariooutline")
                                    {
                                        bool stepRowsWritten = false;
                                        // Removes the previous outline's rows but keeps the
                                        // columns.
                                        dtTestCaseDetails.Rows.Clear();

                                        PdfPTable table2ScenarioTable = new PdfPTable(2);
                                        table2ScenarioTable.TotalWidth = 500f;
                                        table2ScenarioTable.LockedWidth = true;
                                        float[] widths2Scenario = new float[] { 350f, 150 };
                                        table2ScenarioTable.SetWidths(widths2Scenario);

                                        // The outline's first child gives its title, which the
                                        // heading shows beside the duration text.
                                        TestCaseString = "Scenario Outline : " + oNode.FirstChild.InnerText;
                                        string observation = "";
                                        string stepObservation = "";
                                        // Shared by all steps of the outline; each step's epilog
                                        // is measured from the latest prolog time read, normally
                                        // that step's own.
                                        DateTime stepStartTime = new DateTime();
                                        TimeSpan stepDuration = new TimeSpan();

                                        if (oNode.ChildNodes.Count > 0)
                                        {
                                            foreach (XmlNode oNode2 in oNode.ChildNodes)
                                            {
                                                // Holds the step text from the prolog. It is
                                                // declared per child of the outline, so it starts
                                                // empty for each iteration but carries from one step
                                                // to the next within it.
                                                string stepOutcome = "";
                                                if (oNode2.Name == "prolog")
                                                {
                                                    // The outline's own prolog and epilog give its
                                                    // duration; without an epilog, dur and osnm stay
                                                    // empty and the heading's second cell is blank.
                                                    scenarioStartTime = DateTime.Parse(oNode2.Attributes["time"].Value);
                                                }


                                                if (oNode2.Name == "epilog")
                                                {
                                                    scenarioDuration = DateTime.Parse(oNode2.Attributes["time"].Value) - scenarioStartTime;
                                                    dur = Program.TimeFomatConverter(scenarioDuration.ToString());
                                                    osnm = "Duration : " + dur;
                                                }
                                                // Each test child of the outline is an iteration.
                                                // Its children are handled by three branches: step
                                                // tests, messages between steps, and skipped steps.
                                                if (oNode2.Name == "test" && oNode2.ChildNodes.Count > 0)
                                                {
                                                    foreach (XmlNode oNode3 in oNode2.ChildNodes)
                                                    {
                                                        if (oNode3.Name == "test")
                                                        {
                                                            // Empty unless this step has an epilog; it is
                                                            // declared per child, so it cannot leak into the
                                                            // next step's row.
                                                            string stepDurationText = "";
                                                            if (oNode3.Attributes["type"].Value == "step")
                                                            {
                                                                // Two passes over the step's children: the first
                                                                // gathers message text and the screenshot name, the
                                                                // second reads timing and decides the status. Both
                                                                // feed the single row written after them, so the
                                                                // observation is complete before the row is built.
                                                                if (oNode3.ChildNodes.Count > 0)
                                                                {
                                                                    foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                                    {
                                                                        if (oNode4.Name == "prolog")
                                                                        {
                                                                            stepOutcome = oNode4.FirstChild.InnerText;
                                                                        }
                                                                        // The content of each message's text children is
                                                                        // appended with a leading space, so the observation
                                                                        // joins all messages of the step in document order.
                                                                        if (oNode4.Name == "message" && oNode4.ChildNodes.Count > 0)
                                                                        {
                                                                            foreach (XmlNode oNode5 in oNode4.ChildNodes)
                                                                            {
                                                                                if (oNode5.Name == "text")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        // FirstChild.Value is the text node's content. If a
                                                                                        // text element has no child, or the screenshot parse
                                                                                        // that follows fails, the catch stops reading
                                                                                        // further text children of this message while
                                                                                        // keeping what was gathered.
                                                                                        observation = observation + " " + oNode5.FirstChild.Value.ToString();
                                                                                        if (observation.Contains("Screenshots"))
                                                                                        {
                                                                                            // Cuts the file name out of the joined text: take
                                                                                            // what follows the first "Screenshots", cut at the
                                                                                            // first "png", drop slashes and single quotes, then
                                                                                            // add "png" back. Example: " Screenshot path:
                                                                                            // ../Screenshots/step1.png'" splits into "
                                                                                            // Screenshot path: ../" and "/step1.png'"; the part
                                                                                            // before "png" is "/step1."; removing "/" gives
                                                                                            // "step1."; the result is "step1.png". With nothing
                                                                                            // after "Screenshots", index 1 is missing and the
                                                                                            // catch takes over.
                                                                                            scenarioInputFile = observation.Split(new string[] { "Screenshots" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "png" }, StringSplitOptions.RemoveEmptyEntries)[0];
                                                                                            scenarioInputFile = scenarioInputFile.Replace("/", "");

                                                                                            scenarioInputFile = scenarioInputFile.Replace("'", "");

                                                                                            scenarioInputFile = scenarioInputFile + "png";
                                                                                            // The path is removed only when it appears in
                                                                                            // exactly this form, with the trailing quote; in the
                                                                                            // example the observation shrinks to a single space.
                                                                                            observation = observation.Replace("Screenshot path: ../Screenshots/" + scenarioInputFile + "'", "");
                                                                                        }
                                                                                    }
                                                                                    catch
                                                                                    {
                                                                                        break;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }

                                                                    // Second pass. The prolog is read again, so the step
                                                                    // text and the start time come from the same
                                                                    // element.
                                                                    foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                                    {
                                                                        if (oNode4.Name == "prolog")
                                                                        {
                                                                            stepOutcome = oNode4.FirstChild.InnerText;
                                                                            stepStartTime = DateTime.Parse(oNode4.Attributes["time"].Value);

                                                                        }
                                                                        if (oNode4.Name == "epilog")
                                                                        {
                                                                            // Example: a prolog time of 10:00:00 and an epilog
                                                                            // of 10:00:02.5 give 00:00:02.5000000, which is
                                                                            // passed to Program.TimeFomatConverter for the
                                                                            // Duration column.
                                                                            stepDuration = DateTime.Parse(oNode4.Attributes["time"].Value) - stepStartTime;

                                                                            stepDurationText = Program.TimeFomatConverter(stepDuration.ToString());
                                                                        }
                                                                        if (oNode4.Name == "message")
                                                                        {
                                                                            if (oNode4.ChildNodes.Count > 0)
                                                                            {
                                                                                // An ERROR or FATAL message with children sets
                                                                                // Failed and ends this pass over the step's
                                                                                // children, so children after it are not read.
                                                                                if (oNode4.Attributes["type"].Value == "ERROR" || oNode4.Attributes["type"].Value == "FATAL")
                                                                                {
                                                                                    statusOfTest = "Failed";
                                                                                    break;
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Any other message with children keeps an earlier
                                                                                    // Failed and otherwise sets Passed.
                                                                                    if (statusOfTest != "Failed")
                                                                                        statusOfTest = "Passed";
                                                                                }
                                                                            }
                                                                        }
                                                                        else if (oNode4.Name == "verification")
                                                                        {
                                                                            if (oNode4.ChildNodes.Count > 0)
                                                                            {
                                                                                foreach (XmlNode oNode5 in oNode4.ChildNodes)
                                                                                {
                                                                                    if (oNode5.Name == "scriptedVerificationResult")
                                                                                    {
                                                                                        // A failing verification result sets Failed. Its
                                                                                        // break leaves only the loop over results, so the
                                                                                        // step's later children are still read, and the
                                                                                        // check on later messages keeps Failed.
                                                                                        if (oNode5.Attributes["type"].Value == "ERROR" || oNode5.Attributes["type"].Value == "FAIL")
                                                                                        {
                                                                                            statusOfTest = "Failed";
                                                                                            break;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }

                                                                        }


                                                                    }
                                                                }

                                                                // Step keyword: the first whitespace-separated word,
                                                                // with everything but letters, digits and spaces
                                                                // removed. Example: "Given: the user logs in" gives
                                                                // "Given". Text that starts with whitespace yields
                                                                // an empty first word, so the keyword is empty.
                                                                stepObservation = Regex.Replace(stepOutcome.Split()[0], "[^0-9a-zA-Z\\ ]+", "");
                                                                // Only the first step row of the run can see an
                                                                // empty status here; it then defaults to Passed.
                                                                if (statusOfTest == "")
                                                                {
                                                                    statusOfTest = "Passed";
                                                                }
                                                                // Values follow the six columns in order. "Script
                                                                // Error" is stripped from the observation as the row
                                                                // is stored, and the screenshot name is the one
                                                                // found in this step's messages, or empty.
                                                                dtTestCaseDetails.Rows.Add(stepObservation, stepOutcome,

                                                     observation.Replace("Script Error", ""), statusOfTest, scenarioInputFile, stepDurationText);

                                                                // Reset, so the next step starts from Passed with no
                                                                // observation or screenshot; stepRowsWritten lets
                                                                // the outline be rendered.
                                                                statusOfTest = "Passed";
                                                                scenarioInputFile = "";
                                                                observation = "";
                                                                stepRowsWritten = true;
                                                            }
                                                        }

                                                        else if (oNode3.Name == "message" && oNode3.ChildNodes.Count > 0)
                                                        {
                                                            // A message directly inside the iteration, between
                                                            // steps, yields only a screenshot row. Its text is
                                                            // appended to the observation and not cleared here,
                                                            // so it also shows in the next step's row. No try
                                                            // surrounds this parse, so a failure here reaches
                                                            // the outer catch and ends the report.
                                                            foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                            {
                                                                if (oNode4.Name == "text")
                                                                {
                                                                    observation = observation + " " + oNode4.FirstChild.Value.ToString();

                                                                    if (observation.Contains("Screenshots"))
                                                                    {
                                                                        scenarioInputFile = observation.Split(new string[] { "Screenshots" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "png" }, StringSplitOptions.RemoveEmptyEntries)[0];
                                                                        scenarioInputFile = scenarioInputFile.Replace("/", "");

                                                                        scenarioInputFile = scenarioInputFile.Replace("'", "");

                                                                        scenarioInputFile = scenarioInputFile + "png";


                                                                        // A screenshot that repeats the last row's is not
                                                                        // added again.
                                                                        if (dtTestCaseDetails.Rows.Count == 0 || dtTestCaseDetails.Rows[dtTestCaseDetails.Rows.Count - 1]["Screenshot"].ToString() != scenarioInputFile)
                                                                        {
                                                                            // Screenshot-only row: the text columns and the
                                                                            // result are empty and Duration is unset, so the
                                                                            // step table shows just the image in the evidence
                                                                            // column.
                                                                            dtTestCaseDetails.Rows.Add("", "", "", "", scenarioInputFile);
                                                                        }

                                                                        // Cleared once used; the break stops at the first
                                                                        // screenshot in this message.
                                                                        scenarioInputFile = "";
                                                                        break;
                                                                    }


                                                                }
                                                            }
                                                        }

                                                        else if (oNode3.Name == "skippedTest" && oNode3.Attributes["type"].Value == "step")
                                                        {
                                                            // A skipped step gives a row with status Skipped and
                                                            // screenshot "NA", which the step table turns into
                                                            // an empty evidence cell; its text is the
                                                            // skippedTest's first child.
                                                            statusOfTest = "Skipped";
                                                            stepOutcome = oNode3.FirstChild.InnerText;
                                                            stepObservation = Regex.Replace(stepOutcome.Split()[0], "[^0-9a-zA-Z\\ ]+", "");

                                                            scenarioInputFile = "";

                                                            dtTestCaseDetails.Rows.Add(stepObservation, stepOutcome, observation, statusOfTest, "NA");

                                                            // The skipped row keeps any observation gathered
                                                            // before it. The observation is then cleared, and the
                                                            // status reset, so that neither carries into the next
                                                            // step.
                                                            observation = "";
                                                            statusOfTest = "Passed";
                                                            stepRowsWritten = true;
                                                        }
                                                    }
                                                }
                                            }

                                        }


                                        // An outline that wrote no row adds nothing to the PDF,
                                        // not even its heading.
                                        if (stepRowsWritten)
                                        {
                                            // Two heading cells, the title and the "Duration :
                                            // ..." text, in white Arial 12 on light gray.
                                            string[] headersScenario1 = { TestCaseString, osnm };

                                            for (int i = 0; i < headersScenario1.Length; i++)
                                            {
                                                Font font = FontFactory.GetFont("Arial", 12, BaseColor.White);
                                                PdfPCell cell = new PdfPCell(new Phrase(new Chunk(headersScenario1[i], font)));
                                                cell.BackgroundColor = BaseColor.LightGray;
                                                table2ScenarioTable.AddCell(cell);
                                            }

                                            table2ScenarioTable.SpacingAfter = 20f;
                                            table2ScenarioTable.SpacingBefore = 20f;
                                            pdfDocument.Add(table2ScenarioTable);
                                            PdfPTable table4 = null;

                                            // Seven columns. Every data row must add exactly seven
                                            // cells, or later cells slide into the wrong columns,
                                            // which is why each result and evidence branch adds a
                                            // single cell.
                                            table4 = new PdfPTable(7);

                                            table4.TotalWidth = 500f;
                                            table4.LockedWidth = true;

                                            // The widths add up to 500, so each column gets its
                                            // listed width in points.
                                            float[] widths4 = new float[] { 40f, 90f, 160f, 40f, 40f, 90f, 40f };
                                            table4.SetWidths(widths4);
                                            table4.HeaderRows = 1;
                                            // Requirement is always written as an empty cell.
                                            String[] headers = { "Step", "Description", "Observation", "Result", "Requirement", "Objective Evidence", "Duration" };



                                            for (int i = 0; i < headers.Length; i++)
                                            {
                                                Font font = FontFactory.GetFont("Arial", 12, BaseColor.White);
                                                PdfPCell cell = new PdfPCell(new Phrase(new Chunk(headers[i], font)));
                                                cell.BackgroundColor = BaseColor.LightGray;
                                                table4.AddCell(cell);
                                            }

                                            for (int i = 0; i < dtTestCaseDetails.Rows.Count; i++)
                                            {
                                                // Every cell value goes through ToString, so DBNull
                                                // in unset columns shows as an empty string.
                                                table4.AddCell(new PdfPCell(new Phrase(dtTestCaseDetails.Rows[i]["FirstWord"].ToString(), setFontSize(8))));

                                                table4.AddCell(new PdfPCell(new Phrase(dtTestCaseDetails.Rows[i]["Description"].ToString(), setFontSize(8))));
                                                table4.AddCell(new PdfPCell(new Phrase(dtTestCaseDetails.Rows[i]["Observation"].ToString(), setFontSize(8))));

                                                // The shown result can differ from the stored one:
                                                // an observation containing "verify manually" in any
                                                // case shows Not Executed, and otherwise one
                                                // containing "LookupError" shows Failed. Example: a
                                                // Passed row whose observation reads "Verify
                                                // Manually: check layout" shows Not Executed.
                                                string testCaseResult = dtTestCaseDetails.Rows[i]["Result"].ToString();
                                                if (dtTestCaseDetails.Rows[i]["Observation"].ToString().ToLower().Contains("verify manually"))
                                                {
                                                    testCaseResult = "Not Executed";
                                                }
                                                else if (dtTestCaseDetails.Rows[i]["Observation"].ToString().Contains("LookupError"))
                                                {
                                                    testCaseResult = "Failed";
                                                }

                                                // Passed is drawn in green (10, 150, 10) and Failed
                                                // in red, both in Arial 8. Other values, including
                                                // Skipped, Not Executed and the empty result of
                                                // screenshot-only rows, use setFontSize's
                                                // Times-Roman 8.
                                                if (testCaseResult == "Passed")
                                                {
                                                    BaseColor customColor = new BaseColor(10, 150, 10);
                                                    // Create a custom font object with the custom BaseColor object as its color property
                                                    Font customFont = FontFactory.GetFont("Arial", 8, customColor);
                                                    // Create a new Chunk object with the text and custom font
                                                    Chunk customText = new Chunk("Passed", customFont);

                                                    PdfPCell c = new PdfPCell(new Phrase(customText));
                                                    table4.AddCell(c);
                                                }
                                                else if (testCaseResult == "Failed")
                                                {

                                                    Font customFont = FontFactory.GetFont("Arial", 8, BaseColor.Red);
                                                    // Create a new Chunk object with the text and custom font
                                                    Chunk customText = new Chunk("Failed", customFont);

                                                    PdfPCell c = new PdfPCell(new Phrase(customText));
                                                    table4.AddCell(c);
                                                }
                                                else
                                                {
                                                    table4.AddCell(new PdfPCell(new Phrase(testCaseResult, setFontSize(8))));
                                                }
                                                table4.AddCell(new PdfPCell(new Phrase("", setFontSize(8))));
                                                // Evidence column: "NA" gives an empty cell. Any
                                                // other value, including an empty name, is joined to
                                                // the screenshot folder and loaded; any exception
                                                // while loading or adding leaves an empty cell
                                                // instead, so a missing file does not stop the
                                                // report.
                                                if (dtTestCaseDetails.Rows[i]["Screenshot"].ToString() != "NA")
                                                {
                                                    string ScreenShotPath = ScreenShotFolderPath + dtTestCaseDetails.Rows[i]["Screenshot"].ToString();

                                                    try
                                                    {
                                                        Image imageW = Image.GetInstance(ScreenShotPath);
                                                        // ScaleAbsolute sets exactly 159 by 159 points,
                                                        // whatever the source aspect ratio.
                                                        imageW.ScaleAbsolute(159, 159);
                                                        table4.AddCell(imageW);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        table4.AddCell(new PdfPCell(new Phrase("", setFontSize(8))));

                                                    }
                                                }
                                                else
                                                {
                                                    table4.AddCell(new PdfPCell(new Phrase("", setFontSize(8))));

                                                }


                                                // Skipped and screenshot-only rows never set
                                                // Duration, so their cell is empty.
                                                table4.AddCell(new PdfPCell(new Phrase(dtTestCaseDetails.Rows[i]["Duration"].ToString(), setFontSize(8))));
                                            }

                                            // Added after all rows are in, so the header row can
                                            // repeat if the table spans pages.
                                            pdfDocument.Add(table4);
                                        }
                                    }
                                }


                            }




                            // pdfDocument.Close is called while the writer is still open so that the PDF
                            // is finished before the using blocks dispose the writer and the
                            // stream.
                            pdfDocument.Close();

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Anything thrown inside the try is only printed; the caller sees no exception.
                Console.WriteLine("Error : " + e);
            }

        }

        /// <summary>
        /// Returns a new normal-weight Times-Roman font of the given size, using the built-in
        /// CP1252 encoding without embedding; a BaseFont is requested on every call, once per cell
        /// in the step tables.
        /// </summary>
        public static Font setFontSize(int size)
        {
            Font font = new Font(BaseFont.CreateFont("Times-Roman", BaseFont.CP1252, BaseFont.NOT_EMBEDDED), size, Font.NORMAL);
            return font;
        }

        /// <summary>
        /// Builds a one-column, one-cell table whose cell holds the centered text in Helvetica at
        /// textSize and textFontColor over BgColor. The width is left unset, so callers set
        /// TotalWidth, LockedWidth and SetWidths before adding it.
        /// </summary>
        public static PdfPTable writeParagraph(string text, BaseColor textFontColor, int textSize, BaseColor BgColor)
        {
            PdfPTable tab = new PdfPTable(1);
            Font font = new Font(Font.HELVETICA, textSize, Font.NORMAL, textFontColor);

            Paragraph paragraph = new Paragraph(new Chunk(text, font));
            paragraph.Alignment = Element.ALIGN_CENTER;
            PdfPCell cell = new PdfPCell();
            cell.AddElement(paragraph);
            cell.BackgroundColor = BgColor;
            tab.AddCell(cell);


            return tab;
        }

        #region Generate Separate PDF Report

        /// <summary>
        /// Writes one PDF per scenario outline that yields rows into the folder pdfPath, each file
        /// named from its outline title. Each file has a title banner, an eight-column summary
        /// computed from that outline's own rows, a detailed banner, the outline heading and a
        /// six-column step table. Rows are gathered with the same rules as generatePDFReport, but
        /// without step durations.
        /// </summary>
        public static void GenerateSeparatePDFReport(string xmlPath, string pdfPath)
        {
            // Five columns, without Duration; every Rows.Add in this method passes five values.
            dtTestCaseDetails.Reset();
            dtTestCaseDetails.Columns.Add("FirstWord");
            dtTestCaseDetails.Columns.Add("Description");
            dtTestCaseDetails.Columns.Add("Observation");
            dtTestCaseDetails.Columns.Add("Result");
            dtTestCaseDetails.Columns.Add("Screenshot");

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            string ScreenShotFolderPath = Directory.GetParent(Directory.GetParent(xmlPath).ToString()).ToString() + "\\Screenshots\\";

            String pdfText = pdfPath;
            try
            {
                string statusOfTest = "";
                string scenarioInputFile = "";
            
                float[] widthsReport = new float[] { 500f };

                // Counts outlines that got a file, starting at 1; it feeds both the fallback names
                // and the suffix for repeated names.
                int testcaseNumber = 1;
                // Names already used in this call; Add returns false on a repeat.
                HashSet<string> pdfNames = new HashSet<string>();

                foreach (XmlNode oNode in doc.SelectNodes("//*[@type='scenariooutline']")) // each scenario
                    {
                    if (oNode.Name == "test")
                    {
                        if (oNode.Attributes["type"].Value == "scenariooutline")
                        {
                            bool stepRowsWritten = false;
                            dtTestCaseDetails.Rows.Clear();

                            // Single-cell heading in the default font on light gray, built now and
                            // added later in the file.
                            PdfPTable table2ScenarioTable = new PdfPTable(1);
                            table2ScenarioTable.TotalWidth = 500f;
                            table2ScenarioTable.LockedWidth = true;
                            float[] widths2Scenario = new float[] { 500f };
                            table2ScenarioTable.SetWidths(widths2Scenario);
                            PdfPCell scenarioCell = new PdfPCell(new Phrase("Scenario Outline : " + oNode.FirstChild.InnerText));
                            scenarioCell.BackgroundColor = BaseColor.LightGray;
                            table2ScenarioTable.AddCell(scenarioCell);

                            table2ScenarioTable.SpacingAfter = 20f;
                            table2ScenarioTable.SpacingBefore = 20f;

                            string observation = "";
                            string stepObservation = "";

                            if (oNode.ChildNodes.Count > 0)
                            {
                                foreach (XmlNode oNode2 in oNode.ChildNodes)
                                {
                                    // Step text from the prolog, declared per iteration like
                                    // stepOutcome in generatePDFReport.
                                    string startColumn = "";

                                    if (oNode2.Name == "test" && oNode2.ChildNodes.Count > 0)
                                    {
                                        foreach (XmlNode oNode3 in oNode2.ChildNodes)
                                        {
                                            if (oNode3.Name == "test")
                                            {
                                                if (oNode3.Attributes["type"].Value == "step")
                                                {
                                                    if (oNode3.ChildNodes.Count > 0)
                                                    {
                                                        // Same two-pass reading as in generatePDFReport:
                                                        // text and screenshot first, status second, here
                                                        // without timing.
                                                        foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                        {
                                                            if (oNode4.Name == "prolog")
                                                            {
                                                                startColumn = oNode4.FirstChild.InnerText;
                                                            }
                                                            if (oNode4.Name == "message" && oNode4.ChildNodes.Count > 0)
                                                            {
                                                                foreach (XmlNode oNode5 in oNode4.ChildNodes)
                                                                {
                                                                    if (oNode5.Name == "text")
                                                                    {
                                                                        try
                                                                        {
                                                                            observation = observation + " " + oNode5.FirstChild.Value.ToString();
                                                                            if (observation.Contains("Screenshots"))
                                                                            {
                                                                                // Same screenshot cut as in generatePDFReport: the
                                                                                // text after the first "Screenshots", up to the
                                                                                // first "png", with slashes and quotes removed and
                                                                                // "png" added back.
                                                                                scenarioInputFile = observation.Split(new string[] { "Screenshots" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "png" }, StringSplitOptions.RemoveEmptyEntries)[0];
                                                                                scenarioInputFile = scenarioInputFile.Replace("/", "");

                                                                                scenarioInputFile = scenarioInputFile.Replace("'", "");

                                                                                scenarioInputFile = scenarioInputFile + "png";
                                                                                observation = observation.Replace("Screenshot path: ../Screenshots/" + scenarioInputFile + "'", "");
                                                                            }
                                                                        }
                                                                        catch
                                                                        {
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                        {
                                                            if (oNode4.Name == "prolog")
                                                            {
                                                                startColumn = oNode4.FirstChild.InnerText;
                                                            }

                                                            if (oNode4.Name == "message")
                                                            {
                                                                if (oNode4.ChildNodes.Count > 0)
                                                                {
                                                                    // An ERROR or FATAL message sets Failed and ends
                                                                    // this pass over the step's children.
                                                                    if (oNode4.Attributes["type"].Value == "ERROR" || oNode4.Attributes["type"].Value == "FATAL")
                                                                    {
                                                                        statusOfTest = "Failed";
                                                                        break;
                                                                    }
                                                                    else
                                                                    {
                                                                        // A "Failed" set earlier in the same step is kept.
                                                                        if (statusOfTest != "Failed")
                                                                            statusOfTest = "Passed";
                                                                    }
                                                                }
                                                            }
                                                            else if (oNode4.Name == "verification")
                                                            {
                                                                foreach (XmlNode oNode5 in oNode4.ChildNodes)
                                                                {
                                                                    // A verification result of ERROR or FAIL marks the
                                                                    // step failed.
                                                                    if (oNode5.Name == "scriptedVerificationResult" && (oNode5.Attributes["type"].Value == "ERROR" || oNode5.Attributes["type"].Value == "FAIL"))
                                                                    {
                                                                        statusOfTest = "Failed";
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // Step keyword; for example, "When: clicking save"
                                                    // gives "When".
                                                    stepObservation = Regex.Replace(startColumn.Split()[0], "[^0-9a-zA-Z\\ ]+", "");
                                                    // A step with no message or verification child
                                                    // defaults to "Passed".
                                                    if (statusOfTest == "")
                                                    {
                                                        statusOfTest = "Passed";
                                                    }
                                                    // Five values in column order, with "Script Error"
                                                    // stripped from the observation.
                                                    dtTestCaseDetails.Rows.Add(stepObservation, startColumn,

                                     observation.Replace("Script Error", ""), statusOfTest, scenarioInputFile);
                                                    // Each step starts as passed.
                                                    statusOfTest = "Passed";
                                                    scenarioInputFile = "";
                                                    observation = "";
                                                    stepRowsWritten = true;
                                                }
                                            }

                                            else if (oNode3.Name == "message" && oNode3.ChildNodes.Count > 0)
                                            {
                                                // Message between steps: it adds a screenshot-only
                                                // row, keeps its text in the observation for the
                                                // next step row, and has no local try, so a parse
                                                // failure stops all remaining files.
                                                foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                {
                                                    if (oNode4.Name == "text")
                                                    {
                                                        observation = observation + " " + oNode4.FirstChild.Value.ToString();

                                                        if (observation.Contains("Screenshots"))
                                                        {
                                                            scenarioInputFile = observation.Split(new string[] { "Screenshots" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "png" }, StringSplitOptions.RemoveEmptyEntries)[0];
                                                            scenarioInputFile = scenarioInputFile.Replace("/", "");

                                                            scenarioInputFile = scenarioInputFile.Replace("'", "");

                                                            scenarioInputFile = scenarioInputFile + "png";



                                                            if (dtTestCaseDetails.Rows.Count == 0 || dtTestCaseDetails.Rows[dtTestCaseDetails.Rows.Count - 1]["Screenshot"].ToString() != scenarioInputFile)
                                                            {
                                                                dtTestCaseDetails.Rows.Add("", "", "", "", scenarioInputFile);
                                                            }

                                                            scenarioInputFile = "";
                                                            break;
                                                        }


                                                    }
                                                }
                                            }

                                            else if (oNode3.Name == "skippedTest" && oNode3.Attributes["type"].Value == "step")
                                            {
                                                // Skipped step row with screenshot "NA", so its
                                                // evidence cell stays empty.
                                                statusOfTest = "Skipped";
                                                startColumn = oNode3.FirstChild.InnerText;
                                                stepObservation = Regex.Replace(startColumn.Split()[0], "[^0-9a-zA-Z\\ ]+", "");
                                                scenarioInputFile = "";
                                                dtTestCaseDetails.Rows.Add(stepObservation, startColumn, observation, statusOfTest, "NA");
                                                observation = "";
                                                statusOfTest = "Passed";
                                                stepRowsWritten = true;
                                            }
                                        }
                                    }
                                }

                            }


                            if (stepRowsWritten)
                            {
                                pdfText = pdfPath;
                                string xmlFileNameString = "";
                                // File name from the title: the text before the first '-',
                                // trimmed, if it is shorter than 20 characters, otherwise TestCase
                                // plus the counter. Example: "Login - valid user" gives Login; a
                                // 25-character title with no dash, for the third file, gives
                                // TestCase3. Characters that cannot appear in a file name make the
                                // FileStream constructor throw.
                                if (oNode.FirstChild.InnerText.Split('-').Length != 0)
                                {
                                    if (oNode.FirstChild.InnerText.Split('-')[0].Trim().Length < 20)
                                    {
                                        xmlFileNameString = oNode.FirstChild.InnerText.Split('-')[0].Trim();
                                    }
                                    else
                                    {
                                        xmlFileNameString = "TestCase" + testcaseNumber;
                                    }
                                    testcaseNumber++;
                                }
                                else
                                {
                                    xmlFileNameString = "TestCase" + testcaseNumber;
                                    testcaseNumber++;
                                }
                                // A name that an earlier outline already took gets this
                                // outline's counter appended, e.g. Login_2.pdf.
                                if (!pdfNames.Add(xmlFileNameString))
                                {
                                    xmlFileNameString = xmlFileNameString + "_" + (testcaseNumber - 1);
                                }
                                // pdfPath is used as a folder: Path.Combine adds the name and
                                // extension, so reports and Login give reports\Login.pdf.
                                pdfText = Path.Combine(pdfText, xmlFileNameString + ".pdf");
                                int sceanarioOutlinesPassed = 0;
                                int sceanarioOutlinesFailed = 0;
                                int skippedScenariosCount = 0;
                                int errorMessagesCount = 0;


                                int totalStepsCount;
                                int passedStepsCount;
                                int faildStepsCount;
                                int skippedStepsCount;
                                // Each outline gets its own stream, document and writer;
                                // FileMode.Create replaces a file of the same name from an earlier
                                // call.
                                using (FileStream stream = new FileStream(pdfText, FileMode.Create, FileAccess.Write, FileShare.None))
                                {
                                    using (Document pdfDocument = new Document())
                                    {

                                        using (PdfWriter writer = PdfWriter.GetInstance(pdfDocument, stream))
                                        {
                                            pdfDocument.Open();
                                            // Title banner and summary banner as in
                                            // generatePDFReport, repeated in every file.
                                            PdfPTable table = writeParagraph("Test Execution Report", BaseColor.White, 30, BaseColor.Gray);

                                            table.TotalWidth = 500f;
                                            table.LockedWidth = true;
                                            
                                            table.SetWidths(widthsReport);
                                            pdfDocument.Add(table);


                                            PdfPTable table12 = writeParagraph("Test Result Summary", BaseColor.White, 15, BaseColor.Gray);

                                            table12.TotalWidth = 500f;
                                            table12.LockedWidth = true;
                                            table12.SetWidths(widthsReport);
                                            table12.SpacingBefore = 30f;
                                            table12.SpacingAfter = 5f;
                                            pdfDocument.Add(table12);

                                            // Eight header cells, then eight value cells. The
                                            // widths sum to 497 and are scaled as proportions to
                                            // the locked 500 points.
                                            PdfPTable table1 = new PdfPTable(8);

                                            table1.TotalWidth = 500f;
                                            table1.LockedWidth = true;
                                            float[] widths1 = new float[] { 95f, 44f, 38f, 60f, 60f, 60f, 70f, 70f };
                                            table1.SetWidths(widths1);

                                            table1.HeaderRows = 1;

                                            table1.AddCell("Total Test Cases");
                                            table1.AddCell("Passed");
                                            table1.AddCell("Failed");
                                            table1.AddCell("Total steps");
                                            table1.AddCell("Passed steps");
                                            table1.AddCell("Failed steps");
                                            table1.AddCell("Skipped steps");
                                            table1.AddCell("Manual steps");

                                            totalStepsCount = 0;
                                            passedStepsCount = 0;
                                            faildStepsCount = 0;
                                            skippedStepsCount = 0;

                                            DateTime startTime = new DateTime();
                                            DateTime endTime = new DateTime();
                                            TimeSpan duration = new TimeSpan();
                                            string durationInTimeFormat = "";

                                            XmlNodeList rowNodes = doc.SelectNodes("//*[@type='scenariooutline']//*[@type='row']");
                                            foreach (XmlNode rowNode in rowNodes)
                                            {
                                                if (rowNode.Name == "test" && rowNode.FirstChild.NextSibling.Name == "skippedTest")
                                                {
                                                    skippedScenariosCount = skippedScenariosCount + 1;
                                                }

                                            }
                                            if (doc.SelectNodes("//*[@type='ERROR' or @type='FATAL']").Count == 1)
                                            {
                                                errorMessagesCount = 1;
                                                if (doc.SelectNodes("//*[@type='ERROR']").Count > 0 && doc.SelectNodes("//*[@type='ERROR']")[0].ParentNode.Attributes["type"].Value == "feature")
                                                {
                                                    errorMessagesCount = 0;
                                                }
                                            }
                                            else
                                            {
                                                errorMessagesCount = doc.SelectNodes("//*[@type='ERROR' or @type='FATAL']").Count;
                                            }
                                            totalStepsCount = doc.SelectNodes("//*[@type='step']").Count;

                                            foreach (XmlNode oNode2 in doc.SelectNodes("//*[@type='testcase' or @type='scenariooutline']"))
                                            {
                                                if (oNode2.Name == "test")
                                                {
                                                    if (oNode2.Attributes["type"].Value == "testcase")
                                                    {
                                                        foreach (XmlNode node in oNode2.ChildNodes)
                                                        {
                                                            if (node.Name == "prolog")
                                                            {
                                                                startTime = DateTime.Parse(node.Attributes["time"].Value);
                                                            }
                                                            if (node.Name == "epilog")
                                                            {
                                                                endTime = DateTime.Parse(node.Attributes["time"].Value);
                                                            }
                                                        }
                                                        duration = endTime - startTime;
                                                        durationInTimeFormat = Program.TimeFomatConverter(duration.ToString());
                                                    }
                                                    if (oNode2.Attributes["type"].Value == "scenariooutline" && oNode2.ChildNodes.Count > 0)
                                                    {
                                                        foreach (XmlNode node1 in oNode2.ChildNodes)
                                                        {
                                                            if (node1.Name == "test" && node1.ChildNodes.Count > 0)
                                                            {
                                                                foreach (XmlNode node2 in node1.ChildNodes)
                                                                {
                                                                    if (node2.Name == "test" && node2.Attributes["type"].Value == "step" && node2.ChildNodes.Count > 0)
                                                                    {
                                                                        foreach (XmlNode node3 in node2.ChildNodes)
                                                                        {
                                                                            if (node3.Name == "message")
                                                                            {
                                                                                if (node3.ChildNodes.Count > 0)
                                                                                {
                                                                                    if (node3.Attributes["type"].Value == "ERROR" || node3.Attributes["type"].Value == "FATAL")
                                                                                    {
                                                                                        faildStepsCount++;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        passedStepsCount++;
                                                                                    }
                                                                                }
                                                                            }
                                                                            else if (node3.Name != "skippedTest")
                                                                            {
                                                                                passedStepsCount++;
                                                                            }

                                                                        }

                                                                    }
                                                                    if (node2.Name == "skippedTest" && node2.Attributes["type"].Value == "step")
                                                                    {
                                                                        skippedStepsCount++;
                                                                    }


                                                                }
                                                            }
                                                        }

                                                    }
                                                }

                                            }

                                            float[] widths31 = new float[] { 500f };
                                            PdfPTable tab1 = writeParagraph("Test Execution Detailed Report", BaseColor.White, 15, BaseColor.Gray);

                                            tab1.TotalWidth = 500f;
                                            tab1.LockedWidth = true;
                                            tab1.SetWidths(widths31);
                                            // This banner has spacing only before it; the scenario
                                            // heading that follows supplies its own.
                                            tab1.SpacingBefore = 20f;

                                            if (stepRowsWritten)
                                            {
                                                // The summary is rebuilt from this outline's rows
                                                // alone. Every row counts toward total steps,
                                                // including screenshot-only rows whose empty result
                                                // counts in no category. Example: rows Passed,
                                                // Failed and Skipped plus one screenshot-only row
                                                // give total 4, passed 1, failed 1, skipped 1, and
                                                // the outline counted as failed.
                                                int iteratedTestCases = 1;
                                                sceanarioOutlinesPassed = 1;
                                                sceanarioOutlinesFailed = 0;
                                                passedStepsCount = 0;
                                                faildStepsCount = 0;
                                                skippedStepsCount = 0;
                                               
                                                totalStepsCount = dtTestCaseDetails.Rows.Count;
                                                int manualStepsCountScenario = 0;
                                                bool isFailed = false;
                                                for (int i = 0; i < dtTestCaseDetails.Rows.Count; i++)
                                                {
                                                    string testCaseResult = dtTestCaseDetails.Rows[i]["Result"].ToString();

                                                    // Here the "verify manually" check is
                                                    // case-sensitive. Such a row counts as manual and as
                                                    // Not Executed, so it adds to none of passed, failed
                                                    // or skipped, and "LookupError" gets no special
                                                    // treatment.
                                                    if (dtTestCaseDetails.Rows[i]["Observation"].ToString().Contains("verify manually"))
                                                    {
                                                        testCaseResult = "Not Executed";
                                                        manualStepsCountScenario++;
                                                    }

                                                    if (testCaseResult == "Passed")
                                                    {
                                                        passedStepsCount++;
                                                    }
                                                    else if (testCaseResult == "Failed")
                                                    {
                                                        faildStepsCount++;
                                                        isFailed = true;
                                                    }
                                                    else if (testCaseResult == "Skipped")
                                                    {
                                                        skippedStepsCount++;
                                                    }
                                                }
                                                // One failing row is enough to mark the outline
                                                // failed.
                                                if (isFailed)
                                                {
                                                    sceanarioOutlinesPassed = 0;
                                                    sceanarioOutlinesFailed = 1;
                                                }
                                                // Values follow the eight header cells; the first is
                                                // 1 because each file covers one outline.
                                                table1.AddCell(iteratedTestCases.ToString());
                                                table1.AddCell(sceanarioOutlinesPassed.ToString());
                                                table1.AddCell(sceanarioOutlinesFailed.ToString());
                                                table1.AddCell(totalStepsCount.ToString());
                                                table1.AddCell(passedStepsCount.ToString());
                                                table1.AddCell(faildStepsCount.ToString());
                                                table1.AddCell(skippedStepsCount.ToString());
                                                table1.AddCell(manualStepsCountScenario.ToString());

                                                pdfDocument.Add(table1);
                                                // The detailed banner follows the summary table.
                                                pdfDocument.Add(tab1);

                                                // The scenario heading comes after the detailed
                                                // banner, just before the step table.
                                                pdfDocument.Add(table2ScenarioTable);

                                                PdfPTable table2 = null;

                                                // Six columns, no Duration; each data row must add
                                                // exactly six cells.
                                                table2 = new PdfPTable(6);

                                                table2.TotalWidth = 500f;
                                                table2.LockedWidth = true;
                                                // The widths add up to 500.
                                                float[] widths2 = new float[] { 40f, 100f, 180f, 40f, 40f, 100f };
                                                table2.SetWidths(widths2);
                                                table2.HeaderRows = 1;
                                                String[] headers = { "Step", "Description", "Observation", "Result", "Requirement", "Objective Evidence" };



                                                for (int i = 0; i < headers.Length; i++)
                                                {
                                                    Font font = FontFactory.GetFont("Arial", 12, BaseColor.White);
                                                    PdfPCell cell = new PdfPCell(new Phrase(new Chunk(headers[i], font)));
                                                    cell.BackgroundColor = BaseColor.LightGray;
                                                    table2.AddCell(cell);
                                                }

                                                // Same cell order as generatePDFReport's step table,
                                                // without the Duration cell.
                                                for (int i = 0; i < dtTestCaseDetails.Rows.Count; i++)
                                                {
                                                    table2.AddCell(new PdfPCell(new Phrase(dtTestCaseDetails.Rows[i]["FirstWord"].ToString(), setFontSize(8))));

                                                    table2.AddCell(new PdfPCell(new Phrase(dtTestCaseDetails.Rows[i]["Description"].ToString(), setFontSize(8))));
                                                    table2.AddCell(new PdfPCell(new Phrase(dtTestCaseDetails.Rows[i]["Observation"].ToString(), setFontSize(8))));
                                                    string testCaseResult = dtTestCaseDetails.Rows[i]["Result"].ToString();
                                                    // Only the case-sensitive "verify manually" check
                                                    // changes the shown result here.
                                                    if (dtTestCaseDetails.Rows[i]["Observation"].ToString().Contains("verify manually"))
                                                    {
                                                        testCaseResult = "Not Executed";
                                                    }
                                                    if (testCaseResult == "Passed")
                                                    {
                                                        BaseColor customColor = new BaseColor(10, 150, 10);
                                                        // Create a custom font object with the custom BaseColor object as its color property
                                                        Font customFont = FontFactory.GetFont("Arial", 8, customColor);
                                                        // Create a new Chunk object with the text and custom font
                                                        Chunk customText = new Chunk("Passed", customFont);

                                                        PdfPCell c = new PdfPCell(new Phrase(customText));
                                                        table2.AddCell(c);
                                                    }
                                                    else if (testCaseResult == "Failed")
                                                    {

                                                        Font customFont = FontFactory.GetFont("Arial", 8, BaseColor.Red);
                                                        // Create a new Chunk object with the text and custom font
                                                        Chunk customText = new Chunk("Failed", customFont);

                                                        PdfPCell c = new PdfPCell(new Phrase(customText));
                                                        table2.AddCell(c);
                                                    }
                                                    else
                                                    {
                                                        table2.AddCell(new PdfPCell(new Phrase(testCaseResult, setFontSize(8))));
                                                    }
                                                    table2.AddCell(new PdfPCell(new Phrase("", setFontSize(8))));
                                                    // Evidence column as in generatePDFReport: "NA" or
                                                    // any load failure gives an empty cell, otherwise a
                                                    // 159 by 159 point image.
                                                    if (dtTestCaseDetails.Rows[i]["Screenshot"].ToString() != "NA")
                                                    {
                                                        string ScreenShotPath = ScreenShotFolderPath + dtTestCaseDetails.Rows[i]["Screenshot"].ToString();

                                                        try
                                                        {
                                                            Image imageW = Image.GetInstance(ScreenShotPath);
                                                            imageW.ScaleAbsolute(159, 159);
                                                            table2.AddCell(imageW);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            table2.AddCell(new PdfPCell(new Phrase("", setFontSize(8))));

                                                        }
                                                    }
                                                    else
                                                    {
                                                        table2.AddCell(new PdfPCell(new Phrase("", setFontSize(8))));

                                                    }

                                                }

                                                pdfDocument.Add(table2);
                                            }
                                            // Closing ends this outline's file before the next
                                            // outline opens its own stream.
                                            pdfDocument.Close();

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                }
            catch (Exception e)
            {
                // The catch sits outside the outline loop, so an error in one outline, such as a
                // title that gives an invalid file name, also stops every later file.
                Console.WriteLine("Error : " + e);
            }
        }
        #endregion



        #region Generate Text Report

        /// <summary>
        /// Appends to textFile a block of plain lines for each scenario outline that yields rows: a
        /// start marker, the title, one line per row and an end marker. Rows are gathered as in the
        /// PDF methods, but this method neither resets nor defines the table's columns; without a
        /// prior PDF call in the process the table has none, Rows.Add throws, and the error is only
        /// printed.
        /// </summary>
        public static void GenerateTextReport(string xmlPath, string textFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            string ScreenShotFolderPath = Directory.GetParent(Directory.GetParent(xmlPath).ToString()).ToString() + "\\Screenshots\\";

            try
            {
                // Append mode adds to an existing file, so repeated calls keep adding blocks.
                using (StreamWriter txwriter = new StreamWriter(textFile, true))
                {
                    int sceanarioOutlinesFailed = 0;
                    int errorMessagesCount = 0;
                    int totalStepsCount = 0;
                    int passedStepsCount = 0;
                    int faildStepsCount = 0;
                    int skippedStepsCount = 0;

                    XmlNodeList rowNodes = doc.SelectNodes("//*[@type='scenariooutline']//*[@type='row']");
                    foreach (XmlNode rowNode in rowNodes)
                    {
                        if (rowNode.Name == "test" && rowNode.FirstChild.NextSibling.Name == "skippedTest")
                        {
                            sceanarioOutlinesFailed = sceanarioOutlinesFailed + 1;
                        }

                    }
                    if (doc.SelectNodes("//*[@type='ERROR' or @type='FATAL']").Count == 1)
                    {
                        errorMessagesCount = 1;
                        if (doc.SelectNodes("//*[@type='ERROR']").Count > 0 && doc.SelectNodes("//*[@type='ERROR']")[0].ParentNode.Attributes["type"].Value == "feature")
                        {
                            errorMessagesCount = 0;
                        }
                    }
                    else
                    {
                        errorMessagesCount = doc.SelectNodes("//*[@type='ERROR' or @type='FATAL']").Count;
                    }
                    totalStepsCount = doc.SelectNodes("//*[@type='step']").Count;

                    DateTime startTime = new DateTime();
                    DateTime endTime = new DateTime();
                    TimeSpan duration = new TimeSpan();
                    string durationInTimeFormat = "";

                    foreach (XmlNode oNode in doc.SelectNodes("//*[@type='testcase' or @type='scenariooutline']"))
                    {
                        if (oNode.Name == "test")
                        {
                            if (oNode.Attributes["type"].Value == "testcase")
                            {
                                foreach (XmlNode node in oNode.ChildNodes)
                                {
                                    if (node.Name == "prolog")
                                    {
                                        startTime = DateTime.Parse(node.Attributes["time"].Value);
                                    }
                                    if (node.Name == "epilog")
                                    {
                                        endTime = DateTime.Parse(node.Attributes["time"].Value);
                                    }
                                }
                                duration = endTime - startTime;
                                durationInTimeFormat = Program.TimeFomatConverter(duration.ToString());
                            }
                            if (oNode.Attributes["type"].Value == "scenariooutline" && oNode.ChildNodes.Count > 0)
                            {
                                foreach (XmlNode node1 in oNode.ChildNodes)
                                {
                                    if (node1.Name == "test" && node1.ChildNodes.Count > 0)
                                    {
                                        foreach (XmlNode node2 in node1.ChildNodes)
                                        {
                                            if (node2.Name == "test" && node2.Attributes["type"].Value == "step" && node2.ChildNodes.Count > 0)
                                            {
                                                foreach (XmlNode node3 in node2.ChildNodes)
                                                {
                                                    if (node3.Name == "message")
                                                    {
                                                        if (node3.ChildNodes.Count > 0)
                                                        {
                                                            if (node3.Attributes["type"].Value == "ERROR" || node3.Attributes["type"].Value == "FATAL")
                                                            {
                                                                faildStepsCount++;
                                                            }
                                                            else
                                                            {
                                                                passedStepsCount++;
                                                            }
                                                        }
                                                    }
                                                    else if (node3.Name != "skippedTest")
                                                    {
                                                        passedStepsCount++;
                                                    }

                                                }

                                            }
                                            if (node2.Name == "skippedTest" && node2.Attributes["type"].Value == "step")
                                            {
                                                skippedStepsCount++;
                                            }


                                        }
                                    }
                                }

                            }
                        }
                    }

                    // Carries between outlines as in generatePDFReport; each row write resets it.
                    string scenarioInputFile = "";
                    // Each step starts as passed.
                    string statusOfScenario = "Passed";
                    foreach (XmlNode oNode in doc.SelectNodes("//*[@type='scenariooutline']"))
                    {

                        if (oNode.Name == "test")
                        {
                            if (oNode.Attributes["type"].Value == "scenariooutline")
                            {

                                // Title text, written later with its line breaks flattened.
                                string TestCaseString = oNode.FirstChild.InnerText;
                                bool stepRowsWritten = false;
                                // Removes the previous outline's rows; the columns are whatever an
                                // earlier PDF call defined.
                                dtTestCaseDetails.Rows.Clear();

                                string observation = "";
                                string stepObservation = "";

                                if (oNode.ChildNodes.Count > 0)
                                {
                                    foreach (XmlNode oNode2 in oNode.ChildNodes)
                                    {
                                        string startColumn = "";

                                        if (oNode2.Name == "test" && oNode2.ChildNodes.Count > 0)
                                        {
                                            foreach (XmlNode oNode3 in oNode2.ChildNodes)
                                            {
                                                if (oNode3.Name == "test")
                                                {
                                                    if (oNode3.Attributes["type"].Value == "step")
                                                    {
                                                        if (oNode3.ChildNodes.Count > 0)
                                                        {
                                                            foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                            {
                                                                if (oNode4.Name == "prolog")
                                                                {
                                                                    startColumn = oNode4.FirstChild.InnerText;

                                                                }

                                                                if (oNode4.Name == "message" && oNode4.ChildNodes.Count > 0)
                                                                {
                                                                    foreach (XmlNode oNode5 in oNode4.ChildNodes)
                                                                    {
                                                                        if (oNode5.Name == "text")
                                                                        {
                                                                            try
                                                                            {
                                                                                observation = observation + " " + oNode5.FirstChild.Value.ToString();
                                                                                if (observation.Contains("Screenshots"))
                                                                                {
                                                                                    scenarioInputFile = observation.Split(new string[] { "Screenshots" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "png" }, StringSplitOptions.RemoveEmptyEntries)[0];
                                                                                    scenarioInputFile = scenarioInputFile.Replace("/", "");

                                                                                    scenarioInputFile = scenarioInputFile.Replace("'", "");

                                                                                    scenarioInputFile = scenarioInputFile + "png";
                                                                                    observation = observation.Replace("Screenshot path: ../Screenshots/" + scenarioInputFile + "'", "");
                                                                                }
                                                                            }
                                                                            catch
                                                                            {
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                            // The second pass decides the status; there is no
                                                            // timing here.
                                                            foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                            {
                                                                if (oNode4.Name == "prolog")
                                                                {
                                                                    startColumn = oNode4.FirstChild.InnerText;

                                                                }
                                                                if (oNode4.Name == "message")
                                                                {
                                                                    if (oNode4.ChildNodes.Count > 0)
                                                                    {
                                                                        // An ERROR or FATAL message sets Failed and breaks
                                                                        // out. Both ways of setting Failed end the pass over
                                                                        // the step's children, so no later message can turn
                                                                        // the step back to Passed.
                                                                        if (oNode4.Attributes["type"].Value == "ERROR" || oNode4.Attributes["type"].Value == "FATAL")
                                                                        {
                                                                            statusOfScenario = "Failed";
                                                                            break;
                                                                        }
                                                                        else
                                                                        {
                                                                            statusOfScenario = "Passed";

                                                                        }
                                                                    }
                                                                }
                                                                else if (oNode4.Name == "verification")
                                                                {
                                                                    if (oNode4.ChildNodes.Count > 0)
                                                                    {
                                                                        foreach (XmlNode oNodeVer in oNode4.ChildNodes)
                                                                        {
                                                                            if (oNodeVer.Name == "scriptedVerificationResult")
                                                                            {
                                                                                if (oNodeVer.Attributes["type"].Value == "ERROR" || oNodeVer.Attributes["type"].Value == "FAIL")
                                                                                {
                                                                                    statusOfScenario = "Failed";
                                                                                    break;
                                                                                }
                                                                            }
                                                                        }
                                                                        // Runs after any verification that has children,
                                                                        // failing or not, and ends the pass over the step's
                                                                        // children.
                                                                        break;
                                                                    }
                                                                }


                                                            }
                                                        }

                                                        // Step keyword; for example, "Then: total is shown"
                                                        // gives "Then".
                                                        stepObservation = Regex.Replace(startColumn.Split()[0], "[^0-9a-zA-Z\\ ]+", "");
                                                        // statusOfScenario is not checked for empty because
                                                        // it starts as Passed and is reset to Passed after
                                                        // every row.
                                                        dtTestCaseDetails.Rows.Add(stepObservation, startColumn,

                                         observation.Replace("Script Error", ""), statusOfScenario, scenarioInputFile);
                                                        statusOfScenario = "Passed";
                                                        scenarioInputFile = "";
                                                        observation = "";
                                                        stepRowsWritten = true;
                                                    }
                                                }

                                                else if (oNode3.Name == "message" && oNode3.ChildNodes.Count > 0)
                                                {
                                                    // Message between steps: it gives only a screenshot
                                                    // row, with the text kept in the observation for the
                                                    // next step row; there is no local try, so a parse
                                                    // failure ends the whole text report.
                                                    foreach (XmlNode oNode4 in oNode3.ChildNodes)
                                                    {
                                                        if (oNode4.Name == "text")
                                                        {
                                                            observation = observation + " " + oNode4.FirstChild.Value.ToString();

                                                            if (observation.Contains("Screenshots"))
                                                            {
                                                                scenarioInputFile = observation.Split(new string[] { "Screenshots" }, StringSplitOptions.RemoveEmptyEntries)[1].Split(new string[] { "png" }, StringSplitOptions.RemoveEmptyEntries)[0];
                                                                scenarioInputFile = scenarioInputFile.Replace("/", "");

                                                                scenarioInputFile = scenarioInputFile.Replace("'", "");

                                                                scenarioInputFile = scenarioInputFile + "png";

                                                                if (dtTestCaseDetails.Rows.Count == 0 || dtTestCaseDetails.Rows[dtTestCaseDetails.Rows.Count - 1]["Screenshot"].ToString() != scenarioInputFile)
                                                                {
                                                                    dtTestCaseDetails.Rows.Add("", "", "", "", scenarioInputFile);
                                                                }

                                                                scenarioInputFile = "";
                                                                break;
                                                            }


                                                        }
                                                    }
                                                }

                                                else if (oNode3.Name == "skippedTest" && oNode3.Attributes["type"].Value == "step")
                                                {
                                                    statusOfScenario = "Skipped";
                                                    startColumn = oNode3.FirstChild.InnerText;

                                                    scenarioInputFile = "";
                                                    // Skipped rows here have an empty keyword and an
                                                    // empty screenshot, so their text line carries no
                                                    // path.
                                                    dtTestCaseDetails.Rows.Add("", startColumn, observation, statusOfScenario, "");
                                                    statusOfScenario = "Passed";
                                                    observation = "";
                                                    stepRowsWritten = true;
                                                }
                                            }
                                        }
                                    }

                                }
                                if (stepRowsWritten)
                                {
                                    if (dtTestCaseDetails.Rows.Count > 0)
                                    {

                                        // Each block holds a start marker, the title with line
                                        // feeds removed and carriage returns turned into spaces,
                                        // one line per row, and an end marker. Outlines without
                                        // rows write nothing.
                                        txwriter.WriteLine("*************** Scenario Start ***************************");
                                        txwriter.WriteLine(TestCaseString.Replace("\n", "").Replace("\r", " "));

                                        // Lines use only the Observation, Result and Screenshot
                                        // columns.
                                        for (int rows = 0; rows < dtTestCaseDetails.Rows.Count; rows++)
                                        {
                                            // Result overrides as in generatePDFReport, but
                                            // "verify manually" must match in this exact case;
                                            // otherwise "LookupError" gives Failed.
                                            string stepResult = dtTestCaseDetails.Rows[rows]["Result"].ToString();
                                            string sceanrioScrennShot = string.Empty;
                                            string description1 = dtTestCaseDetails.Rows[rows]["Observation"].ToString();

                                            if (dtTestCaseDetails.Rows[rows]["Observation"].ToString().Contains("verify manually"))
                                            {
                                                stepResult = "Not Executed";
                                            }
                                            else if (dtTestCaseDetails.Rows[rows]["Observation"].ToString().Contains("LookupError"))
                                            {
                                                stepResult = "Failed";
                                            }
                                            // A non-empty screenshot name becomes a full path
                                            // under the screenshot folder; rows with an empty name
                                            // get no path.
                                            if (!string.IsNullOrEmpty(dtTestCaseDetails.Rows[rows]["Screenshot"].ToString()))
                                            {
                                                sceanrioScrennShot = ScreenShotFolderPath + dtTestCaseDetails.Rows[rows]["Screenshot"].ToString();
                                            }
                                            if (!string.IsNullOrEmpty(description1))
                                            {
                                                // Line feeds are dropped and carriage returns become
                                                // spaces, so each row stays on one line. Example:
                                                // "a\r\nb" becomes "a b".
                                                description1 = description1.Replace("\n", "").Replace("\r", " ");
                                            }
                                            else
                                            {
                                                description1 = string.Empty;
                                            }

                                            // Example lines: " Logged
                                            // in||Passed||<folder>\step1.png" with a screenshot,
                                            // and " Logged in||Passed" without one.
                                            if (!string.IsNullOrEmpty(sceanrioScrennShot))
                                            {
                                                txwriter.WriteLine(description1 + "||" + stepResult + "||" + sceanrioScrennShot);
                                            }
                                            else
                                            {
                                                txwriter.WriteLine(description1 + "||" + stepResult);
                                            }

                                        }
                                        txwriter.WriteLine("*************************** Scenario end ********************************************");
                                    }
                                }

                            }
                        }

                    }

                }
            }
            catch (Exception e)
            {
                // As in the PDF methods, errors inside the try are printed and not thrown; lines
                // written before the error stay in the file, since the writer is disposed on the
                // way out.
                Console.WriteLine("Error : " + e);
            }
        }
        #endregion
    }
}
