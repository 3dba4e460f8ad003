using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using BrightIdeasSoftware;

namespace SplitBlaster.VideoCreator
{
    /// <summary>
    /// The videos to split, one row each. A list is kept in the program's folder, in a file named
    /// after it.
    /// </summary>
    public class VideoList : UserControl
    {
        public List<SerializeItems> lst = new List<SerializeItems>();
        public ObjectListView objectListView1;
        private OLVColumn olvColumn1;
        private OLVColumn olvColumn2;
        private OLVColumn olvColumn3;
        private OLVColumn olvColumn4;

        public VideoList()
        {
            InitializeComponent();
            objectListView1.SetObjects(lst);
        }

        public void SaveVideos(string name)
        {
            using (FileStream stream = File.Create(ListFile(name)))
            {
                new BinaryFormatter().Serialize(stream, lst);
            }
        }

        /// <summary>
        /// Shows the list saved under this name; with none saved, the list stays as it is.
        /// </summary>
        public void LoadVideos(string name)
        {
            if (!File.Exists(ListFile(name))) return;
            using (FileStream stream = File.OpenRead(ListFile(name)))
            {
                lst = (List<SerializeItems>)new BinaryFormatter().Deserialize(stream);
            }
            objectListView1.SetObjects(lst);
        }

        private static string ListFile(string name)
        {
            return Path.Combine(Win.dir, name + ".videos");
        }

        private void InitializeComponent()
        {
            this.objectListView1 = new BrightIdeasSoftware.ObjectListView();
            this.olvColumn1 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn2 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn3 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn4 = new BrightIdeasSoftware.OLVColumn();
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).BeginInit();
            this.SuspendLayout();
            // 
            // objectListView1
            // 
            this.objectListView1.AllColumns.Add(this.olvColumn1);
            this.objectListView1.AllColumns.Add(this.olvColumn2);
            this.objectListView1.AllColumns.Add(this.olvColumn3);
            this.objectListView1.AllColumns.Add(this.olvColumn4);
            this.objectListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn1,
            this.olvColumn2,
            this.olvColumn3,
            this.olvColumn4});
            this.objectListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectListView1.FullRowSelect = true;
            this.objectListView1.HideSelection = false;
            this.objectListView1.MultiSelect = false;
            this.objectListView1.Name = "objectListView1";
            this.objectListView1.ShowGroups = false;
            this.objectListView1.TabIndex = 0;
            this.objectListView1.UseCompatibleStateImageBehavior = false;
            this.objectListView1.View = System.Windows.Forms.View.Details;
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "OnlyFile";
            this.olvColumn1.Text = "Video";
            this.olvColumn1.Width = 200;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "length";
            this.olvColumn2.Text = "Length (s)";
            this.olvColumn2.Width = 80;
            // 
            // olvColumn3
            // 
            this.olvColumn3.AspectName = "parts";
            this.olvColumn3.Text = "Parts";
            this.olvColumn3.Width = 270;
            // 
            // olvColumn4
            // 
            this.olvColumn4.AspectName = "status";
            this.olvColumn4.FillsFreeSpace = true;
            this.olvColumn4.Text = "Status";
            this.olvColumn4.Width = 120;
            // 
            // VideoList
            // 
            this.Controls.Add(this.objectListView1);
            this.Name = "VideoList";
            this.Size = new System.Drawing.Size(678, 250);
            ((System.ComponentModel.ISupportInitialize)(this.objectListView1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
