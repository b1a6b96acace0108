/*
 * Runs the tool's wordReport and TestComplete EmailAlerts commands through Cli on text logs built
 * by Scenario, which frames each scenario with tags, start and end markers and times, and puts one
 * line per step with '|| Log ...' entries appended. The Word checks expect rows as cells joined by
 * ' | ', and the email check reads the mail Cli captured. The dashboard test serves a local
 * HttpListener, points a token in a temporary ApplicationSettings.xml at it and inspects the
 * posted JSON batch.
 */
using System.Buffers.Text;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Xunit;

namespace mivoBex.Tests;

public class WordTests
{
    /// <summary>One scenario of a TestComplete text log.</summary>
    static string Scenario(string tags, string outline, params string[] steps) =>
        $"Scenaro Tags:{tags}\n**************** Scenario Start*************************\nScenario outline:{outline}\n" +
        "Start Time: 12/14/2025 10:00:00 AM\n" + string.Concat(steps.Select(s => s + "\n")) +
        "End Time: 12/14/2025 10:01:05 AM\n**************** Scenario End*************************\n";

    [Fact]
    public void WordReportWritesEachScenariosStepsAndEvidence()
    {
        using var cli = new Cli();
        string shot = cli.Write("shots/login.png", "png");
        // The line before any scenario carries the system info entries. Within a scenario, a Log
        // Error makes a step Fail and a Log Warning makes it Warning, and steps without either
        // pass.
        string log = cli.Write("logs/Demo_run1.txt", "|| Log Message: OS: Linux || Log Message: Browser: Chrome\n" +
            Scenario("@Priority1 @login", "TC01-Login", $"Given the user opens the app || Log Message: opened || Log Picture:{shot}",
                "When the user waits || Log Warning: slow network", "Then the home page shows || Log Message: shown") +
            Scenario("@Priority1 @pay", "TC02-Pay", "Given the cart is full", "When the user pays || Log Error: card declined") +
            Scenario("@Priority1 @logout", "TC03-Logout", "Given the user is logged in", "Then the user logs out"));
        string document = Path.Combine(cli.Dir, "report.docx");

        cli.Run("wordReport", log, document);

        string text = File.ReadAllText(document);
        Assert.Contains("Sys info | OS: Linux", text);
        Assert.Contains("1 | Scenario outline:TC01-Login | Pass |", text);
        Assert.Contains("2 | Scenario outline:TC02-Pay | Fail |", text);
        Assert.Contains("1 | Pass | Given the user opens the app", text);
        // The picture is copied under logs into a folder built from the log name's part before
        // '_run1', the outline id before '-', and the step number, and the report cites that
        // relative path.
        Assert.Contains("Test step evidence:<<Demo/TC01/Step 1/Step1_1.png>>", text);
        Assert.Contains("2 | Warning | When the user waits", text);
        Assert.Contains("2 | Fail | When the user pays", text);
        // TC03's section must not mention 'pays', so TC02's steps must not spill into the next
        // scenario.
        Assert.DoesNotContain("pays", text.Substring(text.IndexOf("3. Scenario outline:TC03")));
        Assert.True(File.Exists(Path.Combine(cli.Dir, "logs/Demo/TC01/Step 1/Step1_1.png")));

        // With no output path, the report lands in the log's folder as WordReport_*.docx.
        cli.Run("wordReport", log);

        Assert.Contains("2 | Scenario outline:TC02-Pay | Fail |", File.ReadAllText(Assert.Single(Directory.GetFiles(cli.Dir, "logs\\WordReport_*.docx"))));
    }

    [Fact]
    public void MergedWordReportHoldsEveryLogsScenarios()
    {
        using var cli = new Cli();
        cli.Write("logs/Login_run1.txt", Scenario("@login", "TC01-Login", "Given the user opens the app", "Then the home page shows"));
        cli.Write("logs/Search_run1.txt", Scenario("@search", "TC05-Search", "Given the user searches", "Then results show || Log Error: none found"));

        cli.Run("wordReport", Path.Combine(cli.Dir, "logs"), "x");

        string text = File.ReadAllText(Assert.Single(Directory.GetFiles(cli.Dir, "logs\\WordReport_*.docx")));
        Assert.Contains("| Scenario outline:TC01-Login | Pass |", text);
        Assert.Contains("| Scenario outline:TC05-Search | Fail |", text);
    }

