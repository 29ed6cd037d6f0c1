/*
 * Models a named item quality or flaw. Each one has rules text, a price multiplier, attached
 * Effects and a bag of local modifiers keyed by string. The static members form a catalogue: every
 * property read or method call builds a new instance, so changing a returned object never changes
 * later results. The constructor replaces null Effects and a null modifier dictionary with empty
 * ones, so callers can read both without null checks. GetModifier then reads typed values out of
 * that dictionary. Only Durable, Lightweight, Practical, Unreliable, Bulky and Accurate fill in
 * modifiers, and only Shield fills in Effects; every other entry carries just a name, text and
 * cost.
 */
namespace WFRP_Backend
{
    public class Quality
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Price factor for the quality. Catalogue entries use 2 for improvements such as Fine or
        /// Lightweight, 0.5 for the Ugly, Unreliable and Bulky flaws, and the constructor default
        /// of 1 everywhere else; Durable and Fine scale it by their count.
        /// </summary>
        public double CostMultiplier { get; set; }
        /// <summary>
        /// The constructor fills this with an empty Effects when none is given, but the public
        /// setter can still assign null afterwards.
        /// </summary>
        public Effects Effects { get; set; }
        /// <summary>
        /// Values are stored as object, so each must be read back with the exact type it was stored
        /// as. Every catalogue entry stores boxed ints.
        /// </summary>
        public Dictionary<string, object> LocalModifiers { get; set; }//Used for calculations upon this item

        /// <summary>
        /// Both optional reference arguments default to null and are replaced below rather than in
        /// the signature, because C# parameter defaults must be compile-time constants. A
        /// dictionary that is passed in is stored as the same reference, not copied, so later
        /// changes the caller makes to it show up here.
        /// </summary>
        public Quality(string name, string description, double costMultiplier = 1, Effects effects = null, Dictionary<string, object> localModifiers = null)
        {
            Name = name;
            Description = description;
            CostMultiplier = costMultiplier;
            Effects = effects;
            // Null is swapped for an empty collection so code that walks a quality's Effects needs
            // no null check.
            if (effects == null) { Effects = new Effects(); }
            LocalModifiers = localModifiers;
            // An empty dictionary here lets GetModifier call TryGetValue without a null check on
            // the dictionary itself.
            if(localModifiers == null) { LocalModifiers = new Dictionary<string, object> (); }
        }

        /// <summary>
        /// Looks the key up in LocalModifiers and unboxes the hit to T; a missing key yields
        /// default(T). For example, GetModifier&lt;int&gt;("Enc") returns -1 on Lightweight and 0
        /// on Fine. Unboxing needs the exact stored type, so GetModifier&lt;double&gt;("Enc") on
        /// the boxed int throws InvalidCastException instead of converting. A null key makes
        /// TryGetValue throw ArgumentNullException.
        /// </summary>
        public T GetModifier<T>(string key)
        {
            if(LocalModifiers.TryGetValue(key, out object val)) { return (T)val; }
            return default(T);
        }

