// Stand-in for the Classmate GUI library, which can't be had here: only the classes and members
// that the report viewer calls, written for this project over Windows Forms, which does the work.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using XSharp;
#pragma warning disable 1591
namespace VO
{
	public struct _winPOINT
	{
		public int x;
		public int y;
	}

	/// <summary>
	/// The window's size limits; only the minimum tracking size is used.
	/// </summary>
	public struct _winMINMAXINFO
	{
		public _winPOINT ptMinTrackSize;
	}
}

namespace Classmate_Gui
{
	public static class Functions
	{
		/// <summary>
		/// Creates the application class of that name, derived from cApp, and calls its own
		/// Start() by reflection.
		/// </summary>
		public static void CmStart(string cClass)
		{
			Type oType = (from oAssembly in AppDomain.CurrentDomain.GetAssemblies()
				where oAssembly.GetReferencedAssemblies().Any(o => o.FullName == typeof(Classmate.cApp).Assembly.FullName)
				from o in oAssembly.GetTypes()
				where typeof(Classmate.cApp).IsAssignableFrom(o) && string.Equals(o.Name, cClass, StringComparison.OrdinalIgnoreCase)
				select o).First();
			oType.GetMethod("Start", Type.EmptyTypes).Invoke(Activator.CreateInstance(oType), null);
		}
	}
}

namespace Classmate
{
	public class cApp
	{
	}

	/// <summary>
	/// A window over a Form. Its handlers are raised from the form's own events: OnGetMinMaxInfo
	/// and a first OnSize when it is shown, OnSize on each resize after that, OnClose when it is
	/// asked to close (0 keeps it open).
	/// </summary>
	public class cWindow
	{
		internal readonly Form oForm = new Form();
		readonly cWindow oOwner;
		bool lShown;

		public cWindow(cWindow oOwner)
		{
			this.oOwner = oOwner;
			this.oForm.Tag = this;
			this.oForm.StartPosition = FormStartPosition.CenterScreen;
			this.oForm.Load += (s, e) => { this.GetMinMaxInfo(); this.lShown = true; this.OnSize(new cSizeEvent()); };
			this.oForm.Resize += (s, e) => { if (this.lShown) this.OnSize(new cSizeEvent()); };
			this.oForm.FormClosing += (s, e) => e.Cancel = this.OnClose(new cEvent()) == 0;
		}

		public string Caption
		{
			get { return this.oForm.Text; }
			set { this.oForm.Text = value; }
		}

		public cBoundingBox CanvasArea => new cBoundingBox(this.oForm.ClientRectangle);

		public int Result { get; private set; }

		public void EndDialog(int nResult)
		{
			this.Result = nResult;
			this.oForm.Close();
		}

		/// <summary>
		/// Fits the window around its controls and shows it modally: Show returns when it has
		/// closed, and its form is released then, since it can't be shown again.
		/// </summary>
		public void Show(int nMode)
		{
			List<Control> aControls = this.oForm.Controls.Cast<Control>().ToList();
			this.oForm.ClientSize = new Size(aControls.Max(o => o.Right) + 7, aControls.Max(o => o.Bottom) + 7);
			this.oForm.ShowDialog(this.oOwner?.oForm);
			this.oForm.Dispose();
		}

		public void UpdateWindow() => this.oForm.Update();

		public virtual cWindow PostInit(cWindow oParent, __Usual uExtra) => this;

		public virtual int OnClose(cEvent oEvent) => 1;
		public virtual int OnGetMinMaxInfo(cEvent oEvent) => 1;
		public virtual int OnSize(cSizeEvent oEvent) => 1;
		public virtual int OnSplitBarChange(cSplitBarChangeEvent oEvent) => 1;
		public virtual int OnTreeViewSelectionChange(cTreeViewSelectionChangeEvent oEvent) => 1;
		public virtual int OnListViewItemChange(cListViewItemChangeEvent oEvent) => 1;
		public virtual int OnListViewItemSelect(cListViewItemSelectEvent oEvent) => 1;
		public virtual int OnListViewKeyDown(cListViewKeyEvent oEvent) => 1;
		public virtual void OnReportStart(object oReport) { }
		public virtual void OnReportEnd(object oReport) { }

