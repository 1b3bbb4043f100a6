/*
 * Start passes the application class name "cAppEx" to CmStart; Initialize and Terminate are empty
 * hooks that Main calls before and after it.
 */
using static Classmate_Gui.Functions;
#pragma warning disable 1591
namespace ReportPro3_ReportView {
	public static class Functions {
		public static void Start() {
			CmStart("cAppEx");
		}
		public static void Initialize() {
		}
		public static void Terminate() {
		}
		/// <summary>
		/// The constants are declared out of order; within each prefix the values are distinct,
		/// with EO_ covering 1 to 5 plus -1 for EO_NEVER.
		/// </summary>
		public const int EO_EXPBUILDER = 1;
		public const int LVI_ATTRIBUTE = 1;
		public const int RIT_REPORT = 1;
		public const int RIT_SECTION = 3;
		public const int RIT_TABLE = 4;
		public const int TVI_NAME = 3;
		public const int EO_INPLACEEDIT = 2;
		public const int EO_LOGIC = 3;
		public const int EO_NEVER = -1;
		public const int EO_POPUPEDIT = 4;
		public const int EO_SPINNER = 5;
		public const int LVI_CARGO = 3;
		public const int LVI_EDITOPTION = 2;
		public const int RIT_PRINTER = 2;
		public const int RIT_VARIABLE = 5;
		public const int TVI_ITEMID = 1;
		public const int TVI_SECTION = 2;
	}
}
