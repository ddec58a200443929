/// <summary>
/// Returns the damage multiplier for one damage type hitting one armor type, for callers to scale
/// raw damage. Invulnerable armor always gets 0, and Chaos damage gets 1 against every other armor.
/// Unarmored and Hero armor use one ratio whatever the damage type. Light, Medium, Heavy and
/// Fortified armor look up the damage type in a nested switch. Any pair that no case matches keeps
/// the starting ratio of 1.
/// </summary>
public static class DamageRatios
{   public static float calculate(DamageType damage, ArmorType armor)
	{
		float ratio = 1;
		// This check comes before the Chaos check, so Chaos damage still does nothing to
		// Invulnerable armor.
		if(armor == ArmorType.Invulnerable)
		{
			return 0;
		}
		if(damage == DamageType.Chaos)
		{
			return ratio;
		}
		else
		{
			switch (armor)
			{
				case ArmorType.Unarmored:
					ratio = 1.05f;
					break;
				case ArmorType.Hero:
					ratio = 0.85f;
					break;
				case ArmorType.Light:
					// For example, Piercing against Light gives 1.2, so 100 damage becomes 120.
					switch (damage)
					{
						case DamageType.Piercing:
							ratio = 1.2f;
							break;
						case DamageType.Normal:
							ratio = 0.9f;
							break;
						case DamageType.Magic:
							ratio = 0.9f;
							break;
						case DamageType.Siege:
							ratio = 0.8f;
							break;
					}
					break;
				case ArmorType.Medium:
					switch (damage)
					{
						case DamageType.Piercing:
							ratio = 0.9f;
							break;
						case DamageType.Normal:
							ratio = 1.15f;
							break;
						case DamageType.Magic:
							ratio = 0.8f;
							break;
						case DamageType.Siege:
							ratio = 0.8f;
							break;
					}
					break;
				case ArmorType.Heavy:
					switch (damage)
					{
						case DamageType.Piercing:
							ratio = 0.85f;
							break;
						case DamageType.Normal:
							ratio = 0.9f;
							break;
						case DamageType.Magic:
							ratio = 1.2f;
							break;
						case DamageType.Siege:
							ratio = 0.8f;
							break;
					}
					break;
				case ArmorType.Fortified:
					switch (damage)
					{
						case DamageType.Piercing:
							ratio = 0.7f;
							break;
						case DamageType.Normal:
							ratio = 0.8f;
							break;
						case DamageType.Magic:
							ratio = 0.8f;
							break;
						case DamageType.Siege:
							// Siege against Fortified is the only pairing above 1.2, so 100 damage
							// becomes 130.
							ratio = 1.3f;
							break;
					}
					break;
			}
			return ratio;
		}
	}
}