		unsafe void GetMinMaxInfo()
		{
			VO._winMINMAXINFO oInfo = default(VO._winMINMAXINFO);
			this.OnGetMinMaxInfo(new cEvent { lParam = &oInfo });
			this.oForm.MinimumSize = new Size(oInfo.ptMinTrackSize.x, oInfo.ptMinTrackSize.y);
		}

		/// <summary>
		/// A click on a named control calls the method of the same name, case-insensitively; with
		/// no such method nothing happens.
		/// </summary>
		internal void Dispatch(string cName)
		{
			this.GetType().GetMethod(cName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, null, Type.EmptyTypes, null)?.Invoke(this, null);
		}
	}

	public class cDialog : cWindow
	{
		public cDialog(cWindow oOwner) : base(oOwner)
		{
		}
	}

	public class cEvent
	{
		public unsafe VO._winMINMAXINFO* lParam;
	}

	public class cSizeEvent : cEvent
	{
	}

	public class cSplitBarChangeEvent : cEvent
	{
		public bool IsChanging { get; internal set; }
	}

	public class cTreeViewSelectionChangeEvent : cEvent
	{
		public bool IsChanging { get; internal set; }
		public cTreeViewItem NewItem { get; internal set; }
	}

	public class cListViewItemChangeEvent : cEvent
	{
		public cListViewItem Item { get; internal set; }
		public bool EditBeginning { get; internal set; }
		public bool EditEnding { get; internal set; }
		public bool EditCanceled { get; internal set; }
	}

	public class cListViewItemSelectEvent : cEvent
	{
	}

	public class cListViewKeyEvent : cEvent
	{
		public int KeyCode { get; internal set; }
	}

	/// <summary>
	/// A rectangle in the canvas's coordinates, origin top left.
	/// </summary>
	public class cBoundingBox
	{
		public int Left, Top, Right, Bottom;

		internal cBoundingBox(Rectangle oRect)
		{
			this.Left = oRect.Left;
			this.Top = oRect.Top;
			this.Right = oRect.Right;
			this.Bottom = oRect.Bottom;
		}

		public int Width => this.Right - this.Left;
		public int Height => this.Bottom - this.Top;

		public void Offset(int nX, int nY)
		{
			this.Left += nX;
			this.Right += nX;
			this.Top += nY;
			this.Bottom += nY;
		}
	}

	/// <summary>
	/// A control over a Windows Forms one, placed on its owner's canvas. A control with a name
	/// symbol (the buttons and the check box) calls its owner's method of that name when clicked.
	/// </summary>
	public class cControl
	{
		internal readonly Control oControl;

		internal cControl(cWindow oOwner, __Symbol oName, Control oControl, int nLeft, int nTop, int nWidth, int nHeight, string cCaption)
		{
			this.oControl = oControl;
			oControl.Bounds = new Rectangle(nLeft, nTop, nWidth, nHeight);
			oControl.Text = cCaption;
			if (oName != null)
			{
				oControl.Name = (string)oName;
				oControl.Click += (s, e) => oOwner.Dispatch(oControl.Name);
			}
			oOwner?.oForm.Controls.Add(oControl);
		}

		public bool Enabled
		{
			get { return this.oControl.Enabled; }
			set { this.oControl.Enabled = value; }
		}

		public string Caption
		{
			get { return this.oControl.Text; }
			set { this.oControl.Text = value; }
		}

		public string TextValue
		{
			get { return this.oControl.Text; }
			set { this.oControl.Text = value; }
		}

		public cBoundingBox WindowArea
		{
			get { return new cBoundingBox(this.oControl.Bounds); }
			set { this.oControl.Bounds = Rectangle.FromLTRB(value.Left, value.Top, value.Right, value.Bottom); }
		}

		public void Hide() => this.oControl.Hide();
	}

	public class cTextControl : cControl
	{
		public cTextControl(cWindow oOwner, __Symbol oName, int nLeft, int nTop, int nWidth, int nHeight, string cCaption) : base(oOwner, oName, new Label(), nLeft, nTop, nWidth, nHeight, cCaption)
		{
		}
	}

