/*
 * Drives the program's JUnit and JUnitSpark modes through Cli. Helpers write Extent v3 or Spark
 * HTML reports under run folders, plus an ApplicationSettings.xml. A run is started with a mode,
 * an action such as Merged, JSON, Summary or ModuleWise, the folder and sometimes a project name.
 * The tests then read the files written or the mails caught by the local SMTP server. Every
 * expected number follows from the counts the helpers put into each report, so changing a helper
 * changes the sums asserted below.
 */
using System.IO.Compression;
using System.Text.Json;
using MimeKit;
using Xunit;

namespace mivoBex.Tests;

public class JUnitTests
{
    /// <summary>An Extent v3 BDD report: one test holding one scenario outline with the given scenarios.</summary>
    static string Extent(string test, params (string name, string status, string id)[] scenarios) =>
        "<html><body><ul id='test-collection'><li status='x'><div class='test-heading'>" +
        $"<span class='test-name'>{test}</span><span class='test-time'>Mar 12, 2024 10:15:02 AM</span></div>" +
        "<div class='test-content'><div class='scenariooutline node'><span class='duration right label'>0h 0m 12s+345ms</span><ul class='steps'>" +
        string.Concat(scenarios.Select(s =>
            $"<li class='node scenario {s.status}' status='{s.status}'><span class='bdd-step-name'>{s.name}</span>" +
            $"<div class='category-list'>@smoke@testid_{s.id}</div><div class='pre'>TestPointID_5{s.id}@@TestRunID_77</div><ul class='steps'>" +
            "<li status='pass'><span>the page is open</span></li>" +
            $"<li status='{s.status}'><span>the result shows</span><div class='pre'>Expected Result: shown</div><div class='pre'>Actual Result: {(s.status == "pass" ? "shown" : "missing")}</div></li>" +
            "</ul></li>")) +
        "</ul></div></div></li></ul><div>Time Taken<div>0h 0m 21s+100ms</div></div></body></html>";

    [Fact]
    public void MergedHtmlReportCountsEveryExtentReport()
    {
        using var cli = new Cli();
        // Extent gives each scenario a passing step and a second step with the given status, whose
        // Actual Result is shown for pass and missing otherwise; the id lands in @testid_{id} and
        // in TestPointID_5{id}, so id 1002 gives test point 51002.
        cli.Write("reports/Run1/report.html", Extent("Portal_Login", ("Valid user", "pass", "1001"), ("Locked user", "fail", "1002")));
        cli.Write("reports/Run2/report.html", Extent("Portal_Search", ("Search shoes", "pass", "2001")));
        // Run3 holds an outline with no scenarios; it adds nothing to the totals and is not among
        // the rows asserted below.
        cli.Write("reports/Run3/report.html", Extent("Portal_NoOutline"));

        cli.Run("JUnit", "Merged", Path.Combine(cli.Dir, "reports"));

        string text = Cli.TextOfFile(Assert.Single(Directory.GetFiles(Path.Combine(cli.Dir, "reports"), "MergedReport_*.html")));
        // Three scenarios over the three files, 2 passed: 2/3 is shown rounded as 67%.
        Assert.Contains("Success rate Tests Succeeded Failed Pending Ignored Skipped 67% 3 2 1 0 0 0", text);
        Assert.Contains("Run1/report.html 50% 2 1 1 0 0 0", text);
        Assert.Contains("Run2/report.html 100% 1 1 0 0 0 0", text);
        // The failing step's span and its two pre divs are expected run together with no spaces
        // between them.
        Assert.Contains("Error Summary Test Status Locked user the result showsExpected Result: shownActual Result: missing Failed", text);
    }

    [Fact]
    public void JsonReportWritesOneFilePerScenario()
    {
        using var cli = new Cli();
        // The replacement makes the actual result "missing\" with quotes and a backslash, so the
        // assertions below check that they survive JSON escaping and read back intact.
        cli.Write("reports/Run1/report.html", Extent("Portal_Login", ("Valid user", "pass", "1001"), ("Locked user", "fail", "1002")).Replace("missing", "\"missing\\\""));

        cli.Run("JUnit", "JSON", Path.Combine(cli.Dir, "reports"));

        var files = Directory.GetFiles(Path.Combine(cli.Dir, "reports"), "JsonReport_*.json").Order().ToArray();
        Assert.Equal(2, files.Length);
        // Files are sorted by name, and the second is expected to be the failing scenario 1002 and
        // the first the passing one.
        var failed = JsonDocument.Parse(File.ReadAllText(files[1])).RootElement;
        Assert.Equal("1002", failed.GetProperty("testCaseId").GetString());
        Assert.Equal("51002", failed.GetProperty("testPointId").GetString());
        Assert.Equal("Failed", failed.GetProperty("testCaseStatus").GetString());
        var steps = failed.GetProperty("testSteps").EnumerateArray().ToArray();
        Assert.Equal(new[] { "Passed", "Failed" }, steps.Select(s => s.GetProperty("StepStatus").GetString()));
        // actualResponse is expected to keep everything after "Actual Result", the colon included.
        Assert.Equal(": \"missing\\\"", steps[1].GetProperty("actualResponse").GetString());
        Assert.Equal("Passed", JsonDocument.Parse(File.ReadAllText(files[0])).RootElement.GetProperty("testCaseStatus").GetString());
    }

