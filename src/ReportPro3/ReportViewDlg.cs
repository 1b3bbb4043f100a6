/*
 * Lets a user open a ReportPro report file, browse its report, printer, section, table and
 * variable attributes in a tree, and view or edit the selected node's attributes in a two-column
 * grid. RptFileBtn loads the report and LoadTreeView builds the tree. Each tree item carries {item
 * ID, section, name}, and a selection change hands that item to LoadGrid, which picks a Load*Info
 * method. Each grid row carries {attribute number, edit option, cargo}. The list-view event
 * handlers read both arrays to choose an editor, then write changes back through
 * SetStringAttribute or SetIntAttribute. The report is shared through the oReport field, which is
 * null whenever no report is open.
 */
using System;
using XSharp;
using Classmate;
using static ReportPro3_ReportView.Functions;
namespace ReportPro3
{
	public partial class ReportViewDlg : cDialog 
	{
		
		/// <summary>
		/// Adds the tables related to cTableName under oParent and recurses into each one, so the
		/// tree mirrors the whole table chain. When attribute 2014 can be read, its comma-and-space
		/// list goes under a new "SQL Tables" node, while the 1012 list is attached directly to
		/// oParent. Recursion stops at a table whose lists are both empty.
		/// </summary>
		public virtual void AddChildrenTables2TreeView(int nSection, cTreeViewItem oParent, string cTableName)
		{
			cTreeViewItem oRDDRoot;
			cTreeViewItem oXRef;
			string cTables = "";
			string cName;
			int nPoint;
			
			if (oReport.GetTableStringAttribute((uint)nSection, cTableName, 2014u, ref cTables))
			{
				oRDDRoot=AddItem2TreeView(oParent,"SQL Tables",0,0,"");
				// Peels off one name per pass, so "A, B, C" yields "A", then "B", then "C", and
				// the loop ends once nothing is left.
				while (cTables != ""){
					// nPoint is one past the comma index, or 0 when no ", " remains. For "A, B",
					// IndexOf gives 1, so nPoint is 2, cName is "A" and the remainder is "B".
					nPoint = cTables.IndexOf(", ", StringComparison.Ordinal) + 1;
					if (nPoint == 0){
						cName=cTables;
						cTables="";
					} else {
						cName = cTables.Substring(0, nPoint - 1);
						cTables = cTables.Substring(nPoint + 1);
					}
					// Table nodes use item ID 4 and store the table name in both the caption and
					// the name slot; LoadTableInfo and SetStringAttribute later read the name back
					// from slot 2.
					oXRef=AddItem2TreeView(oRDDRoot,cName,4,nSection,cName);
					AddChildrenTables2TreeView(nSection,oXRef,cName);
				}
			}
			// Same splitting as above, but these names hang directly under oParent rather than
			// under a grouping node.
			oReport.GetTableStringAttribute((uint)nSection, cTableName, 1012u, ref cTables);
			while (cTables != ""){
				nPoint = cTables.IndexOf(", ", StringComparison.Ordinal) + 1;
				if (nPoint == 0){
					cName=cTables;
					cTables="";
				} else {
					cName = cTables.Substring(0, nPoint - 1);
					cTables = cTables.Substring(nPoint + 1);
				}
				oXRef=AddItem2TreeView(oParent,cName,4,nSection,cName);
				AddChildrenTables2TreeView(nSection,oXRef,cName);
			}
		}
		
		/// <summary>
		/// Each row's VALUE holds {attribute number, edit option, cargo}. The cargo depends on the
		/// option: a picture string or NIL for in-place edits, an int flag for the expression
		/// builder, a bool for the popup editor, or a {min, max} array for the spinner.
		/// </summary>
		public virtual cListViewItem AddItem2Grid(string cCaption, string cData, int nAttribute, int nEditOption, __Usual xCargo)
		{
			cListViewItem oListViewItem;

			oListViewItem=new cListViewItem();
			oListViewItem.aText=new __Array(new __Usual[]{cCaption,cData});
			oListViewItem.VALUE=new __Array(new __Usual[]{nAttribute,nEditOption,xCargo});
			this.oDCGrid.AddItem(oListViewItem);
			return oListViewItem;
		}
		
		/// <summary>
		/// VALUE holds {item ID, section, name}. Grouping nodes use ID 0 and section 0, and
		/// LoadGrid and the edit handlers read these three slots by position.
		/// </summary>
		public virtual cTreeViewItem AddItem2TreeView(cTreeViewItem oParent, string cCaption, int nItemID, int nSection, string cName)
		{
			cTreeViewItem oTreeViewItem;

			oTreeViewItem=new cTreeViewItem();
			oTreeViewItem.TextValue = cCaption;
			oTreeViewItem.VALUE=new __Array(new __Usual[]{nItemID,nSection,cName});
			this.oDCTreeView.AddItem(oParent,oTreeViewItem);
			return oTreeViewItem;
		}
		
		/// <summary>
		/// Resets the dialog to its no-report state. Because EnableControls keys off the file edit,
		/// emptying it here makes the next EnableControls call disable the tree, grid and print
		/// buttons.
		/// </summary>
		public virtual void ClearEdits()
		{
			this.oDCRptFileEdit.TextValue = "";
			this.oDCTreeView.DeleteAll();
			this.oDCGrid.DeleteAllItems();
		}
		
		public virtual void CloseBtn()
		{
			this.EndDialog(0);
		}
		
