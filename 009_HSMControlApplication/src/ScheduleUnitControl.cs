/*
 * Edits the schedule units of one job. A binding source is bound to the job's ScheduleUnit
 * collection, and that list is mirrored as a tree: each unit sits under the unit its ScheduleUnit2
 * points to, or under a root node titled with the job name. Init must run first, because it sets
 * the job, the query manager and the data sources that the handlers read. New units take their
 * calendar and type from the current selections. Tree nodes find their unit again by its hash code
 * string, and drag-and-drop changes a unit's parent, after which the tree is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QueryManagerCacheAndNotification;

namespace HSMControlApplication
{
  public partial class ScheduleUnitControl : System.Windows.Forms.UserControl
  {
    private Job job;

    public ScheduleUnitControl()
    {
      InitializeComponent();
      // Supplying the new object here lets it be created with its calendar and type already set
      // and attached to the job.
      scheduleUnitBindingSource.AddingNew += scheduleUnitBindingSource_AddingNew;
    }

    private void scheduleUnitBindingSource_AddingNew(object sender, AddingNewEventArgs e)
    {
      try
      {
        var tt = new ScheduleUnit();
        // If no calendar or type is current, the cast gives null and reading its id throws, and
        // the catch passes that on.
        tt.ScheduleUnitCalendarId =
          ((ScheduleUnitCalendar) scheduleUnitCalendarBindingSource1.Current).ScheduleUnitCalendarId;
        tt.ScheduleUnitTypeId = ((ScheduleUnitType) scheduleUnitTypeBindingSource.Current).ScheduleUnitTypeId;

        // The job's collection is the binding source's own list, so the unit joins the job before
        // the binding source receives it through NewObject.
        job.ScheduleUnit.Add(tt);

        e.NewObject = tt;
      }
      catch (Exception)
      {
        throw;
      }
    }

    private QueryManager _queryManager;

    public void Init(Job job, QueryManager queryManager)
    {
      _queryManager = queryManager;
      this.job = job;
      scheduleUnitCalendarBindingSource1.DataSource = _queryManager.GetIQueryable<ScheduleUnitCalendar>();
      scheduleUnitTypeBindingSource.DataSource = _queryManager.GetIQueryable<ScheduleUnitType>();

      // Edits through the binding source change the job's collection directly.
      scheduleUnitBindingSource.DataSource = job.ScheduleUnit;

      jobIdTextBox.DataBindings.Add("Text", job, "JobName");

      // Any list change, such as adding, removing or editing a unit, rebuilds the whole tree.
      scheduleUnitBindingSource.ListChanged += scheduleUnitBindingSource_ListChanged;

      initTree();
    }

    private void initTree()
    {
      treeView1.Nodes.Clear();
      // Units with no ScheduleUnit2 are top-level and hang directly under the job node.
      var firsts = ((IEnumerable<ScheduleUnit>) scheduleUnitBindingSource.DataSource)
        .Where(o => o.ScheduleUnit2 == null)
        .ToArray();

      var tn = new TreeNode(job.JobName);

      treeView1.Nodes.Add(tn);

      foreach (var temp in firsts)
      {
        initTree(tn, temp);
      }

      treeView1.ExpandAll();
    }

    private void scheduleUnitBindingSource_ListChanged(object sender, ListChangedEventArgs e)
    {
      initTree();
    }

    private void initTree(TreeNode tn, ScheduleUnit temp)
    {
      var v = new TreeNode();
      tn.Nodes.Add(v);

      v.Text = "Child Node";
      // The node's Name is the unit's hash code as a string; the selection, drag and drop handlers
      // compare against it to find the unit.
      v.Name = temp.GetHashCode().ToString();
      // Single throws unless exactly one type, and likewise exactly one calendar, matches the
      // unit's id.
      v.Nodes.Add("ScheduleUnitType = " + ((IEnumerable<ScheduleUnitType>) scheduleUnitTypeBindingSource.DataSource)
                    .Single(o => o.ScheduleUnitTypeId == temp.ScheduleUnitTypeId).ScheduleUnitTypeName);
      v.Nodes.Add("ScheduleUnitCalendar = " + ((IEnumerable<ScheduleUnitCalendar>) scheduleUnitCalendarBindingSource1.DataSource)
                    .Single(o => o.ScheduleUnitCalendarId == temp.ScheduleUnitCalendarId).CalendarName);
      v.Nodes.Add("ScheduleUnitStart = " + temp.ScheduleUnitStart);
      v.Nodes.Add("ScheduleUnitEnd = " + temp.ScheduleUnitEnd);

      // Children are found by scanning the whole list for units whose ScheduleUnit2 is this one,
      // then added by recursion.
      var temps = ((IEnumerable<ScheduleUnit>) scheduleUnitBindingSource.DataSource)
        .Where(o => o.ScheduleUnit2 == temp)
        .ToArray();

      foreach (var temp2 in temps)
      {
        initTree(v, temp2);
      }
    }

    private void kryptonButton1_Click(object sender, EventArgs e)
    {
      // AddNew raises AddingNew, which builds and attaches the unit.
      scheduleUnitBindingSource.AddNew();
      initTree();
    }

    private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
    {
      switch (e.Action)
      {
        case TreeViewAction.ByMouse:
          // Only unit nodes move the binding position; clicks on the root or on detail lines are
          // ignored.
          if (e.Node.Text == "Child Node")
          {
            scheduleUnitBindingSource.Position = scheduleUnitBindingSource.IndexOf(
              ((IEnumerable<ScheduleUnit>) scheduleUnitBindingSource.DataSource)
              .FirstOrDefault(o => o.GetHashCode().ToString() == e.Node.Name));
          }
          break;
      }
    }

    private class MyTreeNode : TreeNode
    {
      public ScheduleUnit scheduleUnit;

      public MyTreeNode(ScheduleUnit scheduleUnit)
      {
        this.scheduleUnit = scheduleUnit;
      }
    }

    private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
    {
      if ((((TreeNode) e.Item).Text == "Child Node"))
      {
        // A node named "0" (hash code zero) cannot be dragged; any other unit starts a drag
        // carrying its Name string.
        if (((TreeNode) e.Item).Name != "0")
        {
          //Set the drag node and initiate the DragDrop
          treeView1.DoDragDrop(((TreeNode) e.Item).Name, DragDropEffects.All);
          return;
        }
        MessageBox.Show("Cannot be dragged before save");
      }
    }

    private void treeView1_DragDrop(object sender, DragEventArgs e)
    {
      // Drop coordinates are in screen space and must be converted before looking up the node.
      var pt = treeView1.PointToClient(new Point(e.X, e.Y));
      TreeNode tn = treeView1.GetNodeAt(pt);

      if (tn.Text == "Child Node")
      {
        if (tn.Name != "0")
        {
          var parent = ((IEnumerable<ScheduleUnit>) scheduleUnitBindingSource.DataSource)
            .FirstOrDefault(o => o.GetHashCode().ToString() == tn.Name);

          var dragFound = ((IEnumerable<ScheduleUnit>) scheduleUnitBindingSource.DataSource)
            .FirstOrDefault(o => o.GetHashCode().ToString() == e.Data.GetData(DataFormats.StringFormat).ToString());

          // Walks up from the target through its ancestors. If the dragged unit is found, the drop
          // would create a cycle, so it is refused. Example: A is the parent of B; dropping A onto
          // B checks B, then A, finds A, and returns.
          for (var p = parent; p != null; p = p.ScheduleUnit2)
          {
            if (p == dragFound)
            {
              return;
            }
          }

          dragFound.ScheduleUnit2 = parent;

          initTree();
        }
      }
      else if (tn.Text == job.JobName)
      {
        // Dropping on the job node clears the parent, making the unit top-level.
        var dragFound = ((IEnumerable<ScheduleUnit>) scheduleUnitBindingSource.DataSource)
          .FirstOrDefault(o => o.GetHashCode().ToString() == e.Data.GetData(DataFormats.StringFormat).ToString());

        dragFound.ScheduleUnit2 = null;

        initTree();
      }
    }

    private void treeView1_DragEnter(object sender, DragEventArgs e)
    {
    }

    private void treeView1_DragOver(object sender, DragEventArgs e)
    {
      // Allows a drop only over a unit node or the job node.
      var pt = treeView1.PointToClient(new Point(e.X, e.Y));
      TreeNode tn = treeView1.GetNodeAt(pt);

      if (tn != null)
      {
        if (tn.Text == "Child Node")
        {
          e.Effect = DragDropEffects.All;
        }
        else if (tn.Text == job.JobName)
        {
          e.Effect = DragDropEffects.All;
        }
        else
        {
          e.Effect = DragDropEffects.None;
        }
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    private void kryptonButton2_Click(object sender, EventArgs e)
    {
      // Deletes the current unit through the query manager, then redraws the tree.
      _queryManager.Delete((EntityObject) scheduleUnitBindingSource.Current);

      initTree();
    }
  }
}
