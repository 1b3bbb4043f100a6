/*
 * Calls Initialize, then Start, then Terminate once Start returns, on a single-threaded apartment
 * thread.
 */
#pragma warning disable 1591
static class Module1 {
	public static void RunInitProcs() => ReportPro3_ReportView.Functions.Initialize();
	[System.STAThread]
	static void Main() {
		RunInitProcs();
		ReportPro3_ReportView.Functions.Start();
		ReportPro3_ReportView.Functions.Terminate();
	}
}
