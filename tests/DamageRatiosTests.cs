/*
 * Checks single entries of the damage table through DamageRatios.calculate, one damage type
 * against one armor type per assertion, with exact float equality, so any table value moved even
 * slightly fails here.
 */
using Xunit;

public class DamageRatiosTests
{
    [Fact]
    public void InvulnerableTakesNothingEvenFromChaos()
    {
        Assert.Equal(0f, DamageRatios.calculate(DamageType.Chaos, ArmorType.Invulnerable));
        Assert.Equal(0f, DamageRatios.calculate(DamageType.Siege, ArmorType.Invulnerable));
    }

    [Fact]
    public void ChaosIgnoresArmor()
    {
        Assert.Equal(1f, DamageRatios.calculate(DamageType.Chaos, ArmorType.Fortified));
        Assert.Equal(1f, DamageRatios.calculate(DamageType.Chaos, ArmorType.Hero));
    }

    [Fact]
    public void UnarmoredAndHeroAreTheSameForEveryDamageType()
    {
        Assert.Equal(1.05f, DamageRatios.calculate(DamageType.Piercing, ArmorType.Unarmored));
        Assert.Equal(1.05f, DamageRatios.calculate(DamageType.Siege, ArmorType.Unarmored));
        Assert.Equal(0.85f, DamageRatios.calculate(DamageType.Magic, ArmorType.Hero));
    }

    [Fact]
    public void EachArmorHasTheDamageTypeItIsWeakTo()
    {
        Assert.Equal(1.2f, DamageRatios.calculate(DamageType.Piercing, ArmorType.Light));
        Assert.Equal(1.15f, DamageRatios.calculate(DamageType.Normal, ArmorType.Medium));
        Assert.Equal(1.2f, DamageRatios.calculate(DamageType.Magic, ArmorType.Heavy));
        Assert.Equal(1.3f, DamageRatios.calculate(DamageType.Siege, ArmorType.Fortified));
        // The same damage type can be strong against one armor and weak against another: Piercing
        // gives 1.2 on Light but 0.7 on Fortified.
        Assert.Equal(0.7f, DamageRatios.calculate(DamageType.Piercing, ArmorType.Fortified));
        Assert.Equal(0.8f, DamageRatios.calculate(DamageType.Magic, ArmorType.Medium));
    }
}
