/*
 * Runs the program's NUnit mode on NUnit 2 result files plus their step logs, either on one file
 * with a report path or with Summary or Merged on a Results folder. The tests then check the HTML
 * reports, the mails and what is left in the folders. Each run rewrites the settings file, where
 * TestStatusForEmailAlert holds the last alert state, so a second run in the same folder is
 * expected to mail differently.
 */
using Xunit;

namespace mivoBex.Tests;

public class NUnitTests
{
    /// <summary>An NUnit 2 result file with one fixture (feature "Login") holding the given tests.</summary>
    static string Xml(params (string name, string result)[] tests)
    {
        // Each test becomes a ParameterizedTest suite with one test case, category tc_{name} and
        // time 1.5; any result but Success gets a failure message and a stack trace.
        string cases = string.Concat(tests.Select(t =>
            $"<test-suite type=\"ParameterizedTest\" name=\"{t.name}\" description=\"{t.name} scenario\" result=\"{t.result}\" time=\"1.5\"><categories><category name=\"tc_{t.name}\" /></categories><results>" +
            $"<test-case name=\"Demo.Features.LoginFeature_NUnit.{t.name}(&quot;a&quot;,null)\" result=\"{t.result}\" time=\"1.5\">" +
            (t.result != "Success" ? $"<failure><message>boom in {t.name}</message><stack-trace>at Steps.{t.name}() line 7</stack-trace></failure>" : "") +
            "</test-case></results></test-suite>"));
        int errors = tests.Count(t => t.result == "Error"), failures = tests.Count(t => t.result == "Failure");
        // The fixture description, User's login, is expected as the feature name, and its time
        // 3.25 as each file's duration in the merged report.
        return $"<?xml version=\"1.0\" encoding=\"utf-8\"?><test-results name=\"/b/Demo.dll\" total=\"{tests.Length}\" errors=\"{errors}\" failures=\"{failures}\" not-run=\"0\" ignored=\"0\" skipped=\"0\" date=\"2024-05-14\" time=\"10:31:07\">" +
            "<environment os-version=\"Linux\" user=\"ci\" /><test-suite type=\"Assembly\" name=\"/b/Demo.dll\" time=\"3.0\"><results>" +
            $"<test-suite type=\"TestFixture\" name=\"LoginFeature_NUnit\" description=\"User's login\" time=\"3.25\"><results>{cases}</results></test-suite></results></test-suite></test-results>";
    }

    /// <summary>Writes Results/NAME.xml and the step log Results/NAME.txt beside it; returns the XML's path.</summary>
    static string WriteRun(Cli cli, string folder, string name, params (string name, string result)[] tests)
    {
        // The log's => line carries the same full test name as the XML test case, whose &quot;
        // entities decode to these quotes; Error tests log an error line and the others a done
        // line.
        cli.Write($"{folder}/Results/{name}.txt", string.Concat(tests.Select(t =>
            $"=> Demo.Features.LoginFeature_NUnit.{t.name}(\"a\",null)\nGiven the user opens {t.name}\n-> " + (t.result == "Error" ? $"error: step of {t.name} broke\n" : "done: Steps.Open() (0.5s)\n"))));
        return cli.Write($"{folder}/Results/{name}.xml", Xml(tests));
    }

    [Fact]
    public void SingleReportMailsTheFailureThenTheRecovery()
    {
        using var cli = new Cli();
        string settings = cli.Settings("run", "<URL>https://www.demoportal.com</URL><EnableSeparateFailureReport>True</EnableSeparateFailureReport><TestStatusForEmailAlert>Passed</TestStatusForEmailAlert>");
        cli.Write("run/ExecutionReport/shot.png", "png");
        // Only the Error test is expected as Failed, in the counts and first in the error summary;
        // the Failure test keeps the status Failure in the feature table, so the totals are 1
        // succeeded and 1 failed of 3, 33%.
        string xml = WriteRun(cli, "run", "TestResult_1", ("Valid", "Success"), ("LockedInvalid", "Failure"), ("Invalid", "Error"));
        string report = Path.Combine(cli.Dir, "run/report.html");

        cli.Run("NUnit", xml, xml.Replace(".xml", ".txt"), report);

        string text = Cli.TextOfFile(report);
        Assert.Contains("Success rate Tests Succeeded Failed Pending Ignored Skipped 33% 3 1 1 0 0 0", text);
        Assert.Contains("Error Summary Test Status Invalid scenario boom in Invalid Failed", text);
        Assert.Contains("Feature: User's login Test Status Duration Valid scenario Passed 1.5 LockedInvalid scenario Failure 1.5 Invalid scenario Failed 1.5", text);
        Assert.Contains("Scenario: Invalid scenario tags: tc_Invalid Status: Failed", text);
        Assert.Contains("boom in Invalid", Cli.TextOfFile(Path.Combine(cli.Dir, "run/Results/FailureReport_1.html")));
        var mail = Assert.Single(cli.Mails);
        // The subject prefix is expected to be the URL setting's host name, without www and the
        // top-level domain, capitalised.
        Assert.Equal("Demoportal: Batch execution failed", mail.Subject);
        Assert.Equal(2, mail.To.Count);
        // The attachments are expected to be the report and shot.png from ExecutionReport, which
        // must be empty afterwards.
        Assert.Equal(new[] { "report.html", "shot.png" }, Cli.AttachmentNames(mail));
        Assert.Empty(Directory.GetFiles(Path.Combine(cli.Dir, "run/ExecutionReport")));
        // The failure is expected to change TestStatusForEmailAlert from Passed to Failed; the
        // all-passing second run then sends the back-to-normal mail and changes it back.
        Assert.Contains("<TestStatusForEmailAlert>Failed<", File.ReadAllText(settings));

        xml = WriteRun(cli, "run", "TestResult_2", ("Valid", "Success"), ("Invalid", "Success"));
        cli.Run("NUnit", xml, xml.Replace(".xml", ".txt"), report);

        Assert.Equal(new[] { "Demoportal: Batch execution failed", "Demoportal: Batch execution is back to normal - All test cases Passed" }, cli.Mails.Select(m => m.Subject).Order());
        Assert.Contains("<TestStatusForEmailAlert>Passed<", File.ReadAllText(settings));
    }