    [Fact]
    public void TestCompleteEmailAlertMailsModuleCountsAndEachFailureOnce()
    {
        using var cli = new Cli();
        cli.Settings("run", "");
        cli.Write("run/Scenarios/Checkout.feature", "@Priority2 @checkout\nFeature: Checkout\n\n  Scenario Outline: TC02-Pay\n");
        cli.Write("run/Checkout_run1.txt",
            Scenario("@Priority2 @checkout", "TC01-Browse", "Given the shop is open", "Then items show") +
            Scenario("@Priority2 @checkout", "TC02-Pay", "Given the cart is full", "When the user pays || Log Error: card declined || Log Message: retry") +
            Scenario("@Priority2 @checkout", "TC02-Pay", "Given the cart is full", "When the user pays || Log Error: card expired"));

        cli.Run("TestComplete", "EmailAlerts", Path.Combine(cli.Dir, "run"));

        var mail = Assert.Single(cli.Mails);
        string text = Cli.Text(mail.HtmlBody);
        // The module row reads 1, Priority2, three scenarios, one passed, two failed, and 1 of 3
        // shown as 33%.
        Assert.Contains("1 Priority2 3 1 2 33%", text);
        Assert.Contains("Failure summary:", text);
        // The summary ends with the first TC02-Pay failure, its step cut before the following '||
        // Log Message'. The 'card expired' failure does not come after it.
        Assert.EndsWith("1 Priority2 TC02-Pay When the user pays|| Log Error: card declined ", text);
    }

    [Fact]
    public void DashboardReceivesTheBatchWithTheTokensIds()
    {
        using var cli = new Cli();
        string log = cli.Write("logs/Demo_run1.txt",
            Scenario("@login", "TC01-Login", "Given the user opens the app", "Then the home page shows") +
            Scenario("@pay", "TC02-Pay", "Given the cart is full", "Then the order is paid || Log Error: card declined") +
            Scenario("@search", "TC03-Search", "Given the user searches", "Then results show || Log Error: none found"));
        // Binding to port 0 lets the system pick a free port, which is released so HttpListener
        // can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var dashboard = new HttpListener();
        dashboard.Prefixes.Add($"http://127.0.0.1:{port}/");
        dashboard.Start();
        // Serves one request in the background, keeping its body and answering with fixed JSON
        // that the tool's output must echo.
        var received = Task.Run(async () =>
        {
            var context = await dashboard.GetContextAsync();
            string body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
            context.Response.OutputStream.Write("{\"batches\": 1}"u8);
            context.Response.Close();
            return body;
        });
        // The token's middle part is a base64url JSON payload with the user and project ids, the
        // user name and the dashboard URL on the local port.
        string payload = Base64Url.EncodeToString(Encoding.UTF8.GetBytes($"{{\"user_id\":7,\"project_id\":42,\"user_name\":\"qa\",\"base_url\":\"http://127.0.0.1:{port}/api/batches\"}}"));
        // The settings file sits one folder above the test binaries and is deleted in finally, so
        // the token does not outlive this test.
        string settings = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "ApplicationSettings.xml"));
        File.WriteAllText(settings, $"<ApplicationSettings><Token>eyJhbGciOiJIUzI1NiJ9.{payload}.c2ln</Token></ApplicationSettings>");
        string output;
        try
        {
            output = cli.Run("wordReport", log, "dashboard");
        }
        finally
        {
            File.Delete(settings);
        }

        Assert.True(received.Wait(TimeSpan.FromSeconds(10)), output);
        Assert.Contains("{\"batches\": 1}", output);
        // One batch is expected: TC01 passes and TC02 and TC03 each carry a Log Error, giving 1
        // pass and 2 fails.
        var batch = Assert.Single(JsonDocument.Parse(received.Result).RootElement.GetProperty("batch_executions").EnumerateArray());
        Assert.Equal(1, batch.GetProperty("total_pass").GetInt32());
        Assert.Equal(2, batch.GetProperty("total_fail").GetInt32());
        Assert.Equal(42, batch.GetProperty("project_id").GetInt32());
        Assert.Equal(7, batch.GetProperty("user_id").GetInt32());
        Assert.Equal("qa", batch.GetProperty("user_name").GetString());
        Assert.Equal(new[] { "TC01", "TC02", "TC03" }, batch.GetProperty("execution_result").EnumerateArray().Select(r => r.GetProperty("testcase_id").GetString()));
        // A passing case gets an empty comment, and a failing one gets its whole failing step
        // line, including the Log Error entry.
        Assert.Equal(new[] { "", "Then the order is paid || Log Error: card declined", "Then results show || Log Error: none found" },
            batch.GetProperty("execution_result").EnumerateArray().Select(r => r.GetProperty("comments").GetString()));
    }
}
