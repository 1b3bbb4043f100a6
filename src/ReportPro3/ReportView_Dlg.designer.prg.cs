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
		/// The report that is currently open, or null when none is loaded. Handlers that use it
		/// directly assume one is loaded, which EnableControls enforces.
		/// </summary>
		protected rpReport oReport; 
	}
}
