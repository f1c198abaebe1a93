/*
 * Declares a late-bound COM automation contract for a cutting engine, and nothing more. Members
 * are grouped by DispId range: 5xx read/write settings, 6xx read-only counters and version, 1xx
 * reset and licensing, 2xx part, stock and direction input, 3xx the two execute calls, and 4xx
 * indexed result queries. Those queries return data through out parameters.
 */
namespace TelvoLio
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Being IDispatch-only, clients reach members through DispIds, so every DispId and the Guid
	/// must stay the same, or scripts and registered clients that use them stop binding.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("A1167124-26D5-4D6F-988E-C072B9321705")]
	public interface _CutEngine
	{
		/// <summary>
		/// Each accessor repeats the property's DispId so that the get and put of one COM property
		/// share a single dispatch id.
		/// </summary>
		[DispId(502)]
		double SawWidth { [DispId(502)] get; [DispId(502)] set; }

		[DispId(503)]
		double TrimLeft { [DispId(503)] get; [DispId(503)] set; }

		[DispId(504)]
		double TrimTop { [DispId(504)] get; [DispId(504)] set; }

		[DispId(505)]
		double TrimRight { [DispId(505)] get; [DispId(505)] set; }

		[DispId(506)]
		double TrimBottom { [DispId(506)] get; [DispId(506)] set; }

		[DispId(507)]
		bool CompleteMode { [DispId(507)] get; [DispId(507)] set; }

		[DispId(508)]
		double WasteSizeMin { [DispId(508)] get; [DispId(508)] set; }

		[DispId(509)]
		bool UseLayoutMinimization { [DispId(509)] get; [DispId(509)] set; }

		[DispId(510)]
		int MaxCutLevel { [DispId(510)] get; [DispId(510)] set; }

		/// <summary>
		/// Properties from 601 onward have only getters, so COM clients can read these counts but
		/// cannot assign them.
		/// </summary>
		[DispId(601)]
		int PartCount { [DispId(601)] get; }

		[DispId(602)]
		int RemainingPartCount { [DispId(602)] get; }

		[DispId(603)]
		int StockCount { [DispId(603)] get; }

		[DispId(604)]
		int UsedStockCount { [DispId(604)] get; }

		[DispId(605)]
		int LinearStockCount { [DispId(605)] get; }

		[DispId(606)]
		int UsedLinearStockCount { [DispId(606)] get; }

		[DispId(607)]
		int LayoutCount { [DispId(607)] get; }

		[DispId(608)]
		double ElapsedTime { [DispId(608)] get; }

		[DispId(609)]
		int PlacedPartCount { [DispId(609)] get; }

		[DispId(620)]
		string Version { [DispId(620)] get; }

		[DispId(101)]
		void Clear();

		[DispId(102)]
		string ComputerHardwareCode();

		[DispId(103)]
		void SetComputerLicenseKey(string aLicenseKey);

		[DispId(104)]
		void SetSiteLicenseKey(string aLicenseKey);

		/// <summary>
		/// The AddPart overloads each get a separate DispId, because a dispatch call picks a member
		/// by its id, not by its argument list.
		/// </summary>
		[DispId(201)]
		bool AddPart(double AWidth, double AHeight, int aCount, bool ARotatable);

		[DispId(202)]
		bool AddPart(double AWidth, double AHeight, bool ARotatable);

		[DispId(203)]
		bool AddPart(double AWidth, double AHeight, int aCount);

		[DispId(204)]
		bool AddPart(double AWidth, double AHeight);

		[DispId(210)]
		void SetVerticalCutDirection();

		[DispId(211)]
		void SetHorizontalCutDirection();

		[DispId(212)]
		void SetAutoCutDirection();

		[DispId(220)]
		bool AddStock(double AWidth, double AHeight, int aCount);

		[DispId(221)]
		bool AddStock(double AWidth, double AHeight);

		[DispId(301)]
		string Execute();

		[DispId(302)]
		string ExecuteLinear();

		/// <summary>
		/// Out parameters reach COM clients as by-reference arguments, so late-bound callers must
		/// pass variables rather than literals.
		/// </summary>
		[DispId(401)]
		bool GetLayoutInfo(int aLayout, out int aFirstStock, out int aStockCount);

		[DispId(402)]
		int GetPartCountOnStock(int aStock);

		[DispId(403)]
		int GetPartIndexOnStock(int aStock, int aPart);

		[DispId(404)]
		int GetWastePartCountOnStock(int aStock);

		[DispId(405)]
		int GetWastePartIndexOnStock(int aStock, int aPart);

		[DispId(420)]
		bool GetResultPart(int aPart, out int aStock, out double aWidth, out double aHeight, out double aX, out double aY, out bool aRotated);

		[DispId(421)]
		bool GetRemainingPart(int aPart, out int aStock, out double aWidth, out double aHeight, out double aX, out double aY);

		[DispId(422)]
		bool GetStockInfo(int aStock, out double aWidth, out double aHeight, out bool aActive);

		[DispId(430)]
		int GetPartCutsCount(int aPart);

		[DispId(431)]
		bool GetPartCut(int aPart, int aCut, out int aStock, out double aStart_X, out double aStart_Y, out double aEnd_X, out double aEnd_Y);

		[DispId(440)]
		int GetCutsCount();

		[DispId(441)]
		bool GetCut(int aCut, out int aStock, out double aStart_X, out double aStart_Y, out double aEnd_X, out double aEnd_Y);

		[DispId(450)]
		int GetStockCutCount(int aStock);

		[DispId(451)]
		bool GetStockCut(int aStock, int aCut, out double aStart_X, out double aStart_Y, out double aEnd_X, out double aEnd_Y);

		[DispId(452)]
		int GetStockTrimCutCount(int aStock);

		[DispId(453)]
		bool GetStockTrimCut(int aStock, int aCut, out double aStart_X, out double aStart_Y, out double aEnd_X, out double aEnd_Y);
	}
}
