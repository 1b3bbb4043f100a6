// Stand-in for the report engine, which can't be had here (a printer and a renderer): it reads the
// plain text report format that the README describes, keeps the attributes in memory, and prints,
// previews and exports by writing one line to standard output. Only the members that the report
// viewer calls, written for this project.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Classmate;
#pragma warning disable 1591
namespace ReportPro3_Designer
{
	public static class Functions
	{
		public static void ReportProInit()
		{
		}

		public static void ReportProUnInit()
		{
		}
	}
}

namespace ReportPro3
{
	public class rpReport
	{
		readonly cWindow oOwner;
		/// <summary>
		/// Values by header and attribute number, e.g. "Table 1 CUSTOMER|1011".
		/// </summary>
		readonly Dictionary<string, string> aAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Each section's variable names in file order, for look-ups by 1-based index.
		/// </summary>
		readonly Dictionary<uint, List<string>> aVariables = new Dictionary<uint, List<string>>();

		public rpReport(cWindow oOwner)
		{
			this.oOwner = oOwner;
		}

		public bool IsValid { get; private set; }
		public bool SuccessfulCompletion { get; private set; }

		/// <summary>
		/// Reads the report. Besides the file's own attributes, the file's structure gives 10002
		/// (its path), 10004 (the number of sections), 12012 (a section's number of variables) and
		/// 13002 (a variable's name). A file without a [Report] header, or with a header it can't
		/// read, is not valid.
		/// </summary>
		public void LoadReport(string cFile)
		{
			string cHeader = null;
			int nSections = 0;
			string[] aWords;
			if (!File.Exists(cFile))
			{
				return;
			}
			try
			{
				foreach (string cLine in File.ReadLines(cFile).Select(c => c.Trim()).Where(c => c != "" && !c.StartsWith("#")))
				{
					if (cLine.StartsWith("[") && cLine.EndsWith("]"))
					{
						aWords = cLine.Substring(1, cLine.Length - 2).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
						cHeader = string.Join(" ", aWords);
						if (cHeader == "Report")
						{
							this.IsValid = true;
						}
						else if (aWords[0] == "Section")
						{
							nSections++;
						}
						else if (aWords[0] == "Variable")
						{
							this.Variables(uint.Parse(aWords[1])).Add(aWords[2]);
							this.Set(cHeader, 13002, aWords[2]);
						}
					}
					else if (cHeader != null && cLine.Contains("="))
					{
						this.aAttributes[cHeader + "|" + cLine.Substring(0, cLine.IndexOf('=')).Trim()] = cLine.Substring(cLine.IndexOf('=') + 1).Trim();
					}
				}
			}
			catch (Exception oError) when (oError is FormatException || oError is IndexOutOfRangeException || oError is OverflowException)
			{
				this.IsValid = false;
			}
			this.Set("Report", 10002, cFile);
			this.Set("Report", 10004, nSections.ToString());
			foreach (KeyValuePair<uint, List<string>> oSection in this.aVariables)
			{
				this.Set("Section " + oSection.Key, 12012, oSection.Value.Count.ToString());
			}
		}

		public bool Close()
		{
			this.aAttributes.Clear();
			this.aVariables.Clear();
			this.IsValid = false;
			return true;
		}

		public bool GetReportStringAttribute(uint nAttribute, ref string cValue) => this.Get("Report", nAttribute, ref cValue);
		public bool GetReportIntAttribute(uint nAttribute, ref int nValue) => this.Get("Report", nAttribute, ref nValue);
		public bool GetSectionStringAttribute(uint nSection, uint nAttribute, ref string cValue) => this.Get("Section " + nSection, nAttribute, ref cValue);
		public bool GetSectionIntAttribute(uint nSection, uint nAttribute, ref int nValue) => this.Get("Section " + nSection, nAttribute, ref nValue);
		public bool GetTableStringAttribute(uint nSection, string cTable, uint nAttribute, ref string cValue) => this.Get("Table " + nSection + " " + cTable, nAttribute, ref cValue);
		public bool GetVariableStringAttribute(uint nSection, string cVariable, uint nAttribute, ref string cValue) => this.Get(this.Variable(nSection, cVariable), nAttribute, ref cValue);

