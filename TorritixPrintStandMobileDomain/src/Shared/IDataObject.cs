namespace Torritix.PrintStand.Mobile.Domain.Shared
{
	/// <summary>
	/// Marks the typed data of an annotation.
	/// </summary>
	public interface IDataObject
	{
	}
}
