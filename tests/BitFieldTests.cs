/*
 * Checks that SetBit with true clears every other bit. CheckBitExclusive holds only when the named
 * bit is the sole one set.
 */
using Xunit;

public class BitFieldTests {
	[Fact]
	public void SetClearAndExclusiveChecks() {
		BitField bits = new BitField();
		bits.SetBit(3);
		bits.SetBit(5);
		Assert.True(bits.CheckBit(3));
		Assert.False(bits.CheckBitExclusive(3));

		bits.SetBit(7, true);
		Assert.False(bits.CheckBit(3));
		Assert.True(bits.CheckBitExclusive(7));

		bits.ClearBit(7);
		Assert.False(bits.CheckBit(7));
		Assert.False(bits.CheckBitExclusive(7));
	}
}
