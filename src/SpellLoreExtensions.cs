/*
 * Splits SpellLore values into two static arrays: eleven ordinary lores and a separate set of
 * three chaos lores.
 */
namespace WFRP_Backend;

public static class SpellLoreExtensions
{
  public static readonly SpellLore[] SpellLores = [
    SpellLore.Hysh,
    SpellLore.Chamon,
    SpellLore.Ghyran,
    SpellLore.Azyr,
    SpellLore.Ulgu,
    SpellLore.Shyish,
    SpellLore.Aqshy,
    SpellLore.Ghur,
    SpellLore.Hedgecraft,
    SpellLore.Witchery,
    SpellLore.Dhar
  ];
  /// <summary>
  /// Nurgle, Slaanesh and Tzeentch are kept out of SpellLores and listed only here.
  /// </summary>
  public static readonly SpellLore[] ChaosLores = [
      SpellLore.Nurgle,
      SpellLore.Slaanesh,
      SpellLore.Tzeentch
  ];
}