        /// <summary>
        /// Durable(3) is named "Durable 3", costs 2*3 = 6, and records 3 under the "Durable" key so
        /// calculations can read the count back. The count is not checked: 0 gives a zero cost
        /// multiplier and negative values pass through.
        /// </summary>
        public static Quality Durable(int times) { return new Quality($"Durable {times}", "Laboriously crafted using strong materials, the item can take +Durable Damage points before it suffers any negatives (see Weapon Damage and Armour Damage on pages 296 and 299) and gains a saving throw of 9+ on a 1d10 roll against instant breakage from sources like Trap Blade (see page 298). This Quality can be taken multiple times. Each time it is taken, the saving throw improves by 1 (e.g. From 9+ to 8+).", 2 * times, localModifiers: new Dictionary<string, object> { { "Durable", times } }); }
        /// <summary>
        /// The level appears only in the name and the cost, 2*times; no modifier is stored, so
        /// GetModifier cannot recover it.
        /// </summary>
        public static Quality Fine(int times) { return new Quality($"Fine {times}", "Meticulously crafted to please the eye. This Quality is a sign of social status and can be taken multiple times. The higher the quality, the more impressive it seems.", 2 * times); }
        /// <summary>
        /// Stores -1 under "Enc"; Bulky uses the same key with +1, so code that reads the key sees
        /// a signed adjustment.
        /// </summary>
        public static Quality Lightweight { get { return new Quality("Lightweight", "Cleverly crafted for ease of carrying. Reduce Encumbrance points by 1.", 2, localModifiers: new Dictionary<string, object> { {"Enc", -1 } }); } }
        /// <summary>
        /// "Penalties" holds 10, the size of one level in the text's example of -30 becoming -20,
        /// stored as a positive reduction.
        /// </summary>
        public static Quality Practical { get { return new Quality("Practical", "Expertly crafted with utility in mind. A failed test using this item receives +1 SL. If the item is a piece of armour, any penalties for wearing it are reduced by one level (for example from −30 to −20).", 2, localModifiers: new Dictionary<string, object> { { "Penalties", 10 } }); } }
        /// <summary>
        /// Only the cost factor of 0.5 is encoded; the Fellowship penalty lives in the text alone.
        /// </summary>
        public static Quality Ugly { get { return new Quality("Ugly", "Crafted without any aesthetic awareness whatsoever, Ugly items attract negative attention, and related Fellowship Tests might even suffer a –10 penalty.", 0.5); } }
        /// <summary>
        /// No cost is passed, so this flaw keeps the default multiplier of 1, unlike the other
        /// flaws, which use 0.5.
        /// </summary>
        public static Quality Shoddy { get { return new Quality("Shoddy", "Hastily crafted by an amateur or fraudster. The item breaks when used in any failed Test rolling a double. Similarly, Shoddy armour breaks if any Critical Hit is sustained to a Hit Location it protects."); } }
        /// <summary>
        /// The int 1 under "PenaltiesDoubling" acts as a flag; read it with GetModifier&lt;int&gt;,
        /// because reading it as bool throws.
        /// </summary>
        public static Quality Unreliable { get { return new Quality("Unreliable", "Crafted without attention to functionality, a failed test using this item receives –1 SL. Further, penalties for wearing Unreliable armour are doubled.", 0.5, localModifiers: new Dictionary<string, object> { {"PenaltiesDoubling", 1 } }); } }
        /// <summary>
        /// Same "Enc" key as Lightweight but +1, with cost halved like the other flaws.
        /// </summary>
        public static Quality Bulky { get { return new Quality("Bulky", "An awkward design crafted clumsily. Increase Encumbrance by +1 (small trinkets cannot normally have this flaw). Bulky clothing and armour are Enc 1 even when worn, and Fatigue penalties for armour are doubled.", 0.5, localModifiers: new Dictionary<string, object> { { "Enc", 1 } }); } }
        /// <summary>
        /// Keeps the default cost of 1 and stores the +10 from the text under "BonusToTest".
        /// </summary>
        public static Quality Accurate { get { return new Quality("Accurate", "The weapon is accurate and easy to hit with. Gain a bonus of +10 to any Test when firing this weapon.", localModifiers: new Dictionary<string, object> { { "BonusToTest", 10 } }); } }
        public static Quality Blackpowder { get { return new Quality("Blackpowder", "The crack of gunfire followed by gouts of smoke and confusion can be terrifying. If you are targeted by a Blackpowder weapon, you must pass an Average (+20) Cool Test or take a Broken Condition, even if the shot misses."); } }
        /// <summary>
        /// The rating is written into both the name, as "Blast(3)" with parentheses rather than the
        /// space Durable uses, and the description text; it is not stored as a modifier.
        /// </summary>
        public static Quality Blast(int rating) { return new Quality($"Blast({rating})", $"All Characters within {rating} yards of the struck target point take SL+Weapon Damage, and suffer any Conditions the weapon inflicts."); }
        public static Quality Damaging { get { return new Quality("Damaging", "A Damaging weapon can use the higher score from either the units die or the SL to determine the Damage caused from a successful hit. For example, if you roll 34 in your attack Test and the target number was 52 you can choose to use the SL, which in this case is 2, or the units die result, which is 4. An Undamaging weapon can never also be Damaging (Undamaging takes precedent)."); } }
        public static Quality Defensive { get { return new Quality("Defensive", "Defensive weapons are designed to parry incoming attacks. If you are wielding such a weapon, gain a bonus of +1 SL to any Melee Test when you oppose an incoming attack."); } }
        public static Quality Distract { get { return new Quality("Distract", "Distracting weapons can be used to drive an opponent back due to their dangerous or whip-like natures. Instead of causing Damage, a successful attack with a Distracting weapon can force an opponent back 1 yard per SL by which you win the Opposed Test."); } }
        public static Quality Entangle { get { return new Quality("Entangle", "Your weapon wraps around your opponents, entangling them. Any opponent successfully hit by your weapon gains the Entangled Condition with a Strength value equal to your Strength Characteristic. When Entangling an opponent, you cannot otherwise use the weapon to hit. You can end the Entangling whenever you wish."); } }
        public static Quality Fast { get { return new Quality("Fast", "Fast weapons are designed to strike out with such speed that parrying is not an option, leaving an opponent skewered before they can react. A wielder of a Fast weapon can choose to attack with the Fast weapon outside of the normal Initiative sequence, either striking first, last, or somewhere in between as desired. Further, all Melee Tests to defend against Fast weapons suffer a penalty of –10 if your opponent is using a weapon without the Fast Quality; other Skills defend as normal. Two opponents with Fast weapons fight in Initiative order (relative to each other) as normal. A Fast weapon may never also be Slow (Slow takes precedent)."); } }
        public static Quality Hack { get { return new Quality("Hack", "Hacking weapons have heavy blades that can hack through armour with horrific ease. If you hit an opponent, you Damage a struck piece of armour or shield by 1 point as well as wounding the target."); } }
        public static Quality Impact { get { return new Quality("Impact", "Some weapons are just huge or cause terrible damage due to their weight or design. On a successful hit, add the result of the units die of the attack roll to any Damage caused by an Impact weapon. An Undamaging weapon can never also have Impact (Undamaging takes precedent)."); } }
        public static Quality Impale { get { return new Quality("Impale", "Impale weapons can kill with a single clean blow. Impale weapons cause a Critical Hit on any number divisible by 10 (i.e.: 10, 20, 30, etc.) as well as on doubles (i.e.: 11, 22, 33) rolled equal or under an appropriate Test in combat. If the impale comes from a ranged weapon, the ammunition used has firmly lodged itself in the target’s body. Arrows and bolts require a successful Challenging (+0) Heal Test to remove — bullets require a surgeon (see the Surgery Talent in Chapter 4: Skills and Talents). You cannot heal 1 of your Wounds for each unremoved arrow or bullet."); } }
        public static Quality Penetrating { get { return new Quality("Penetrating", "The weapon is highly effective at penetrating armour. Non-metal APs are ignored, and the first point of all other armour is ignored."); } }
        public static Quality Pistol { get { return new Quality("Pistol", "You can use this weapon to attack in Close Combat."); } }
        public static Quality Precise { get { return new Quality("Precise", "The weapon is easy to get on target. Gain a bonus of +1 SL to any successful Test when attacking with this weapon."); } }
        public static Quality Pummel { get { return new Quality("Pummel", "Pummel weapons are especially good at battering foes into submission. If you score a Head hit with a Pummel weapon, attempt an Opposed Strength/ Endurance test against the struck opponent. If you win the test, your opponent gains a Stunned Condition."); } }
        /// <summary>
        /// The rating goes into the name and the sentence about shot capacity; as with Blast,
        /// nothing numeric is stored for calculations.
        /// </summary>
        public static Quality Repeater(int Rating) { return new Quality($"Repeater({Rating})", $"Your weapon holds {Rating} shots, automatically reloading after each time you fire. When you use all your shots, you must fully reload the weapon using the normal rules."); }
        /// <summary>
        /// The cost of 1 is passed explicitly because Effects is the next positional parameter.
        /// This is the only catalogue entry with Effects: one Effect built from two flags, the
        /// "Shield" label, the rating and the quality's display name.
        /// </summary>
        public static Quality Shield(int Rating) { return new Quality($"Shield({Rating})", $"If you use this weapon to oppose an incoming attack, you count as having {Rating} Armour Points on all locations of your body. If your weapon has a Shield Rating of 2 or higher (so: Shield 2 or Shield 3), you may also Oppose incoming missile shots in your Line of Sight.", 1, new Effects() { new Effect(true, false, "Shield", Rating, $"Shield({Rating})") }); }
        public static Quality TrapBlade { get { return new Quality("Trap Blade", "Some weapons are designed to trap other weapons, and sometimes even break them. If you score a Critical when defending against an attack from a bladed weapon you can choose to trap it instead of causing a Critical Hit. If you choose to do this, enact an Opposed Strength Test, adding your SL from the previous Melee Test. If you succeed, your opponent drops the blade as it is yanked free. If you score an Astounding Success, you not only disarm your opponent, but the force of your maneuver breaks their blade unless it has the Unbreakable quality. If you fail the Test, your opponent frees the blade and may fight on as normal."); } }
        public static Quality Unbreakable { get { return new Quality("Unbreakable", "The weapon is exquisitely well-made or constructed from an especially strong material. Under almost all circumstances, this weapon will not break, corrode, or lose its edge."); } }
        public static Quality Wrap { get { return new Quality("Wrap", "Wrap weapons typically have long chains with weights at the end, making it very difficult to parry them effectively. Melee Tests opposing an attack from a Wrap weapon suffer a penalty of –1 SL, as parried strikes wrap over the top of shields, or around blades."); } }
        public static Quality Dangerous { get { return new Quality("Dangerous", "Some weapons are almost as likely to hurt you as your opponent. Any failed test including an 9 on either 10s or units die results in a Fumble (see Chapter 5: Rules for more on Fumbles)."); } }
        public static Quality Imprecise { get { return new Quality("Imprecise", "Imprecise weapons are difficult to bring to bear as they are unwieldy or hard to aim. Suffer a penalty of –1 SL when using the weapon to attack. An Imprecise Weapon can never be Precise (Imprecise takes precedent)."); } }
        /// <summary>
        /// The rating appears in the name and as the SL target in the text; no modifier is stored.
        /// </summary>
        public static Quality Reload(int Rating) { return new Quality($"Reload({Rating})", $"The weapon is slow to reload. An unloaded weapon with this flaw requires an Extended Ranged Test for the appropriate Weapon Group scoring {Rating} SL to reload. If you are interrupted while reloading, you must start again from scratch."); }
        public static Quality Slow { get { return new Quality("Slow", "Slow weapons are unwieldy and heavy, making them difficult to use properly. Characters using Slow weapons always strike last in a Round, regardless of Initiative order. Further, opponents gain a bonus of +1 SL to any Test to defend against your attacks."); } }
        public static Quality Tiring { get { return new Quality("Tiring", "The weapon is fatiguing to use or difficult to bring to bear. You only gain the benefit of the Impact and Damaging Weapon Traits on a Turn you Charge."); } }
        public static Quality Undamaging { get { return new Quality("Undamaging", "Some weapons are not very good at penetrating armour. All APs are doubled against Undamaging weapons. Further, you do not automatically inflict a minimum of 1 Wound on a successful hit in combat."); } }
        public static Quality Flexible { get { return new Quality("Flexible", "Flexible armour can be worn under a layer of non-Flexible armour if you wish. If you do so, you gain the benefit of both."); } }
        public static Quality Impenetrable { get { return new Quality("Impenetrable", "The armour is especially resilient, meaning most attacks simply cannot penetrate it. All Critical Wounds caused by an odd number to hit you, such as 11 or 33, are ignored."); } }
        public static Quality Partial { get { return new Quality("Partial", "The armour does not cover the entire hit location. An opponent that rolls an even number to hit, or rolls a Critical Hit, ignores the partial armour’s APs."); } }
        public static Quality Weakpoints { get { return new Quality("Weakpoints", "The armour has small weakpoints where a blade can slip in if your opponent is sufficiently skilled or lucky. If your opponent has a weapon with the Impale Quality and scores a Critical, the APs of your armour are ignored."); } }
        public static Quality Unbalanced { get { return new Quality("Unbalanced", "The weight of some weapons is concentrated at the head, making them inefficient for parrying. When this weapon is used to oppose an incoming attack, it suffers a –1 SL penalty to the attack."); } }