	public class cPushButton : cControl
	{
		public cPushButton(cWindow oOwner, __Symbol oName, int nLeft, int nTop, int nWidth, int nHeight, string cCaption) : base(oOwner, oName, new Button(), nLeft, nTop, nWidth, nHeight, cCaption)
		{
		}
	}

	public class cSpeedButton : cControl
	{
		public cSpeedButton(cWindow oOwner, __Symbol oName, int nLeft, int nTop, int nWidth, int nHeight, string cCaption) : base(oOwner, oName, new Button { FlatStyle = FlatStyle.Flat }, nLeft, nTop, nWidth, nHeight, cCaption)
		{
		}
	}

	public class cCheckBox : cControl
	{
		public cCheckBox(cWindow oOwner, __Symbol oName, int nLeft, int nTop, int nWidth, int nHeight, string cCaption) : base(oOwner, oName, new CheckBox(), nLeft, nTop, nWidth, nHeight, cCaption)
		{
		}

		public bool Checked => ((CheckBox)this.oControl).Checked;
	}

	/// <summary>
	/// The text edits share the read-only switch.
	/// </summary>
	public class cEdit : cControl
	{
		internal cEdit(cWindow oOwner, __Symbol oName, TextBox oEdit, int nLeft, int nTop, int nWidth, int nHeight) : base(oOwner, oName, oEdit, nLeft, nTop, nWidth, nHeight, "")
		{
		}

		public bool ReadOnly
		{
			get { return ((TextBox)this.oControl).ReadOnly; }
			set { ((TextBox)this.oControl).ReadOnly = value; }
		}
	}

	public class cSingleLineEdit : cEdit
	{
		public cSingleLineEdit(cWindow oOwner, __Symbol oName, int nLeft, int nTop, int nWidth, int nHeight) : base(oOwner, oName, new TextBox(), nLeft, nTop, nWidth, nHeight)
		{
		}
	}