    [Fact]
    public void SummaryMailsARowPerResultFileAndClearsTheInputs()
    {
        using var cli = new Cli();
        string settings = cli.Settings("run", "<URL>https://www.demoportal.com</URL><TestStatusForEmailAlert>Failed</TestStatusForEmailAlert>");
        cli.Write("run/ExecutionReport/old.html", "report");
        // Alpha's XML is backdated one minute, so Beta is expected first: rows run newest file
        // first.
        File.SetLastWriteTime(WriteRun(cli, "run", "Alpha_TestResult", ("Valid", "Success"), ("LockedInvalid", "Failure"), ("Invalid", "Error")), DateTime.Now.AddMinutes(-1));
        WriteRun(cli, "run", "Beta_TestResult", ("Valid", "Success"));

        cli.Run("NUnit", "Summary", Path.Combine(cli.Dir, "run/Results/"), "Portal");

        var mail = Assert.Single(cli.Mails);
        Assert.Equal("Portal: Test execution report", mail.Subject);
        // Alpha has 3 tests, with 1 succeeded and 1 failed (the Error one), 33%; Beta has 1 of 1,
        // 100%.
        Assert.Contains("1 Beta 1 1 0 100% 2 Alpha 3 1 1 33%", Cli.Text(mail.HtmlBody));
        // The zip's name is expected to start with ExecutionReport and the current day as
        // dd_MM_yyyy.
        Assert.Single(Cli.AttachmentNames(mail), name => name.StartsWith("ExecutionReport" + DateTime.Now.ToString("dd_MM_yyyy")) && name.EndsWith(".zip"));
        Assert.Empty(Directory.GetFiles(Path.Combine(cli.Dir, "run/Results")));
        Assert.Empty(Directory.GetFiles(Path.Combine(cli.Dir, "run/ExecutionReport")));
        Assert.Contains("<TestStatusForEmailAlert>Failed<", File.ReadAllText(settings));
    }

    [Fact]
    public void MergedReportListsEveryFileWithItsFailures()
    {
        using var cli = new Cli();
        string settings = cli.Settings("run", "<URL>https://www.demoportal.com</URL><TestStatusForEmailAlert>Failed</TestStatusForEmailAlert>");
        WriteRun(cli, "run", "Alpha_TestResult", ("Valid", "Success"), ("LockedInvalid", "Failure"), ("Invalid", "Error"));
        WriteRun(cli, "run", "Beta_TestResult", ("Other", "Success"));

        cli.Run("NUnit", "Merged", Path.Combine(cli.Dir, "run/Results/"), "Portal");

        string text = Cli.TextOfFile(Assert.Single(Directory.GetFiles(Path.Combine(cli.Dir, "run/Results"), "MergedReport_*.html")));
        Assert.Contains("Start Time: 2024-05-14 10:31:07", text);
        // The totals add both files: 3+1 = 4 tests, 1+1 = 2 succeeded and 1 failed, and 2/4 gives
        // 50%; each file's row ends with its fixture time, 3.25.
        Assert.Contains("Success rate Tests Succeeded Failed Pending Ignored Skipped 50% 4 2 1 0 0 0", text);
        Assert.Contains("Results/Alpha_TestResult.xml 33% 3 1 1 1 0 0 3.25", text);
        Assert.Contains("Results/Beta_TestResult.xml 100% 1 1 0 0 0 0 3.25", text);
        Assert.Contains("Error Summary Test Status Invalid scenario at Steps.Invalid() line 7", text);
        Assert.Contains("Scenario: Invalid scenario tags: tc_Invalid Status: Failed", text);
        // The step log's error line is expected to be followed by the test case's stack trace.
        Assert.Contains("error: step of Invalid broke at Steps.Invalid() line 7", text);
        Assert.Contains("Scenario: Other scenario tags: tc_Other Status: Passed", text);
        var mail = Assert.Single(cli.Mails);
        Assert.Equal("Portal: Test Execution Report", mail.Subject);
        Assert.Contains("Alpha 3 1 1 33%", Cli.Text(mail.HtmlBody));
        Assert.Contains("Beta 1 1 0 100%", Cli.Text(mail.HtmlBody));
        Assert.Contains("<TestStatusForEmailAlert>Failed<", File.ReadAllText(settings));
    }
}
