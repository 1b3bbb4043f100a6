// Each test runs the program as a user does: Main opens the Report View window, and the steps act
// on it one at a time, posted from a timer that still ticks inside modal windows (../shared/NOTES.md).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ReportPro3;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ViewTests
{
	/// <summary>
	/// The sample report is looked up next to the test assembly, so the tests do not depend on the
	/// working directory.
	/// </summary>
	static readonly string cSample = Path.Combine(Path.GetDirectoryName(typeof(ViewTests).Assembly.Location), "sample.RPT");
	/// <summary>
	/// Close is the usual last step. It presses the close button, and that has to end the program
	/// so that Run's thread can finish.
	/// </summary>
	static readonly Action Close = () => Click("CLOSEBTN");
	/// <summary>
	/// oMain is set again on every timer tick to the open form whose Tag is a ReportViewDlg. It is
	/// static because the steps are parameterless lambdas that search its controls.
	/// </summary>
	static Form oMain;
	static Exception oError;

	/// <summary>
	/// The handler is added once in the static constructor, so repeated runs do not stack handlers.
	/// An exception reported through Application.ThreadException becomes the run's error only if
	/// none is recorded yet.
	/// </summary>
	static ViewTests()
	{
		Application.ThreadException += (s, e) => oError = oError ?? e.Exception;
	}

	/// <summary>
	/// Runs the program; with lOpen the sample report is opened first through the "..." button.
	/// </summary>
	static void Run(bool lOpen, params Action[] aSteps)
	{
		// The program runs on its own single-threaded apartment thread, as Windows Forms and its
		// common dialogs need. Join blocks until the program's Main returns.
		Thread oThread = new Thread(() => RunOn(lOpen, aSteps));
		oThread.SetApartmentState(ApartmentState.STA);
		oThread.Start();
		oThread.Join();
		// The first recorded error is rethrown on the test thread as the inner exception, so xUnit
		// reports the root cause.
		if (oError != null)
		{
			throw new Exception("A step failed", oError);
		}
	}

	static void RunOn(bool lOpen, Action[] aSteps)
	{
		// With lOpen, two steps go ahead of the test's own. For example, Run(true, A, Close)
		// queues a click on the file button, the answer to the open dialog, then A, then Close.
		Queue<Action> aQueue = new Queue<Action>(lOpen ? new Action[] { () => Click("RPTFILEBTN"), () => Choose(cSample, "Open") }.Concat(aSteps) : aSteps);
		// If a step hangs or a window never appears, the next tick after this 60-second deadline
		// fails the run with a timeout.
		DateTime dEnd = DateTime.Now.AddSeconds(60);
		// lPosted blocks a second post only until the posted step starts running, not until it
		// ends.
		bool lPosted = false;
		// Fail records the first error, drops the remaining steps and closes every open form,
		// newest first. Closing them lets modal dialogs go before their owners, so Main can
		// return.
		Action<Exception> Fail = oException =>
		{
			oError = oError ?? oException;
			aQueue.Clear();
			Application.OpenForms.Cast<Form>().Reverse().ToList().ForEach(o => o.Close());
		};
		// oError is static and shared by every test, so it is reset for each run. The assembly
		// attribute keeps runs from overlapping.
		oError = null;
		using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 50 })
		{
			// A tick posts the next step rather than running it, so that the timer still ticks
			// while a step waits in a modal window.
			oTimer.Tick += (s, e) =>
			{
				// No step is posted until the Report View window exists. Steps queued before Main
				// shows it simply wait.
				oMain = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Tag is ReportViewDlg);
				if (DateTime.Now > dEnd)
				{
					Fail(new TimeoutException());
				}
				else if (oMain != null && !lPosted && aQueue.Count > 0)
				{
					Action oStep = aQueue.Dequeue();
					lPosted = true;
					oMain.BeginInvoke((Action)(() =>
					{
						// The flag is cleared before the step runs, not after it. A step that
						// opens a modal window does not return until that window closes, and the
						// next tick must still be able to post the step that answers the window.
						lPosted = false;
						try
						{
							oStep();
						}
						catch (Exception oException)
						{
							// Without Fail closing the forms, a failed step would leave the
							// program running until the timeout.
							Fail(oException);
						}
					}));
				}
			};
			oTimer.Start();
			// Main is invoked on this thread with no arguments, and the timer keeps ticking inside
			// its message loop. The call returns when the loop ends.
			typeof(ReportViewDlg).Assembly.EntryPoint.Invoke(null, null);
		}
		// Steps still queued mean the program closed before reaching them. This counts as a
		// failure unless an earlier error is already recorded.
		if (aQueue.Count > 0)
		{
			oError = oError ?? new Exception("The program ended before its steps");
		}
	}

	/// <summary>
	/// Walks every descendant depth first, each parent before its children, without the starting
	/// control itself.
	/// </summary>
	static IEnumerable<Control> All(Control oParent) => oParent.Controls.Cast<Control>().SelectMany(o => new[] { o }.Concat(All(o)));
	/// <summary>
	/// Single throws when the name matches no control or several controls, which fails the step.
	/// </summary>
	static Control Named(string cName) => All(oMain).Single(o => o.Name == cName);
	static Form Window(string cCaption) => Application.OpenForms.Cast<Form>().Single(o => o.Text == cCaption);
	static void Click(string cName) => ((Button)Named(cName)).PerformClick();
	/// <summary>
	/// Calls a non-public instance method such as OnKeyDown directly to feed the control an input
	/// event. The overload is chosen by the argument's runtime type, so a Keys value selects
	/// ProcessDialogKey(Keys).
	/// </summary>
	static void Raise(Control oControl, string cMethod, object oArg) => oControl.GetType().GetMethod(cMethod, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { oArg.GetType() }, null).Invoke(oControl, new[] { oArg });
	static TreeView Tree => All(oMain).OfType<TreeView>().Single();
	static DataGridView Grid => All(oMain).OfType<DataGridView>().Single();
	/// <summary>
	/// The grid hosts this editing control only while a cell is being edited. Single fails
	/// otherwise.
	/// </summary>
	static TextBox GridEdit => Grid.Controls.OfType<TextBox>().Single();
	static NumericUpDown Spinner => Grid.Controls.OfType<NumericUpDown>().Single();
	/// <summary>
	/// AssertEnabled expects these buttons to be off with no report open and on once a report is
	/// open.
	/// </summary>
	static string[] Buttons = { "PRINTDLGBTN", "PRINTERSETUPDLGBTN", "PREVIEWBTN", "PRINTBTN", "EXPORTBTN" };

	/// <summary>
	/// Answers the open-file dialog: the path, then the button whose text holds cButton.
	/// </summary>
	static void Choose(string cFile, string cButton)
	{
		Form oDialog = Window("Open Report");
		// The path goes into the last direct ComboBox whose type is exactly ComboBox. Derived
		// combo types are skipped.
		oDialog.Controls.OfType<ComboBox>().Last(o => o.GetType() == typeof(ComboBox)).Text = cFile;
		// Contains is used, so "Open" also matches a caption such as "&Open".
		oDialog.Controls.OfType<Button>().First(o => o.Text.Contains(cButton)).PerformClick();
	}

	/// <summary>
	/// Follows the path from the root nodes down. Each level must match exactly one node by text,
	/// and selecting the final node makes the grid show its attributes.
	/// </summary>
	static void Select(params string[] aPath)
	{
		TreeNodeCollection aNodes = Tree.Nodes;
		TreeNode oNode = null;
		foreach (string cText in aPath)
		{
			oNode = aNodes.Cast<TreeNode>().Single(o => o.Text == cText);
			aNodes = oNode.Nodes;
		}
		Tree.SelectedNode = oNode;
	}

	/// <summary>
	/// Answers a dialog with one text field: types cText into it and presses cButton.
	/// </summary>
	static void Answer(string cCaption, string cText, string cButton)
	{
		Form oDialog = Window(cCaption);
		All(oDialog).OfType<TextBox>().Single().Text = cText;
		All(oDialog).OfType<Button>().Single(o => o.Text == cButton).PerformClick();
	}

	/// <summary>
	/// Rows are matched by the caption in the first column. The value is read from the second
	/// column.
	/// </summary>
	static DataGridViewRow Row(string cCaption) => Grid.Rows.Cast<DataGridViewRow>().Single(o => (string)o.Cells[0].Value == cCaption);
	static string Cell(string cCaption) => (string)Row(cCaption).Cells[1].Value;

	/// <summary>
	/// Makes the row's value cell current and presses a key on the grid.
	/// </summary>
	static void Press(string cCaption, Keys nKey)
	{
		// The current cell is set first so the grid's key handler acts on this row's value cell.
		Grid.CurrentCell = Row(cCaption).Cells[1];
		Raise(Grid, "OnKeyDown", new KeyEventArgs(nKey));
	}

	static void AssertEnabled(bool lEnabled)
	{
		// The close button is left out because it stays enabled even with no report open.
		Assert.All(Buttons.Select(Named).Concat(new Control[] { Tree, Grid }), o => Assert.Equal(lEnabled, o.Enabled));
	}

	[Fact]
	public void StartOpensTheWindowWithNoReport()
	{
		Run(false, () =>
		{
			Assert.Equal("Report View", oMain.Text);
			// The first read-only text box shows the open report's path, which is empty at start.
			Assert.Equal("", All(oMain).OfType<TextBox>().First(o => o.ReadOnly).Text);
			AssertEnabled(false);
			Assert.True(Named("CLOSEBTN").Enabled);
		}, Close);
	}

	[Fact]
	public void CloseBoxEndsTheProgram()
	{
		// Closing the main window directly has to end Main, or Run never returns.
		Run(true, () => oMain.Close());
	}

	[Fact]
	public void ResizeAndSplitBarLayOutTheControls()
	{
		Run(false, () =>
		{
			// The split bar is found as the only control that shows the vertical split cursor.
			Control oClose = Named("CLOSEBTN"), oBar = All(oMain).Single(o => o.Cursor == Cursors.VSplit);
			int nTreeWidth;
			oMain.ClientSize = new Size(700, 500);
			Assert.Equal(new[] { 690, 693, 693 }, new[] { oClose.Right, Named("RPTFILEBTN").Right, Grid.Right });
			// The tree ends 15 pixels above the close button's top. The buttons sit 10 pixels
			// below the tree, so the close button's bottom is 5 pixels above the client area's
			// bottom edge.
			Assert.Equal(new[] { 500 - oClose.Height - 15, Tree.Bottom + 10, Tree.Bottom + 10 }, new[] { Tree.Bottom, oClose.Top, Named("PREVIEWBTN").Top });
			Assert.Equal(new[] { Tree.Right + 2, oBar.Right + 1 }, new[] { oBar.Left, Grid.Left });
			nTreeWidth = Tree.Width;
			// The bar is dragged 40 pixels right: down at x 1, moved to x 41 with the left button
			// held, then released. The tree should widen by 40 while the grid's right edge stays
			// at 693.
			Raise(oBar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 5, 0));
			Raise(oBar, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 41, 5, 0));
			Raise(oBar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 5, 0));
			Assert.Equal(new[] { nTreeWidth + 40, oBar.Left - 2, oBar.Right + 2, 693 }, new[] { Tree.Width, Tree.Right, Grid.Left, Grid.Right });
			Assert.Equal(new Size(450, 300), oMain.MinimumSize);
		}, Close);
	}

	[Fact]
	public void OpenShowsTheReportOrLeavesNone()
	{
		// GetTempFileName creates an empty file, which is used as the file that is not a report.
		string cNotReport = Path.GetTempFileName();
		Run(false,
			() => Click("RPTFILEBTN"),
			() => Choose(cSample, "Cancel"),
			() => AssertEnabled(false),
			() => Click("RPTFILEBTN"),
			() => Choose(cNotReport, "Open"),
			() => Window("Cannot Open Report!").Close(),
			() => AssertEnabled(false),
			() => Click("RPTFILEBTN"),
			() => Choose(cSample, "Open"),
			() =>
			{
				Assert.Equal(cSample, All(oMain).OfType<TextBox>().First(o => o.ReadOnly).Text);
				// After a successful open the tree has these three roots, and the Report root is
				// selected.
				Assert.Equal(new[] { "Report", "Printer", "Sections" }, Tree.Nodes.Cast<TreeNode>().Select(o => o.Text));
				Assert.Equal("Report", Tree.SelectedNode.Text);
				Assert.Equal("Customer Orders", Cell("Title"));
				AssertEnabled(true);
			}, Close);
	}

	[Fact]
	public void BrowseShowsEachNodesAttributes()
	{
		Run(true, () =>
		{
			Select("Printer");
			Assert.Equal(new[] { "Office Printer", "1" }, new[] { Cell("Printer"), Cell("Preview Zoom Mode") });
			Select("Sections", "Section 1");
			Assert.Equal(new[] { "1440", "CUSTOMER->ACTIVE", "12240" }, new[] { Cell("Left Margin (TWIPS)"), Cell("Filter"), Cell("Paper Width (TWIPS)") });
			Select("Sections", "Section 1", "Tables", "CUSTOMER");
			Assert.Equal("CUSTOMER.DBF", Cell("DBF File"));
			Select("Sections", "Section 1", "Tables", "CUSTOMER", "ORDERS");
			Assert.Equal("ORDERS.TOTAL > 0", Cell("Where (filter portion)"));
			Select("Sections", "Section 1", "Tables", "CUSTOMER", "ORDERS", "SQL Tables", "PRODUCTS");
			Assert.Equal("PRODUCTS", Cell("Table"));
			Select("Sections", "Section 1", "Tables", "CUSTOMER", "ITEMS");
			Assert.Equal("ITEMS", Cell("Table"));
			Select("Sections", "Section 2", "Tables", "STAFF");
			Assert.Equal("hr.env", Cell("Environment File"));
			Select("Sections", "Section 1", "Variables", "COUNT");
			Assert.Equal(new[] { "Report", "COUNT + 1" }, new[] { Cell("Reset At"), Cell("Update Expression") });
			Select("Sections", "Section 1", "Tables", "CUSTOMER", "ORDERS", "SQL Tables");
			// A node without attributes leaves the grid with no rows.
			Assert.Equal(0, Grid.Rows.Count);
		}, Close);
	}

	[Fact]
	public void TextEditTypesInAndEscapeCancels()
	{
		Run(true, () =>
		{
			Select("Printer");
			// Pressing a letter on a text cell starts editing with that letter already typed, so N
			// plus "ew Title" gives "new Title".
			Press("Print Job Title", Keys.N);
			GridEdit.AppendText("ew Title");
			Raise(GridEdit, "ProcessDialogKey", Keys.Enter);
			Press("Export File Name", Keys.X);
			// Escape discards the edit, so Export File Name keeps orders.txt.
			Raise(GridEdit, "ProcessDialogKey", Keys.Escape);
			Select("Sections", "Section 1");
			Press("Left Margin (TWIPS)", Keys.A);
			// On this numeric cell the key opens the editor with the current value, 1440, rather
			// than the letter.
			Assert.Equal("1440", GridEdit.Text);
			// After Enter the stored value is expected to be 2500.
			GridEdit.Text = "2x5001";
			Raise(GridEdit, "ProcessDialogKey", Keys.Enter);
			Select("Printer");
			// The values are read again after moving to another node and back. This shows they
			// were saved in the report and not only in the grid.
			Assert.Equal(new[] { "new Title", "orders.txt" }, new[] { Cell("Print Job Title"), Cell("Export File Name") });
			Select("Sections", "Section 1");
			Assert.Equal("2500", Cell("Left Margin (TWIPS)"));
		}, Close);
	}

	[Fact]
	public void ToggleFlipsYesAndNo()
	{
		Run(true, () =>
		{
			Select("Printer");
			// Enter on a Y/N cell flips the value without opening an editor.
			Press("Modal Preview", Keys.Enter);
			Assert.Equal("N", Cell("Modal Preview"));
			Select("Report");
			Select("Printer");
			Assert.Equal("N", Cell("Modal Preview"));
			Press("Modal Preview", Keys.Enter);
			Assert.Equal("Y", Cell("Modal Preview"));
		}, Close);
	}

	[Fact]
	public void ExpressionBuilderEditsAFilter()
	{
		Run(true, () =>
		{
			Select("Sections", "Section 1");
			// Enter opens a modal "Filter" dialog and does not return until it closes. The timer
			// posts the next step, which answers the dialog while it is still open.
			Press("Filter", Keys.Enter);
		}, () => Answer("Filter", "CUSTOMER->BALANCE > 0", "OK"), () =>
		{
			Assert.Equal("CUSTOMER->BALANCE > 0", Cell("Filter"));
			Select("Printer");
			Select("Sections", "Section 1");
			Assert.Equal("CUSTOMER->BALANCE > 0", Cell("Filter"));
		}, Close);
	}

	[Fact]
	public void PopupEditorSavesOnOkOnly()
	{
		Run(true,
			() => Select("Sections", "Section 1", "Tables", "CUSTOMER", "ORDERS"),
			() => Press("Where (filter portion)", Keys.Enter),
			() => Answer("Edit - Where (filter portion)", "ORDERS.TOTAL > 100", "OK"),
			() => Press("Where (filter portion)", Keys.Enter),
			() => Answer("Edit - Where (filter portion)", "dropped", "Cancel"),
			() =>
			{
				Assert.Equal("ORDERS.TOTAL > 100", Cell("Where (filter portion)"));
				Select("Report");
				Select("Sections", "Section 1", "Tables", "CUSTOMER", "ORDERS");
				Assert.Equal("ORDERS.TOTAL > 100", Cell("Where (filter portion)"));
				Select("Report");
				// On the Description row the popup only shows the text: OK is hidden and Cancel
				// reads "Close".
				Press("Description", Keys.Enter);
			},
			() =>
			{
				Form oDialog = Window("Description");
				Assert.Equal("Orders by customer, with a total per customer.", All(oDialog).OfType<TextBox>().Single().Text);
				Assert.False(All(oDialog).Single(o => o.Name == "OKBTN").Visible);
				Assert.Equal("Close", All(oDialog).Single(o => o.Name == "CANCELBTN").Text);
				((Button)All(oDialog).Single(o => o.Name == "CANCELBTN")).PerformClick();
			}, Close);
	}

	[Fact]
	public void SpinnerStaysInItsRange()
	{
		Run(true, () =>
		{
			Select("Printer");
			Press("Preview Zoom Mode", Keys.Enter);
			// The spinner's range is 0 to 2, and it starts at the cell's current value of 1.
			Assert.Equal(new[] { 0m, 2m, 1m }, new[] { Spinner.Minimum, Spinner.Maximum, Spinner.Value });
			Spinner.UpButton();
			Spinner.UpButton();
			Raise(Spinner, "ProcessDialogKey", Keys.Enter);
			Assert.Equal("2", Cell("Preview Zoom Mode"));
			Select("Report");
			Select("Printer");
			Assert.Equal("2", Cell("Preview Zoom Mode"));
		}, Close);
	}

	[Fact]
	public void PrinterDialogsChooseThePrinter()
	{
		// The print dialog's text field names the printer. Cancel on Printer Setup keeps the
		// printer chosen before.
		Run(true,
			() => Select("Printer"),
			() => Click("PRINTDLGBTN"),
			() => Answer("Print", "Laser Print", "OK"),
			() => Assert.Equal("Laser Print", Cell("Printer")),
			() => Click("PRINTERSETUPDLGBTN"),
			() => Answer("Printer Setup", "Laser Printer Setup", "Cancel"),
			() => Assert.Equal("Laser Print", Cell("Printer")),
			() => Click("PRINTERSETUPDLGBTN"),
			() => Answer("Printer Setup", "Laser Printer Setup", "OK"),
			() => Assert.Equal("Laser Printer Setup", Cell("Printer")),
			Close);
	}

	[Fact]
	public void PreviewPrintAndExportRunTheReport()
	{
		StringWriter oOutput = new StringWriter();
		TextWriter oConsole = Console.Out;
		// Console output is captured to check what each button writes. It is restored in the
		// finally block even when Run throws.
		Console.SetOut(oOutput);
		try
		{
			Run(true, () => Click("PREVIEWBTN"), () => Click("PRINTBTN"), () => Click("EXPORTBTN"), Close);
		}
		finally
		{
			Console.SetOut(oConsole);
		}
		// The captured output is split into lines, and empty lines are dropped.
		Assert.Equal(new[] { "Preview: Customer Orders", "Print: Customer Orders on Office Printer", "Export: Customer Orders to orders.txt" }, oOutput.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void ShowEventsShowsTheReportEvents()
	{
		List<string> aMessages = new List<string>();
		Action Dismiss = () =>
		{
			Form oBox = Window("Event Triggered!");
			// The box's message is read from its private msgbox_text field.
			aMessages.Add((string)oBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oBox));
			oBox.Close();
		};
		Action NoBox = () => Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), o => o.Text == "Event Triggered!");
		Run(true,
			() => Click("PREVIEWBTN"),
			NoBox,
			() => ((CheckBox)Named("EVENTSBTN")).Checked = true,
			() => Click("PRINTBTN"),
			Dismiss,
			Dismiss,
			NoBox,
			Close);
		// Preview, run before the check box is ticked, shows no box. Print, run after, shows the
		// start message and then the end message.
		Assert.Equal(new[] { "The OnReportStart() event was fired.", "The OnReportEnd() event was fired.\r\n\r\nThe report successfully completed." }, aMessages);
	}
}