    /// <summary>
    /// A Spark report: one test, one outline per entry (failing when error is set) whose first
    /// step names the module, and the dashboard's feature, scenario and step footers.
    /// </summary>
    static string Spark(string test, params (string module, string scenario, string error)[] outlines)
    {
        int failed = outlines.Count(o => o.error != null), passed = outlines.Length - failed;
        // The three Footer calls give feature, scenario and step counts. A passing outline has two
        // pass steps and a failing one has a pass, a fail and a skip step, so passed steps are
        // 2*passed + failed, and failed and skipped steps both equal failed.
        static string Footer(int pass, int fail, int skip) =>
            $"<div class=\"card-footer\"><div><small><b>{pass}</b> passed</small></div><div><small><b>{fail}</b> failed, <b>{skip}</b> skipped, <b>0</b> others</small></div></div>";
        // n is the outline's index, so the first step's tag reads @{module}_{n}01 (@Pay_001, then
        // @Pay_101); a failing outline's body is not collapsed and its AssertionError sits in a
        // textarea; the single feature passes only when no outline failed.
        return "<html><body>" + Footer(failed == 0 ? 1 : 0, failed == 0 ? 0 : 1, 0) + Footer(passed, failed, 0) + Footer(2 * passed + failed, failed, failed) +
            $"<ul><li><p class=\"name\">{test}</p><div class=\"info\"><span class='badge badge-default'>00:00:30:500</span></div>" +
            string.Concat(outlines.Select((o, n) =>
                $"<div class=\"card\"><div class=\"card-body l1\"><div class=\"card-header\"><div class=\"node\"><span>{(o.error == null ? "Pass" : "Fail")}</span>{o.scenario}</div></div>" +
                $"<div class=\"card-body mt-3 {(o.error == null ? "collapse" : "")}\"><div class=\"step pass-bg\"><span>Given the app</span><div>[@{o.module}_{n}01, @smoke]</div></div>" +
                (o.error == null ? "<div class=\"step pass-bg\"><span>Then done</span></div>"
                    : $"<div class=\"step fail-bg\"><span>When it runs</span><div><textarea>java.lang.AssertionError: {o.error}\n  at Steps.run(Steps.java:9)</textarea></div></div><div class=\"step skip-bg\"><span>Then done</span></div>") +
                "</div></div></div>")) +
            "</li></ul></body></html>";
    }

    /// <summary>The Spark report with the failure's message in a plain div, not in a textarea.</summary>
    static string PlainMessage(string spark, string error) =>
        spark.Replace($"<textarea>java.lang.AssertionError: {error}\n  at Steps.run(Steps.java:9)</textarea>", error);

    /// <summary>
    /// Each run folder gets its report at ExtentReports/SparkReport/Spark.html, the path the zip
    /// entries are compared against.
    /// </summary>
    static void WriteRun(Cli cli, string path, string test, params (string module, string scenario, string error)[] outlines) =>
        cli.Write(Path.Combine(path, "ExtentReports/SparkReport/Spark.html"), Spark(test, outlines));

    /// <summary>
    /// Single throws unless the mail carries exactly one MIME part attachment; entry names get
    /// forward slashes so the comparisons hold whichever separator the zip used.
    /// </summary>
    static IEnumerable<string> ZipEntries(MimeMessage mail)
    {
        var stream = new MemoryStream();
        mail.Attachments.OfType<MimePart>().Single().Content.DecodeTo(stream);
        return new ZipArchive(stream).Entries.Select(e => e.FullName.Replace('\\', '/'));
    }

