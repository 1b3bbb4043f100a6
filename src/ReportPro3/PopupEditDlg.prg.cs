/*
 * Text popup dialog: InitParams fills a multi-line edit, sets the caption and read-only mode,
 * shows the dialog, and reports whether it ended with result 1; Data then returns the edited text.
 */
using Classmate;
#pragma warning disable 1591
namespace ReportPro3 {
	public class PopupEditDlg : cDialog {
		protected cMultiLineEdit oDCEdit;
		protected cPushButton oCCOKBtn;
		protected cPushButton oCCCancelBtn;
		public PopupEditDlg(cWindow oOwner) : base(oOwner) {
			oDCEdit = new cMultiLineEdit(this, null, 7, 7, 400, 200);
			oCCOKBtn = new cPushButton(this, WindowSymbols._okbtn, 247, 214, 75, 25, "OK");
			oCCCancelBtn = new cPushButton(this, WindowSymbols._cancelbtn, 332, 214, 75, 25, "Cancel");
		}
		public virtual string Data {
			get { return oDCEdit.TextValue; }
		}
		public virtual void CancelBtn() {
			EndDialog(0);
		}
		/// <summary>
		/// Read-only mode hides OK and relabels Cancel as Close; OkBtn ends the dialog with 1 and
		/// CancelBtn ends it with 0.
		/// </summary>
		public virtual bool InitParams(string cCaption, string cData, bool lReadOnly) {
			if (lReadOnly) {
				this.Caption = cCaption;
				oCCOKBtn.Hide();
				oCCCancelBtn.Caption = "Close";
			} else {
				this.Caption = "Edit - " + cCaption;
			}
			oDCEdit.ReadOnly = lReadOnly;
			oDCEdit.TextValue = cData;
			this.Show(1);
			return Result == 1;
		}
		public virtual void OkBtn() {
			EndDialog(1);
		}
	}
}
