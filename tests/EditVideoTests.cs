/*
 * Checks how EditVideo reads lengths, sizes and times from ffmpeg output and reports progress
 * while splitting, using clips made by ffmpeg.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using SplitBlaster;
using SplitBlaster.VideoCreator;
using Xunit;

public class EditVideoTests
{
    [Fact]
    public void GetLength_GivesLengthSizeAndSound()
    {
        string clip = Helpers.Clip(Path.Combine(Helpers.Folder(), "clip.mp4"), 5);
        EditVideo editvid = new EditVideo(0);

        // Passing true also fills width, height and has_audio from the same call.
        Assert.Equal(5, editvid.GetLength(clip, true));
        Assert.Equal(320, editvid.width);
        Assert.Equal(240, editvid.height);
        Assert.True(editvid.has_audio);
    }

    [Fact]
    public void GetOnlyDuration_WithoutDuration_GivesMinusOneAndError()
    {
        EditVideo editvid = new EditVideo(0);

        // Text with no Duration line gives -1 and sets error.
        Assert.Equal(-1, editvid.GetOnlyDuration("clip.mp4: Invalid data found when processing input", false));
        Assert.NotEqual("", editvid.error);
    }

    [Fact]
    public void Times_ReadTheSameInACommaCulture()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // de-DE writes decimals with a comma; the dotted times must still parse, to whole seconds:
        // 2*60+5 = 125 and 60+2 = 62.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            EditVideo editvid = new EditVideo(0);
            Assert.Equal(125, editvid.GetOnlyDuration("  Duration: 00:02:05.48, start: 0.000000", false));
            Assert.Equal(62, editvid.GetCurrentTime("frame=25 time=00:01:02.50 bitrate=1.0kbits/s"));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SplitVideo_ReportsPercentOfThePart()
    {
        string folder = Helpers.Folder();
        SerializeItems item = new SerializeItems(Helpers.Clip(Path.Combine(folder, "clip.mp4"), 6), 6);
        item.partslist.Add(new Part(2, 5));
        List<int> percents = new List<int>();
        EditVideo editvid = new EditVideo(0);
        // The lock guards percents in case Change is raised from another thread.
        editvid.Change += (video_id, value, step) => { lock (percents) percents.Add(value); };

        // Splits seconds 2 to 5 of the 6-second clip; some value above 0 must be reported.
        Assert.True(editvid.split_video(folder, 0, item, Helpers.MainWindow()));
        lock (percents) Assert.Contains(percents, percent => percent > 0);
    }
}
