/*
 * Position and length of a span, stored as given without checks.
 */
namespace Ixrarel.HomophoneDetectorProvider.API
{
	public class Range
	{
		public Range(int position, int length)
		{
			Position = position;
			Length = length;
		}

		public int Position { get; }
		public int Length { get; }
	}
}