		public virtual void EnableControls()
		{
			bool lEnable;

			// Enablement follows the displayed file name, not whether oReport is set.
			lEnable=! XSharp.RT.Functions.Empty(oDCRptFileEdit.TextValue);
			this.oDCTreeView.Enabled = lEnable;
			this.oDCGrid.Enabled = lEnable;
			this.oCCPrintDlgBtn.Enabled = lEnable;
			this.oCCPrinterSetupDlgBtn.Enabled = lEnable;
			this.oCCPreviewBtn.Enabled = lEnable;
			this.oCCPrintBtn.Enabled = lEnable;
			this.oCCExportBtn.Enabled = lEnable;
		}
		
		public virtual void ExportBtn()
		{
			oReport.PrintExport();
		}
		
		public virtual void LoadGrid(cTreeViewItem oTreeViewItem)
		{
			__Array aInfo;
			int nItemID;

			// The grid is cleared first, so a node whose ID matches none of the RIT_ constants is
			// shown with an empty grid.
			this.oDCGrid.DeleteAllItems();
			aInfo = (__Array)oTreeViewItem.VALUE;
			nItemID=(int)aInfo[0];
			if (nItemID == RIT_REPORT)
			{
				this.LoadReportInfo();
			}
			else if (nItemID == RIT_PRINTER)
			{
				this.LoadPrinterInfo();
			}
			else if (nItemID == RIT_SECTION)
			{
				this.LoadSectionInfo(aInfo);
			}
			else if (nItemID == RIT_TABLE)
			{
				this.LoadTableInfo(aInfo);
			}
			else if (nItemID == RIT_VARIABLE)
			{
				this.LoadVariableInfo(aInfo);
			}
			return ;
		}
		
