// Stand-in for the ObjectListView library (BrightIdeasSoftware), which no package registry serves
// here: a ListView that shows one row per object, each column the value of its AspectName field
// or property. Only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
        public bool FillsFreeSpace { get; set; }
    }

    public class ObjectListView : ListView, ISupportInitialize
    {
        private readonly List<OLVColumn> allColumns = new List<OLVColumn>();

        public List<OLVColumn> AllColumns { get { return allColumns; } }

        public object SelectedObject
        {
            get { return SelectedItems.Count > 0 ? SelectedItems[0].Tag : null; }
        }

        public void SetObjects(IEnumerable objects)
        {
            Items.Clear();
            foreach (object o in objects) AddObject(o);
        }

        public void AddObject(object o)
        {
            ListViewItem row = new ListViewItem { Tag = o };
            Items.Add(row);
            Fill(row);
        }

        /// <summary>Shows the object's current values; may be called from any thread.</summary>
        public void RefreshObject(object o)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object>(RefreshObject), o);
                return;
            }
            foreach (ListViewItem row in Items)
                if (ReferenceEquals(row.Tag, o)) Fill(row);
        }

        private void Fill(ListViewItem row)
        {
            row.SubItems.Clear();
            for (int i = 0; i < Columns.Count; i++)
            {
                string text = Aspect(row.Tag, ((OLVColumn)Columns[i]).AspectName);
                if (i == 0) row.Text = text;
                else row.SubItems.Add(text);
            }
        }

        private static string Aspect(object o, string name)
        {
            object value = null;
            var field = o.GetType().GetField(name);
            if (field != null) value = field.GetValue(o);
            else
            {
                var property = o.GetType().GetProperty(name);
                if (property != null) value = property.GetValue(o, null);
            }
            return value == null ? "" : value.ToString();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            FillFreeSpace();
        }

        /// <summary>Widens the FillsFreeSpace columns over the width the others leave.</summary>
        private void FillFreeSpace()
        {
            int free = ClientSize.Width;
            foreach (OLVColumn column in Columns)
                if (!column.FillsFreeSpace) free -= column.Width;
            foreach (OLVColumn column in Columns)
                if (column.FillsFreeSpace) column.Width = Math.Max(free, 60);
        }

        public void BeginInit() { }

        public void EndInit()
        {
            FillFreeSpace();
        }
    }
}
