/*
 * Runs the built program in its Behave and SIKULI modes on result files written into a fresh Cli
 * folder, then reads the generated HTML report back as plain text. Each test fills a JSON
 * template, passes the folder and a report path, and asserts on substrings, so the report's
 * wording and spacing matter.
 */
using Xunit;

namespace mivoBex.Tests;

public class BehaveTests
{
    /// <summary>An allure-behave result: one step per status, over start..stop (epoch ms).</summary>
    static string Allure(string name, string status, long start, long stop, string tag) =>
        $$"""
        {"name": "{{name}}", "status": "{{status}}", "statusDetails": {"message": "{{name}} went wrong", "trace": "at line 9"},
         "steps": [{"name": "Given a step", "status": "{{status}}", "start": {{start}}, "stop": {{stop}} }],
         "start": {{start}}, "stop": {{stop}},
         "labels": [{"name": "tag", "value": "{{tag}}"}, {"name": "feature", "value": "User's login"}]}
        """;

    [Fact]
    public void BehaveReportShowsTotalsErrorsVersionsAndDurations()
    {
        using var cli = new Cli();
        // Cli.Dir is the child process's working directory, and both Key:Value lines are expected
        // back in the environment line asserted below.
        cli.Write("build-info.txt", "PlatformVersion:3.14\nAppVersion:2024.5\n");
        cli.Write("run1/allure-results/Report.txt", "autName=Shop\nautType=Web\n");
        // In Allure, $$ makes {{...}} the interpolation holes, so single braces stay literal JSON;
        // the one step shares the result's start and stop, so each result lasts stop minus start.
        cli.Write("run1/allure-results/a-result.json", Allure("Accepted", "passed", 1714557605000, 1714557605800, "test_001"));
        // The apostrophe checks that the name reaches the report text unchanged; GetDirectoryName
        // gives the allure-results folder holding both results and Report.txt.
        string folder = Path.GetDirectoryName(cli.Write("run1/allure-results/b-result.json", Allure("Rejected O'Brien", "failed", 1714557606000, 1714557607250, "test_002")));
        string report = Path.Combine(cli.Dir, "report.html");

        cli.Run("Behave", folder, report);

        string text = Cli.TextOfFile(report);
        Assert.Contains("Test Environment Info: PlatformVersion 3.14 AppVersion 2024.5", text);
        Assert.Contains("Success rate Tests Succeeded Failed Pending Ignored Skipped 50% 2 1 1 0 0 0", text);
        // The feature duration sums both results: 800 ms (605000 to 605800) plus 1250 ms (606000
        // to 607250) is 2050 ms, shown as 00h 00m 02s 050ms; 1 passed of 2 gives 50%.
        Assert.Contains("User's login 50% 2 1 1 0 0 0 00h 00m 02s 050ms", text);
        Assert.Contains("Error Summary Test Status Rejected O'Brien Rejected O'Brien went wrong Failed", text);
        Assert.Contains("Rejected O'Brien Failed 01s 250ms", text);
    }

    /// <summary>A feature file as behave's json formatter writes it, ending in "]\n".</summary>
    static string BehaveJson(string scenario, string status, string tags) =>
        $$"""
        [
        {"keyword": "Feature", "name": "Mobile", "tags": [], "location": "features/mobile.feature:1", "status": "{{status}}", "elements": [
         {"type": "scenario", "name": "{{scenario}}", "tags": [{{tags}}], "location": "features/mobile.feature:3", "status": "{{status}}",
          "steps": [{"keyword": "Given", "name": "the app is open", "result": {"status": "{{status}}", "duration": 1.5} }]}
        ]}]

        """;

    [Fact]
    public void SikuliReportReadsBehaveJson()
    {
        using var cli = new Cli();
        // Tags go in as raw JSON list items, so two quoted names make a two-element tags array.
        cli.Write("run1/json/a.json", BehaveJson("Login with PIN", "passed", "\"smoke\", \"test_101\""));
        string folder = Path.GetDirectoryName(cli.Write("run1/json/b.json", BehaveJson("Locked after wrong PINs", "failed", "\"test_102\"")));
        cli.Write("run1/json/Report.txt", "OS=Windows-10\nUser=qa_runner\nautName=BankApp\nautType=Mobile\nmobileOSVersion=Android 13\n");
        string report = Path.Combine(cli.Dir, "report.html");

        cli.Run("SIKULI", folder, report);

        string text = Cli.TextOfFile(report);
        // autName and autType from Report.txt are expected joined with an underscore, giving
        // BankApp_Mobile.
        Assert.Contains("BankApp_Mobile Test Execution Report", text);
        Assert.Contains("Project: BankApp_Mobile", text);
        Assert.Contains("OS: Windows-10", text);
        Assert.Contains("User: qa_runner", text);
        Assert.Contains("Mobile OS Version: Android 13", text);
        Assert.Contains("Success rate Tests Succeeded Failed Pending Ignored Skipped 50% 2 1 1 0 0 0", text);
        Assert.Contains("Error Summary Test Status Locked after wrong PINs Failed", text);
        // Tags are expected joined by a comma with no space; the passing scenario keeps the
        // lowercase status from its JSON, while the failing one shows Failed.
        Assert.Contains("Scenario: Login with PIN tags: smoke,test_101 Status: passed", text);
        Assert.Contains("Scenario: Locked after wrong PINs tags: test_102 Status: Failed", text);
    }
}
