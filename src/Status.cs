/*
 * Pairs a standing with a numeric tier as a value type that prints as its name and tier.
 */
using System;

namespace WFRP_Backend
{
	public struct Status
	{
		public enum Standing
		{
			Brass,
			Silver,
			Gold
		}

		public Standing Stand;
		public int Tier;

		public override string ToString()
		{
			string standName = Enum.GetName(this.Stand);
			// For example, Silver with tier 3 yields "Silver 3".
			return $"{standName} {Tier}";
		}
		public Status(Standing s, int tier)
		{
			this.Stand = s;
			this.Tier = tier;
		}
	}
}
