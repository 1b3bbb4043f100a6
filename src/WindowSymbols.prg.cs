/*
 * Holds symbols that name dialog controls, each created once when the class initializes and then
 * shared; PopupEditDlg passes _okbtn and _cancelbtn as its button identifiers.
 */
using XSharp;
#pragma warning disable 1591
static class WindowSymbols {
	/// <summary>
	/// All eleven fields keep one pattern: the symbol name is the field name in uppercase, without
	/// its leading underscore.
	/// </summary>
	internal static readonly XSharp.__Symbol _okbtn = new XSharp.__Symbol("OKBTN");
	internal static readonly XSharp.__Symbol _cancelbtn = new XSharp.__Symbol("CANCELBTN");
	internal static readonly XSharp.__Symbol _rptfilebtn = new XSharp.__Symbol("RPTFILEBTN");
	internal static readonly XSharp.__Symbol _eventsbtn = new XSharp.__Symbol("EVENTSBTN");
	internal static readonly XSharp.__Symbol _printdlgbtn = new XSharp.__Symbol("PRINTDLGBTN");
	internal static readonly XSharp.__Symbol _printersetupdlgbtn = new XSharp.__Symbol("PRINTERSETUPDLGBTN");
	internal static readonly XSharp.__Symbol _previewbtn = new XSharp.__Symbol("PREVIEWBTN");
	internal static readonly XSharp.__Symbol _printbtn = new XSharp.__Symbol("PRINTBTN");
	internal static readonly XSharp.__Symbol _exportbtn = new XSharp.__Symbol("EXPORTBTN");
	internal static readonly XSharp.__Symbol _closebtn = new XSharp.__Symbol("CLOSEBTN");
	/// <summary>
	/// Names the "WINDOWS" collation that start-up sets; shares the uppercase naming rule.
	/// </summary>
	internal static readonly XSharp.__Symbol _windows = new XSharp.__Symbol("WINDOWS");
}
