/*
 * Drives the bundled ffmpeg executable to cut one part out of a video and to read a file's length,
 * size and audio presence. split_video builds the command line from a SerializeItems part and the
 * VideoCreator options, then runs ffmpeg with stderr redirected. p_ErrorDataReceived turns each
 * progress line into a percentage through GetCurrentTime and raises Change. GetLength runs ffmpeg
 * with only an input, captures its stderr through GetOutput and passes the text to
 * GetOnlyDuration, which stores width, height and has_audio in fields. Failures return false or -1
 * and leave the reason in error, so callers read error after a failed call.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

using SplitBlaster.VideoCreator;


namespace SplitBlaster
{
    class EditVideo
    {
        /// <summary>
        /// Passed back unchanged in every Change event, so a listener can tell which video the
        /// progress belongs to.
        /// </summary>
        private int video_id = 0;
        public string error = "";
        /// <summary>
        /// Length in seconds of the part being split. It is the divisor for the progress
        /// percentage, and while it is 0 no stderr line is logged or parsed.
        /// </summary>
        private int total_time = 0;
        private bool stop_ = false;
        public bool stop
        {
            get{ return stop_; }
            // Any assignment kills the running ffmpeg process, if there is one. Exceptions from
            // Kill, for example when the process has already exited, are ignored.
            set{
                if (process != null)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (Exception) { }
                }
            }
        }
        /// <summary>
        /// GetOnlyDuration fills width and height only when also_width is true; step is sent as the
        /// third argument of Change.
        /// </summary>
        public int width = 0;
        public int height = 0;
        public int step = 0;
        /// <summary>
        /// Raw stderr of the current split, joined line after line without separators, then saved
        /// to logs\split_log.txt.
        /// </summary>
        private string dat = "";
        /// <summary>
        /// Kept in a field so the stop setter can reach the ffmpeg process of the current split.
        /// </summary>
        private System.Diagnostics.Process process = null;
        /// <summary>
        /// GetOnlyDuration sets this when the probe output contains "Audio:"; nothing here sets it
        /// back to false.
        /// </summary>
        public bool has_audio = false;
       public int duration = 0;
        
        /// <summary>
        /// value is a percentage from 0 to 100. It is raised from the thread that reads ffmpeg's
        /// stderr, not from the caller's thread.
        /// </summary>
        public delegate void PercentChange(int video_id, int value, int step);
        public event PercentChange Change;
        public EditVideo(int video_id)
        {
            this.video_id = video_id;
        }
        
        /// <summary>
        /// Cuts partslist[part_no] of item into output_folder and blocks until ffmpeg exits.
        /// Success needs an exit code other than 1 or -1 and an output file of at least 500 bytes;
        /// otherwise it returns false with error set.
        /// </summary>
        public bool split_video(string output_folder, int part_no, SerializeItems item, VideoCreator.VideoCreator wn)
        {
            step = 1;
            dat = "";
            // Example: videofile C:\v\clip.mp4 with part_no 2 gives output_folder\clip_part2.mp4.
            string outfile = output_folder + "\\" + Path.GetFileNameWithoutExtension(item.videofile) 
                        + "_part" + part_no + Path.GetExtension(item.videofile);
            try
            {
                if (!File.Exists(item.videofile))
                {
                    error = "The video file " + item.videofile + " does not exist. Cannot split video.";
                    return false;
                }
                // Scales to the target size and sets square pixels; the filter is dropped entirely
                // when change_size is off, so ffmpeg keeps the source size.
                string size_filter = "-vf scale=" + wn.width + ":" + wn.height + ",setsar=1:1";
                if (!wn.change_size) size_filter = "";
                // Part bounds are in seconds, so a part from 30 to 230 gives total_time 200.
                total_time = item.partslist[part_no].end - item.partslist[part_no].start;
                string remove_sound = "";
                if (wn.remove_audio) remove_sound = " -an ";
                // -y overwrites an existing output. -ss and -to come after the input, so they
                // apply to the output and cut from start to end on the source timeline.
                string parameters = "-y -i \"" + item.videofile + "\" -qscale:v 1 -ss " + item.partslist[part_no].start 
                    + " -to " + item.partslist[part_no].end + " " + remove_sound + size_filter + " \"" 
                    + outfile + "\"";
                Win.WriteAllText("data\\command3.bat", "ffmpeg " + parameters);
                
                ProcessStartInfo start = new ProcessStartInfo(Win.dir + "\\data\\ffmpeg.exe", parameters);
                // Only stderr is redirected, because ffmpeg writes its banner and progress lines
                // there.
                start.RedirectStandardError = true;
                start.WorkingDirectory = Directory.GetCurrentDirectory();
                start.CreateNoWindow = true;
                start.UseShellExecute = false;
                process = new System.Diagnostics.Process();

                process.StartInfo = start;
                process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                process.ErrorDataReceived += p_ErrorDataReceived;
                // Start the process
                process.Start();
                // Asynchronous reading can only begin after Start; from then on each stderr line
                // arrives in p_ErrorDataReceived.
                process.BeginErrorReadLine();
                // Wait for it to exit
                process.WaitForExit();
                // The parameterless WaitForExit also waits for the asynchronous stderr reads to
                // finish, so dat is complete when it is written.
                File.WriteAllText("logs\\split_log.txt", dat);
                if (process.ExitCode == 1 || process.ExitCode == -1)
                {
                    // Keeps a more specific message that p_ErrorDataReceived may already have set.
                    if(error=="") error = "Failed to split video, encoding issue";
                    return false;
                }
            }
            catch (Exception ex) { error = ex.Message; return false; }
            FileInfo file_info = new FileInfo(outfile);
            // An output under 500 bytes counts as a failed encode even when the exit code passed.
            if (File.Exists(outfile) && file_info.Length>=500) return true;
            else{
                error = "Failed to split video, encoding issue";
                return false;
            }
        }
       
       /// <summary>
       /// Handles one stderr line; a null Data marks the end of the stream. Example: with
       /// total_time 200, a line holding time=00:01:23.45 gives 83 seconds and percent 41. A line
       /// without a time reports 0%, and values outside 0 to 100 are not reported. Exceptions are
       /// swallowed so that one bad line does not end the read.
       /// </summary>
       void p_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            try
            {
                if (e.Data != null)
                {
                    int percent = 0;

                    if (total_time != 0)
                    {
                        dat += e.Data;
                        if (e.Data.Contains("not within the main"))
                            error = "The watermark image is larger than the video. Select a smaller watermark (or a larger video)";
                        double time = GetCurrentTime(e.Data);
                        if (time != 0)
                            percent = (int)(time * 100 / total_time);
                    }

                    if (Change != null)
                    {
                        if (percent >= 0 && percent <= 100)
                            Change(video_id, percent, step);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Probes path with ffmpeg and returns its duration in whole seconds, or -1 with error set.
        /// </summary>
        public int GetLength(string path, bool also_width = false)
        {
            string result = GetOutput(path);
            return GetOnlyDuration(result, also_width);
        }
        
        /// <summary>
        /// Parses ffmpeg's probe text. The unsupported-input markers return -1 before anything else
        /// is read.
        /// </summary>
        public int GetOnlyDuration(string result, bool also_width)
        {
            string myTrimmedString = "";
            int secs = -1;
            if (result != "") if (result.Contains("Invalid data found when processing input") || result.Contains("could not find codec parameters"))
                {
                    Win.WriteAllText(Win.dir + "\\errors\\ffmpeg_invalid.txt", result);
                    error = "Video encoder is not supported.";
                    return -1;
                }
            if (also_width)
            {
                //get width
                Match width_regex = Regex.Match(result, "Video: (.*?),.*?([0-9]+)x([0-9]+)", RegexOptions.Singleline);
                try
                {
                    // Takes the first digits-x-digits pair after the first "Video:", e.g. "Video:
                    // h264 (High), yuv420p, 1280x720" gives 1280 and 720. With no match the groups
                    // are empty, int.Parse throws, and the method returns -1.
                    width = int.Parse(width_regex.Groups[2].Value);
                    height = int.Parse(width_regex.Groups[3].Value);
                }
                catch (Exception) {
                    error = "Failed to get width/height of video";
                    Win.WriteAllText(Win.dir + "\\errors\\ffmpeg_invalid.txt", result);
                    return -1; }
            }
            if (result.Contains("Audio:"))
            {
                has_audio = true;
            }
            
            try
            {
                // Takes the text between "Duration:" and the next comma, e.g. 01:02:03.50.
                myTrimmedString = Regex.Match(result, "(?:Duration\\:)(.*?)(?:,)", RegexOptions.Singleline).Groups[1].Value.Trim();
            }
            catch (System.Exception) { myTrimmedString = ""; }
            if (myTrimmedString != "")
            {
                try
                {
                    // Hours and minutes are whole numbers and the seconds are truncated, so
                    // 01:02:03.50 gives 3600 + 120 + 3 = 3723. The invariant culture keeps the dot
                    // as the decimal separator.
                    secs = int.Parse(myTrimmedString.Split(':')[0]) * 60 * 60;
                    secs += int.Parse(myTrimmedString.Split(':')[1]) * 60;
                    secs += (int)double.Parse(myTrimmedString.Split(':')[2], CultureInfo.InvariantCulture);
                }
                catch (Exception) { }
            }
            // A secs still at -1 means no duration was parsed; the probe text is saved under
            // errors.
            if (secs == -1)
            {
                Win.WriteAllText(Win.dir + "\\errors\\ffmpeg_invalid.txt", result);
                error = "Video encoder is not supported. Failed to get video length.";
            }
            return secs;
        }

        /// <summary>
        /// Reads the progress time from an ffmpeg stderr line and returns whole seconds. It returns
        /// 0 when the line has no time field or shows unsupported input.
        /// </summary>
        public double GetCurrentTime(string result)
        {
            string myTrimmedString = "";
            double secs = 0;
            if (result != "") if (result.Contains("Invalid data found when processing input") || result.Contains("could not find codec parameters")) return 0;
                try
                {
                    // The lazy match stops at the first space after time=, so a time at the very
                    // end of a line with no trailing space is not found.
                    myTrimmedString = Regex.Match(result, "(?:time\\=)(.*?)(?: )", RegexOptions.Singleline).Groups[1].Value.Trim();
                }
                catch (System.Exception) { myTrimmedString = ""; }
                if (myTrimmedString != "")
                {
                    try
                    {
                        secs = int.Parse(myTrimmedString.Split(':')[0]) * 60 * 60;
                        secs += int.Parse(myTrimmedString.Split(':')[1]) * 60;
                        secs += (int)double.Parse(myTrimmedString.Split(':')[2], CultureInfo.InvariantCulture);
                    }
                    catch (Exception) { }
                }
            return secs;
        }
        
        /// <summary>
        /// Runs ffmpeg with only -i, which prints stream details to stderr, then reads stderr to
        /// the end and returns it. If the process fails to start, the empty result leads
        /// GetOnlyDuration to return -1.
        /// </summary>
        private string GetOutput(string video_file)
        {
            try
            {
                ProcessStartInfo command = new ProcessStartInfo();
                command.FileName = "data\\ffmpeg.exe";
                command.Arguments = "-i \"" + video_file + "\"";

                command.RedirectStandardError = true;
                command.UseShellExecute = false;
                command.CreateNoWindow = true;
                command.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                Process commandProcess = System.Diagnostics.Process.Start(command);

                string result = "";
                using (StreamReader reader = commandProcess.StandardError)
                {
                    result = reader.ReadToEnd();

                }
                return result;
            }
            catch (Exception) { return ""; }
        }

    }
}
