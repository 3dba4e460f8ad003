using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

namespace SplitBlaster.VideoCreator
{
    /// <summary>
    /// Downloads one video from the video site set as "youtube" in the program's settings. The
    /// site's get_video_info lists the video's streams; the HD one is taken when hd is set.
    /// Progress is reported through Changed with the index given here.
    /// </summary>
    public class DownloadYouTube
    {
        private static string site = ConfigurationManager.AppSettings["youtube"];
        private string link = "";
        private string outfile = "";
        private bool hd = false;
        private int index = 0;
        /// <summary>
        /// The path written: outfile with the extension of the stream's type, and a number when that
        /// name is taken, or "" when nothing was downloaded.
        /// </summary>
        public string file = "";
        public string error = "";

        public delegate void PercentageH(long percent, int index);
        public event PercentageH Changed;

        public DownloadYouTube(string link, string outfile, bool hd, int index, Form form)
        {
            this.link = link;
            this.outfile = outfile;
            this.hd = hd;
            this.index = index;
        }

        /// <summary>
        /// Downloads until done, or until stop turns true; a stopped or failed download leaves no
        /// file behind.
        /// </summary>
        public void Start(ref bool stop)
        {
            string VideoID = Regex.Match(link, @"youtu(?:\.be|be\.com)/(?:.*v(?:/|=)|(?:.*/)?)([a-zA-Z0-9-_]+)").Groups[1].Value;
            try
            {
                NameValueCollection info;
                using (WebClient client = new WebClient())
                {
                    info = HttpUtility.ParseQueryString(client.DownloadString(
                        site + "/get_video_info?video_id=" + VideoID));
                }
                if (info["status"] != "ok")
                {
                    error = info["reason"];
                    return;
                }
                NameValueCollection[] streams = info["url_encoded_fmt_stream_map"].Split(',')
                    .Select(s => HttpUtility.ParseQueryString(s)).ToArray();
                NameValueCollection stream = streams.FirstOrDefault(s => s["quality"].StartsWith("hd") == hd) ?? streams[0];
                string type = stream["type"].Split(';')[0];
                string extension = type.Substring(type.IndexOf('/') + 1).Replace("x-", "");
                file = Path.ChangeExtension(outfile, extension);
                // As Step 2 does for .flv, a number keeps an earlier download of the video.
                for (int i = 1; File.Exists(file); i++) file = Path.ChangeExtension(outfile, null) + i + "." + extension;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(stream["url"]);
                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(file))
                {
                    byte[] buffer = new byte[65536];
                    long read = 0;
                    long percent = -1;
                    int n;
                    while (!stop && (n = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, n);
                        read += n;
                        if (response.ContentLength > 0 && read * 100 / response.ContentLength != percent)
                        {
                            percent = read * 100 / response.ContentLength;
                            if (Changed != null) Changed(percent, index);
                        }
                    }
                }
                if (stop) DeleteFile();
            }
            catch (Exception)
            {
                DeleteFile();
                error = "Failed to download the video from the video site.";
            }
        }

        private void DeleteFile()
        {
            if (file != "" && File.Exists(file)) File.Delete(file);
            file = "";
        }
    }
}
