/*
 * Runs the tool's pdfReport and pdfSeparateReport commands through Cli on one Squish-style results
 * XML built by Results from Outline and Step. It checks the output through PdfText's space-joined
 * text and the ALM text file written next to the run. Expected strings must therefore follow
 * drawing order, with one space between text runs.
 */
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using Xunit;

namespace mivoBex.Tests;

public class PdfTests
{
    /// <summary>The text that a PDF's pages show, string by string in drawing order, joined with spaces.</summary>
    static string PdfText(string path)
    {
        var reader = new PdfReader(path);
        var text = new StringBuilder();
        for (int page = 1; page <= reader.NumberOfPages; page++)
        {
            string content = Encoding.Latin1.GetString(reader.GetPageContent(page));
            // The pattern matches a parenthesised literal before Tj, keeping backslash escapes
            // such as \) inside it, or an array before TJ. For an array only its literal pieces
            // are joined, so spacing numbers between them drop out.
            foreach (Match shown in Regex.Matches(content, @"\((?<t>(?:\\.|[^\\)])*)\)\s*Tj|\[(?<a>.*?)\]\s*TJ"))
                text.Append(shown.Groups["t"].Success ? shown.Groups["t"].Value : string.Concat(Regex.Matches(shown.Groups["a"].Value, @"\(((?:\\.|[^\\)])*)\)").Select(m => m.Groups[1].Value))).Append(' ');
        }
        reader.Close();
        return Regex.Unescape(text.ToString());
    }

    /// <summary>
    /// Every step's prolog and epilog are two seconds apart, which is where each 02s duration in
    /// the assertions comes from.
    /// </summary>
    static string Step(string name, string body = "") =>
        $"<test type=\"step\"><prolog time=\"2024-05-14T10:00:03+00:00\"><name>{name}</name></prolog>{body}<epilog time=\"2024-05-14T10:00:05+00:00\"/></test>";

    /// <summary>
    /// Each row body is wrapped as its own row test under one outline, and the outline's name is
    /// what reports print after 'Scenario Outline :'.
    /// </summary>
    static string Outline(string name, params string[] rows) =>
        $"<test type=\"scenariooutline\"><prolog time=\"2024-05-14T10:00:03+00:00\"><name>{name}</name></prolog>" +
        string.Concat(rows.Select(r => $"<test type=\"row\"><prolog time=\"2024-05-14T10:00:03+00:00\"><name>Examples</name></prolog>{r}</test>")) +
        "<epilog time=\"2024-05-14T10:00:21+00:00\"/></test>";

    /// <summary>
    /// A results XML with a passing outline, one whose first row fails and skips a step and whose
    /// second row fails a verification, and one named like the first whose row opens with a screenshot.
    /// </summary>
    static string Results() =>
        "<?xml version=\"1.0\" encoding=\"UTF-8\"?><SquishReport version=\"3.4\"><test type=\"testsuite\"><test type=\"testcase\">" +
        "<prolog time=\"2024-05-14T10:00:01+00:00\"><name>tst</name></prolog><test type=\"feature\">" +
        Outline("Login - valid user", Step("Given the app is started") + Step("When alice logs in", "<message type=\"LOG\"><text>Typed alice</text></message>")) +
        Outline("Checkout - card",
            Step("Given the cart holds a book") + Step("When the user pays", "<message type=\"ERROR\"><text>Script Error: card declined</text></message>") +
                "<skippedTest type=\"step\"><prolog><name>Then the order is confirmed</name></prolog></skippedTest>",
            Step("Given the cart holds a pen") + Step("Then the total is shown", "<verification><scriptedVerificationResult type=\"FAIL\"><text>Comparison</text></scriptedVerificationResult></verification>")) +
        Outline("Login - locked user", "<message type=\"LOG\"><text>Saved Screenshots/locked.png</text></message>" + Step("Given the app is started")) +
        "</test><epilog time=\"2024-05-14T10:00:22+00:00\"/></test></test></SquishReport>";