		public void SetReportStringAttribute(uint nAttribute, string cValue) => this.Set("Report", nAttribute, cValue);
		public void SetReportIntAttribute(uint nAttribute, int nValue) => this.Set("Report", nAttribute, nValue.ToString());
		public void SetSectionStringAttribute(uint nSection, uint nAttribute, string cValue) => this.Set("Section " + nSection, nAttribute, cValue);
		public void SetSectionIntAttribute(uint nSection, uint nAttribute, int nValue) => this.Set("Section " + nSection, nAttribute, nValue.ToString());
		public void SetTableStringAttribute(uint nSection, string cTable, uint nAttribute, string cValue) => this.Set("Table " + nSection + " " + cTable, nAttribute, cValue);
		public void SetTableIntAttribute(uint nSection, string cTable, uint nAttribute, int nValue) => this.Set("Table " + nSection + " " + cTable, nAttribute, nValue.ToString());
		public void SetVariableStringAttribute(uint nSection, string cVariable, uint nAttribute, string cValue) => this.Set(this.Variable(nSection, cVariable), nAttribute, cValue);

		public void Print() => this.Run("Print", " on " + this.ReportText(11027));
		public void Preview() => this.Run("Preview", "");
		public void PrintExport() => this.Run("Export", " to " + this.ReportText(11007));

		public bool ShowPrintDlg(int nMode) => this.ChoosePrinter("Print");
		public bool ShowPrinterSetupDlg(int nMode) => this.ChoosePrinter("Printer Setup");

		/// <summary>
		/// A plain dialog to edit the expression's text; the options are not used here.
		/// </summary>
		public bool ExpressionBuilder(cWindow oOwner, uint nSection, string cCaption, ref string cExpression, params object[] aOptions) => AskText(oOwner, cCaption, ref cExpression);

		/// <summary>
		/// A missing attribute gives false and an empty value, so that no caller shows an earlier
		/// one.
		/// </summary>
		bool Get(string cHeader, uint nAttribute, ref string cValue)
		{
			bool lFound = this.aAttributes.TryGetValue(cHeader + "|" + nAttribute, out cValue);
			cValue = cValue ?? "";
			return lFound;
		}

		void Set(string cHeader, uint nAttribute, string cValue) => this.aAttributes[cHeader + "|" + nAttribute] = cValue;

		bool Get(string cHeader, uint nAttribute, ref int nValue)
		{
			string cValue = "";
			bool lFound = this.Get(cHeader, nAttribute, ref cValue);
			int.TryParse(cValue, out nValue);
			return lFound;
		}

		string ReportText(uint nAttribute)
		{
			string cValue = "";
			this.GetReportStringAttribute(nAttribute, ref cValue);
			return cValue;
		}

		List<string> Variables(uint nSection)
		{
			if (!this.aVariables.ContainsKey(nSection))
			{
				this.aVariables[nSection] = new List<string>();
			}
			return this.aVariables[nSection];
		}

		/// <summary>
		/// A variable is named, or given by its 1-based index in its section.
		/// </summary>
		string Variable(uint nSection, string cVariable)
		{
			int nIndex;
			if (int.TryParse(cVariable, out nIndex) && nIndex >= 1 && nIndex <= this.Variables(nSection).Count)
			{
				cVariable = this.Variables(nSection)[nIndex - 1];
			}
			return "Variable " + nSection + " " + cVariable;
		}

		void Run(string cAction, string cDetail)
		{
			this.oOwner.OnReportStart(this);
			Console.WriteLine(cAction + ": " + this.ReportText(10003) + cDetail);
			this.SuccessfulCompletion = true;
			this.oOwner.OnReportEnd(this);
		}

		/// <summary>
		/// The printer is chosen by name (11027); OK stores it.
		/// </summary>
		bool ChoosePrinter(string cCaption)
		{
			string cPrinter = this.ReportText(11027);
			if (!AskText(this.oOwner, cCaption, ref cPrinter))
			{
				return false;
			}
			this.SetReportStringAttribute(11027, cPrinter);
			return true;
		}

		/// <summary>
		/// A modal dialog with one text field, OK and Cancel; OK gives true and the new text.
		/// </summary>
		static bool AskText(cWindow oOwner, string cCaption, ref string cText)
		{
			using (Form oForm = new Form { Text = cCaption, ClientSize = new Size(400, 70), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
			{
				TextBox oEdit = new TextBox { Text = cText, Bounds = new Rectangle(7, 7, 386, 21) };
				Button oOKBtn = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(237, 38, 75, 25) };
				Button oCancelBtn = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(318, 38, 75, 25) };
				oForm.Controls.AddRange(new Control[] { oEdit, oOKBtn, oCancelBtn });
				oForm.AcceptButton = oOKBtn;
				oForm.CancelButton = oCancelBtn;
				if (oForm.ShowDialog(oOwner.oForm) != DialogResult.OK)
				{
					return false;
				}
				cText = oEdit.Text;
				return true;
			}
		}
	}
}