        /// <summary>
        /// The rating shows only in the name, as "Slash(2A)" for rating 2; the description keeps
        /// the literal X.
        /// </summary>
        public static Quality Slash(int rating) { return new Quality($"Slash({rating}A)", "Slash weapons concentrate their cutting power in such a way as to open up gaping wounds. If you cause Critical Damage with the weapon, the target takes a Bleeding Condition in addition to any other effects of the critical hit. You may spend X Advantage to have your opponent suffer 1 additional Bleeding Condition."); }
        /// <summary>
        /// The rating is placed in the name only; the description keeps the literal "(Rating)"
        /// placeholders.
        /// </summary>
        public static Quality Spread(int rating) { return new Quality($"Spread({rating})", "Weapons with the Spread quality fire an expanding cloud of projectiles which may strike several targets. Depending on the range to the target, weapons with this quality behave somewhat differently.\nPoint Blank: The shot targets a single individual. Add (Rating) to the weapon’s Damage.\nShort Range to Long Range: The shot targets a single individual, and the next (Rating) closest visible creatures. No two targets may be more than (Rating) yards apart.\nExtreme Range: As for Short to Long Range, but reduce the weapon’s damage by (Rating) as well."); }

        public static Quality Trip { get { return new Quality("Trip", "Trip weapons are designed to hook an opponent’s leg or otherwise drive them from their feet. After hitting your opponent, you may spend 2 Advantage and make an opposed Strength/Athletics Test. If you win, your opponent gains the Prone Condition (if they are mounted, they suffer a 2-yard fall and then gain the Prone Condition). If you lose, nothing happens other than standard effects for losing an Opposed Test in combat."); } }

