/*
 * Three sizes of cell in the title grid, small to big.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
	public enum TitleGridCellType
	{
		Small,
		Medium,
		Big,
	}
}
