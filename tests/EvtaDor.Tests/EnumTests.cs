/*
 * Checks the enum text helpers. Enum01 turns a member into its Description attribute text, which
 * is Name with Description in parentheses when both are set, and turns that text back into the
 * member. EnumGlobal.GetItems and EnumTest pair each member with a display text.
 * Enum01.EnumStrToEnum and Enum02.Parse work from member names instead. Pet supplies one member
 * with no attribute, one with both texts and one with only a name.
 */
using System;
using System.Linq;
using EvtaDor.Controls;
using EvtaDor.Enum;
using EvtaDor.Enums;
using EvtaDor.Security;
using Xunit;

namespace EvtaDor.Tests
{
    public class EnumTests
    {
        /// <summary>
        /// Dog has no Description attribute, so it shows what each helper does when there is no
        /// text.
        /// </summary>
        enum Pet
        {
            Dog,
            [Description(Name = "Kočka", Description = "domácí")] Cat,
            [Description(Name = "Ryba")] Fish,
        }

        [Fact]
        public void DescriptionTextsThroughEnum01AndEnumGlobal()
        {
            Assert.Equal("Admin", Enum01.EnumToString(UserIdentAndPsw.EnumUserType.RegAdmin));
            Assert.Equal(UserIdentAndPsw.EnumUserType.RegExpert, Enum01.StringToEnum<UserIdentAndPsw.EnumUserType>("Expert"));

            var items = EnumGlobal.GetItems<UserIdentAndPsw.EnumUserType>();
            Assert.Equal(Enum01.GetEnumValues<UserIdentAndPsw.EnumUserType>(), items.Select(i => i.Key).ToArray());
            Assert.Equal("Vývojář", items.Single(i => i.Key == UserIdentAndPsw.EnumUserType.Developer).Value);
            Assert.Equal(items, new EnumTest<UserIdentAndPsw.EnumUserType>().Items);
        }

        [Fact]
        public void MembersWithoutDescriptionAndParsingByName()
        {
            Assert.Equal(new[] { Pet.Dog, Pet.Cat, Pet.Fish }, Enum01.GetEnumValues<Pet>());
            // A type argument that is not an enum is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => Enum01.GetEnumValues<int>());

            Assert.Equal("Kočka(domácí)", Enum01.EnumToString(Pet.Cat));
            // A member with no attribute gives null here, and EnumToStrings leaves it out, so the
            // next line expects two strings for three members.
            Assert.Null(Enum01.EnumToString(Pet.Dog));
            Assert.Equal(new[] { "Kočka(domácí)", "Ryba" }, Enum01.EnumToStrings<Pet>());
            // EnumTest falls back to the member name when there is no description.
            Assert.Equal("Dog", new EnumTest<Pet>().Items[0].Value);

            Assert.Equal(Pet.Cat, Enum01.StringToEnum<Pet>("Kočka(domácí)"));
            Assert.Equal(Pet.Dog, Enum01.StringToEnum<Pet>("Fish")); // not found: default
            Assert.Equal(Pet.Fish, Enum01.EnumStrToEnum<Pet>("Fish"));
            Assert.Equal(Pet.Dog, Enum02.Parse<Pet>("Dog"));
            // Parse matches member names only, so the description name of Fish is refused.
            Assert.Throws<ArgumentException>(() => Enum02.Parse<Pet>("Ryba"));
        }
    }
}