        /// <summary>
        /// The combined entries join the names with "or" and chain the single-quality texts,
        /// separated by blank lines and an "or" line. The texts are copies rather than references
        /// to Pummel or Penetrating, so an edit to either single description must be repeated here.
        /// Combined entries keep the default cost and have no modifiers or Effects.
        /// </summary>
        public static Quality PummelOrPenetrating { get { return new Quality("Pummel or Penetrating", "Pummel weapons are especially good at battering foes into submission. If you score a Head hit with a Pummel weapon, attempt an Opposed Strength/ Endurance test against the struck opponent. If you win the test, your opponent gains a Stunned Condition.\n\nor\n\nThe weapon is highly effective at penetrating armour. Non-metal APs are ignored, and the first point of all other armour is ignored."); } }
        /// <summary>
        /// Copies the Hack and Trip texts in that order; the name order matches the text order.
        /// </summary>
        public static Quality HackOrTrip { get { return new Quality("Hack or Trip", "Hacking weapons have heavy blades that can hack through armour with horrific ease. If you hit an opponent, you Damage a struck piece of armour or shield by 1 point as well as wounding the target.\n\nor\n\nTrip weapons are designed to hook an opponent’s leg or otherwise drive them from their feet. After hitting your opponent, you may spend 2 Advantage and make an opposed Strength/Athletics Test. If you win, your opponent gains the Prone Condition (if they are mounted, they suffer a 2-yard fall and then gain the Prone Condition). If you lose, nothing happens other than standard effects for losing an Opposed Test in combat."); } }

