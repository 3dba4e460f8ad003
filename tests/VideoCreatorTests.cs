/*
 * Runs the main window's splitting worker and part editing, then checks the files written, the
 * statuses set, and the list saved as Default and read back by a new window.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using SplitBlaster;
using SplitBlaster.VideoCreator;
using Xunit;

public class VideoCreatorTests
{
    [Fact]
    public void SplitVideos_WritesEveryPartResizedWithoutSound()
    {
        string folder = Helpers.Folder();
        VideoCreator wn = Helpers.MainWindow();
        SerializeItems item = new SerializeItems(Helpers.Clip(Path.Combine(folder, "clip.mp4"), 8), 8);
        item.partslist.Add(new Part(0, 3));
        item.partslist.Add(new Part(4, 6));
        // gone.mp4 is never created, to check the missing-file status.
        SerializeItems gone = new SerializeItems(Path.Combine(folder, "gone.mp4"), 8);
        gone.partslist.Add(new Part(0, 1));
        wn.vid.lst.Add(item);
        wn.vid.lst.Add(gone);
        wn.change_size = true;
        wn.width = 160;
        wn.height = 120;
        wn.remove_audio = true;

        // The worker takes the output folder as its argument and writes each part as
        // clip_partN.mp4 there.
        Helpers.Call(wn, "backgroundWorker1_DoWork", new DoWorkEventArgs(folder));

        // Expected lengths are end minus start: 3-0 and 6-4.
        int[] lengths = { 3, 2 };
        for (int part_no = 0; part_no < 2; part_no++)
        {
            EditVideo editvid = new EditVideo(0);
            Assert.Equal(lengths[part_no], editvid.GetLength(Path.Combine(folder, "clip_part" + part_no + ".mp4"), true));
            Assert.Equal(160, editvid.width);
            Assert.Equal(120, editvid.height);
            Assert.False(editvid.has_audio);
        }
        Assert.Equal("Splitted", item.status);
        Assert.Equal("The video file " + gone.videofile + " does not exist. Cannot split video.", gone.status);
    }

    [Fact]
    public void AddPart_IsSavedAndComesBackInANewMainWindow()
    {
        VideoCreator wn = Helpers.MainWindow();
        SerializeItems item = new SerializeItems("/videos/a.mp4", 90) { status = "Splitted", has_audio = true };
        wn.vid.lst.Add(item);
        wn.vid.objectListView1.AddObject(item);
        wn.Show();
        wn.vid.objectListView1.Items[0].Selected = true;
        Helpers.Field<NumericUpDown>(wn, "kryptonNumericUpDown1").Value = 30;
        Helpers.Field<NumericUpDown>(wn, "kryptonNumericUpDown2").Value = 90;

        // The click adds a 30 to 90 second part to the selected row and saves the list, which the
        // next window loads.
        Helpers.Call(wn, "kryptonButton2_Click", EventArgs.Empty);
        wn.Close();

        SerializeItems loaded = Assert.Single(new VideoCreator().vid.lst);
        Assert.Equal("/videos/a.mp4", loaded.videofile);
        Assert.Equal(90, loaded.length);
        Assert.Equal("00:00:30 - 00:01:30", loaded.parts);
        Assert.Equal("Splitted", loaded.status);
        Assert.True(loaded.has_audio);
    }

    [Fact]
    public void Parts_ShowsEachPartAsTimesOrNone()
    {
        SerializeItems item = new SerializeItems("a.mp4", 4000);
        Assert.Equal("none", item.parts);
        // 3725 s is 1 h 2 min 5 s and 3800 s is 1 h 3 min 20 s, printed as hh:mm:ss.
        item.partslist.Add(new Part(3725, 3800));
        Assert.Equal("01:02:05 - 01:03:20", item.parts);
    }
}
