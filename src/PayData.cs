/// <summary>
/// The machine's pay table: the bets per line, the 20 paylines and the pay for 3, 4 and 5 of a kind.
/// </summary>
public class PayData {

	public int[] BetPerLine = { 10, 20, 50, 100 };

	/// <summary>
	/// The row (0 top, 1 middle, 2 bottom) that each payline takes on each of the five reels.
	/// </summary>
	public int[,] line = {
		{1,1,1,1,1}, {0,0,0,0,0}, {2,2,2,2,2}, {0,1,2,1,0}, {2,1,0,1,2},
		{0,0,1,2,2}, {2,2,1,0,0}, {1,0,0,0,1}, {1,2,2,2,1}, {0,1,1,1,0},
		{2,1,1,1,2}, {1,0,1,0,1}, {1,2,1,2,1}, {0,1,0,1,0}, {2,1,2,1,2},
		{1,1,0,1,1}, {1,1,2,1,1}, {0,0,2,0,0}, {2,2,0,2,2}, {0,2,0,2,0}
	};

	/// <summary>
	/// The pay per line bet for 3, 4 and 5 of a kind, a row for each of MachineInfo.ItemTypes.
	/// </summary>
	public int[,] scores = {
		{5,15,50}, {5,15,50}, {10,25,75}, {10,25,75}, {20,50,150}, {50,150,500}
	};
}
