/*
 * Data classes for the video lists. Videos is one download-list entry: its link, the saved file
 * and the status text shown in the list. SerializeItems is a video queued for splitting, with its
 * length, audio flag and Part ranges, stored through ISerializable under fixed key names. Part
 * holds one start-to-end range in seconds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;
using System.IO;

namespace SplitBlaster.VideoCreator
{
    public class Videos
    {
        /// <summary>
        /// Stays empty until a download starts; only entries whose file exists are imported.
        /// </summary>
        public string outfile = "";
        public string videolink = "";
        public string status = "Not downloaded";

        public Videos(string link)
        {
            videolink = link;
        }

    }

    [Serializable()]
    [Obfuscation(ApplyToMembers = true)]
    public class SerializeItems : ISerializable,
            IEquatable<SerializeItems>
    {
        public string videofile;
        /// <summary>
        /// Derived from partslist, so it is not serialized.
        /// </summary>
        public int splits { get { return partslist.Count; } }
        /// <summary>
        /// Formats each part as hh:mm:ss - hh:mm:ss, joined with no separator, so a start of 3725
        /// shows as 01:02:05. An empty list shows "none".
        /// </summary>
        public string parts
        {
            get
            {
                string s = "";
                int start;
                int end;
                foreach (var item in partslist)
                {
                    start = item.start;
                    end = item.end;
                    s += String.Format("{0:00}:{1:00}:{2:00}", 
                        start / 3600, (start/60) % 60, start % 60) + " - " +
                        String.Format("{0:00}:{1:00}:{2:00}", 
                        end / 3600, (end/60) % 60, end % 60);
                }
                if (s == "") s = "none";
                return s;
            }
        }

        public string OnlyFile
        {
            get
            {
                return Path.GetFileName(videofile);
            }
        }
        public int length = 0;
        public string status = "Not splitted";
        public bool has_audio = false;
        public List<Part> partslist = new List<Part>();
         
 


        public SerializeItems(string video_file, int length)
        {
            this.videofile = video_file;
            this.length = length;
        }

        /// <summary>
        /// Key names must match GetObjectData; renaming one breaks reading previously saved lists.
        /// </summary>
        public SerializeItems(SerializationInfo info, StreamingContext ctxt)
        {
            videofile = (string)info.GetValue("videofile", typeof(string));
            length = (int)info.GetValue("length", typeof(int));
            status = (string)info.GetValue("status", typeof(string));
            partslist = (List<Part>)info.GetValue("partslist", typeof(List<Part>));
            has_audio = (bool)info.GetValue("has_audio", typeof(bool));
            
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("videofile", videofile);
            info.AddValue("length", length);
            info.AddValue("status", status);
            info.AddValue("partslist", partslist);
            info.AddValue("has_audio", has_audio);

        }

        /// <summary>
        /// Equal when the file paths match exactly (ordinal, case-sensitive); List.Contains relies
        /// on this to reject duplicates.
        /// </summary>
        public bool Equals(SerializeItems other)
        {
            return videofile == other.videofile;
        }
        
    }

    [Serializable()]

    public class Part : ISerializable
    {
        /// <summary>
        /// Seconds into the source video, used as ffmpeg's -ss and -to.
        /// </summary>
        public int start = 0;
        public int end = 0;

        public Part(int start, int end)
        {
            this.start = start;
            this.end = end;
        }

        public Part(SerializationInfo info, StreamingContext ctxt)
        {
            this.start = (int)info.GetValue("start", typeof(int));
            this.end = (int)info.GetValue("end", typeof(int));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("start", start);
            info.AddValue("end", end);

        }
    }
     
}
