/*
 * Tests drive the DownloadVideos form through its private fields and handlers, found by name with
 * reflection, much as its buttons and worker would. The VideoSite fixture is built once for the
 * class and serves video abc123 from a local Python process, while each test makes its own form
 * and download folder. Links go in through Step 1 (kryptonButton4_Click), downloads run in
 * backgroundWorker1_DoWork, and kryptonButtonadd_Click passes finished rows on to the main window,
 * so tests call them in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SplitBlaster;
using SplitBlaster.VideoCreator;
using Xunit;

/// <summary>
/// The stand-in video site (stubs/videosite.py) on the port the tests' App.config names, serving
/// one clip as video abc123 in two qualities.
/// </summary>
public sealed class VideoSite : IDisposable
{
    public readonly string folder = Helpers.Folder();
    private readonly Process site;

    public VideoSite()
    {
        // One 10-second clip; the copy under the .flv name means both qualities carry the same
        // bytes.
        Helpers.Clip(Path.Combine(folder, "abc123.hd720.mp4"), 10);
        File.Copy(Path.Combine(folder, "abc123.hd720.mp4"), Path.Combine(folder, "abc123.medium.flv"));
        site = Process.Start(new ProcessStartInfo("python3", "videosite.py \"" + folder + "\" 18321") { UseShellExecute = false });
        // Tries the port up to 100 times, 100 ms apart, so tests start once the site accepts
        // connections; after about ten seconds the constructor returns either way.
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", 18321).Close(); return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
    }

    public void Dispose()
    {
        site.Kill();
    }
}

public class DownloadVideosTests : IClassFixture<VideoSite>
{
    private readonly VideoSite site;

    public DownloadVideosTests(VideoSite site)
    {
        this.site = site;
    }

    private static void AddLinks(DownloadVideos dlg, string links)
    {
        Helpers.Field<TextBox>(dlg, "kryptonTextBox1").Text = links;
        Helpers.Call(dlg, "kryptonButton4_Click", EventArgs.Empty);
    }

    [Fact]
    public void Step1_AddsOneHttpRowALine()
    {
        DownloadVideos dlg = new DownloadVideos();

        AddLinks(dlg, "youtube.com/watch?v=a\r\nhttps://www.youtube.com/watch?v=b");

        // Both line endings split links, and a link with no scheme or with https comes out as
        // http.
        Assert.Equal(new[] { "http://youtube.com/watch?v=a", "http://www.youtube.com/watch?v=b" },
            Helpers.Field<List<Videos>>(dlg, "list").Select(v => v.videolink));
        Assert.Equal("http://www.youtube.com/watch?v=b", Helpers.Field<ListView>(dlg, "objectListView1").Items[1].Text);
    }

    [Fact]
    public void Step2DownloadsTheChosenQuality_Step3AddsToTheMainList()
    {
        string downloads = Helpers.Folder();
        DownloadVideos dlg = new DownloadVideos();
        List<Videos> list = Helpers.Field<List<Videos>>(dlg, "list");
        Helpers.Field<TextBox>(dlg, "kryptonTextBox2").Text = downloads;
        // The second link names a video with no file in the site folder, so its row should end as
        // unavailable.
        AddLinks(dlg, "youtube.com/watch?v=abc123\nyoutube.com/watch?v=missing");
        dlg.Show();

        Helpers.Call(dlg, "backgroundWorker1_DoWork", null);
        // Unchecking kryptonCheckBox1 makes the next download pick the .flv quality instead of the
        // .mp4 one, as the outfile assertions show.
        Helpers.Field<CheckBox>(dlg, "kryptonCheckBox1").Checked = false;
        AddLinks(dlg, "youtube.com/watch?v=abc123");
        Helpers.Call(dlg, "backgroundWorker1_DoWork", null);

        Assert.Equal(new[] { "Downloaded", "This video is unavailable.", "Downloaded" }, list.Select(v => v.status));
        // Slashes are normalised so the comparison holds whichever separator the form uses.
        Assert.Equal(Path.Combine(downloads, "abc123.mp4"), list[0].outfile.Replace('\\', '/'));
        Assert.Equal(Path.Combine(downloads, "abc123.flv"), list[2].outfile.Replace('\\', '/'));
        Assert.Equal(File.ReadAllBytes(Path.Combine(site.folder, "abc123.hd720.mp4")), File.ReadAllBytes(list[0].outfile));

        // Deletes the saved Default list and sets Win.wn, so the add click fills this window.
        VideoCreator wn = Helpers.MainWindow();
        Helpers.Call(dlg, "kryptonButtonadd_Click", EventArgs.Empty);

        // Only the two downloaded rows move over, and each length is read from the 10-second file.
        Assert.Equal(new[] { list[0].outfile, list[2].outfile }, wn.vid.lst.Select(si => si.videofile));
        Assert.All(wn.vid.lst, si => Assert.Equal(10, si.length));
        // A new window starts with both items, so the add also saved the list.
        Assert.Equal(2, new VideoCreator().vid.lst.Count);
    }

    [Fact]
    public void Step2OnItsOwnThread_AlsoDownloadsLinksAddedMeanwhile()
    {
        DownloadVideos dlg = new DownloadVideos();
        List<Videos> list = Helpers.Field<List<Videos>>(dlg, "list");
        string downloads = Helpers.Folder();
        Helpers.Field<TextBox>(dlg, "kryptonTextBox2").Text = downloads;
        AddLinks(dlg, "youtube.com/watch?v=abc123");
        // Step 1 again while the worker waits for the window to show that it is downloading.
        Helpers.Field<Label>(dlg, "status").TextChanged += (s, e) => { if (list.Count == 1) AddLinks(dlg, "youtube.com/watch?v=abc123"); };
        // The list.Count check keeps the label handler from adding more than one extra link as the
        // status keeps changing.
        dlg.Show();
        // As under a debugger on Windows: a control used off its window's thread throws.
        Control.CheckForIllegalCrossThreadCalls = true;
        try
        {
            // The worker runs on a pool thread while this thread pumps messages, so anything it
            // hands to the window's thread can run; Wait then rethrows any exception it raised.
            Task worker = Task.Run(() => Helpers.Call(dlg, "backgroundWorker1_DoWork", null));
            while (!worker.IsCompleted) Application.DoEvents();
            worker.Wait();
        }
        finally
        {
            // The flag is static, so it is reset before other tests run.
            Control.CheckForIllegalCrossThreadCalls = false;
            dlg.Close();
        }

        Assert.Equal(new[] { "Downloaded", "Downloaded" }, list.Select(v => v.status));
        // One file per row, so the link added mid-run was downloaded too.
        Assert.Equal(2, Directory.GetFiles(downloads).Length);
    }

    [Fact]
    public void Stop_LetsStep2StartAgain()
    {
        DownloadVideos dlg = new DownloadVideos();
        Button step2 = Helpers.Field<Button>(dlg, "kryptonButton2");
        Helpers.Field<TextBox>(dlg, "kryptonTextBox2").Text = Helpers.Folder();
        AddLinks(dlg, "youtube.com/watch?v=abc123");
        dlg.Show();

        // The first click starts Step 2 and the second, to the same handler, stops it.
        Helpers.Call(dlg, "kryptonButton2_Click", EventArgs.Empty);
        // Stop, before the worker's end can run on this thread.
        Helpers.Call(dlg, "kryptonButton2_Click", EventArgs.Empty);
        while (step2.Text != "Step 2: Download") Application.DoEvents();

        Assert.True(step2.Enabled);
        dlg.Close();
    }

    [Fact]
    public void Stop_LeavesNoFile()
    {
        string downloads = Helpers.Folder();
        bool stop = true;
        // stop is already true, so Start should return before writing anything.
        DownloadYouTube download = new DownloadYouTube("http://youtube.com/watch?v=abc123", Path.Combine(downloads, "abc123.flv"), true, 0, null);

        download.Start(ref stop);

        Assert.Equal("", download.file);
        Assert.Empty(Directory.GetFiles(downloads));
    }
}
