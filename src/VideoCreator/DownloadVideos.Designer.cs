using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using SplitBlaster;
using System.Text.RegularExpressions;
namespace SplitBlaster.VideoCreator
{
    public class DownloadVideos : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label kryptonLabel1;
        private System.Windows.Forms.TextBox kryptonTextBox1;
        private System.Windows.Forms.Label label1;
        private ProgressControls.ProgressIndicator progressIndicator1;
        private System.Windows.Forms.Button kryptonButton1;
        private System.Windows.Forms.Button kryptonButton2;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label status;
        private System.Windows.Forms.Label kryptonLabel2;
        private System.Windows.Forms.TextBox kryptonTextBox2;
        private System.Windows.Forms.Button kryptonButton3;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private ObjectListView objectListView1;
        private System.Windows.Forms.Button kryptonButton4;
        private OLVColumn olvColumn1;
        private OLVColumn olvColumn2;
        private bool stop = false;
        private System.Collections.Generic.List<Videos> list = new System.Collections.Generic.List<Videos>();
        private CheckBox kryptonCheckBox1;
        private Button kryptonButton5;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public DownloadVideos()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            objectListView1.SetObjects(list);
             
        }

        private void kryptonButton2_Click(object sender, EventArgs e)
        {
            if (kryptonButton2.Text == "Step 2: Download")
            {
                if (kryptonTextBox2.Text == "")
                {
                    MessageBox.Show("You need to enter a 'Download folder' first.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (!Directory.Exists(kryptonTextBox2.Text))
                {
                    MessageBox.Show("The 'Download folder' you selected does not exist. Please create it first and then start the download.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                kryptonButton2.Text = "Stop";
                stop = false;
                backgroundWorker1.RunWorkerAsync();
                progressIndicator1.Start();
            }
            else
            {
                kryptonButton2.Text = "Stopping...";
                stop = true;
                kryptonButton2.Enabled = false;
            }
        }

        private void kryptonButton1_Click(object sender, EventArgs e)
        {

            if (kryptonButton2.Text == "Step 2: Download")
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                MessageBox.Show("You first need to finish the download process.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // The controls belong to the window's thread, so they are read and written there.
            string folder = "";
            bool hd = false;
            Invoke((MethodInvoker)delegate { folder = kryptonTextBox2.Text; hd = kryptonCheckBox1.Checked; });
            // By index, as Step 1 can add links while this runs.
            for (int n = 0; n < list.Count; n++)
            {
                Videos item = list[n];
                if (stop)
                {
                    break;
                }
                if (item.status != "Downloaded")
                {
                    Invoke((MethodInvoker)delegate { status.Text = "Downloading videos"; });
                    try
                    {
                        string VideoID = Regex.Match(item.videolink, @"youtu(?:\.be|be\.com)/(?:.*v(?:/|=)|(?:.*/)?)([a-zA-Z0-9-_]+)").Groups[1].Value;
                        string outfile = folder + "\\" + VideoID + ".flv";
                        int i = 1;
                        while (File.Exists(outfile))
                        {
                            outfile = folder + "\\" + VideoID + i + ".flv";
                            i++;
                        }
                        item.outfile = outfile;
                        int index = list.IndexOf(item);
                        DownloadYouTube download = new DownloadYouTube(item.videolink,
                            outfile, hd, index,this);
                        download.Changed += new DownloadYouTube.PercentageH(download_Changed);
                        download.Start(ref stop);
                        item.outfile = download.file;
                        if (download.error == "" && !stop) list[index].status = "Downloaded";
                        else list[index].status = download.error;
                        if (stop) list[index].status = "Not downloaded";
                        objectListView1.RefreshObject(list[index]);
                        
                    }
                    catch (Exception) { }
                }
            }
        }

        void download_Changed(long percent, int index)
        {
            list[index].status = percent + "%";
            objectListView1.RefreshObject(list[index]);
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            kryptonButton2.Text = "Step 2: Download";
            kryptonButton2.Enabled = true;
            if (!stop)
            {
                MessageBox.Show("Finished downloading videos. To add the videos to Split Blaster click on 'Step 3: Add to Split Blaster'.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            stop = false;
            progressIndicator1.Stop();
            status.Text = "Finished downloading videos";
        }

        private void DownloadVideos_FormClosing(object sender, FormClosingEventArgs e)
        {
            stop = true;
        }

        private void kryptonLabel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void kryptonButton3_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                kryptonTextBox2.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void kryptonButton4_Click(object sender, EventArgs e)
        {
            if (kryptonTextBox1.Text.Trim() == "")
            {
                MessageBox.Show("You need to enter the links first.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            kryptonTextBox1.Text = kryptonTextBox1.Text.Replace("\r\n", "\n");
            string[] links = kryptonTextBox1.Text.Split('\n');
            for (int i = 0; i < links.Length && !stop; i++)
            {
                string s = links[i];
                if (s.Trim() == "") continue;
                s = s.Replace("https", "http");
                if (!s.Contains("http://")) s = "http://" + s;
                list.Add(new Videos(s));
                objectListView1.AddObject(list[list.Count - 1]);
            }
            kryptonTextBox1.Text = "";
        }

        private void kryptonButtonadd_Click(object sender, EventArgs e)
        {
            if (kryptonButton2.Text != "Step 2: Download")
            {
                kryptonButton1_Click(sender, e);
                return;
            }
            int exist = list.Count(x => x.outfile != "" && File.Exists(x.outfile));
            if (exist == 0)
            {
                MessageBox.Show("You first need to add videos to the list and then download them. After that you can add them to Split blaster.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                foreach (Videos item in list)
                {
                    if (File.Exists(item.outfile) && item.outfile != "")
                    {
                        EditVideo editvid = new EditVideo(0);
                        int length = editvid.GetLength(item.outfile);
                        if (length != -1)
                        {
                            SerializeItems si = new SerializeItems(item.outfile, length);
                            si.has_audio = editvid.has_audio;
                            if (!Win.wn.vid.lst.Contains(si))
                            {
                                Win.wn.vid.lst.Add(si);
                                Win.wn.vid.objectListView1.AddObject(si);
                            }
                            else
                            {
                                MessageBox.Show("The video file " + item.outfile + " was not added because it's already in your list.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                        else
                        {
                            MessageBox.Show(editvid.error, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
                Win.wn.vid.SaveVideos("Default");
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void kryptonButton5_Click(object sender, EventArgs e)
        {
            kryptonTextBox1.Text = "";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.kryptonLabel1 = new System.Windows.Forms.Label();
            this.kryptonTextBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.kryptonButton1 = new System.Windows.Forms.Button();
            this.kryptonButton2 = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.status = new System.Windows.Forms.Label();
            this.kryptonLabel2 = new System.Windows.Forms.Label();
            this.kryptonTextBox2 = new System.Windows.Forms.TextBox();
            this.kryptonButton3 = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.objectListView1 = new BrightIdeasSoftware.ObjectListView();
            this.olvColumn1 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn2 = new BrightIdeasSoftware.OLVColumn();
            this.kryptonButton4 = new System.Windows.Forms.Button();
            this.progressIndicator1 = new ProgressControls.ProgressIndicator();
            this.kryptonCheckBox1 = new System.Windows.Forms.CheckBox();
            this.kryptonButton5 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).BeginInit();
            this.SuspendLayout();
            // 
            // kryptonLabel1
            // 
            this.kryptonLabel1.Location = new System.Drawing.Point(12, 38);
            this.kryptonLabel1.Name = "kryptonLabel1";
            this.kryptonLabel1.Size = new System.Drawing.Size(89, 20);
            this.kryptonLabel1.TabIndex = 5;
            this.kryptonLabel1.Text = "YouTube links:";
            this.kryptonLabel1.Paint += new System.Windows.Forms.PaintEventHandler(this.kryptonLabel1_Paint);
            // 
            // kryptonTextBox1
            // 
            this.kryptonTextBox1.Location = new System.Drawing.Point(12, 64);
            this.kryptonTextBox1.Multiline = true;
            this.kryptonTextBox1.Name = "kryptonTextBox1";
            this.kryptonTextBox1.Size = new System.Drawing.Size(678, 131);
            this.kryptonTextBox1.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DarkRed;
            this.label1.Location = new System.Drawing.Point(12, 198);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(507, 15);
            this.label1.TabIndex = 7;
            this.label1.Text = "*You need to enter 1 link/line. The link should look like: http://youtube.com/wat" +
                "ch?v=VIDEOID";
            // 
            // kryptonButton1
            // 
            this.kryptonButton1.Location = new System.Drawing.Point(525, 468);
            this.kryptonButton1.Name = "kryptonButton1";
            this.kryptonButton1.Size = new System.Drawing.Size(165, 25);
            this.kryptonButton1.TabIndex = 9;
            this.kryptonButton1.Text = "Step 3: Add to Split Blaster";
            this.kryptonButton1.Click += new System.EventHandler(this.kryptonButtonadd_Click);
            // 
            // kryptonButton2
            // 
            this.kryptonButton2.Location = new System.Drawing.Point(376, 468);
            this.kryptonButton2.Name = "kryptonButton2";
            this.kryptonButton2.Size = new System.Drawing.Size(143, 25);
            this.kryptonButton2.TabIndex = 9;
            this.kryptonButton2.Text = "Step 2: Download";
            this.kryptonButton2.Click += new System.EventHandler(this.kryptonButton2_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // status
            // 
            this.status.Location = new System.Drawing.Point(67, 501);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(10, 20);
            this.status.Text = "     ";
            // 
            // kryptonLabel2
            // 
            this.kryptonLabel2.Location = new System.Drawing.Point(12, 12);
            this.kryptonLabel2.Name = "kryptonLabel2";
            this.kryptonLabel2.Size = new System.Drawing.Size(104, 20);
            this.kryptonLabel2.TabIndex = 5;
            this.kryptonLabel2.Text = "Download folder:";
            // 
            // kryptonTextBox2
            // 
            this.kryptonTextBox2.Location = new System.Drawing.Point(122, 12);
            this.kryptonTextBox2.Name = "kryptonTextBox2";
            this.kryptonTextBox2.Size = new System.Drawing.Size(454, 20);
            this.kryptonTextBox2.TabIndex = 11;
            // 
            // kryptonButton3
            // 
            this.kryptonButton3.Location = new System.Drawing.Point(582, 9);
            this.kryptonButton3.Name = "kryptonButton3";
            this.kryptonButton3.Size = new System.Drawing.Size(108, 25);
            this.kryptonButton3.TabIndex = 12;
            this.kryptonButton3.Text = "Browse";
            this.kryptonButton3.Click += new System.EventHandler(this.kryptonButton3_Click);
            // 
            // objectListView1
            // 
            this.objectListView1.AllColumns.Add(this.olvColumn1);
            this.objectListView1.AllColumns.Add(this.olvColumn2);
            this.objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn1,
            this.olvColumn2});
            this.objectListView1.FullRowSelect = true;
            this.objectListView1.Location = new System.Drawing.Point(12, 216);
            this.objectListView1.Name = "objectListView1";
            this.objectListView1.ShowGroups = false;
            this.objectListView1.Size = new System.Drawing.Size(678, 246);
            this.objectListView1.TabIndex = 13;
            this.objectListView1.UseCompatibleStateImageBehavior = false;
            this.objectListView1.View = System.Windows.Forms.View.Details;
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "videolink";
            this.olvColumn1.Text = "Video link";
            this.olvColumn1.Width = 345;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "status";
            this.olvColumn2.FillsFreeSpace = true;
            this.olvColumn2.Text = "Status";
            // 
            // kryptonButton4
            // 
            this.kryptonButton4.Location = new System.Drawing.Point(122, 36);
            this.kryptonButton4.Name = "kryptonButton4";
            this.kryptonButton4.Size = new System.Drawing.Size(183, 25);
            this.kryptonButton4.TabIndex = 12;
            this.kryptonButton4.Text = "Step 1: Add to download list";
            this.kryptonButton4.Click += new System.EventHandler(this.kryptonButton4_Click);
            // 
            // progressIndicator1
            // 
            this.progressIndicator1.Location = new System.Drawing.Point(12, 486);
            this.progressIndicator1.Name = "progressIndicator1";
            this.progressIndicator1.Percentage = 0F;
            this.progressIndicator1.Size = new System.Drawing.Size(49, 49);
            this.progressIndicator1.TabIndex = 8;
            this.progressIndicator1.Text = "progressIndicator1";
            // 
            // kryptonCheckBox1
            // 
            this.kryptonCheckBox1.Checked = true;
            this.kryptonCheckBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.kryptonCheckBox1.Location = new System.Drawing.Point(12, 468);
            this.kryptonCheckBox1.Name = "kryptonCheckBox1";
            this.kryptonCheckBox1.Size = new System.Drawing.Size(152, 20);
            this.kryptonCheckBox1.TabIndex = 14;
            this.kryptonCheckBox1.Text = "Download videos in HD";
            // 
            // kryptonButton5
            // 
            this.kryptonButton5.Location = new System.Drawing.Point(311, 36);
            this.kryptonButton5.Name = "kryptonButton5";
            this.kryptonButton5.Size = new System.Drawing.Size(109, 25);
            this.kryptonButton5.TabIndex = 12;
            this.kryptonButton5.Text = "Clear Textbox";
            this.kryptonButton5.Click += new System.EventHandler(this.kryptonButton5_Click);
            // 
            // DownloadVideos
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(702, 540);
            this.Controls.Add(this.kryptonCheckBox1);
            this.Controls.Add(this.objectListView1);
            this.Controls.Add(this.kryptonButton5);
            this.Controls.Add(this.kryptonButton4);
            this.Controls.Add(this.kryptonButton3);
            this.Controls.Add(this.kryptonTextBox2);
            this.Controls.Add(this.status);
            this.Controls.Add(this.kryptonButton2);
            this.Controls.Add(this.kryptonButton1);
            this.Controls.Add(this.progressIndicator1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.kryptonTextBox1);
            this.Controls.Add(this.kryptonLabel2);
            this.Controls.Add(this.kryptonLabel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownloadVideos";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Download videos";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DownloadVideos_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
