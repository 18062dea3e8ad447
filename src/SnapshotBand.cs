using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using tGBandObj.Mapping;
using tGBandObj.OwnUI;
using tGBandObj.Properties;

namespace tGBandObj
{
	/// <summary>
	/// The toolbar band that the file browser hosts. It reads the backup service's snapshot list and
	/// steps through it with two arrows: left to older snapshots, right to newer ones and from the
	/// newest back to the present, mounting each snapshot and sending the file browser to it.
	/// </summary>
	public class SnapshotBand : UserControl
	{
		private IntPtr iptr_MscPrg32; // the address band's msctls_progress32 window
		private IntPtr iptr_Toolbar; // its breadcrumb ToolbarWindow32
		// One { id, backupTarget, machine } a snapshot, oldest first.
		private List<string[]> snapshots = new List<string[]>();
		// The mounted snapshot's index, or -1 for the present.
		private int mounted = -1;
		internal Button LeftArrow;
		internal Button RightArrow;
		
		public SnapshotBand(IntPtr mscPrg32, IntPtr toolbar)
		{
			iptr_MscPrg32 = mscPrg32;
			iptr_Toolbar = toolbar;
			ReadSnapshots();
			LeftArrow = Arrow(Resources.arrow_L_n, Resources.arrow_L_o, Resources.arrow_L_d, DockStyle.Left, Older);
			RightArrow = Arrow(Resources.arrow_R_n, Resources.arrow_R_o, Resources.arrow_R_d, DockStyle.Right, Newer);
			ResizeRedraw = true;
		}
		
		// The list is UTF-16 text ending in a NUL, one "id TAB backupTarget TAB machine" a line, CR LF
		// between lines. No mapping (the service is not running) means no snapshots.
		private void ReadSnapshots()
		{
			IntPtr handle = FileMappingNative.OpenFileMapping(FileMapAccess.FileMapRead, false, "Sr2FileMapping");
			if (handle == IntPtr.Zero)
				return;
			IntPtr view = FileMappingNative.MapViewOfFile(handle, FileMapAccess.FileMapRead, 0, 0, 0);
			if (view != IntPtr.Zero)
			{
				foreach (string line in Marshal.PtrToStringUni(view).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
					snapshots.Add(line.Split('\t'));
				FileMappingNative.UnmapViewOfFile(view);
			}
			FileMappingNative.CloseHandle(handle);
		}
		
		private Button Arrow(Image normal, Image over, Image down, DockStyle dock, EventHandler click)
		{
			Button arrow = new Button();
			arrow.Image = normal;
			arrow.Dock = dock;
			arrow.Width = normal.Width + 8;
			arrow.FlatStyle = FlatStyle.Flat;
			arrow.FlatAppearance.BorderSize = 0;
			arrow.MouseEnter += delegate { arrow.Image = over; };
			arrow.MouseLeave += delegate { arrow.Image = normal; };
			arrow.MouseDown += delegate { arrow.Image = down; };
			arrow.MouseUp += delegate(object sender, MouseEventArgs e) { arrow.Image = arrow.ClientRectangle.Contains(e.Location) ? over : normal; };
			arrow.Click += click;
			Controls.Add(arrow);
			return arrow;
		}
		
		// Left: from the present to the newest snapshot, then to each older one.
		private void Older(object sender, EventArgs e)
		{
			int next = mounted < 0 ? snapshots.Count - 1 : mounted - 1;
			if (next >= 0)
				MountSnapshot(next);
		}
		
		// Right: to each newer snapshot, and from the newest back to the present.
		private void Newer(object sender, EventArgs e)
		{
			if (mounted < 0)
				return;
			if (mounted < snapshots.Count - 1)
			{
				MountSnapshot(mounted + 1);
				return;
			}
			string[] snapshot = snapshots[mounted];
			new SetExplrDir(iptr_MscPrg32, iptr_Toolbar, snapshot[1]).SetDir();
			new MountSS(snapshot[0], snapshot[1], snapshot[2]).UnMount();
			mounted = -1;
			Invalidate();
		}
		
		private void MountSnapshot(int index)
		{
			string[] old = mounted < 0 ? new string[3] : snapshots[mounted];
			string[] snapshot = snapshots[index];
			new MountSS(iptr_MscPrg32, iptr_Toolbar, old[0], old[1], snapshot[2], snapshot[0], snapshot[1]).Mount();
			mounted = index;
			Invalidate();
		}
		
		// The track between the arrows and, while a snapshot is mounted, a pointer over its place.
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			RectangleF track = new RectangleF(LeftArrow.Right + 4, Height / 2 - 4, RightArrow.Left - LeftArrow.Right - 8, 8);
			DrawMACStyleHelper.DrawAquaPillSingleLayer(e.Graphics, track, Color.Silver, Orientation.Horizontal);
			if (mounted >= 0)
			{
				float x = track.Left + track.Width * (mounted + 0.5f) / snapshots.Count;
				DrawMACStyleHelper.DrawAquaPill(e.Graphics, new RectangleF(x - 6, 2, 12, Height - 4), Color.SteelBlue, Orientation.Vertical);
			}
		}
	}
}