    [Fact]
    public void PdfReportGivesEachStepItsOwnResult()
    {
        using var cli = new Cli();
        string xml = cli.Write("run1/logs/results.xml", Results());
        string pdf = Path.Combine(cli.Dir, "report.pdf");

        cli.Run("pdfReport", xml, pdf);

        string text = PdfText(pdf);
        Assert.Contains("Scenario Outline : Login - valid user", text);
        // The keyword is printed before a step name that already starts with it, hence 'Given
        // Given'. The LOG message text follows the name after two spaces, and 02s is the step's
        // prolog-to-epilog time.
        Assert.Contains("Given Given the app is started Passed 02s When When alice logs in  Typed alice Passed 02s", text);
        // One unbroken run covers the failed step, the first row's skipped step and the second
        // row's first step, so rows follow each other directly. The failed step shows the error
        // text from its colon on and no duration.
        Assert.Contains("When When the user pays  : card declined Failed Then Then the order is confirmed Skipped Given Given the cart holds a pen Passed 02s", text);
        Assert.Contains("Then Then the total is shown Failed 02s", text);
        Assert.Contains("Scenario Outline : Login - locked user", text);
    }

    [Fact]
    public void SeparatePdfsPerOutlineShowSummaryThenDetailsAndVerificationFailures()
    {
        using var cli = new Cli();
        string xml = cli.Write("run1/logs/results.xml", Results());
        string folder = Directory.CreateDirectory(Path.Combine(cli.Dir, "pdfs")).FullName;

        cli.Run("pdfSeparateReport", xml, folder);

        // Names come from the outline name's part before ' - ', and the third outline repeats
        // 'Login', so it is expected as Login_3.pdf. Ordinal sorting keeps the check independent
        // of listing order.
        Assert.Equal(new[] { "Checkout.pdf", "Login.pdf", "Login_3.pdf" }, Directory.GetFiles(folder).Select(Path.GetFileName).Order(StringComparer.Ordinal));
        Assert.Contains("Scenario Outline : Login - locked user", PdfText(Path.Combine(folder, "Login_3.pdf")));
        // The summary counts come before the 'Test Execution Detailed Report' heading, so the
        // summary must precede the details in the same file.
        Assert.Contains("Skipped steps Manual steps 1 1 0 2 2 0 0 0 Test Execution Detailed Report Scenario Outline : Login - valid user Step", PdfText(Path.Combine(folder, "Login.pdf")));
        Assert.Contains("Given Given the app is started Passed", PdfText(Path.Combine(folder, "Login.pdf")));
        string checkout = PdfText(Path.Combine(folder, "Checkout.pdf"));
        Assert.Contains("Then Then the order is confirmed Skipped Given Given the cart holds a pen Passed Then Then the total is shown Failed", checkout);
    }

    [Fact]
    public void AlmTextHasALinePerStepWithItsOwnResult()
    {
        using var cli = new Cli();
        string xml = cli.Write("run1/logs/results.xml", Results());

        cli.Run("pdfReport", xml);

        string alm = Assert.Single(Directory.GetFiles(Path.Combine(cli.Dir, "run1"), "*ALMIntegration_*.txt"));
        // Each outline gives a start marker, its name, one 'message||result' line per step (empty
        // message when nothing was logged) and an end marker. The screenshot message adds a line
        // whose path joins the run folder, Screenshots and the file name with backslashes.
        Assert.Equal(new[]
        {
            "*************** Scenario Start ***************************", "Login - valid user", "||Passed", " Typed alice||Passed",
            "*************************** Scenario end ********************************************",
            "*************** Scenario Start ***************************", "Checkout - card", "||Passed", " : card declined||Failed", "||Skipped", "||Passed", "||Failed",
            "*************************** Scenario end ********************************************",
            "*************** Scenario Start ***************************", "Login - locked user", $"||||{cli.Dir}/run1\\Screenshots\\locked.png", " Saved Screenshots/locked.png||Passed",
            "*************************** Scenario end ********************************************",
        }, File.ReadAllLines(alm));
    }
}
