/*
 * Tests buying, stacking, equipping, armour, weapons, containers and money text for trappings.
 * Lookup and GetAllTrappingsLocal supply catalogue items. AddToCharacter pays from Money in copper
 * while ForceAddToCharacter does not, and Equip, MoveTrappings and RemoveFromCharacter then change
 * AP, encumbrance and container contents.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class TrappingTests
    {
        private static Trapping Catalogue(Character character, string name)
        {
            return Trapping.GetAllTrappingsLocal(character).First(x => x.Name == name);
        }

        [Fact]
        public void BuyingPaysWithMoneyAndNeedsEnough()
        {
            var character = Make.Character();
            character.Money = Trapping.MoneyConverter(gold: 1);
            // Surrounding spaces and lower case still find the Sword, and its price uses up the
            // one gold crown exactly.
            var sword = Trapping.Lookup(character, " sword ");
            sword.AddToCharacter();
            Assert.Equal(0, character.Money);
            Assert.Contains(sword, character.Trappings);

            var mace = Trapping.Lookup(character, "Mace");
            mace.AddToCharacter();
            // With no money left, the purchase is skipped and nothing is added.
            Assert.DoesNotContain(mace, character.Trappings);
            // Unlike the Skill and Talent lookups, an unknown name returns null instead of
            // throwing.
            Assert.Null(Trapping.Lookup(character, "Rubber Chicken"));
            Assert.Equal(WeaponType.Basic, Trapping.Lookup(character, "Warhammer").Weapon.Primary);
        }

        [Fact]
        public void StackableTrappingsJoinOneEntry()
        {
            var character = Make.Character();
            new Trapping(character) { Name = "Torch", CopperCost = 1 }.ForceAddToCharacter();
            new Trapping(character) { Name = "Torch", CopperCost = 1 }.ForceAddToCharacter();
            Catalogue(character, "Dagger").ForceAddToCharacter();
            Catalogue(character, "Dagger").ForceAddToCharacter();

            // Same-named plain torches merge into one entry with Amount 2, while the two catalogue
            // daggers stay as separate entries.
            Assert.Equal(2, Assert.Single(character.Trappings, x => x.Name == "Torch").Amount);
            Assert.Equal(2, character.Trappings.Count(x => x.Name == "Dagger"));
        }

        [Fact]
        public void EquipRulesGuardHandsAndArmourTags()
        {
            var character = Make.Character();
            var items = new[] { "Dagger", "Sword", "Mace", "Spear", "Leather Jerkin", "Leather Jack", "Mail Shirt" }.Select(x => Catalogue(character, x)).ToArray();
            items.ForEach(x => x.ForceAddToCharacter());
            items.ForEach(x => x.Equip());

            // Dagger and Sword take the hands, so Mace and Spear are refused; Leather Jack is
            // refused while the Jerkin and Mail Shirt are worn.
            Assert.Equal(new[] { "Dagger", "Sword", "Leather Jerkin", "Mail Shirt" }, character.Trappings.Where(x => x.Equiped).Select(x => x.Name));
            items[0].DeEquip();
            items[1].DeEquip();
            items[3].Equip();
            Assert.True(items[3].Equiped);
            Assert.False(Catalogue(character, "Axe").CanEquip);
        }

        [Fact]
        public void ArmourGivesApWhereItIsWorn()
        {
            var character = Make.Character();
            var jack = Catalogue(character, "Leather Jack");
            var coat = Catalogue(character, "Mail Coat");
            jack.ForceAddToCharacter();
            coat.ForceAddToCharacter();
            jack.Equip();
            coat.Equip();

            // Together, the jack and coat give 3 on the body and on both arms, and nothing on the
            // head or legs.
            Assert.Equal((3, 3, 3, 0, 0), (character.BodyAP, character.LeftArmAP, character.RightArmAP, character.HeadAP, character.LeftLegAP));
            character.HeadAP = 2;
            coat.DeEquip();
            // Removing the coat drops body AP from 3 to 1, while the HeadAP set by hand is kept.
            Assert.Equal((1, 2), (character.BodyAP, character.HeadAP));

            var breastplate = Catalogue(character, "Leather Breastplate");
            breastplate.ForceAddToCharacter();
            breastplate.Equip();
            Assert.Equal((3, 2), (character.BodyAP, character.HeadAP));
        }

        [Fact]
        public void WeaponDamageAndQualitiesDependOnTheWielder()
        {
            var character = Make.Character();
            var flail = Catalogue(character, "Grain Flail");
            Assert.Equal(3 + 2, flail.Weapon.Damage);
            Assert.Contains(flail.Weapon.ActiveQualities, x => x.Name == "Dangerous");
            Assert.DoesNotContain(flail.Weapon.ActiveQualities, x => x.Name == "Wrap");

            Skill.Lookup(character, "Melee (Flail)")[0].ForceAddToCharacter();
            // Knowing Melee (Flail) changes the active qualities: Wrap appears and Dangerous goes.
            Assert.Contains(flail.Weapon.ActiveQualities, x => x.Name == "Wrap");
            Assert.DoesNotContain(flail.Weapon.ActiveQualities, x => x.Name == "Dangerous");

            flail.Weapon.DurabilityDamage = 1;
            // Each point of DurabilityDamage takes one from damage, so 5 drops to 4.
            Assert.Equal(3 + 2 - 1, flail.Weapon.Damage);
        }

        [Fact]
        public void ContainersHoldUnequippedItemsUpToCapacity()
        {
            var character = Make.Character();
            var names = new[] { "Backpack", "Sack", "Mail Coat", "Leather Jerkin", "Sword" };
            var items = names.Select(x => Catalogue(character, x)).ToArray();
            items.ForEach(x => x.ForceAddToCharacter());
            var (backpack, sack, coat, jerkin, sword) = (items[0], items[1], items[2], items[3], items[4]);

            // A Sack cannot go into the Backpack, but the Mail Coat can, and here it is found by
            // Id.
            Assert.False(character.MoveTrappings(sack, backpack));
            Assert.True(character.MoveTrappings(coat.Id, backpack.Id));
            // Moving the Jerkin onto the coat places it in the coat's container, the Backpack, as
            // the Id check below shows.
            Assert.True(character.MoveTrappings(jerkin, coat));
            Assert.False(character.MoveTrappings(sword, backpack));
            Assert.Equal(4, backpack.Container.CurrentCarryEnc);
            Assert.Equal(backpack.Id, character.TrappingIdContainedIn(jerkin));
            Assert.Equal(2 + 2 + 1, character.Encumbrance);

            sword.Equip();
            // An equipped item cannot be moved into a container, and a contained item cannot be
            // equipped.
            Assert.False(character.MoveTrappings(sword, sack));
            Assert.False(coat.CanEquip);

            backpack.RemoveFromCharacter();
            // Removing the Backpack also removes the coat and jerkin inside it.
            Assert.Equal(new[] { "Sack", "Sword" }, character.Trappings.Select(x => x.Name));
        }

        [Fact]
        public void CostsAreWrittenAndConvertedInCopper()
        {
            // Amounts are in copper, 240 to the gold crown and 12 to the shilling, so 6, 2 and 1
            // give 6 + 24 + 240 = 270.
            Assert.Equal(270, Trapping.MoneyConverter(6, 2, 1));
            // 250 is 10 over a crown and shows as 0 shillings and 10 pence; 24 is exactly 2
            // shillings and shows with a dash.
            Assert.Equal("1 GC 0/10", Trapping.CostString(250));
            Assert.Equal("1 GC", Trapping.CostString(240));
            Assert.Equal("2/-", Trapping.CostString(24));
            Assert.Equal("5p", Trapping.CostString(5));
        }

        [Theory]
        [InlineData(Class.Academics, "Dagger,Pouch,Sling Bag")]
        [InlineData(Class.Rangers, "Dagger,Pouch,Backpack")]
        [InlineData(Class.Warriors, "Dagger,Pouch")]
        public void EachClassStartsWithItsTrappings(Class @class, string names)
        {
            var character = Make.Character();
            var trappings = Trapping.GetStartingTrappings(character, @class).ToList();
            Assert.Equal(names.Split(',').OrderBy(x => x), trappings.Select(x => x.Name).OrderBy(x => x));
            Assert.All(trappings, x => Assert.Same(character, x.Parent));
        }
    }
}