		/// <summary>
		/// Lists printer, preview and export settings without clearing the grid, so callers other
		/// than LoadGrid must clear it first. cData and nData are reused for every attribute read.
		/// </summary>
		public virtual void LoadPrinterInfo()
		{
			string cData="";
			int nData = default(int);
			oReport.GetReportStringAttribute(11027u,ref cData);
			this.AddItem2Grid("Printer",cData,11027,EO_NEVER,__Usual._NIL);
			oReport.GetReportStringAttribute(11021u,ref cData);
			this.AddItem2Grid("Print Job Title",cData,11021,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetReportStringAttribute(11025u,ref cData);
			this.AddItem2Grid("Print To File Name",cData,11025,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetReportStringAttribute(11020u,ref cData);
			this.AddItem2Grid("Printing Dialog Caption",cData,11020,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetReportStringAttribute(11022u,ref cData);
			this.AddItem2Grid("Printing Dialog Message 1",cData,11022,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetReportStringAttribute(11023u,ref cData);
			this.AddItem2Grid("Printing Dialog Message 2",cData,11023,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetReportStringAttribute(11016u,ref cData);
			AddItem2Grid("Modal Preview",cData,11016,EO_LOGIC,__Usual._NIL);
			oReport.GetReportStringAttribute(11015u,ref cData);
			AddItem2Grid("Preview Caption",cData,11015,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetReportStringAttribute(11017u,ref cData);
			AddItem2Grid("Preview No Zoom",cData,11017,EO_LOGIC,__Usual._NIL);
			oReport.GetReportIntAttribute(11019u,ref nData);
			// Spinner rows pass their allowed range as cargo: 0 to 2 here and 1 to 2 for panes.
			// OnListViewItemChange applies it as the spinner's Range.
			AddItem2Grid("Preview Zoom Mode",XSharp.RT.Functions.AsString(nData),11019,EO_SPINNER,new __Array(new __Usual[]{0,2}));
			oReport.GetReportIntAttribute(11018u,ref nData);
			AddItem2Grid("Preview Panes",XSharp.RT.Functions.AsString(nData),11018,EO_SPINNER,new __Array(new __Usual[]{1,2}));
			oReport.GetReportStringAttribute(11007u,ref cData);
			AddItem2Grid("Export File Name",cData,11007,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetReportStringAttribute(11006u,ref cData);
			AddItem2Grid("Export Dialog Caption",cData,11006,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetReportStringAttribute(11008u,ref cData);
			AddItem2Grid("Export Dialog Message",cData,11008,EO_INPLACEEDIT,__Usual._NIL);
			return ;
		}
		
		public virtual void LoadReportInfo()
		{
			string cData="";
			oReport.GetReportStringAttribute(10003u,ref cData);
			AddItem2Grid("Title",cData,10003,EO_NEVER,__Usual._NIL);
			oReport.GetReportStringAttribute(10001u,ref cData);
			// Popup-edit rows pass a bool as cargo, and OnListViewItemChange hands it to
			// PopupEditDlg.InitParams.
			this.AddItem2Grid("Description",cData,10001,EO_POPUPEDIT,true);
			oReport.GetReportStringAttribute(10000u,ref cData);
			AddItem2Grid("Connected to datasource(s)",cData,10000,EO_NEVER,__Usual._NIL);
			oReport.GetReportStringAttribute(10005u,ref cData);
			AddItem2Grid("Supports 1 of N",cData,10005,EO_LOGIC,__Usual._NIL);
			return ;
		}
		
		/// <summary>
		/// The section number comes from slot 1 of the tree item's array. Integer attributes are
		/// shown as text through Int2Str.
		/// </summary>
		public virtual void LoadSectionInfo(__Array aInfo)
		{
			int nSection;
			int nData = default(int);
			string cData="";
			nSection=(int)aInfo[1];
			oReport.GetSectionIntAttribute((uint)nSection,12006u,ref nData);
			this.AddItem2Grid("Paper Size (DMPAPER_XXX Constant)",Classmate_Function.Functions.Int2Str(nData),12006,EO_NEVER,__Usual._NIL);
			oReport.GetSectionIntAttribute((uint)nSection,12007u,ref nData);
			this.AddItem2Grid("Paper Width (TWIPS)",Classmate_Function.Functions.Int2Str(nData),12007,EO_NEVER,__Usual._NIL);
			oReport.GetSectionIntAttribute((uint)nSection,12005u,ref nData);
			this.AddItem2Grid("Paper Length (TWIPS)",Classmate_Function.Functions.Int2Str(nData),12005,EO_NEVER,__Usual._NIL);
			oReport.GetSectionStringAttribute((uint)nSection,12002u,ref cData);
			this.AddItem2Grid("Landscape",cData,12005,EO_NEVER,__Usual._NIL);
			oReport.GetSectionIntAttribute((uint)nSection,12004u,ref nData);
			this.AddItem2Grid("Paper Bin (DMBIN_XXX Constant)",Classmate_Function.Functions.Int2Str(nData),12004,EO_NEVER,__Usual._NIL);
			oReport.GetSectionIntAttribute((uint)nSection,12003u,ref nData);
			// The four margin rows use the picture "9999". OnListViewItemChange recognises exactly
			// these attribute numbers (12000, 12003, 12008, 12011) to edit and save them as
			// integers, so any new integer in-place row must be added to both checks there.
			this.AddItem2Grid("Left Margin (TWIPS)",Classmate_Function.Functions.Int2Str(nData),12003,EO_INPLACEEDIT,"9999");
			oReport.GetSectionIntAttribute((uint)nSection,12011u,ref nData);
			this.AddItem2Grid("Top Margin (TWIPS)",Classmate_Function.Functions.Int2Str(nData),12011,EO_INPLACEEDIT,"9999");
			oReport.GetSectionIntAttribute((uint)nSection,12008u,ref nData);
			this.AddItem2Grid("Right Margin (TWIPS)",Classmate_Function.Functions.Int2Str(nData),12008,EO_INPLACEEDIT,"9999");
			oReport.GetSectionIntAttribute((uint)nSection,12000u,ref nData);
			this.AddItem2Grid("Bottom Margin (TWIPS)",Classmate_Function.Functions.Int2Str(nData),12000,EO_INPLACEEDIT,"9999");
			oReport.GetSectionStringAttribute((uint)nSection,12001u,ref cData);
			// Expression-builder cargo (1 here, 0 for seek and variable expressions) is cast to
			// int and passed to ExpressionBuilder when editing starts.
			this.AddItem2Grid("Filter",cData,12001,EO_EXPBUILDER,1);
			oReport.GetSectionStringAttribute((uint)nSection,12009u,ref cData);
			this.AddItem2Grid("Sort Order",cData,12009,EO_INPLACEEDIT,__Usual._NIL);
			oReport.GetSectionStringAttribute((uint)nSection,12010u,ref cData);
			this.AddItem2Grid("Unique Sort Order",cData,12010,EO_LOGIC,__Usual._NIL);
			return ;
		}
		
		/// <summary>
		/// Reads the table's type string from attribute 1011 and lists the attributes for that
		/// type. An unrecognised type leaves the grid empty. The section and table name come from
		/// slots 1 and 2 of the tree item.
		/// </summary>
		public virtual void LoadTableInfo(__Array aInfo)
		{
			int nSection;
			string cTable="";
			string cRDD="";
			string cData="";
			nSection=(int)aInfo[1];
			cTable=(string)aInfo[2];
			oReport.GetTableStringAttribute((uint)nSection,cTable,1011u,ref cRDD);
			if (cRDD == "rpRDDTable")
			{
				oReport.GetTableStringAttribute((uint)nSection,cTable,1001u,ref cData);
				AddItem2Grid("RDD",cData,1001,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,1007u,ref cData);
				AddItem2Grid("DBF File",cData,1007,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,1003u,ref cData);
				AddItem2Grid("Index File",cData,1003,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,1004u,ref cData);
				AddItem2Grid("Index Tag",cData,1004,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,1005u,ref cData);
				AddItem2Grid("Seek Expression",cData,1005,EO_EXPBUILDER,0);
				oReport.GetTableStringAttribute((uint)nSection,cTable,1008u,ref cData);
				AddItem2Grid("While Expression",cData,1008,EO_EXPBUILDER,1);
				oReport.GetTableStringAttribute((uint)nSection,cTable,1002u,ref cData);
				AddItem2Grid("Table Filter",cData,1002,EO_EXPBUILDER,1);
			}
			else if (cRDD == "rpSQLQuery")
			{
				oReport.GetTableStringAttribute((uint)nSection,cTable,2000u,ref cData);
				AddItem2Grid("ODBC Source",cData,2000,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2009u,ref cData);
				AddItem2Grid("Null As Default Value",cData,2009,EO_LOGIC,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2012u,ref cData);
				AddItem2Grid("User Defined Columns",cData,2012,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2003u,ref cData);
				AddItem2Grid("Distinct",cData,2003,EO_LOGIC,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2005u,ref cData);
				AddItem2Grid("From",cData,2005,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2010u,ref cData);
				AddItem2Grid("Where (relational portion)",cData,2010,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2004u,ref cData);
				AddItem2Grid("Where (filter portion)",cData,2004,EO_POPUPEDIT,false);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2006u,ref cData);
				AddItem2Grid("Group by",cData,2006,EO_POPUPEDIT,false);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2007u,ref cData);
				AddItem2Grid("Having",cData,2007,EO_POPUPEDIT,false);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2011u,ref cData);
				AddItem2Grid("Union",cData,2011,EO_POPUPEDIT,false);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2008u,ref cData);
				AddItem2Grid("Order by",cData,2008,EO_POPUPEDIT,false);
				oReport.GetTableStringAttribute((uint)nSection,cTable,2002u,ref cData);
				AddItem2Grid("Delimiter",cData,2002,EO_NEVER,__Usual._NIL);
			}
			else if (cRDD == "rpSQLTable")
			{
				oReport.GetTableStringAttribute((uint)nSection,cTable,3000u,ref cData);
				AddItem2Grid("Table",cData,3000,EO_NEVER,__Usual._NIL);
			}
			else if (cRDD == "rpJasQuery")
			{
				oReport.GetTableStringAttribute((uint)nSection,cTable,4000u,ref cData);
				AddItem2Grid("Database",cData,4000,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,4001u,ref cData);
				AddItem2Grid("Environment File",cData,4001,EO_NEVER,__Usual._NIL);
				oReport.GetTableStringAttribute((uint)nSection,cTable,4006u,ref cData);
				AddItem2Grid("ODQL Where",cData,4006,EO_POPUPEDIT,false);
				oReport.GetTableStringAttribute((uint)nSection,cTable,4003u,ref cData);
				AddItem2Grid("ODQL Pre-query statements",cData,4003,EO_POPUPEDIT,false);
				oReport.GetTableStringAttribute((uint)nSection,cTable,4002u,ref cData);
				AddItem2Grid("ODQL Post-query statements",cData,4002,EO_POPUPEDIT,false);
			}
			return ;
		}
		
		/// <summary>
		/// Builds the whole tree for the open report: Report and Printer roots, then a Sections
		/// root with one child per section numbered from 1, each holding a Tables node and a
		/// Variables node. With zero sections the Sections node has no children.
		/// </summary>
		public virtual void LoadTreeView()
		{
			cTreeViewItem oTreeViewItem;
			cTreeViewItem oSectionItem;
			cTreeViewItem oTablesItem;
			cTreeViewItem oTableItem;
			int nSections = default(int);
			int nSection;
			int nVariables = default(int);
			int nI;
			string cName="";
			
			AddItem2TreeView(null,"Report",1,0,"");
			AddItem2TreeView(null,"Printer",2,0,"");
			oTreeViewItem=AddItem2TreeView(null,"Sections",0,0,"");
			
			oReport.GetReportIntAttribute(10004u,ref nSections);
			for (nSection = 1; nSection <= nSections; nSection++)
			{
				oSectionItem=AddItem2TreeView(oTreeViewItem,"Section " + Classmate_Function.Functions.Int2Str(nSection),3,nSection,"");
				
				oTablesItem=AddItem2TreeView(oSectionItem,"Tables",0,0,"");
				// Attribute 12014 names the section's top table, from which
				// AddChildrenTables2TreeView walks all related tables. An empty name adds no table
				// node.
				oReport.GetSectionStringAttribute((uint)nSection,12014u,ref cName);
				if (!XSharp.RT.Functions.Empty(cName))
				{
					oTableItem=AddItem2TreeView(oTablesItem,cName,4,nSection,cName);
					AddChildrenTables2TreeView(nSection,oTableItem,cName);
				}
				
				// oTablesItem is reused here to hold the Variables node.
				oTablesItem=AddItem2TreeView(oSectionItem,"Variables",0,0,"");
				oReport.GetSectionIntAttribute((uint)nSection,12012u,ref nVariables);
				for (nI = 1; nI <= nVariables; nI++)
				{
					// Each variable is looked up by its 1-based index as a string ("1", "2", ...)
					// to get its name. The tree stores that name, which LoadVariableInfo and
					// SetStringAttribute then use as the key.
					oReport.GetVariableStringAttribute((uint)nSection,Classmate_Function.Functions.Int2Str(nI),13002u,ref cName);
					AddItem2TreeView(oTablesItem,cName,5,nSection,cName);
				}
			}
			// Selects the first root item ("Report") and loads its grid explicitly, so the grid is
			// filled as soon as a report opens.
			oTreeViewItem=oDCTreeView.GetFirstChildItem((cTreeViewItem)null);
			oDCTreeView.SelectItem(oTreeViewItem,9u);
			this.LoadGrid(oTreeViewItem);
			return ;
		}
		
		/// <summary>
		/// All four variable rows are strings, so edits go back through SetVariableStringAttribute
		/// keyed by the variable's name.
		/// </summary>
		public virtual void LoadVariableInfo(__Array aInfo)
		{
			int nSection;
			string cVariable="";
			string cData="";
			nSection=(int)aInfo[1];
			cVariable=(string)aInfo[2];
			oReport.GetVariableStringAttribute((uint)nSection,cVariable,13003u,ref cData);
			AddItem2Grid("Reset At",cData,13003,EO_NEVER,__Usual._NIL);
			oReport.GetVariableStringAttribute((uint)nSection,cVariable,13001u,ref cData);
			AddItem2Grid("Initialization Expression",cData,13001,EO_EXPBUILDER,0);
			oReport.GetVariableStringAttribute((uint)nSection,cVariable,13005u,ref cData);
			AddItem2Grid("Update At",cData,13005,EO_NEVER,__Usual._NIL);
			oReport.GetVariableStringAttribute((uint)nSection,cVariable,13004u,ref cData);
			AddItem2Grid("Update Expression",cData,13004,EO_EXPBUILDER,0);
			return ;
		}
		
		/// <summary>
		/// While a report is open, the dialog can close only if the report closes first. If
		/// oReport.Close() fails, an error box is shown and the base handler is skipped, so the
		/// dialog stays open.
		/// </summary>
		public override int OnClose(cEvent oEvent)
		{
			cErrorBox oErrorBox;
			if (oReport != null)
			{
				if (!oReport.Close())
				{
					oErrorBox=new cErrorBox(this,"Cannot Close Dialog!","The report is busy and cannot be closed at this time.  Please try again later.");
					oErrorBox.Show();
					return 0;
				}
			}
			return base.OnClose(oEvent);
		}
		
		/// <summary>
		/// Sets the smallest size the user can drag the window to, 450 by 300, through the Win32
		/// MINMAXINFO structure passed in lParam.
		/// </summary>
		public override unsafe int OnGetMinMaxInfo(cEvent oEvent)
		{
			VO._winMINMAXINFO* pMinMaxInfo = oEvent.lParam;

			pMinMaxInfo->ptMinTrackSize.x = 450;
			pMinMaxInfo->ptMinTrackSize.y = 300;

			return base.OnGetMinMaxInfo(oEvent);
		}
		
		/// <summary>
		/// Runs the editing protocol for the value column. At edit start the selected tree item
		/// says where to write (item ID, section, name) and the grid row says what and how
		/// (attribute, edit option, cargo). Expression-builder, Y/N and popup rows complete their
		/// change right here. In-place and spinner rows are only prepared here and are saved when
		/// the edit ends without being cancelled.
		/// </summary>
		public override int OnListViewItemChange(cListViewItemChangeEvent oEvent)
		{
			cTreeViewItem oTreeViewItem;
			int nItemID = default(int);
			int nSection;
			int nAttribute;
			int nEditOption;
			string cName="";
			string cText="";
			string cValue="";
			cListViewItem oListViewItem;
			__Usual cPicture;
			cVerticalSpinner oSpinner;
			cGridEdit oEditControl;
			PopupEditDlg oPopupEditDlg;
			if (oEvent.EditBeginning)
			{
				oTreeViewItem=oDCTreeView.GetSelectedItem();
				nItemID=(int)((__Array)oTreeViewItem.VALUE)[0];
				nSection=(int)((__Array)oTreeViewItem.VALUE)[1];
				cName=(string)((__Array)oTreeViewItem.VALUE)[2];
				oListViewItem=oEvent.Item;
				cText=(string)oListViewItem.aText[0];
				cValue=(string)oListViewItem.aText[1];
				nAttribute=(int)((__Array)oListViewItem.VALUE)[0];
				nEditOption=(int)((__Array)oListViewItem.VALUE)[1];
				cPicture=((__Array)oListViewItem.VALUE)[2];
				
				if (nEditOption == EO_EXPBUILDER)
				{
					// On confirmation the new expression goes into column 1 of the current row and
					// into the report.
					if (oReport.ExpressionBuilder(this,(uint)nSection,cText,ref cValue,true,(int)(cPicture),true,true,true))
					{
						this.oDCGrid.SetCellText((uint)oDCGrid.RowNo,1,cValue);
						SetStringAttribute(nItemID,nSection,cName,nAttribute,cValue);
					}
				}
				else if (nEditOption == EO_INPLACEEDIT)
				{
					oEditControl=(cGridEdit)this.oDCGrid.Edit;
					if (!XSharp.RT.Functions.Empty(cPicture))
					{
						oEditControl.Picture =(string)cPicture;
					}
					// Margin rows are seeded with the numeric value, e.g. "720" becomes 720, so
					// the "9999" picture edit starts from a number.
					if (nAttribute == 12000 || nAttribute == 12003 || nAttribute == 12008 || nAttribute == 12011)
					{
						oEditControl.Value=XSharp.RT.Functions.Val(cValue);
					}
				}
				else if (nEditOption == EO_LOGIC)
				{
					// Each edit start flips the flag: "Y" becomes "N", anything else becomes "Y",
					// and the result is saved at once.
					cValue=((cValue == "Y") ? "N" : "Y");
					this.oDCGrid.SetCellText((uint)oDCGrid.RowNo,1,cValue);
					SetStringAttribute(nItemID,nSection,cName,nAttribute,cValue);
				}
				else if (nEditOption == EO_POPUPEDIT)
				{
					oPopupEditDlg=new PopupEditDlg(this);
					if (oPopupEditDlg.InitParams(cText,cValue,cPicture))
					{
						this.oDCGrid.SetCellText((uint)oDCGrid.RowNo,1,oPopupEditDlg.Data);
						SetStringAttribute(nItemID,nSection,cName,nAttribute,oPopupEditDlg.Data);
					}
				}
				else if (nEditOption == EO_SPINNER)
				{
					oSpinner=(cVerticalSpinner)this.oDCGrid.ExtEditControl;
					// The row's cargo holds {min, max}, e.g. {0, 2} for Preview Zoom Mode.
					oSpinner.Range=new cRange(((__Array)cPicture)[0],((__Array)cPicture)[1]);
				}
			}
			else if (oEvent.EditEnding && !oEvent.EditCanceled)
			{
				oTreeViewItem=oDCTreeView.GetSelectedItem();
				nItemID=(int)((__Array)oTreeViewItem.VALUE)[0];
				nSection=(int)((__Array)oTreeViewItem.VALUE)[1];
				cName=(string)((__Array)oTreeViewItem.VALUE)[2];
				oListViewItem=oEvent.Item;
				nAttribute=(int)((__Array)oListViewItem.VALUE)[0];
				nEditOption=(int)((__Array)oListViewItem.VALUE)[1];
				
				if (nEditOption == EO_INPLACEEDIT)
				{
					oEditControl=(cGridEdit)this.oDCGrid.Edit;
					// Margin attributes are saved as integers from NumericValue, and every other
					// in-place row is saved as the edit's text.
					if (nAttribute == 12000 || nAttribute == 12003 || nAttribute == 12008 || nAttribute == 12011)
					{
						this.SetIntAttribute(nItemID,nSection,cName,nAttribute,(int)(oEditControl.NumericValue));
					}
					else
					{
						this.SetStringAttribute(nItemID,nSection,cName,nAttribute,oEditControl.TextValue);
					}
				}
				else if (nEditOption == EO_SPINNER)
				{
					oSpinner=(cVerticalSpinner)this.oDCGrid.ExtEditControl;
					// The spinner position is saved as an int. Preview Zoom Mode and Preview Panes
					// belong to the Printer node, so SetIntAttribute routes them to
					// SetReportIntAttribute.
					SetIntAttribute(nItemID,nSection,cName,nAttribute,oSpinner.Position);
				}
			}
			return base.OnListViewItemChange(oEvent);
		}
		
		/// <summary>
		/// When the value column (column 1) is selected, this sets the grid's extended edit style
		/// from the row's edit option, so the matching editor is ready before editing starts.
		/// </summary>
		public override int OnListViewItemSelect(cListViewItemSelectEvent oEvent)
		{
			__Array aValue;
			int nEditOption;
			if (this.oDCGrid.ColumnNo == 1)
			{
				aValue=(__Array)this.oDCGrid.GetItemValue((uint)oDCGrid.RowNo);
				nEditOption=(int)aValue[1];
				if (nEditOption == EO_POPUPEDIT || nEditOption == EO_EXPBUILDER)
				{
					this.oDCGrid.SetColumnExtEditOption(1,3);
				}
				else if (nEditOption == EO_LOGIC)
				{
					this.oDCGrid.SetColumnExtEditOption(1,2);
				}
				else if (nEditOption == EO_SPINNER)
				{
					this.oDCGrid.SetColumnExtEditOption(1,4);
				}
				else
				{
					this.oDCGrid.SetColumnExtEditOption(1,0);
				}
			}
			return base.OnListViewItemSelect(oEvent);
		}
		
		/// <summary>
		/// For in-place rows in the value column, typing starts editing. Key codes 48 to 90 (digits
		/// and letters), 96 to 105 (numeric keypad digits) and 8 (Backspace) open the editor and
		/// re-post the key to it as WM_KEYDOWN (256), so the first keystroke lands in the new
		/// editor. Space (32) and Enter (13) only open the editor.
		/// </summary>
		public override int OnListViewKeyDown(cListViewKeyEvent oEvent)
		{
			__Array aValue;
			int nKeyCode;
			cGridEdit oEdit;
			if (this.oDCGrid.ColumnNo == 1)
			{
				aValue=(__Array)this.oDCGrid.GetItemValue((uint)oDCGrid.RowNo);
				if ((int)aValue[1] == EO_INPLACEEDIT)
				{
					nKeyCode=oEvent.KeyCode;
					if ((nKeyCode >= 48 && nKeyCode <= 90) || (nKeyCode >= 96 && nKeyCode <= 105) || nKeyCode == 8)
					{
						this.oDCGrid.EditCell();
						if ((oEdit=(cGridEdit)this.oDCGrid.Edit) != null)
						{
							oEdit.PostMessage((uint)256,oEvent.KeyCode,0);
						}
					}
					else if (nKeyCode == 32 || nKeyCode == 13)
					{
						this.oDCGrid.EditCell();
					}
				}
			}
			return base.OnListViewKeyDown(oEvent);
		}
		
		/// <summary>
		/// The parameter oReport hides the field, so the completion state is read from
		/// this.oReport. Nothing is shown unless Show Events is checked.
		/// </summary>
		public override void OnReportEnd(object oReport)
		{
			string cText="";
			cTextBox oTextBox;
			if (this.oDCEventsBtn.Checked)
			{
				cText="The OnReportEnd() event was fired.\r\n\r\n";
				if (this.oReport.SuccessfulCompletion)
				{
					cText=cText + "The report successfully completed.";
				}
				else
				{
					cText=cText + "The report was terminated by the user.";
				}
				oTextBox=new cTextBox(this,"Event Triggered!",cText);
				oTextBox.Show();
			}
			return ;
		}
		
		public override void OnReportStart(object oReport)
		{
			cTextBox oTextBox;
			if (this.oDCEventsBtn.Checked)
			{
				oTextBox=new cTextBox(this,"Event Triggered!","The OnReportStart() event was fired.");
				oTextBox.Show();
			}
			return ;
		}
		
		public override int OnSize(cSizeEvent oEvent)
		{
			this.PositionControls();
			return base.OnSize(oEvent);
		}
		
		/// <summary>
		/// Once the user finishes dragging, the tree view is trimmed to end 2 units left of the bar
		/// and the grid to start 2 units right of it. Heights are unchanged.
		/// </summary>
		public override int OnSplitBarChange(cSplitBarChangeEvent oEvent)
		{
			cBoundingBox oBox;
			cBoundingBox oBox2;
			if (!oEvent.IsChanging)
			{
				oBox=oSplitBar.WindowArea;
				oBox2=this.oDCTreeView.WindowArea;
				oBox2.Right=oBox.Left - 2;
				this.oDCTreeView.WindowArea=oBox2;
				oBox2=this.oDCGrid.WindowArea;
				oBox2.Left=oBox.Right + 2;
				this.oDCGrid.WindowArea=oBox2;
			}
			return base.OnSplitBarChange(oEvent);
		}
		
		/// <summary>
		/// Acts only while a report is open. RptFileBtn sets oReport to null before ClearEdits
		/// deletes the tree, so those deletions do not reload the grid. Before the selection moves,
		/// any grid edit is ended, and after it moves the grid is reloaded for the new node.
		/// </summary>
		public override int OnTreeViewSelectionChange(cTreeViewSelectionChangeEvent oEvent)
		{
			if (this.oReport != null)
			{
				if (oEvent.IsChanging)
				{
					this.oDCGrid.EditEnd(false);
				}
				else
				{
					this.LoadGrid(oEvent.NewItem);
				}
			}
			return base.OnTreeViewSelectionChange(oEvent);
		}
		
		/// <summary>
		/// Lays out the controls against the canvas. The browse button hugs the right edge, with
		/// the file edit ending 5 left of it. The tree and grid stretch down to leave room for one
		/// row of buttons, and each button is placed by offsetting a copy of the Close button's
		/// box.
		/// </summary>
		public virtual void PositionControls()
		{
			cBoundingBox oBoundingBox;
			cBoundingBox oBoundingBox1;
			cBoundingBox oBox;
			cBoundingBox oPosition;
			int nLeft = default(int);
			oBoundingBox=this.CanvasArea;
			oBoundingBox1=this.oCCCloseBtn.WindowArea;
			
			oBox=oCCRptFileBtn.WindowArea;
			oBox.Offset(oBoundingBox.Right - oBox.Right - 7,0);
			oCCRptFileBtn.WindowArea=oBox;
			nLeft=oBox.Left;
			oBox=oDCRptFileEdit.WindowArea;
			oBox.Right=nLeft - 5;
			oDCRptFileEdit.WindowArea=oBox;
			
			oBox=oDCTreeView.WindowArea;
			// The tree's bottom sits the Close button's height plus 15 above the canvas bottom,
			// and the buttons start 10 below it, leaving 5 beneath them. With 25-high buttons, the
			// tree ends 40 above the bottom.
			oBox.Bottom=oBoundingBox.Bottom - oBoundingBox1.Height - 15;
			oDCTreeView.WindowArea=oBox;
			nLeft=oBox.Left;
			// The split bar is 3 wide and starts 2 right of the tree. The grid starts 1 right of
			// the bar and ends 7 from the canvas edge.
			oBox.Left=oBox.Right + 2;
			oBox.Right=oBox.Left + 3;
			oSplitBar.WindowArea=oBox;
			oBox.Left=oBox.Right + 1;
			oBox.Right=oBoundingBox.Right - 7;
			oDCGrid.WindowArea=oBox;
			
			oPosition=oBoundingBox1;
			oPosition.Offset(nLeft - oPosition.Left,oBox.Bottom + 10 - oPosition.Top);
			
			oCCPrintDlgBtn.WindowArea=oPosition;
			oPosition.Offset(oPosition.Width,0);
			oCCPrinterSetupDlgBtn.WindowArea=oPosition;
			// Centres the Preview and Print pair. With a canvas 557 wide and 85-wide buttons,
			// Preview's left edge is (557 - 170) / 2 = 193, Print follows at 278 and Export at
			// 363.
			oPosition.Offset((oBoundingBox.Right - oPosition.Width * 2) / 2 - oPosition.Left,0);
			oCCPreviewBtn.WindowArea=oPosition;
			oPosition.Offset(oPosition.Width,0);
			oCCPrintBtn.WindowArea=oPosition;
			oPosition.Offset(oPosition.Width,0);
			oCCExportBtn.WindowArea=oPosition;
			// Close is right-aligned 10 units from the canvas edge.
			oPosition.Offset(oBoundingBox.Right - 10 - oPosition.Right,0);
			oCCCloseBtn.WindowArea=oPosition;
			return ;
		}
		
		/// <summary>
		/// Called at the end of the constructor. It creates the split bar and the grid's two
		/// columns, then disables the controls (the file edit is still empty) before showing the
		/// dialog.
		/// </summary>
		public override cWindow PostInit(cWindow oParent, __Usual uExtra)
		{
			cListViewColumn oColumn;
			oSplitBar=new cVerticalSplitBar(this,1001);
			oColumn=new cListViewColumn();
			oColumn.Caption="Item";
			oColumn.Width=10;
			oDCGrid.AddColumn(oColumn);
			oColumn.Caption="Description";
			oColumn.Width=20;
			oDCGrid.AddColumn(oColumn);
			EnableControls();
			Show(1);
			return this;
		}
		
		public virtual void PreviewBtn()
		{
			oReport.Preview();
		}
		
		public virtual void PrintBtn()
		{
			oReport.Print();
		}
		
		public virtual void PrintDlgBtn()
		{
			cTreeViewItem oTreeViewItem;
			// After the print dialog returns true, the printer rows are reloaded, but only if the
			// Printer node is selected. The grid is cleared here because LoadPrinterInfo does not
			// clear it itself.
			if (oReport.ShowPrintDlg(2))
			{
				if ((oTreeViewItem=oDCTreeView.GetSelectedItem()) != null)
				{
					if ((int)((__Array)oTreeViewItem.VALUE)[0] == RIT_PRINTER)
					{
						this.oDCGrid.DeleteAllItems();
						this.LoadPrinterInfo();
					}
				}
			}
			return ;
		}
		
		public virtual void PrinterSetupDlgBtn()
		{
			cTreeViewItem oTreeViewItem;
			// Same refresh as PrintDlgBtn, after the printer setup dialog returns true.
			if (oReport.ShowPrinterSetupDlg(2))
			{
				if ((oTreeViewItem=oDCTreeView.GetSelectedItem()) != null)
				{
					if ((int)((__Array)oTreeViewItem.VALUE)[0] == RIT_PRINTER)
					{
						this.oDCGrid.DeleteAllItems();
						this.LoadPrinterInfo();
					}
				}
			}
			return ;
		}
		
		/// <summary>
		/// Closes any open report, clears the dialog and asks for an .RPT file. Cancelling or a
		/// failed load leaves oReport null and the controls disabled. A valid load fills the file
		/// edit, builds the tree and enables the controls.
		/// </summary>
		public virtual void RptFileBtn()
		{
			cErrorBox oErrorBox;
			cOpenFileDialog oFileDialog;
			string cFileName="";
			if (oReport != null && !oReport.Close())
			{
				oErrorBox=new cErrorBox(this,"Cannot Close Report!","The current report is busy and cannot be closed at this time.  Please try again later.");
				oErrorBox.Show();
				return ;
			}
			// oReport is set to null before ClearEdits so that the tree deletions do not trigger
			// LoadGrid.
			oReport=null;
			this.ClearEdits();
			
			oFileDialog=new cOpenFileDialog(this);
			oFileDialog.Caption="Open Report";
			oFileDialog.Filters=new __Array(new __Usual[]{new __Array(new __Usual[]{"ReportPro Reports","*.RPT"})});
			if (!oFileDialog.Show(1))
			{
				this.EnableControls();
				return ;
			}
			this.UpdateWindow();
			oReport=new rpReport(this);
			oReport.LoadReport(oFileDialog.File);
			if (!oReport.IsValid)
			{
				oReport.Close();
				oReport=null;
				oErrorBox=new cErrorBox(this,"Cannot Open Report!","An error occurred while opening the report!");
				oErrorBox.Show();
				this.EnableControls();
				return ;
			}
			// The edit is filled only if attribute 10002 can be read. Otherwise it stays empty and
			// EnableControls leaves the controls disabled.
			if (oReport.GetReportStringAttribute(10002u,ref cFileName))
			{
				this.oDCRptFileEdit.TextValue = cFileName;
			}
			this.LoadTreeView();
			this.EnableControls();
			return ;
		}
		
		/// <summary>
		/// Routes an integer write to the report, section or table setter according to the tree
		/// item's ID, and Report and Printer nodes both use report-level attributes. A variable
		/// node makes no call.
		/// </summary>
		public virtual void SetIntAttribute(int nItemID, int nSection, string cName, int nAttribute, int nValue)
		{
			if (nItemID == RIT_REPORT || nItemID == RIT_PRINTER)
			{
				oReport.SetReportIntAttribute((uint)nAttribute,nValue);
			}
			else if (nItemID == RIT_SECTION)
			{
				oReport.SetSectionIntAttribute((uint)nSection,(uint)nAttribute,nValue);
			}
			else if (nItemID == RIT_TABLE)
			{
				oReport.SetTableIntAttribute((uint)nSection,cName,(uint)nAttribute,nValue);
			}
			else if (nItemID == RIT_VARIABLE)
			{
			}
			return ;
		}
		
		/// <summary>
		/// String counterpart of SetIntAttribute; variables are written by name through
		/// SetVariableStringAttribute.
		/// </summary>
		public virtual void SetStringAttribute(int nItemID, int nSection, string cName, int nAttribute, string cValue)
		{
			if (nItemID == RIT_REPORT || nItemID == RIT_PRINTER)
			{
				oReport.SetReportStringAttribute((uint)nAttribute,cValue);
			}
			else if (nItemID == RIT_SECTION)
			{
				oReport.SetSectionStringAttribute((uint)nSection,(uint)nAttribute,cValue);
			}
			else if (nItemID == RIT_TABLE)
			{
				oReport.SetTableStringAttribute((uint)nSection,cName,(uint)nAttribute,cValue);
			}
			else if (nItemID == RIT_VARIABLE)
			{
				oReport.SetVariableStringAttribute((uint)nSection,cName,(uint)nAttribute,cValue);
			}
			return ;
		}
	}
}