        /// <summary>
        /// Copies the Hack and Impale texts in that order; the name order matches the text order.
        /// </summary>
        public static Quality HackOrImpale { get { return new Quality("Hack or Impale", "Hacking weapons have heavy blades that can hack through armour with horrific ease. If you hit an opponent, you Damage a struck piece of armour or shield by 1 point as well as wounding the target.\n\nor\n\nImpale weapons can kill with a single clean blow. Impale weapons cause a Critical Hit on any number divisible by 10 (i.e.: 10, 20, 30, etc.) as well as on doubles (i.e.: 11, 22, 33) rolled equal or under an appropriate Test in combat. If the impale comes from a ranged weapon, the ammunition used has firmly lodged itself in the target’s body. Arrows and bolts require a successful Challenging (+0) Heal Test to remove — bullets require a surgeon (see the Surgery Talent in Chapter 4: Skills and Talents). You cannot heal 1 of your Wounds for each unremoved arrow or bullet."); } }

        /// <summary>
        /// As with Slash, the rating appears only in the name, as "Impale or Slash(1A)"; the Slash
        /// part of the text still says X.
        /// </summary>
        public static Quality ImpaleOrSlash(int rating) { return new Quality($"Impale or Slash({rating}A)", "Impale weapons can kill with a single clean blow. Impale weapons cause a Critical Hit on any number divisible by 10 (i.e.: 10, 20, 30, etc.) as well as on doubles (i.e.: 11, 22, 33) rolled equal or under an appropriate Test in combat. If the impale comes from a ranged weapon, the ammunition used has firmly lodged itself in the target’s body. Arrows and bolts require a successful Challenging (+0) Heal Test to remove — bullets require a surgeon (see the Surgery Talent in Chapter 4: Skills and Talents). You cannot heal 1 of your Wounds for each unremoved arrow or bullet.\n\nor\n\nSlash weapons concentrate their cutting power in such a way as to open up gaping wounds. If you cause Critical Damage with the weapon, the target takes a Bleeding Condition in addition to any other effects of the critical hit. You may spend X Advantage to have your opponent suffer 1 additional Bleeding Condition."); }