	public class cMultiLineEdit : cEdit
	{
		public cMultiLineEdit(cWindow oOwner, __Symbol oName, int nLeft, int nTop, int nWidth, int nHeight) : base(oOwner, oName, new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical }, nLeft, nTop, nWidth, nHeight)
		{
		}
	}

	/// <summary>
	/// A thin bar that the mouse drags sideways: OnSplitBarChange is raised with IsChanging true
	/// while it moves, and false when it is let go.
	/// </summary>
	public class cVerticalSplitBar : cControl
	{
		int nDragX = -1;

		public cVerticalSplitBar(cWindow oOwner, int nID) : base(oOwner, null, new Control { Cursor = Cursors.VSplit }, 0, 0, 3, 0, "")
		{
			this.oControl.MouseDown += (s, e) => this.nDragX = e.X;
			this.oControl.MouseMove += (s, e) =>
			{
				if (this.nDragX >= 0)
				{
					this.oControl.Left += e.X - this.nDragX;
					oOwner.OnSplitBarChange(new cSplitBarChangeEvent { IsChanging = true });
				}
			};
			this.oControl.MouseUp += (s, e) =>
			{
				this.nDragX = -1;
				oOwner.OnSplitBarChange(new cSplitBarChangeEvent());
			};
		}
	}

	public class cTreeViewItem
	{
		internal readonly TreeNode oNode = new TreeNode();
		public __Usual VALUE;

		public cTreeViewItem()
		{
			this.oNode.Tag = this;
		}

		public string TextValue
		{
			get { return this.oNode.Text; }
			set { this.oNode.Text = value; }
		}
	}

	/// <summary>
	/// A tree whose selection raises OnTreeViewSelectionChange twice: IsChanging before it moves,
	/// then with the new item.
	/// </summary>
	public class cTreeView : cControl
	{
		readonly TreeView oTree;

		public cTreeView(cWindow oOwner, __Symbol oName, int nLeft, int nTop, int nWidth, int nHeight) : base(oOwner, oName, new TreeView { HideSelection = false }, nLeft, nTop, nWidth, nHeight, "")
		{
			this.oTree = (TreeView)this.oControl;
			this.oTree.BeforeSelect += (s, e) => oOwner.OnTreeViewSelectionChange(new cTreeViewSelectionChangeEvent { IsChanging = true, NewItem = (cTreeViewItem)e.Node?.Tag });
			this.oTree.AfterSelect += (s, e) => oOwner.OnTreeViewSelectionChange(new cTreeViewSelectionChangeEvent { NewItem = (cTreeViewItem)e.Node?.Tag });
		}

		public void AddItem(cTreeViewItem oParent, cTreeViewItem oItem) => (oParent == null ? this.oTree.Nodes : oParent.oNode.Nodes).Add(oItem.oNode);

		public void DeleteAll() => this.oTree.Nodes.Clear();

		public cTreeViewItem GetSelectedItem() => (cTreeViewItem)this.oTree.SelectedNode?.Tag;

		public cTreeViewItem GetFirstChildItem(cTreeViewItem oItem)
		{
			TreeNodeCollection aNodes = oItem == null ? this.oTree.Nodes : oItem.oNode.Nodes;
			return aNodes.Count == 0 ? null : (cTreeViewItem)aNodes[0].Tag;
		}

		public void SelectItem(cTreeViewItem oItem, uint nFlags) => this.oTree.SelectedNode = oItem.oNode;
	}

	public class cListViewColumn
	{
		public string Caption;
		public int Width;
	}

	public class cListViewItem
	{
		public __Array aText;
		public __Usual VALUE;
	}

	public class cRange
	{
		internal readonly int nMin, nMax;

		public cRange(__Usual uMin, __Usual uMax)
		{
			this.nMin = (int)uMin;
			this.nMax = (int)uMax;
		}
	}

	/// <summary>
	/// The grid's text edit. A picture of nines lets in that many digits and nothing else.
	/// </summary>
	public class cGridEdit : cEdit
	{
		string cPicture = "";

		internal cGridEdit() : base(null, null, new TextBox(), 0, 0, 0, 0)
		{
			this.oControl.TextChanged += (s, e) =>
			{
				string cText = this.Filter(this.oControl.Text);
				if (cText != this.oControl.Text)
				{
					this.oControl.Text = cText;
				}
			};
		}

		public string Picture
		{
			get { return this.cPicture; }
			set { this.cPicture = value; }
		}

		public __Usual Value
		{
			set { this.TextValue = XSharp.RT.Functions.AsString(value); }
		}

		public double NumericValue => XSharp.RT.Functions.Val(this.TextValue);

		/// <summary>
		/// Only WM_KEYDOWN (256) is handled: the key is typed in as the keyboard would, replacing
		/// the selection; backspace deletes.
		/// </summary>
		public void PostMessage(uint nMessage, int nKey, int nParam)
		{
			TextBox oEdit = (TextBox)this.oControl;
			string cKey;
			if (nMessage != 256)
			{
				return;
			}
			if (nKey == 8)
			{
				if (oEdit.SelectionLength == 0 && oEdit.SelectionStart > 0)
				{
					oEdit.Select(oEdit.SelectionStart - 1, 1);
				}
				oEdit.SelectedText = "";
				return;
			}
			cKey = ((char)(nKey >= 96 && nKey <= 105 ? nKey - 48 : nKey)).ToString();
			cKey = (Control.ModifierKeys & Keys.Shift) != 0 ? cKey : cKey.ToLowerInvariant();
			if (this.Filter(cKey) == cKey)
			{
				oEdit.SelectedText = cKey;
			}
		}

		string Filter(string cText)
		{
			if (this.cPicture == "" || this.cPicture.Trim('9') != "")
			{
				return cText;
			}
			return new string(cText.Where(char.IsDigit).Take(this.cPicture.Length).ToArray());
		}
	}

	public class cVerticalSpinner : cControl
	{
		internal cVerticalSpinner() : base(null, null, new NumericUpDown(), 0, 0, 0, 0, "")
		{
		}

		NumericUpDown oSpinner => (NumericUpDown)this.oControl;

		public cRange Range
		{
			set
			{
				this.oSpinner.Minimum = value.nMin;
				this.oSpinner.Maximum = value.nMax;
			}
		}

		public int Position
		{
			get { return (int)this.oSpinner.Value; }
			set { this.oSpinner.Value = Math.Max(this.oSpinner.Minimum, Math.Min(this.oSpinner.Maximum, value)); }
		}
	}

	/// <summary>
	/// A grid over a DataGridView that does its own editing. Rows and columns count from 0; the
	/// current cell is RowNo, ColumnNo. Each column's edit option says how a double-click or Enter
	/// edits it: 2 toggles and 3 pops up (both only raise EditBeginning, the owner does the rest),
	/// 4 shows the spinner; with 0 only EditCell starts the text edit. Every edit raises
	/// OnListViewItemChange with EditBeginning first; the text edit and the spinner raise it again
	/// with EditEnding when Enter or leaving them ends them, EditCanceled too when Escape does.
	/// </summary>
	public class cGrid : cControl
	{
		readonly DataGridView oView;
		readonly cWindow oOwner;
		readonly List<int> aEditOptions = new List<int>();
		cControl oEditor;
		int nEditRow, nEditColumn;

		public cGrid(cWindow oOwner, __Symbol oName, int nLeft, int nTop, int nWidth, int nHeight) : base(oOwner, oName, new GridView(), nLeft, nTop, nWidth, nHeight, "")
		{
			this.oOwner = oOwner;
			this.oView = (DataGridView)this.oControl;
			((GridView)this.oView).oGrid = this;
			this.oView.ReadOnly = true;
			this.oView.AllowUserToAddRows = false;
			this.oView.AllowUserToDeleteRows = false;
			this.oView.RowHeadersVisible = false;
			this.oView.MultiSelect = false;
			this.Edit = new cGridEdit();
			this.ExtEditControl = new cVerticalSpinner();
			foreach (cControl oEditor in new cControl[] { this.Edit, this.ExtEditControl })
			{
				oEditor.oControl.Visible = false;
				oEditor.oControl.Leave += (s, e) => this.EditEnd(false);
				this.oView.Controls.Add(oEditor.oControl);
			}
			this.oView.CurrentCellChanged += (s, e) => oOwner.OnListViewItemSelect(new cListViewItemSelectEvent());
			this.oView.CellDoubleClick += (s, e) => this.BeginExtEdit();
		}

		public cGridEdit Edit { get; }
		public cVerticalSpinner ExtEditControl { get; }
		public int RowNo => this.oView.CurrentCell?.RowIndex ?? -1;
		public int ColumnNo => this.oView.CurrentCell?.ColumnIndex ?? -1;

		public void AddColumn(cListViewColumn oColumn)
		{
			this.oView.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = oColumn.Caption, Width = oColumn.Width * 8, SortMode = DataGridViewColumnSortMode.NotSortable });
			this.aEditOptions.Add(0);
		}

		public void AddItem(cListViewItem oItem)
		{
			DataGridViewRow oRow = new DataGridViewRow { Tag = oItem };
			oRow.CreateCells(this.oView, oItem.aText.aItems.Select(u => (object)XSharp.RT.Functions.AsString(u)).ToArray());
			this.oView.Rows.Add(oRow);
		}

		public void DeleteAllItems() => this.oView.Rows.Clear();

		public __Usual GetItemValue(uint nRow) => this.Item(nRow).VALUE;

		public void SetCellText(uint nRow, int nColumn, string cText)
		{
			this.oView[nColumn, (int)nRow].Value = cText;
			this.Item(nRow).aText[nColumn] = cText;
		}

		public void SetColumnExtEditOption(int nColumn, int nOption) => this.aEditOptions[nColumn] = nOption;

		public void EditCell() => this.BeginEdit(this.Edit);

		/// <summary>
		/// Ends an edit in progress: it goes into the cell unless lCancel.
		/// </summary>
		public void EditEnd(bool lCancel)
		{
			cControl oEditor = this.oEditor;
			if (oEditor == null)
			{
				return;
			}
			this.oEditor = null;
			oEditor.oControl.Visible = false;
			if (!lCancel)
			{
				this.SetCellText((uint)this.nEditRow, this.nEditColumn, oEditor == this.Edit ? this.Edit.TextValue : XSharp.RT.Functions.AsString(this.ExtEditControl.Position));
			}
			this.oOwner.OnListViewItemChange(new cListViewItemChangeEvent { Item = this.Item((uint)this.nEditRow), EditEnding = true, EditCanceled = lCancel });
			this.oView.Focus();
		}

		cListViewItem Item(uint nRow) => (cListViewItem)this.oView.Rows[(int)nRow].Tag;

		void BeginExtEdit()
		{
			int nOption = this.ColumnNo < 0 ? 0 : this.aEditOptions[this.ColumnNo];
			if (nOption == 2 || nOption == 3)
			{
				this.BeginEdit(null);
			}
			else if (nOption == 4)
			{
				this.BeginEdit(this.ExtEditControl);
			}
		}

		void BeginEdit(cControl oEditor)
		{
			string cText;
			this.EditEnd(false);
			if (this.ColumnNo < 0)
			{
				return;
			}
			this.nEditRow = this.RowNo;
			this.nEditColumn = this.ColumnNo;
			cText = (string)this.oView.CurrentCell.Value;
			this.Edit.Picture = "";
			this.Edit.TextValue = cText;
			this.oOwner.OnListViewItemChange(new cListViewItemChangeEvent { Item = this.Item((uint)this.nEditRow), EditBeginning = true });
			if (oEditor != null)
			{
				if (oEditor == this.ExtEditControl)
				{
					this.ExtEditControl.Position = (int)XSharp.RT.Functions.Val(cText);
				}
				oEditor.oControl.Bounds = this.oView.GetCellDisplayRectangle(this.nEditColumn, this.nEditRow, false);
				oEditor.oControl.Visible = true;
				oEditor.oControl.Focus();
				if (oEditor == this.Edit)
				{
					((TextBox)this.Edit.oControl).SelectAll();
				}
				this.oEditor = oEditor;
			}
		}

		/// <summary>
		/// Hands the grid's keys to its owner as OnListViewKeyDown; Enter then starts the current
		/// column's edit instead of moving down. Enter and Escape in an editor reach the grid as
		/// dialog keys and end the edit.
		/// </summary>
		class GridView : DataGridView
		{
			internal cGrid oGrid;

			protected override bool ProcessDialogKey(Keys keyData)
			{
				if (this.oGrid.oEditor == null || (keyData != Keys.Enter && keyData != Keys.Escape))
				{
					return base.ProcessDialogKey(keyData);
				}
				this.oGrid.EditEnd(keyData == Keys.Escape);
				return true;
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				this.oGrid.oOwner.OnListViewKeyDown(new cListViewKeyEvent { KeyCode = (int)e.KeyCode });
				if (e.KeyCode == Keys.Enter)
				{
					this.oGrid.BeginExtEdit();
					return;
				}
				base.OnKeyDown(e);
			}
		}
	}

	/// <summary>
	/// A message box.
	/// </summary>
	public class cTextBox
	{
		readonly cWindow oOwner;
		readonly string cCaption, cText;
		protected MessageBoxIcon nIcon = MessageBoxIcon.Information;

		public cTextBox(cWindow oOwner, string cCaption, string cText)
		{
			this.oOwner = oOwner;
			this.cCaption = cCaption;
			this.cText = cText;
		}

		public void Show() => MessageBox.Show(this.oOwner.oForm, this.cText, this.cCaption, MessageBoxButtons.OK, this.nIcon);
	}

	public class cErrorBox : cTextBox
	{
		public cErrorBox(cWindow oOwner, string cCaption, string cText) : base(oOwner, cCaption, cText)
		{
			this.nIcon = MessageBoxIcon.Error;
		}
	}

	public class cOpenFileDialog
	{
		readonly cWindow oOwner;
		public string Caption;
		public __Array Filters;

		public cOpenFileDialog(cWindow oOwner)
		{
			this.oOwner = oOwner;
		}

		public string File { get; private set; }

		/// <summary>
		/// Shows the dialog modally; true when a file was chosen. Filters hold {name, pattern}
		/// pairs.
		/// </summary>
		public bool Show(int nMode)
		{
			using (OpenFileDialog oDialog = new OpenFileDialog())
			{
				oDialog.Title = this.Caption;
				oDialog.Filter = string.Join("|", this.Filters.aItems.Select(u => (string)((__Array)u)[0] + "|" + (string)((__Array)u)[1]));
				if (oDialog.ShowDialog(this.oOwner.oForm) != DialogResult.OK)
				{
					return false;
				}
				this.File = oDialog.FileName;
				return true;
			}
		}
	}
}
