using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using SplitBlaster;
using SplitBlaster.VideoCreator;
using Xunit;

// The tests share Win.wn and the "Default" list in the program's folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
    /// <summary>A new empty folder.</summary>
    public static string Folder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>A 320x240 clip with a sine tone, made by ffmpeg.</summary>
    public static string Clip(string path, int seconds)
    {
        Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg",
            "-v error -y -f lavfi -i testsrc=duration=" + seconds + ":size=320x240:rate=25 -f lavfi -i sine=duration="
            + seconds + " -shortest \"" + path + "\"") { UseShellExecute = false });
        ffmpeg.WaitForExit();
        Assert.Equal(0, ffmpeg.ExitCode);
        return path;
    }

    /// <summary>The main window as the program makes it, with no saved list.</summary>
    public static VideoCreator MainWindow()
    {
        File.Delete(Path.Combine(Win.dir, "Default.videos"));
        return Win.wn = new VideoCreator();
    }

    public static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    /// <summary>Runs a handler of a form, as its button or worker would.</summary>
    public static void Call(object o, string name, EventArgs e)
    {
        o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, e });
    }
}