        /// <summary>
        /// Three options are joined with the same blank-line "or" separator, in the order Hack,
        /// Impale, Pummel, matching the name.
        /// </summary>
        public static Quality HackOrImpaleOrPummel { get { return new Quality("Hack or Impale or Pummel", "Hacking weapons have heavy blades that can hack through armour with horrific ease. If you hit an opponent, you Damage a struck piece of armour or shield by 1 point as well as wounding the target.\n\nor\n\nImpale weapons can kill with a single clean blow. Impale weapons cause a Critical Hit on any number divisible by 10 (i.e.: 10, 20, 30, etc.) as well as on doubles (i.e.: 11, 22, 33) rolled equal or under an appropriate Test in combat. If the impale comes from a ranged weapon, the ammunition used has firmly lodged itself in the target’s body. Arrows and bolts require a successful Challenging (+0) Heal Test to remove — bullets require a surgeon (see the Surgery Talent in Chapter 4: Skills and Talents). You cannot heal 1 of your Wounds for each unremoved arrow or bullet.\n\nor\n\nPummel weapons are especially good at battering foes into submission. If you score a Head hit with a Pummel weapon, attempt an Opposed Strength/ Endurance test against the struck opponent. If you win the test, your opponent gains a Stunned Condition."); } }

    }
}
