using Xunit;

// The seeded generator behind the obstacles' texture offsets: the Lehmer sequence, seed times 16807 modulo 2^31 - 1.
public class RandomTests
{
	[Fact]
	public void The_sequence_holds_once_the_seed_outgrows_a_product_in_32_bits()
	{
		RSRandom.SetSeed(1);
		Assert.Equal(16807u, RSRandom.GetSeed());

		RSRandom.Value();
		RSRandom.Value();

		Assert.Equal(1622650073u, RSRandom.GetSeed());
	}
}
