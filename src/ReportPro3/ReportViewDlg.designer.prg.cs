/*
 * Declares the dialog's controls and the shared report field, and the constructor builds the
 * controls at fixed positions. PositionControls later moves them to fit the window.
 */
using XSharp;
using Classmate;
namespace ReportPro3
{
	public partial class ReportViewDlg : cDialog
	{
		protected cTextControl oDCRptFileText; 
		protected cSingleLineEdit oDCRptFileEdit; 
		protected cSpeedButton oCCRptFileBtn; 
		protected cCheckBox oDCEventsBtn; 
		protected cTreeView oDCTreeView; 
		protected cGrid oDCGrid; 
		protected cPushButton oCCPrintDlgBtn; 
		protected cPushButton oCCPrinterSetupDlgBtn; 
		protected cPushButton oCCPreviewBtn; 
		protected cPushButton oCCPrintBtn; 
		protected cPushButton oCCExportBtn; 
		protected cPushButton oCCCloseBtn; 
		protected cVerticalSplitBar oSplitBar; 
		/// <summary>
		/// Null until RptFileBtn loads a valid report. OnClose, RptFileBtn and
		/// OnTreeViewSelectionChange check it for null.
		/// </summary>
		protected rpReport oReport; 

		public ReportViewDlg(params __Usual[] aArgs) : base(null)
		{
			this.Caption = "Report View";
			this.oDCRptFileText = new cTextControl(this, null, 7, 11, 70, 20, "Report File:");
			this.oDCRptFileEdit = new cSingleLineEdit(this, null, 80, 8, 440, 21);
			// Read-only, because its text comes only from the loaded report and drives
			// EnableControls.
			this.oDCRptFileEdit.ReadOnly = true;
			this.oCCRptFileBtn = new cSpeedButton(this, WindowSymbols._rptfilebtn, 525, 7, 25, 23, "...");
			this.oDCEventsBtn = new cCheckBox(this, WindowSymbols._eventsbtn, 80, 34, 120, 20, "Show Events");
			this.oDCTreeView = new cTreeView(this, null, 7, 60, 200, 320);
			this.oDCGrid = new cGrid(this, null, 213, 60, 337, 320);
			this.oCCPrintDlgBtn = new cPushButton(this, WindowSymbols._printdlgbtn, 7, 395, 85, 25, "Print Dialog");
			this.oCCPrinterSetupDlgBtn = new cPushButton(this, WindowSymbols._printersetupdlgbtn, 92, 395, 85, 25, "Printer Setup");
			this.oCCPreviewBtn = new cPushButton(this, WindowSymbols._previewbtn, 193, 395, 85, 25, "Preview");
			this.oCCPrintBtn = new cPushButton(this, WindowSymbols._printbtn, 278, 395, 85, 25, "Print");
			this.oCCExportBtn = new cPushButton(this, WindowSymbols._exportbtn, 363, 395, 85, 25, "Export");
			this.oCCCloseBtn = new cPushButton(this, WindowSymbols._closebtn, 465, 395, 85, 25, "Close");
			// Must come last, because PostInit adds columns to the grid and calls EnableControls
			// on the controls created above.
			this.PostInit(null, __Usual._NIL);
		}
	}
}
