using Xunit;

namespace mivoBex.Tests;

public class NUnitTests
{
    /// <summary>An NUnit 2 result file with one fixture (feature "Login") holding the given tests.</summary>
    static string Xml(params (string name, string result)[] tests)
    {
        string cases = string.Concat(tests.Select(t =>
            $"<test-suite type=\"ParameterizedTest\" name=\"{t.name}\" description=\"{t.name} scenario\" result=\"{t.result}\" time=\"1.5\"><categories><category name=\"tc_{t.name}\" /></categories><results>" +
            $"<test-case name=\"Demo.Features.LoginFeature_NUnit.{t.name}(&quot;a&quot;,null)\" result=\"{t.result}\" time=\"1.5\">" +
            (t.result == "Error" ? $"<failure><message>boom in {t.name}</message><stack-trace>at Steps.{t.name}() line 7</stack-trace></failure>" : "") +
            "</test-case></results></test-suite>"));
        int errors = tests.Count(t => t.result == "Error");
        return $"<?xml version=\"1.0\" encoding=\"utf-8\"?><test-results name=\"/b/Demo.dll\" total=\"{tests.Length}\" errors=\"{errors}\" failures=\"0\" not-run=\"0\" ignored=\"0\" skipped=\"0\" date=\"2024-05-14\" time=\"10:31:07\">" +
            "<environment os-version=\"Linux\" user=\"ci\" /><test-suite type=\"Assembly\" name=\"/b/Demo.dll\" time=\"3.0\"><results>" +
            $"<test-suite type=\"TestFixture\" name=\"LoginFeature_NUnit\" description=\"Login\" time=\"3.25\"><results>{cases}</results></test-suite></results></test-suite></test-results>";
    }

    static string Log(params string[] names) => string.Concat(names.Select(n =>
        $"=> Demo.Features.LoginFeature_NUnit.{n}(\"a\",null)\nGiven the user opens {n}\n-> done: Steps.Open() (0.5s)\n"));

    [Fact]
    public void SingleReportMailsTheFailureThenTheRecovery()
    {
        using var cli = new Cli();
        string settings = cli.Settings("run", "<URL>https://www.demoportal.com</URL><EnableSeparateFailureReport>True</EnableSeparateFailureReport><TestStatusForEmailAlert>Passed</TestStatusForEmailAlert>");
        cli.Write("run/ExecutionReport/shot.png", "png");
        string xml = cli.Write("run/Results/TestResult_1.xml", Xml(("Valid", "Success"), ("Invalid", "Error")));
        string log = cli.Write("run/Results/TestResult_1.txt", Log("Valid", "Invalid"));
        string report = Path.Combine(cli.Dir, "run/report.html");

        cli.Run("NUnit", xml, log, report);

        string text = Cli.TextOfFile(report);
        Assert.Contains("Success rate Tests Succeeded Failed Pending Ignored Skipped 50% 2 1 1 0 0 0", text);
        Assert.Contains("Error Summary Test Status Invalid scenario boom in Invalid", text);
        Assert.Contains("boom in Invalid", Cli.TextOfFile(Path.Combine(cli.Dir, "run/Results/FailureReport_1.html")));
        var mail = Assert.Single(cli.Mails);
        Assert.Equal("Demoportal: Batch execution failed", mail.Subject);
        Assert.Equal(2, mail.To.Count);
        Assert.Equal(new[] { "report.html", "shot.png" }, Cli.AttachmentNames(mail));
        Assert.Empty(Directory.GetFiles(Path.Combine(cli.Dir, "run/ExecutionReport")));
        Assert.Contains("<TestStatusForEmailAlert>Failed<", File.ReadAllText(settings));

        xml = cli.Write("run/Results/TestResult_2.xml", Xml(("Valid", "Success"), ("Invalid", "Success")));
        log = cli.Write("run/Results/TestResult_2.txt", Log("Valid", "Invalid"));
        cli.Run("NUnit", xml, log, report);

        Assert.Equal(new[] { "Demoportal: Batch execution failed", "Demoportal: Batch execution is back to normal - All test cases Passed" }, cli.Mails.Select(m => m.Subject).Order());
        Assert.Contains("<TestStatusForEmailAlert>Passed<", File.ReadAllText(settings));
    }
}