    [Theory]
    [InlineData("JUnit")]
    [InlineData("JUnitSpark")]
    public void EmailAlertsMailTheNewestRun(string mode)
    {
        using var cli = new Cli();
        cli.Settings("dir", "<URL>https://www.demo.com</URL>");
        WriteRun(cli, "dir/ExecutionReport/Run_1", "Old_Checkout", ("Pay", "Pay by card", null));
        // The pause gives Run_2 a later write time than Run_1, and the mail is expected to
        // describe Run_2.
        Thread.Sleep(50);
        WriteRun(cli, "dir/ExecutionReport/Run_2", "Shop_Checkout", ("Pay", "Pay by card", "card declined"), ("Pay", "Pay by wallet", null));

        cli.Run(mode, "EmailAlerts", Path.Combine(cli.Dir, "dir"));

        var mail = Assert.Single(cli.Mails);
        // The project is expected to be the test name before its underscore (Shop_Checkout gives
        // Shop); the body row reads number, project, scenarios, passed, failed and pass rate.
        Assert.Equal("Shop: Test Execution Report", mail.Subject);
        Assert.Contains("1 Shop 2 1 1 50%", Cli.Text(mail.HtmlBody));
        // Only the newest run's report is expected in the zip, with its path starting below
        // ExtentReports.
        Assert.Equal(new[] { "SparkReport/Spark.html" }, ZipEntries(mail));
    }

    [Fact]
    public void SummaryMailsEachRunAndWarnsAboveTheFailurePercentage()
    {
        using var cli = new Cli();
        cli.Settings("dir", "<SendEmailForFailurePercentage>30</SendEmailForFailurePercentage><ToEmailAdditionalReceiverList>boss@example.com</ToEmailAdditionalReceiverList>");
        WriteRun(cli, "dir/output/Run_A", "Admin_Users", ("Users", "Create user", null), ("Roles", "Assign role", null));
        WriteRun(cli, "dir/output/Run_B", "Shop_Checkout", ("Pay", "Pay by card", "card declined"), ("Pay", "Pay by wallet", null));

        // Run_B fails 1 of 2 scenarios, 50%, above the threshold of 30, while Run_A fails none, so
        // one extra mail marked ***Important is expected.
        cli.Run("JUnitSpark", "Summary", Path.Combine(cli.Dir, "dir"), "Portal");

        var mails = cli.Mails.OrderBy(m => m.Subject).ToList();
        Assert.Equal(new[] { "Portal: Test Execution Report", "Portal: Test Execution Report ***Important" }, mails.Select(m => m.Subject));
        Assert.Contains("Admin 2 2 0 100%", Cli.Text(mails[0].HtmlBody));
        Assert.Contains("Shop 2 1 1 50%", Cli.Text(mails[0].HtmlBody));
        // The normal mail goes to the two ToEmail addresses, and the Important one also goes to
        // ToEmailAdditionalReceiverList.
        Assert.Equal(new[] { 2, 3 }, mails.Select(m => m.To.Count));
        Assert.Contains("boss@example.com", mails[1].To.ToString());
        Assert.Contains("Run_B/ExtentReports/SparkReport/Spark.html", ZipEntries(mails[0]));
        // The run folders under output are expected to be removed after mailing.
        Assert.Empty(Directory.GetDirectories(Path.Combine(cli.Dir, "dir/output")));

        using var without = new Cli();
        without.Settings("dir", "");
        WriteRun(without, "dir/output/Run_B", "Shop_Checkout", ("Pay", "Pay by card", "card declined"));

        string output = without.Run("JUnitSpark", "Summary", Path.Combine(without.Dir, "dir"), "Portal");

        // EmailUtil prints " Stack trace: " when a send fails, so this checks that no send failed
        // without the percentage setting; with the setting absent, only the normal mail is
        // expected even at 100% failure.
        Assert.DoesNotContain("Stack trace", output);
        Assert.Equal("Portal: Test Execution Report", Assert.Single(without.Mails).Subject);
    }

