using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using MimeKit;
using netDumbster.smtp;

namespace mivoBex.Tests;

/// <summary>
/// Starts the built program as a child process, as its users do (one job a process), in a new
/// folder of its own, with its mails sent to a local SMTP server that keeps them.
/// </summary>
public sealed class Cli : IDisposable
{
    public readonly string Dir = Directory.CreateTempSubdirectory("mivoBex").FullName;
    public readonly SimpleSmtpServer Smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();

    /// <summary>Runs the program with args and returns what it printed.</summary>
    public string Run(params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Dir };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "mivoBex.dll"));
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        start.Environment["SMTP_HOST"] = "127.0.0.1";
        start.Environment["SMTP_PORT"] = Smtp.Configuration.Port.ToString();
        using var process = Process.Start(start);
        string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>Writes text to a path under Dir, making its folders, and returns the full path.</summary>
    public string Write(string path, string text)
    {
        string full = Path.Combine(Dir, path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, text);
        return full;
    }

    public string Settings(string folder, string elements) =>
        Write(Path.Combine(folder, "ApplicationSettings.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ApplicationSettings>" +
            "<ToEmail>qa@example.com,lead@example.com</ToEmail><FromEmail>reports@example.com</FromEmail><FromPassword>pw</FromPassword>" + elements + "</ApplicationSettings>");

    /// <summary>The mails received so far, parsed, in no set order.</summary>
    public List<MimeMessage> Mails => Smtp.ReceivedEmail.Select(mail => MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(mail.Data)))).ToList();

    public static IEnumerable<string> AttachmentNames(MimeMessage mail) => mail.Attachments.OfType<MimePart>().Select(part => part.FileName).Order();

    /// <summary>An HTML file's or fragment's text with the tags and surplus white space taken out.</summary>
    public static string Text(string html) =>
        WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(Regex.Replace(html, "<(style|script).*?</\\1>", "", RegexOptions.Singleline), "<[^>]+>", " "), "\\s+", " "));

    public static string TextOfFile(string path) => Text(File.ReadAllText(path));

    public void Dispose()
    {
        Smtp.Stop();
        Directory.Delete(Dir, true);
    }
}
