/*
 * Four packet currencies; Packet gives each its own sprite colour.
 */
namespace Assets.Scripts.Types
{
	public enum CurrencyType
	{
		Red,
		Green,
		Yellow,
		Blue,
	}
}