    [Fact]
    public void ModuleWiseMailsTheModulesOfTheNewestRun()
    {
        using var cli = new Cli();
        cli.Settings("dir", "");
        WriteRun(cli, "dir/output/Run_A", "Old_Users", ("Users", "Create user", null));
        Thread.Sleep(50);
        // The tags give the modules Login (@Login_001, @Login_101) and Payments (@Payments_201,
        // @Payments_301); PlainMessage takes the Login failure out of its textarea, so both ways
        // of holding a message get read.
        cli.Write("dir/output/Run_B/ExtentReports/SparkReport/Spark.html", PlainMessage(Spark("Shop_Checkout", ("Login", "Login ok", null), ("Login", "Login locked", "session lost"), ("Payments", "Pay by card", "card declined"), ("Payments", "Pay by wallet", null)), "session lost"));

        cli.Run("JUnitSpark", "ModuleWise", Path.Combine(cli.Dir, "dir"), "Portal");

        string text = Cli.Text(Assert.Single(cli.Mails).HtmlBody);
        // Login and Payments each pass 1 of 2, and the Total row adds them to 4 2 2 50%; Users,
        // from the older Run_A, must not appear.
        Assert.Contains("1 Login 2 1 1 50% 2 Payments 2 1 1 50% 3 Total 4 2 2 50% Failure summary:", text);
        Assert.Contains("1 Login Login locked session lost 2 Payments Pay by card java.lang.AssertionError: card declined", text);
        Assert.DoesNotContain("Users", text);
    }

    [Fact]
    public void MultipleModuleWiseGroupsByRunAndResendsOverHalfFailed()
    {
        using var cli = new Cli();
        cli.Settings("dir", "<ToEmailAdditionalReceiverList>boss@example.com</ToEmailAdditionalReceiverList>");
        WriteRun(cli, "dir/output/Run_A", "Admin_Users", ("Users", "Create user", null), ("Roles", "Assign role", null));
        cli.Write("dir/output/Run_B/ExtentReports/SparkReport/Spark.html", PlainMessage(Spark("Shop_Checkout", ("Payments", "Pay by cash", "till closed"), ("Payments", "Pay by card", "card declined")), "till closed"));

        // With multiple ModuleWise, both Run_A and Run_B are expected in the body, each with its
        // own Total row.
        cli.Run("JUnitSpark", "multiple ModuleWise", Path.Combine(cli.Dir, "dir"), "Portal");

        var mails = cli.Mails.OrderBy(m => m.Subject).ToList();
        // Run_B fails both of its scenarios (0% passed), which is expected to add the ***Important
        // mail.
        Assert.Equal(new[] { "Portal: Test Execution Report", "Portal: Test Execution Report ***Important" }, mails.Select(m => m.Subject));
        string text = Cli.Text(mails[0].HtmlBody);
        Assert.Contains("Run_A 1 Users 1 1 0 100% 2 Roles 1 1 0 100% 3 Total 2 2 0 100%", text);
        Assert.Contains("Run_B 1 Payments 2 0 2 0% 2 Total 2 0 2 0%", text);
        Assert.Contains("Run_B 1 Payments Pay by cash till closed 2 Payments Pay by card java.lang.AssertionError: card declined", text);
    }

    [Fact]
    public void ModuleWiseKBMailsTheCsvRowsFailuresAndStepTotals()
    {
        using var cli = new Cli();
        cli.Settings("dir", "<UserName>jdoe</UserName>");
        // The CSV sits in csvReports beside output; its data rows are expected in the mail in file
        // order.
        cli.Write("dir/csvReports/kb.csv", "ScenarioName,SchemeName,ApplicationNumber,Status\nPay by card,Gold,APP-1,Failed\nCreate user,Silver,APP-2,Passed\n");
        WriteRun(cli, "dir/output/Run_A", "Admin_Users", ("Users", "Create user", null));
        cli.Write("dir/output/Run_B/ExtentReports/SparkReport/Spark.html", PlainMessage(Spark("Shop_Checkout", ("Payments", "Pay by cash", "till closed"), ("Payments", "Pay by card", "card declined"), ("Payments", "Pay by wallet", null)), "till closed"));

        cli.Run("JUnitSpark", "ModuleWise KB", Path.Combine(cli.Dir, "dir"), "Portal");

        string text = Cli.Text(Assert.Single(cli.Mails).HtmlBody);
        Assert.Contains("Pay by card Gold APP-1 Failed Create user Silver APP-2 Passed", text);
        Assert.Contains("Run_B 1 Payments Pay by cash till closed 2 Payments Pay by card java.lang.AssertionError: card declined", text);
        Assert.Contains("Executed By: jdoe", text);
        // The step counts are the step footers summed: Run_A has 2 passed, and Run_B, with 1
        // passing and 2 failing outlines, has 4 passed, 2 failed and 2 skipped, so 6+2+2 = 10.
        // Each badge reads 00:00:30:500, and 30.5 s twice is 61 s, or 00:01:01.
        Assert.Contains("Total Steps: 10 Passed Steps: 6 Failed Steps: 2 Skipped Steps: 2 Total Duration: 00:01:01", text);
    }
}
